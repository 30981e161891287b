/// <summary>One big missile at each target.</summary>
public class ZhuGeLiangDaDaoDan : SuperSkillBase
{
    public ZhuGeLiangDaDaoDan() : base(Unit.BombPath.missle, 1) { }
}
