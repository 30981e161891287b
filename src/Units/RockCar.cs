/// <summary>
/// A unit whose bombs fly along the missle path.
/// </summary>
public class RockCar : FightUnit
{
    protected override BombPath bombPath
    {
        get { return BombPath.missle; }
    }
}
