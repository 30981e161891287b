/// <summary>One big missile at each target.</summary>
public class GuanYuDaDaoDan : SuperSkillBase
{
    public GuanYuDaDaoDan() : base(Unit.BombPath.missle, 1) { }
}
