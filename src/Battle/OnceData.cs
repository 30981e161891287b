using System.IO;
using Newtonsoft.Json;

namespace Battle
{
    /// <summary>
    /// One attack turn of the server's record, built by the Lua fight module.
    /// </summary>
    public class OnceData
    {
        public int attackId;
        public int assistAttackId;
        public int assistAttackId2;
        public int targetType;
        public long beforeAttackHp;
        public long hp;
        public int beforeAttackAnger;
        public int anger;
        public long skillId;
        public string skillPic;
        public int nextAttackId;
        public int superSkillType;
        public int skillEffectType;
        public BuffRemoveInfo[] removeList;
        public BuffDamageData[] damageList;
        public TargetData[] hitList;
        public TargetData[] otherList;
        public bool isAlive;
        public int suckValue;
        public int delay;

        private StringWriter writer;

        /// <summary>
        /// Every list empty and a fresh writer for the record.
        /// </summary>
        public static OnceData create()
        {
            OnceData once = new OnceData();
            once.removeList = new BuffRemoveInfo[0];
            once.damageList = new BuffDamageData[0];
            once.hitList = new TargetData[0];
            once.otherList = new TargetData[0];
            once.writer = new StringWriter();
            return once;
        }

        public StringWriter getWriter()
        {
            return writer;
        }

        /// <summary>
        /// Reads the JSON record written to the writer into this object; fields it leaves out keep
        /// their values.
        /// </summary>
        public void parseData()
        {
            JsonConvert.PopulateObject(writer.ToString(), this);
        }
    }
}
