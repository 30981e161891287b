using Battle;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies pooled bombs along a bomb path over time and calls back on each landing (Game/BombPool).
/// </summary>
public class BombManager : ScenePool<BombManager>
{
    public static float bombSpeed = 40f;

    private class Flight
    {
        public Transform bomb;
        public Vector3 from;
        public Transform to;
        public Unit.BombPath path;
        public float time;
        public float duration;
        public Unit.CallBack onLand;
    }

    /// <summary>
    /// The bombs of one once: the pieces per target, how many are still to land, and what runs
    /// after the last.
    /// </summary>
    private class Volley
    {
        public int pieces;
        public int left;
        public Unit.CallBack onDone;
    }

    /// <summary>
    /// One bomb of a volley: its landing hits its target as piece index of the volley's pieces.
    /// </summary>
    private class Landing
    {
        public Unit unit;
        public TargetData target;
        public int index;
        public Volley volley;

        public void onLand()
        {
            unit.hit(target, index, volley.pieces);
            volley.left--;
            if (volley.left == 0)
            {
                volley.onDone();
            }
        }
    }

    private readonly List<Flight> flights = new List<Flight>();

    /// <summary>
    /// A bomb from a point to a target along path; onLand runs when it lands.
    /// </summary>
    public void fire(Vector3 from, Transform to, Unit.BombPath path, Unit.CallBack onLand)
    {
        Flight flight = new Flight();
        flight.bomb = spawn("Effect/Bomb/" + path);
        flight.bomb.position = from;
        flight.from = from;
        flight.to = to;
        flight.path = path;
        flight.duration = Mathf.Clamp((to.position - from).magnitude / bombSpeed, 0.2f, 2f);
        flight.onLand = onLand;
        flights.Add(flight);
    }

    /// <summary>
    /// One bomb of pieces per target of the once, each landing hitting its target; onDone after the
    /// last.
    /// </summary>
    public void fireOnce(Vector3 from, OnceData once, Unit.BombPath path, int pieces, Unit.CallBack onDone)
    {
        Volley volley = new Volley();
        volley.pieces = pieces;
        volley.left = once.hitList.Length * pieces;
        volley.onDone = onDone;
        foreach (TargetData target in once.hitList)
        {
            Unit unit = BattleControl.GetInstance().getUnitById(target.targetId);
            for (int i = 0; i < pieces; i++)
            {
                Landing landing = new Landing();
                landing.unit = unit;
                landing.target = target;
                landing.index = i;
                landing.volley = volley;
                fire(from + Vector3.up * i, unit.skillHitPoint, path, new Unit.CallBack(landing.onLand));
            }
        }
    }

    void Update()
    {
        // After the teardown (destory) no bomb lands any more.
        if (_instance != this)
        {
            return;
        }
        foreach (Flight flight in flights.ToArray())
        {
            flight.time += Time.deltaTime * Unit.bombFlySpeedScale;
            float t = Mathf.Clamp01(flight.time / flight.duration);
            Vector3 to = flight.to ? flight.to.position : flight.bomb.position;
            Vector3 line = Vector3.Lerp(flight.from, to, t);
            float arc = 4f * t * (1f - t) * (to - flight.from).magnitude;
            Vector3 side = Vector3.Cross(to - flight.from, Vector3.up).normalized;
            switch (flight.path)
            {
                case Unit.BombPath.parabole: line = line + Vector3.up * arc * 0.3f; break;
                case Unit.BombPath.missle: line = line + Vector3.up * arc * 0.1f; break;
                case Unit.BombPath.turnloop: line = line + side * arc * 0.2f; break;
            }
            flight.bomb.position = line;
            if (t >= 1f)
            {
                flights.Remove(flight);
                despawn(flight.bomb);
                BombAudioManager.getInstance().playBomb(to);
                flight.onLand();
            }
        }
    }
}
