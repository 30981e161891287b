using UnityEngine;

/// <summary>
/// A bunker: it does not drive, and it keeps a firing effect running between rounds.
/// </summary>
public class Bunker : FightUnit
{
    private GameObject fightEffect;

    protected override BombPath bombPath
    {
        get { return BombPath.line; }
    }

    public void beginBunkerFight()
    {
        if (isAlive && fightEffect == null)
        {
            fightEffect = NGUITools.AddChild(firePoint.gameObject, PrefabPool.GetInstance().GetPrefab("Effect/Battle/Bunker_Fire"));
            anim.Play(anim_attack);
        }
    }

    public void clearBunker()
    {
        if (fightEffect != null)
        {
            Destroy(fightEffect);
            fightEffect = null;
        }
    }
}
