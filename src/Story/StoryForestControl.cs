/*
 * Plays the forest cutscene once init has set the camera and the tanks' root: PlayCG glides the
 * camera in to the tanks for three seconds, then hands the story on at time 0.
 */
using UnityEngine;

/// <summary>
/// The forest story's cutscene over the tanks.
/// </summary>
public class StoryForestControl : StoryControl
{
    private static StoryForestControl _instance;
    private GameObject tanksRoot;

    public static StoryForestControl getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    public void init(GameObject camera, GameObject tanksRoot)
    {
        _camera = camera;
        this.tanksRoot = tanksRoot;
    }

    public void PlayCG()
    {
        // At 1.5 of 3 seconds the camera is 15 units forward of the root and 10 up, looking at it.
        Vector3[] path = new Vector3[] { tanksRoot.transform.position + Vector3.forward * 30f, tanksRoot.transform.position };
        StartCoroutine(cutscene(3f, path, new Unit.CallBack(handOnAtStart)));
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
