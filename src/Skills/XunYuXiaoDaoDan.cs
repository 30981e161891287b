/// <summary>Three small missiles at each target.</summary>
public class XunYuXiaoDaoDan : SuperSkillBase
{
    public XunYuXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
