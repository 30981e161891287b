/// <summary>
/// Three small missiles at each target.
/// </summary>
public class PangTongXiaoDaoDan : SuperSkillBase
{
    protected override Unit.BombPath bombPath
    {
        get { return Unit.BombPath.missle; }
    }

    protected override int pieces
    {
        get { return 3; }
    }
}
