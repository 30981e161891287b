/// <summary>
/// Two looping fuel bombs at each target.
/// </summary>
public class ZYQiYouDian : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.turnloop; }
    }

    protected override int pieces
    {
        get { return 2; }
    }
}
