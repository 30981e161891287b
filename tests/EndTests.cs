using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Battles;

[Collection("battle")]
public class EndTests
{
    private static string reply(string name)
    {
        DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs/server", name)))
        {
            dir = dir.Parent;
        }
        return "dofile([[" + Path.Combine(dir.FullName, "stubs/server", name) + "]])";
    }

    [Fact]
    public void TheSampleReplyPlaysToItsEndAndTearsDown()
    {
        BattleControl battle = Start(reply("sample.lua"));
        Assert.True(BattleHost.RunToEnd(600f));
        Assert.Equal(new long[] { 900, 1000, 1000, 1000, 1000, 0, 0, 0, 0 }, new[] { 1, 2, 3, 4, 5, 11, 12, 13, 14 }.Select(id => BattleHost.units[id].heath));
        Assert.All(new[] { 1, 2, 3, 4, 5, 7 }, id => Assert.True(BattleHost.units[id].isAlive));
        Assert.All(new[] { 11, 12, 13, 14 }, id => Assert.False(BattleHost.units[id].isAlive));
        Assert.Contains("Piercing Shot", Shown());
        Assert.Contains("Total DMG 1200", Shown());
        Blur blur = battle.mainCamera.GetComponent<Blur>();
        Assert.True(Run(() => blur.iterations == 5, 2f));
        foreach (string pool in new[] { "Game/EffectPool", "Game/BombPool", "Game/AudioPool", "Game/BuffPool", "UIRoot2D/UIPool" })
        {
            string[] path = pool.Split('/');
            Assert.Null(GameObject.Find(path[0]).transform.Find(path[1]));
        }
        Assert.Equal(0, GameObject.Find("Game/Tanks").transform.childCount);
        Assert.Equal(0, GameObject.Find("Game/HpBar").transform.childCount);
        Assert.Null(SkillEffectPool.getInstance());
        Assert.Null(Battle.UIPool.getInstance());
        battle.onBattleReview();
        Assert.False(blur.enabled);
        Assert.Equal(0, blur.iterations);
    }

    [Fact]
    public void TheStoryReplyEndsWithItsCg()
    {
        Start(reply("story.lua"));
        Assert.True(BattleHost.RunToEnd(600f));
        Assert.Equal(new long[] { 700, 700, 0, 0 }, new[] { 1, 2, 11, 12 }.Select(id => BattleHost.units[id].heath));
        Assert.Null(GameObject.Find("UIRoot2D/cg_story"));
    }
}
