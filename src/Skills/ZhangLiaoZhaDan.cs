/// <summary>A run of three bombs at each target.</summary>
public class ZhangLiaoZhaDan : SuperSkillBase
{
    public ZhangLiaoZhaDan() : base(Unit.BombPath.parabole, 3) { }
}
