/// <summary>
/// Two bombs at each target.
/// </summary>
public class DongZhuoZhaDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.parabole; }
    }

    protected override int pieces
    {
        get { return 2; }
    }
}
