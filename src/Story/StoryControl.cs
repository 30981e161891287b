using System.Collections;
using UnityEngine;

/// <summary>
/// What the story controls share: a cutscene of a few simulated seconds, and handing the story on.
/// </summary>
public class StoryControl : MonoBehaviour
{
    protected GameObject _camera;

    /// <summary>
    /// Moves the camera through the points (if any) over seconds, then runs onEnd.
    /// </summary>
    protected IEnumerator cutscene(float seconds, Vector3[] path, Unit.CallBack onEnd)
    {
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            if (path != null && path.Length > 0)
            {
                float along = t / seconds * (path.Length - 1);
                int i = Mathf.FloorToInt(along);
                Vector3 to = path[System.Math.Min(i + 1, path.Length - 1)];
                _camera.transform.position = Vector3.Lerp(path[i], to, along - i) + Vector3.up * 10f;
                _camera.transform.LookAt(to);
            }
            yield return null;
        }
        onEnd();
    }

    protected static void handOn(int time)
    {
        FightModule.GetInstance().storyNext(time);
        FightModule.GetInstance().storyRefresh(time);
    }

    /// <summary>
    /// Hands the story on at time 0, as the cutscenes of the port and the forest do.
    /// </summary>
    protected static void handOnAtStart()
    {
        handOn(0);
    }
}
