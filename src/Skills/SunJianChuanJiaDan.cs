/// <summary>
/// One armour-piercing shell at each target.
/// </summary>
public class SunJianChuanJiaDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.line; }
    }
}
