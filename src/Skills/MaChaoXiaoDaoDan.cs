/// <summary>Three small missiles at each target.</summary>
public class MaChaoXiaoDaoDan : SuperSkillBase
{
    public MaChaoXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
