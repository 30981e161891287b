/// <summary>Three small missiles at each target.</summary>
public class PangTongXiaoDaoDan : SuperSkillBase
{
    public PangTongXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
