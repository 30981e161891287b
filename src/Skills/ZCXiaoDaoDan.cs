/// <summary>Three small missiles at each target.</summary>
public class ZCXiaoDaoDan : SuperSkillBase
{
    public ZCXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
