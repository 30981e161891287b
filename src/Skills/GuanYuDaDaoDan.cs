/// <summary>
/// One big missile at each target.
/// </summary>
public class GuanYuDaDaoDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.missle; }
    }
}
