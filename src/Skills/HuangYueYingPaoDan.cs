/// <summary>Two shells at each target.</summary>
public class HuangYueYingPaoDan : SuperSkillBase
{
    public HuangYueYingPaoDan() : base(Unit.BombPath.line, 2) { }
}
