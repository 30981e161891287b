/// <summary>Two missiles at each target.</summary>
public class LuZhiDaoDan : SuperSkillBase
{
    public LuZhiDaoDan() : base(Unit.BombPath.missle, 2) { }
}
