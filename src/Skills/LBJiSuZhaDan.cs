/// <summary>Four quick bombs at each target.</summary>
public class LBJiSuZhaDan : SuperSkillBase
{
    public LBJiSuZhaDan() : base(Unit.BombPath.parabole, 4) { }
}
