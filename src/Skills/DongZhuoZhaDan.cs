/// <summary>Two bombs at each target.</summary>
public class DongZhuoZhaDan : SuperSkillBase
{
    public DongZhuoZhaDan() : base(Unit.BombPath.parabole, 2) { }
}
