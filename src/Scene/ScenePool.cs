using PathologicalGames;
using UnityEngine;

/// <summary>
/// A pool component on its scene object beside a SpawnPool: the static instance the battle code
/// reaches through getInstance, and prefabs spawned from and handed back to the SpawnPool.
/// </summary>
public class ScenePool<T> : MonoBehaviour where T : ScenePool<T>
{
    protected static T _instance;

    public static T getInstance()
    {
        return _instance;
    }

    public static void destory()
    {
        _instance = null;
    }

    void Awake()
    {
        _instance = (T)this;
    }

    /// <summary>
    /// An instance of the prefab at path under the pool; null where there is no such prefab.
    /// </summary>
    protected Transform spawn(string path)
    {
        GameObject prefab = PrefabPool.GetInstance().GetPrefab(path);
        if (prefab == null)
        {
            return null;
        }
        return GetComponent<SpawnPool>().Spawn(prefab.transform);
    }

    protected void despawn(Transform item)
    {
        GetComponent<SpawnPool>().Despawn(item);
    }
}
