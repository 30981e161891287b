/// <summary>
/// Two missiles at each target.
/// </summary>
public class LuZhiDaoDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.missle; }
    }

    protected override int pieces
    {
        get { return 2; }
    }
}
