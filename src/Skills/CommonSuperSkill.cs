/// <summary>
/// One shell at each target.
/// </summary>
public class CommonSuperSkill : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.line; }
    }
}
