using UnityEngine;

/// <summary>
/// The pool of the buff markers shown on units (Game/BuffPool).
/// </summary>
public class BuffPool : ScenePool<BuffPool>
{
    // Display types 1 and 2 (damage and heal) get no marker.
    public enum Type
    {
        damage = 1,
        heal = 2,
        attack_up = 3,
        attack_down = 4,
        defense_up = 5,
        defense_down = 6,
        burn = 7,
        repair = 8,
        stun = 9,
        shield = 10,
    }

    /// <summary>
    /// The display type of a hit type: energy changes and unknown types show as damage.
    /// </summary>
    public static int getShowEffectType(int hitType)
    {
        switch (hitType)
        {
            case 2: return (int)Type.heal;
            case 3: return (int)Type.attack_up;
            case 7: return (int)Type.attack_down;
            case 9: return (int)Type.defense_up;
            case 10: return (int)Type.defense_down;
            case 6: case 8: case 15: return (int)Type.burn;
            case 16: return (int)Type.repair;
            case 11: return (int)Type.stun;
            case 12: return (int)Type.shield;
        }
        return (int)Type.damage;
    }

    public Transform getBuff(Type type)
    {
        return spawn("Effect/Buff/" + type);
    }

    public void destoryBuff(Transform buff)
    {
        despawn(buff);
    }
}
