/// <summary>
/// A unit whose bombs fly along the parabole path.
/// </summary>
public class Warship : FightUnit
{
    protected override BombPath bombPath
    {
        get { return BombPath.parabole; }
    }
}
