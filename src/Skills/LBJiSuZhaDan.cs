/// <summary>
/// Four quick bombs at each target.
/// </summary>
public class LBJiSuZhaDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.parabole; }
    }

    protected override int pieces
    {
        get { return 4; }
    }
}
