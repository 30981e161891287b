/// <summary>Three small missiles at each target.</summary>
public class LuSuXiaoDaoDan : SuperSkillBase
{
    public LuSuXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
