/// <summary>Two bombs at each target.</summary>
public class ZhaoYunZhaDan : SuperSkillBase
{
    public ZhaoYunZhaDan() : base(Unit.BombPath.parabole, 2) { }
}
