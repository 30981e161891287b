/*
 * Plain fields for one unit of the server's reply, with no behaviour of their own; dmg_factor
 * starts as an empty array rather than null, so its length can be read before anything fills it.
 */
namespace Battle
{
    /// <summary>
    /// A unit as the server's reply describes it.
    /// </summary>
    public class UnitData
    {
        public int id;
        public int type;
        public string name;
        public long maxHp;
        public long hp;
        public int energy;
        public int initenergy;
        public int enterTime;
        public int flag;
        public int color;
        public int techColor;
        public int techFloor;
        public int starLevel;
        public int[] dmg_factor = new int[0];
        public int petAttrType;
        public int petAttrValue;
    }
}
