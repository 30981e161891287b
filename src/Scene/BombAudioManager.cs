/*
 * Plays a pooled bomb sound at a position and hands it back to the pool one second later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the pooled bomb sounds (on Game/AudioPool).
/// </summary>
public class BombAudioManager : ScenePool<BombAudioManager>
{
    public void playBomb(Vector3 position)
    {
        Transform sound = spawn("Sound/Bomb");
        sound.position = position;
        sound.GetComponent<AudioSource>().Play();
        StartCoroutine(despawnLater(sound));
    }

    /// <summary>
    /// The coroutine runs on this component, so Unity stops it if this object is deactivated or
    /// destroyed within that second.
    /// </summary>
    private IEnumerator despawnLater(Transform sound)
    {
        yield return new WaitForSeconds(1f);
        sound.GetComponent<AudioSource>().Stop();
        despawn(sound);
    }
}
