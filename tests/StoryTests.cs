/*
 * Runs story entries from the reply (scene animations, boss and unit entries, a cg and missile
 * sequences) and checks that each hands control on to the next step until the fight's record shows
 * "-300". The shared `fight` is a duel, a late tank 2 and one record. Waiting is done through the
 * `Battles` helpers `Run` and `Until`.
 */
using UnityEngine;
using Xunit;
using static Battles;

[Collection("battle")]
public class StoryTests
{
    private static readonly string fight = Duel + ", " + Unit(2, 1, "Tank", 1000, "enterTime = 1") + "|" + Once(1, 0, Hit(11, 1, 700, 300));

    [Fact]
    public void AStoryFightLooksOverTheSceneOpensTheBossDoorThenTheAlliesComeIn()
    {
        // The entries run in order: after the scene look, enemy 11 enters through the boss door
        // with camera 1. Only after that do allies 1 and 2 move, by which time 11 stands in place.
        Start(Reply("isStory = true, story = { { time = 0, anim = 'look_scene' }, { time = 0, enter = '11', camera = 1 }, { time = 0, allies = '1,2' } }", fight));
        Assert.Equal(Unit.UnitState.stand, U(11).state);
        Assert.True(Run(() => U(11).state == Unit.UnitState.move));
        Assert.Equal(Unit.UnitState.stand, U(1).state);
        Assert.True(Run(() => U(1).state == Unit.UnitState.move));
        Assert.Equal(U(11).standPosition, U(11)._transform.position);
        Assert.Equal(CameraMove.Model.tankEnter, BattleControl.GetInstance().mainCamera.GetComponent<CameraMove>().model);
        Assert.True(Until("-300"));
        Assert.Equal(U(1).standPosition, U(1)._transform.position);
    }

    [Fact]
    public void AniStartLooksOverTheSceneAndTheEntryHitsTheTanks()
    {
        // The `ani_start` look shakes the camera, and the enter step sets enemy 11 moving.
        Start(Reply("isStory = true, story = { { time = 0, anim = 'ani_start' }, { time = 0, enter = '1,11', camera = 0 } }", fight));
        ShakeCamera shake = BattleControl.GetInstance().mainCamera.GetComponent<ShakeCamera>();
        Assert.True(Run(() => shake.isShaking));
        Assert.Equal(Unit.UnitState.move, U(11).state);
        Assert.True(Until("-300"));
    }

    [Fact]
    public void TheMissileAnimationsHandTheStoryOnToTheEnd()
    {
        // The missile control is added to the battle's own object, holds enemy 11 until its entry,
        // and is destroyed by the end.
        BattleControl battle = Start(Reply("story = { { time = 0, anim = 'ani_feidandianhuo', param = 0 }, { time = 0, anim = 'ani_feidanfeixing' }, { time = 0, enter = '1,11' }, { time = 4, anim = 'ani_feidanbaozha' } }", fight));
        StoryBombControl bomb = StoryBombControl.GetInstance();
        Assert.Same(battle.gameObject, bomb.gameObject);
        Assert.Equal(Unit.UnitState.stand, U(11).state);
        Assert.True(Run(() => U(11).state == Unit.UnitState.move));
        Assert.True(Until("-300"));
        Assert.True(BattleHost.RunToEnd(30f));
        Assert.False(bomb);
    }

    [Fact]
    public void TheBlastWithNoMissileControlEndsTheFight()
    {
        // The blast alone, with no launch or flight before it, still lets the record play and the
        // battle end.
        Start(Reply("story = { { time = 4, anim = 'ani_feidanbaozha' } }", fight));
        Assert.True(BattleHost.RunToEnd(60f));
        Assert.Contains("-300", Shown());
    }

    [Fact]
    public void ACgAtTheEnterTimeIsFollowedByTheAllies()
    {
        // The cg plays on the BattleHp sorting layer. Unit 2 stands until the movie is destroyed,
        // and then moves.
        Start(Reply("story = { { time = 5, cg = 'CG/cg_story' }, { time = 5, allies = '2' } }", fight));
        Assert.True(Run(() => GameObject.Find("UIRoot2D/cg_story") != null));
        GameObject movie = GameObject.Find("UIRoot2D/cg_story");
        Assert.Equal(SortingLayer.NameToID("BattleHp"), movie.transform.Find("VideoManager").GetComponent<MeshRenderer>().sortingLayerID);
        Assert.Equal(Unit.UnitState.stand, U(2).state);
        Assert.True(Run(() => U(2).state == Unit.UnitState.move));
        Assert.False(movie);
        Assert.True(Until("-300"));
    }

    [Fact]
    public void ThePortAndForestCutscenesHandTheStoryOn()
    {
        // Each cutscene hands on to the next; the forest cutscene creates its control before enemy
        // 11 enters.
        Start(Reply("isStory = true, story = { { time = 0, anim = 'cg_3_6_1' }, { time = 0, anim = 'cg_3_6_2' }, { time = 0, anim = 'cg_3_6_4' }, { time = 0, anim = 'cg_end' }, { time = 0, anim = 'cg_4_7_1' }, { time = 0, enter = '1,11' } }", fight));
        Assert.Equal(Unit.UnitState.stand, U(11).state);
        Assert.True(Run(() => StoryForestControl.getInstance() != null));
        Assert.True(Run(() => U(11).state == Unit.UnitState.move));
        Assert.True(Until("-300"));
    }

    [Fact]
    public void AnAnimationThatIsNotListedDoesNothing()
    {
        BattleControl battle = Start(Reply("", fight));
        // Neither an unlisted name nor a missing one creates a story control or a bomb control,
        // and the fight still reaches its record.
        battle.play3DAnim("cg_3_6_3", 0);
        battle.play3DAnim("no_such_anim", 0);
        Assert.Null(GameObject.Find("StoryControl"));
        Assert.Null(battle.GetComponent<StoryBombControl>());
        Assert.True(Until("-300"));
    }
}
