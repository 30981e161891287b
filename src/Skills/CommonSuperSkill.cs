/// <summary>One shell at each target.</summary>
public class CommonSuperSkill : SuperSkillBase
{
    public CommonSuperSkill() : base(Unit.BombPath.line, 1) { }
}
