/// <summary>Two shells at each target.</summary>
public class TaiShiCiPaoDan : SuperSkillBase
{
    public TaiShiCiPaoDan() : base(Unit.BombPath.line, 2) { }
}
