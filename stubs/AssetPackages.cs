// Stand-ins for the asset-store packages the battle layer uses: NGUI (NGUITools.AddChild, UILabel,
// UIRoot), PathologicalGames.SpawnPool, UnityStandardAssets (WaypointCircuit,
// WaypointProgressTracker, Bloom, Blur), the HDRGlow and ReflectionFx image effects, and the
// MediaPlayerCtrl video player, which plays its clip over simulated time and raises OnEnd.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
    /// <summary>An instance of prefab under parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name;
        go.layer = parent.layer;
        return go;
    }
}

/// <summary>A label: the console is its screen, so each text it is given is printed.</summary>
public class UILabel : Behaviour
{
    private string _text = "";

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;
            UnityEngine.Debug.Log("[" + gameObject.name + "] " + value);
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public class HDRGlow : MonoBehaviour
{
}

public class ReflectionFx : MonoBehaviour
{
    public Transform[] reflectiveObjects;
}

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public VideoEnd OnEnd;
    public float clipLength = 3f;
    public float playTime { get; private set; }
    private bool ended;

    void Update()
    {
        playTime += Time.deltaTime;
        if (!ended && playTime >= clipLength)
        {
            ended = true;
            if (OnEnd != null)
            {
                OnEnd();
            }
        }
    }
}

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private readonly List<Transform> despawned = new List<Transform>();

        /// <summary>A despawned instance of prefab when one waits, else a new one under the pool.</summary>
        public Transform Spawn(Transform prefab)
        {
            Transform item = despawned.FirstOrDefault(t => t && prefabOf[t] == prefab);
            if (item != null)
            {
                despawned.Remove(item);
                item.parent = transform;
            }
            else
            {
                item = UnityEngine.Object.Instantiate(prefab.gameObject, transform).transform;
                item.name = prefab.name;
                prefabOf[item] = prefab;
            }
            item.gameObject.SetActive(true);
            return item;
        }

        public void Despawn(Transform item)
        {
            if (prefabOf.ContainsKey(item) && !despawned.Contains(item))
            {
                item.gameObject.SetActive(false);
                item.parent = transform;
                despawned.Add(item);
            }
        }

        public void DespawnAll()
        {
            foreach (Transform item in prefabOf.Keys.ToArray())
            {
                if (item)
                {
                    Despawn(item);
                }
            }
        }
    }
}

namespace UnityStandardAssets.Utility
{
    public class WaypointCircuit : MonoBehaviour
    {
        /// <summary>The child transforms, in order.</summary>
        public Transform[] Waypoints
        {
            get { return Enumerable.Range(0, transform.childCount).Select(transform.GetChild).ToArray(); }
        }
    }

    public class WaypointProgressTracker : MonoBehaviour
    {
        public Transform target;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : MonoBehaviour
    {
    }

    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
    }
}
