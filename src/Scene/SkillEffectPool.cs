using UnityEngine;

/// <summary>
/// The pool of the select, assist and tip effects (Game/EffectPool).
/// </summary>
public class SkillEffectPool : ScenePool<SkillEffectPool>
{
    public enum Type
    {
        unit_select1,
        unit_select2,
        assist_line,
        fitfire_select,
        common_self_tip,
        common_red_tip,
        common_enemy_tip,
    }

    public Transform getBattleEffect(Type type)
    {
        return spawn("Effect/Battle/" + type);
    }

    public void destoryBattleEffect(Transform effect)
    {
        despawn(effect);
    }
}
