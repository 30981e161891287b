using Battle;
using UnityEngine;

/// <summary>
/// A super skill: it fires its pieces at every target of the once along its bomb path, each
/// landing hitting its target as piece index of total, and ends the unit's turn after the last.
/// </summary>
public class SuperSkillBase : MonoBehaviour
{
    private readonly Unit.BombPath path;
    private readonly int pieces;

    protected SuperSkillBase(Unit.BombPath path, int pieces)
    {
        this.path = path;
        this.pieces = pieces;
    }

    /// <summary>onEnd, when given, runs as the turn ends.</summary>
    public void begin(Unit unit, OnceData once, Unit.CallBack onStart = null, Unit.CallBack onEnd = null)
    {
        if (onStart != null)
        {
            onStart();
        }
        unit.state = Unit.UnitState.fire;
        BombManager.getInstance().fireOnce(((FightUnit)unit).firePoint.position, once, path, pieces, () =>
        {
            unit.stand();
            unit.nextOnce(0.5f);
            if (onEnd != null)
            {
                onEnd();
            }
        });
    }
}
