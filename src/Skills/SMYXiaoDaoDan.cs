/// <summary>Three small missiles at each target.</summary>
public class SMYXiaoDaoDan : SuperSkillBase
{
    public SMYXiaoDaoDan() : base(Unit.BombPath.missle, 3) { }
}
