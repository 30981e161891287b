/// <summary>
/// A unit whose bombs fly along the turnloop path.
/// </summary>
public class Fantan : FightUnit
{
    protected override BombPath bombPath
    {
        get { return BombPath.turnloop; }
    }
}
