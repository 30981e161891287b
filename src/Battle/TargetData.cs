namespace Battle
{
    /// <summary>
    /// What one attack does to one target.
    /// </summary>
    public class TargetData
    {
        public int targetId;
        public int attackId;
        public long hp;
        public int anger;
        public int value;
        public int effectType;
        public bool isDodge;
        public bool isCrit;
        public int revertHpValue;
        public int backHitValue;
        public HitData[] hitList = new HitData[0];
    }
}
