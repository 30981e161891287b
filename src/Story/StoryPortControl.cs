/*
 * Plays the port cutscenes after init sets the camera: each PlayCG method waits two seconds
 * without moving the camera, then hands the story on at time 0.
 */
using UnityEngine;

/// <summary>
/// The port story's cutscenes.
/// </summary>
public class StoryPortControl : StoryControl
{
    private static StoryPortControl _instance;

    public static StoryPortControl getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    public void init(GameObject camera)
    {
        _camera = camera;
    }

    public void PlayCG1()
    {
        play();
    }

    public void PlayCG2()
    {
        play();
    }

    public void PlayCG4()
    {
        play();
    }

    public void PlayCG11()
    {
        play();
    }

    private void play()
    {
        StartCoroutine(cutscene(2f, null, new Unit.CallBack(handOnAtStart)));
    }
}
