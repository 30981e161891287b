namespace Battle
{
    /// <summary>
    /// A buff that ends.
    /// </summary>
    public class BuffRemoveInfo
    {
        public int type;
    }
}
