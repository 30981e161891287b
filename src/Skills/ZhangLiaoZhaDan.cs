/// <summary>
/// A run of three bombs at each target.
/// </summary>
public class ZhangLiaoZhaDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.parabole; }
    }

    protected override int pieces
    {
        get { return 3; }
    }
}
