/*
 * Drives whole battles from Lua reply scripts to their end and checks the final unit health, the
 * damage and skill texts shown, and the teardown of pools, tanks, HP bars and camera blur. `reply`
 * finds a stub script on disk and wraps it in a `dofile` chunk; the `Battles` helpers start the
 * battle with it. The "battle" collection keeps xUnit from running these tests in parallel with
 * other classes that share the scene and its singletons.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Battles;

[Collection("battle")]
public class EndTests
{
    /// <summary>
    /// Walks up from the test binary's directory, one parent at a time, until
    /// `stubs/server/&lt;name&gt;` exists. It then builds a `dofile` call whose path sits in a Lua
    /// long-bracket string, so backslashes in Windows paths are not read as escapes.
    /// </summary>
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
        // Health values pair with the ids by position: ally 1 ends at 900, allies 2–5 at 1000, and
        // enemies 11–14 at 0.
        Assert.Equal(new long[] { 900, 1000, 1000, 1000, 1000, 0, 0, 0, 0 }, new[] { 1, 2, 3, 4, 5, 11, 12, 13, 14 }.Select(id => BattleHost.units[id].heath));
        Assert.All(new[] { 1, 2, 3, 4, 5, 7 }, id => Assert.True(BattleHost.units[id].isAlive));
        Assert.All(new[] { 11, 12, 13, 14 }, id => Assert.False(BattleHost.units[id].isAlive));
        Assert.Contains("Piercing Shot", Shown());
        Assert.Contains("Total DMG 1200", Shown());
        Blur blur = battle.mainCamera.GetComponent<Blur>();
        // The blur reaches 5 iterations after the end, within a 2-second wait.
        Assert.True(Run(() => blur.iterations == 5, 2f));
        // Each entry is a parent/child path. The parent must still exist, because `Find` on it is
        // dereferenced; only the child pool must be gone.
        foreach (string pool in new[] { "Game/EffectPool", "Game/BombPool", "Game/AudioPool", "Game/BuffPool", "UIRoot2D/UIPool" })
        {
            string[] path = pool.Split('/');
            Assert.Null(GameObject.Find(path[0]).transform.Find(path[1]));
        }
        Assert.Equal(0, GameObject.Find("Game/Tanks").transform.childCount);
        Assert.Equal(0, GameObject.Find("Game/HpBar").transform.childCount);
        Assert.Null(SkillEffectPool.getInstance());
        Assert.Null(Battle.UIPool.getInstance());
        // Opening the review turns the end-of-battle blur off and resets its iterations to 0.
        battle.onBattleReview();
        Assert.False(blur.enabled);
        Assert.Equal(0, blur.iterations);
    }

    [Fact]
    public void ThreeStagesPassOverTheDeadAndDriveTheRevivedWithATankAndACopterEnteringTogether()
    {
        // Across the three stages, the hit values 101 to 110 are each used once, so the texts
        // shown reveal which records played and in what order. Unit 7 attacks in stage 2 without
        // being listed there, so records must reach units carried over from stage 1.
        string stage1 = string.Join(", ", Unit(1, 1, "Tank"), Unit(2, 1, "Tank", 1000, "enterTime = 1"), Unit(4, 1, "Tank"), Unit(7, 5, "Copter"), Unit(11, 1, "Tank"), Unit(12, 1, "Tank")) + "|"
            + string.Join(", ", Once(11, 1, Hit(1, 11, 0, 101)), Once(2, 12, Hit(12, 2, 800, 102)), Once(7, 11, Hit(11, 7, 0, 103)),
                Once(12, 4, Hit(4, 12, 900, 104), ",\"otherList\":[{\"targetId\":1,\"effectType\":18,\"hp\":1000}]"), Once(4, 12, Hit(12, 4, 0, 105)));
        string stage2 = string.Join(", ", Unit(1, 1, "Tank"), Unit(4, 1, "Tank"), Unit(13, 1, "Tank")) + "|"
            + string.Join(", ", Once(13, 4, Hit(4, 13, 0, 106)), Once(1, 13, Hit(13, 1, 500, 107)), Once(13, 1, Hit(1, 13, 800, 108)), Once(7, 13, Hit(13, 7, 0, 109)));
        string stage3 = Unit(1, 1, "Tank") + ", " + Unit(14, 1, "Tank") + "|" + Once(1, 14, Hit(14, 1, 0, 110));
        Start(Reply("story = { { time = 5, allies = '2,7' } }", stage1, stage2, stage3));
        Assert.True(BattleHost.RunToEnd(600f));
        // `Range(101, 10)` yields 101..110, so this expects exactly "-101" through "-110" in that
        // order.
        Assert.Equal(Enumerable.Range(101, 10).Select(v => "-" + v), Shown().Where(t => t.StartsWith("-")));
    }

    [Fact]
    public void TheStoryReplyEndsWithItsCg()
    {
        Start(reply("story.lua"));
        Assert.True(BattleHost.RunToEnd(600f));
        // The story script leaves allies 1 and 2 at 700 and both enemies at 0.
        Assert.Equal(new long[] { 700, 700, 0, 0 }, new[] { 1, 2, 11, 12 }.Select(id => BattleHost.units[id].heath));
        Assert.Null(GameObject.Find("UIRoot2D/cg_story"));
    }
}
