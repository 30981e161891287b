using UnityEngine;

/// <summary>
/// What the unit types share: the model's Animation and points, and a turn that fires one bomb
/// at each target of the once along the type's bomb path and ends after the last landing.
/// </summary>
public abstract class FightUnit : Unit
{
    private static readonly string[] firePointPaths =
    {
        "Root/dipan/houzuoli/RotationPoint/FirePoint",
        "Root/dipan/RotationPoint2/RotationPoint/FirePoint",
        "Root/Dummy001/houzuoli/RotationPoint01/RotationPoint/FirePoint",
        "Root/dipan/RotationPoint/FirePoint",
        "Root/FirePoint",
    };

    public Transform firePoint { get; private set; }
    private CallBack onBombsDone;

    protected abstract BombPath bombPath { get; }

    public override void onLoad()
    {
        anim = unitModel.GetComponent<Animation>();
        BloodPoint = unitModel.Find("Root/BloodPoint");
        if (BloodPoint == null)
        {
            BloodPoint = _transform;
        }
        hitPoint = unitModel.Find("Root/HitPoint");
        foreach (string path in firePointPaths)
        {
            if (firePoint == null)
            {
                firePoint = unitModel.Find(path);
            }
        }
        if (firePoint == null)
        {
            firePoint = _transform;
        }
    }

    protected override void onFire()
    {
        fireBombs(new CallBack(this.endTurn));
    }

    /// <summary>
    /// Hands the fight on to the next once.
    /// </summary>
    protected void endTurn()
    {
        nextOnce(0.5f);
    }

    protected void fireBombs(CallBack onDone)
    {
        anim.Play(anim_attack);
        onBombsDone = onDone;
        _bombManager.fireOnce(firePoint.position, _once, bombPath, 1, new CallBack(this.onBombsLanded));
    }

    private void onBombsLanded()
    {
        stand();
        onBombsDone();
    }
}
