/// <summary>Two looping fuel bombs at each target.</summary>
public class ZYQiYouDian : SuperSkillBase
{
    public ZYQiYouDian() : base(Unit.BombPath.turnloop, 2) { }
}
