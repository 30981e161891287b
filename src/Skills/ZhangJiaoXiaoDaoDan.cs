/// <summary>Three small missiles at each target.</summary>
public class ZhangJiaoXiaoDaoDan : SuperSkillBase
{
    public ZhangJiaoXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
