/// <summary>One armour-piercing shell at each target.</summary>
public class SunJianChuanJiaDan : SuperSkillBase
{
    public SunJianChuanJiaDan() : base(Unit.BombPath.line, 1) { }
}
