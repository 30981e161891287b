using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A track of a unit: it lays a mark each time the unit has moved one unit on.
/// </summary>
public class TankTrail : MonoBehaviour
{
    public int trackId;
    public int maxMarks = 50;
    public readonly List<Vector3> marks = new List<Vector3>();

    void Update()
    {
        if (marks.Count == 0 || (marks[marks.Count - 1] - transform.position).magnitude >= 1f)
        {
            marks.Add(transform.position);
            if (marks.Count > maxMarks)
            {
                marks.RemoveAt(0);
            }
        }
    }
}
