/// <summary>
/// A unit whose bombs fly along the line path.
/// </summary>
public class Tank : FightUnit
{
    protected override BombPath bombPath
    {
        get { return BombPath.line; }
    }
}
