using System.Collections;
using UnityEngine;

/// <summary>
/// A copter (a pet): it flies in along its plane path and makes a firing run on its turn.
/// </summary>
public class Copter : FightUnit
{
    public CopterMove tracker;
    public Transform enterWaypoint;
    public Transform standWaypoint;
    public Transform fireWaypoint;

    protected override BombPath bombPath
    {
        get { return BombPath.missle; }
    }

    protected override void onMove()
    {
        gameObject.SetActive(true);
        setBodyVisible(true);
        _transform.position = enterWaypoint.position;
        StartCoroutine(flyTo(standWaypoint, new CallBack(this.onStandReached)));
    }

    private void onStandReached()
    {
        stand();
        BattleControl.GetInstance().onEnter(this);
    }

    /// <summary>
    /// Flies to the fire waypoint, fires, flies back and ends the turn.
    /// </summary>
    protected override void onFire()
    {
        StartCoroutine(flyTo(fireWaypoint, new CallBack(this.onFireWaypointReached)));
    }

    private void onFireWaypointReached()
    {
        fireBombs(new CallBack(this.onFireRunDone));
    }

    private void onFireRunDone()
    {
        StartCoroutine(flyTo(standWaypoint, new CallBack(this.endTurn)));
    }

    private IEnumerator flyTo(Transform waypoint, CallBack onArrive)
    {
        tracker.target = waypoint;
        tracker.enabled = true;
        while ((_transform.position - waypoint.position).magnitude > 0.1f)
        {
            yield return null;
        }
        tracker.enabled = false;
        onArrive();
    }
}
