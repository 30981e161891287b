using UnityEngine;

/// <summary>
/// The battle's sound clips (on Game/AudioPool).
/// </summary>
public class AudioClipManager : ScenePool<AudioClipManager>
{
    public AudioClip soundCutin = new AudioClip { name = "Sound/cutin" };
}
