/// <summary>One big bomb at each target.</summary>
public class CCDaZhaDan : SuperSkillBase
{
    public CCDaZhaDan() : base(Unit.BombPath.parabole, 1) { }
}
