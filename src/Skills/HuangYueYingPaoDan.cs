/// <summary>
/// Two shells at each target.
/// </summary>
public class HuangYueYingPaoDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.line; }
    }

    protected override int pieces
    {
        get { return 2; }
    }
}
