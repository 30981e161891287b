/// <summary>
/// One big bomb at each target.
/// </summary>
public class CCDaZhaDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.parabole; }
    }
}
