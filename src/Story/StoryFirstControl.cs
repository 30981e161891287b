using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// The first story fight: the look over the scene, the boss door, the hit on the tanks.
/// </summary>
public class StoryFirstControl : StoryControl
{
    public delegate void onActionEnd();

    private static StoryFirstControl _instance;
    private WaypointCircuit[] paths;

    public static StoryFirstControl getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    public void init(GameObject camera, WaypointCircuit[] paths)
    {
        _camera = camera;
        this.paths = paths;
    }

    /// <summary>
    /// The camera runs along the middle enemy lane.
    /// </summary>
    public void lookScene(onActionEnd onEnd)
    {
        Transform[] waypoints = paths[1].Waypoints;
        Vector3[] path = new Vector3[waypoints.Length];
        for (int i = 0; i < waypoints.Length; i++)
        {
            path[i] = waypoints[i].position;
        }
        StartCoroutine(cutscene(3f, path, new Unit.CallBack(onEnd)));
    }

    /// <summary>
    /// The boss door opens before the camera turns to the enemies.
    /// </summary>
    public void openDoor(onActionEnd onEnd)
    {
        StartCoroutine(cutscene(2f, null, new Unit.CallBack(onEnd)));
    }

    public void hitTank()
    {
        _camera.GetComponent<ShakeCamera>().shakeCamera(0.5f, 30f);
    }

    public void stop()
    {
        StopAllCoroutines();
    }

    public static void destory()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
        _instance = null;
    }
}
