/// <summary>
/// Two fire bombs at each target.
/// </summary>
public class LMRanShaoDan : SuperSkillBase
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
