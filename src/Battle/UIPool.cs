using UnityEngine;

namespace Battle
{
    /// <summary>
    /// The pool of the battle numbers, lods and cut-ins (UIRoot2D/UIPool).
    /// </summary>
    public class UIPool : ScenePool<UIPool>
    {
        public enum Type
        {
            total,
            health,
            damage,
            crit,
            buff,
            anger,
            cutinskill,
            mulDmg,
        }

        /// <summary>
        /// The total has a prefab of its own, so it is never a number that another holder handed back.
        /// </summary>
        public Transform getBattleNumber(Type type)
        {
            if (type == Type.total)
            {
                return spawn("UIPrefab/SceneBattle/FightNum/TotalPrefab");
            }
            return spawn(type == Type.cutinskill ? "UIPrefab/SceneBattle/CutInSkill" : "UIPrefab/SceneBattle/FightNum/NumberPrefab");
        }

        /// <summary>
        /// The lod of that id, null where there is none.
        /// </summary>
        public Transform getLod(int id)
        {
            return spawn("UIPrefab/SceneBattle/Lod/" + id);
        }

        public void destoryBattleNumber(Transform number)
        {
            despawn(number);
        }
    }
}
