/// <summary>Two fire bombs at each target.</summary>
public class LMRanShaoDan : SuperSkillBase
{
    public LMRanShaoDan() : base(Unit.BombPath.parabole, 2) { }
}
