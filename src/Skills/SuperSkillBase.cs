using Battle;
using UnityEngine;

/// <summary>
/// A super skill: it fires its pieces at every target of the once along its bomb path, each
/// landing hitting its target as piece index of total, and ends the unit's turn after the last.
/// </summary>
public abstract class SuperSkillBase : MonoBehaviour
{
    private Unit unit;
    private Unit.CallBack onEnd;

    protected abstract Unit.BombPath bombPath { get; }

    protected virtual int pieces
    {
        get { return 1; }
    }

    /// <summary>
    /// onEnd, when given, runs as the turn ends.
    /// </summary>
    public void begin(Unit unit, OnceData once, Unit.CallBack onStart = null, Unit.CallBack onEnd = null)
    {
        if (onStart != null)
        {
            onStart();
        }
        this.unit = unit;
        this.onEnd = onEnd;
        unit.state = Unit.UnitState.fire;
        BombManager.getInstance().fireOnce(((FightUnit)unit).firePoint.position, once, bombPath, pieces, new Unit.CallBack(this.onPiecesLanded));
    }

    private void onPiecesLanded()
    {
        unit.stand();
        unit.nextOnce(0.5f);
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
