namespace Battle
{
    /// <summary>
    /// One effect on a target: a buff added (type, value) and the buffs it removes.
    /// </summary>
    public class HitData
    {
        public int type;
        public int value;
        public BuffRemoveInfo[] buffRemoveList = new BuffRemoveInfo[0];
    }
}
