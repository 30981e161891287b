/// <summary>Three small missiles at each target.</summary>
public class XiaHouDunXiaoDaoDan : SuperSkillBase
{
    public XiaHouDunXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
