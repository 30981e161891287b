namespace Battle
{
    /// <summary>
    /// Damage or repair over time taken before an attack.
    /// </summary>
    public class BuffDamageData
    {
        public int type;
        public int value;
    }
}
