/*
 * Moves the object along a waypoint circuit. Move sets the path, the speed and the callback, and
 * Update then walks the path frame by frame up to the end waypoint. The callback runs once on
 * arrival. Update does nothing while m_Target is unset or no callback is pending.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// Drives its unit through the waypoints of a circuit, facing its way.
/// </summary>
public class TankMoveAI : MonoBehaviour
{
    public delegate void onReach();

    public Transform m_Target;
    private Transform[] points;
    private int next;
    private int end;
    private float speed;
    private onReach reach;

    /// <summary>
    /// Drives from waypoint start (from where the unit stands when start is -1) to waypoint end at
    /// speed units a second; onReach runs at the end.
    /// </summary>
    public void Move(int start, int end, WaypointCircuit circuit, float speed, onReach onReach)
    {
        points = circuit.Waypoints;
        this.end = end;
        this.speed = speed;
        reach = onReach;
        if (start >= 0)
        {
            transform.position = points[start].position;
            next = start + 1;
        }
        else
        {
            // With start -1 the search covers waypoints 0 to end and resumes after the nearest
            // one; for example, nearest 2 gives next 3.
            int nearest = 0;
            for (int i = 1; i <= end; i++)
            {
                if ((points[i].position - transform.position).magnitude < (points[nearest].position - transform.position).magnitude)
                {
                    nearest = i;
                }
            }
            next = nearest + 1;
        }
        // Clamping keeps next at end when the start or the nearest waypoint is already the end.
        if (next > end)
        {
            next = end;
        }
    }

    void Update()
    {
        if (m_Target == null || reach == null)
        {
            return;
        }
        float step = speed * Time.deltaTime;
        // The loop spends the frame's whole step across waypoints. For example, a step of 5 with 2
        // left to the next waypoint lands on it and carries 3 toward the one after.
        while (reach != null && step > 0f)
        {
            Vector3 dir = points[next].position - transform.position;
            if (dir.magnitude > 0.01f)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
            if (dir.magnitude > step)
            {
                transform.position = transform.position + dir.normalized * step;
                return;
            }
            transform.position = points[next].position;
            step -= dir.magnitude;
            if (next >= end)
            {
                onReach done = reach;
                // reach is cleared before the call so the loop ends and the callback may start a
                // new Move.
                reach = null;
                done();
            }
            else
            {
                next++;
            }
        }
    }
}
