/*
 * Brings up battles from reply strings and checks what `Start` builds and how the opening plays
 * out. This covers stage positions and camera settings per render level and map, the class, HP bar
 * and path of each unit type, and the enemy, pet, path and normal allied entries that lead into
 * the first round. It also checks the round's prelude, stages without records, fight jumps, and
 * direct camera, HP-bar, revive and shake calls. Most tests wait for the "-300" text to confirm
 * the first record played.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Battles;

[Collection("battle")]
public class SceneTests
{
    /// <summary>
    /// A duel plus a single record whose hit shows "-300".
    /// </summary>
    private static readonly string oneRecord = Duel + "|" + Once(1, 11, Hit(11, 1, 700, 300));

    [Fact]
    public void StartBuildsTheStageAndBeginsTheFight()
    {
        // At 1280x960 the field of view comes out as 33. Height is set back to 720 afterwards so
        // later tests see 1280x720, where 219 expects 25.
        Screen.width = 1280;
        Screen.height = 960;
        // The economic render level turns off glow, fog, reflection, bloom and shadow casting on
        // every scene mesh, as asserted below.
        BattleControl battle = Start(Reply("", Duel), game => game.gameRenderLevel = GameControl.RenderLevel.economic);
        Screen.height = 720;
        Assert.Equal(new Vector3(0, 0, 90), battle.battleAttackPositions[0]);
        Assert.Equal(new Vector3(0, 0, 150), battle.battleDefensePositions[0]);
        Assert.Equal(new Vector3(0, 0, 40), battle.battleDirections[0]);
        // The speed scale is compared to 3 decimal places.
        Assert.Equal(0.75f, battle.battleSpeedScale[0], 3);
        Assert.Equal(new Vector3(0, 0, 280), battle.battleCenterPositions[2]);
        Camera camera = battle.mainCamera.GetComponent<Camera>();
        Assert.Equal(33f, camera.fieldOfView);
        Assert.False(battle.mainCamera.GetComponent<HDRGlow>().enabled);
        Assert.False(RenderSettings.fog);
        Assert.False(battle.mainCamera.GetComponent<ReflectionFx>().enabled);
        Assert.False(battle.mainCamera.GetComponent<Bloom>().enabled);
        Assert.True(battle.mainCamera.GetComponent<RotateCamera>().isCanUpRotate);
        Assert.False(battle._planeScript.gameObject.activeSelf);
        GameObject scene = GameObject.Find("desert");
        Assert.All(scene.GetComponentsInChildren<MeshRenderer>(), r => Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, r.shadowCastingMode));
        // The camera starts 40 behind the first stage's attack position and 10 up; then the entry moves it.
        Assert.NotNull(U(1));
        Assert.NotNull(U(11));
        // Enemy 11 is already moving when `Start` returns.
        Assert.Equal(Unit.UnitState.move, U(11).state);
    }

    [Fact]
    public void TheDefaultRenderLevelKeepsGlowAndFogAndTheFieldOfViewFollowsTheScreen()
    {
        Screen.width = 1280;
        // The trailing "|" gives the duel an empty record list.
        Start(Reply("", Duel + "|"));
        BattleControl battle = BattleControl.GetInstance();
        Assert.Equal(25f, battle.mainCamera.GetComponent<Camera>().fieldOfView);
        Assert.True(battle.mainCamera.GetComponent<HDRGlow>().enabled);
        Assert.True(RenderSettings.fog);
    }

    [Fact]
    public void ParisReflectsItsGroundAndPort2CannotRotateUp()
    {
        // Replacing the quoted map name switches the scene. Paris reflects its two ground objects,
        // while port2 disables both reflection and upward rotation.
        BattleControl battle = Start(Reply("", Duel).Replace("'desert'", "'paris'"));
        ReflectionFx reflection = battle.mainCamera.GetComponent<ReflectionFx>();
        Assert.True(reflection.enabled);
        Assert.Equal(new[] { "paris_dimian", "paris_road" }, reflection.reflectiveObjects.Select(t => t.name));
        Assert.Equal(new Vector3(0, 0, 90), battle.battleAttackPositions[0]);
        battle = Start(Reply("", Duel).Replace("'desert'", "'port2'"));
        Assert.False(battle.mainCamera.GetComponent<RotateCamera>().isCanUpRotate);
        Assert.False(battle.mainCamera.GetComponent<ReflectionFx>().enabled);
    }

    [Fact]
    public void LoadUnitMakesEachTypeWithItsBarAndPath()
    {
        // The model and the type number together pick the class: a RockCar rig with type 8 becomes
        // `Fantan`, and the NoRig model with types 6, 7 and 9 becomes `BigCannon`, `Bunker` and
        // `Warship`.
        string units = string.Join(", ", Unit(1, 1, "Tank", 750, "dmg_factor = {150}"), Unit(2, 2, "Artillery"), Unit(3, 3, "RockCar"), Unit(4, 4, "ArmoredCar"),
            Unit(5, 8, "RockCar"), Unit(7, 5, "Copter"), Unit(11, 6, "NoRig"), Unit(12, 7, "NoRig"), Unit(13, 9, "NoRig"), Unit(14, 1, "Tank"));
        BattleControl battle = Start(Reply("", units));
        Assert.IsType<Tank>(U(1));
        Assert.IsType<Artillery>(U(2));
        Assert.IsType<RockCar>(U(3));
        Assert.IsType<ArmoredCar>(U(4));
        Assert.IsType<Fantan>(U(5));
        Assert.IsType<Copter>(U(7));
        Assert.IsType<BigCannon>(U(11));
        Assert.IsType<Bunker>(U(12));
        Assert.IsType<Warship>(U(13));
        Unit tank = U(1);
        Assert.Equal(750, tank.heath);
        // The bar shows the health divided by ten in each case in this file: 750 to 75, 350 to 35
        // and 400 to 40.
        Assert.Equal(75, tank._scriptHPBar.hp);
        Assert.Equal(10, tank._scriptHPBar.mp);
        Assert.Same(GameObject.Find("Game/HpBar").transform, tank._scriptHPBar.transform.parent);
        // Tank 1 moves along path indices 1 to 5 from (-10,0,20), while armored car 4 uses 0 to 4
        // from (-10,0,0).
        Assert.Equal(new[] { 1, 5 }, new[] { tank.moveStartIndex, tank.moveEndIndex });
        Assert.Equal(new Vector3(-10, 0, 20), tank.startPosition);
        Assert.Equal(new[] { 0, 4 }, new[] { U(4).moveStartIndex, U(4).moveEndIndex });
        Assert.Equal(new Vector3(-10, 0, 0), U(4).startPosition);
        // Unit 11 starts at z 200 and stands at z 140; tank 14 stands at z 160.
        Assert.Equal(new Vector3(-10, 0, 200), U(11).startPosition);
        Assert.Equal(new Vector3(-10, 0, 140), U(11).standPosition);
        Assert.Equal(new Vector3(-10, 0, 160), U(14).standPosition);
        // The bunker is placed straight at its stand position rather than moving in.
        Assert.Equal(U(12).standPosition, U(12)._transform.position);
        Copter copter = (Copter)U(7);
        Assert.Equal("Waypoint 001", copter.enterWaypoint.name);
        Assert.Equal(copter.enterWaypoint.position, copter._transform.position);
        // The copter waits hidden at its enter waypoint until its entry.
        Assert.False(copter.gameObject.activeSelf);
        Assert.Equal(2, U(1).GetComponentsInChildren<TankTrail>().Length);
        Assert.Equal(11, U(1).GetComponentsInChildren<TankTrail>()[0].trackId);
    }

    [Fact]
    public void TheEnemyEntryReachesTheRoundThroughThePlayersCameraAndTheLastArrival()
    {
        BattleControl battle = Start(Reply("", oneRecord));
        Assert.True(U(1).isPlayerRole);
        Assert.Equal(CameraMove.Model.followTank, battle.mainCamera.GetComponent<CameraMove>().model);
        Assert.True(Run(() => Shown().Contains("-300")));
        Assert.Equal(U(1).standPosition, U(1)._transform.position);
        Assert.Equal(U(11).standPosition, U(11)._transform.position);
        Assert.True(battle.mainCamera.GetComponent<RotateCamera>().enabled);
        // Compared to 1 decimal place.
        Assert.Equal(90f, GameObject.Find("Game/Cameras/Main Camera").transform.position.z, 1);
    }

    [Fact]
    public void AnAlliedEntryOfAPetFollowsItAndThenTheRoundBegins()
    {
        // With allies '7', the copter pet enters under the copter-enter camera at a 45-degree
        // offset, and the round begins only after it reaches its stand waypoint.
        BattleControl battle = Start(Reply("story = { { time = 5, allies = '7' } }", Duel + ", " + Unit(7, 5, "Copter") + "|" + Once(1, 11, Hit(11, 1, 700, 300))));
        CameraMove camera = battle.mainCamera.GetComponent<CameraMove>();
        Copter copter = (Copter)U(7);
        Assert.True(Run(() => camera.model == CameraMove.Model.copterEnter));
        Assert.Equal(45f, camera.offsetAngle);
        Assert.True(copter.gameObject.activeSelf);
        Assert.True(Run(() => Shown().Contains("-300")));
        Assert.Equal(copter.standWaypoint.position, copter._transform.position);
    }

    [Fact]
    public void AnAlliedEntryWithPathsRunsTheThirdEnemyLane()
    {
        // The `paths` entry gives the late tank speed 3, path end index 3 and a stand position at
        // z 320, under the tank-enter camera at a 30-degree offset.
        BattleControl battle = Start(Reply("story = { { time = 5, allies = '2', paths = '1' } }", Duel + ", " + Unit(2, 1, "Tank", 1000, "enterTime = 1") + "|" + Once(1, 11, Hit(11, 1, 700, 300))));
        Assert.True(Run(() => U(2).speedUp == 3f));
        Assert.Equal(3, U(2).moveEndIndex);
        Assert.Equal(new Vector3(0, 0, 320), U(2).standPosition);
        Assert.Equal(30f, battle.mainCamera.GetComponent<CameraMove>().offsetAngle);
        Assert.Equal(CameraMove.Model.tankEnter, battle.mainCamera.GetComponent<CameraMove>().model);
        Assert.True(Run(() => Shown().Contains("-300")));
    }

    [Fact]
    public void TheNormalAlliedEntryBringsInTheLateUnitsOrBeginsTheRoundWithNobodyToMove()
    {
        // With `allies = true`, the late tank's model stays hidden until the tank-enter camera
        // starts.
        BattleControl battle = Start(Reply("story = { { time = 5, allies = true } }", Duel + ", " + Unit(2, 1, "Tank", 1000, "enterTime = 1") + "|" + Once(1, 11, Hit(11, 1, 700, 300))));
        Assert.False(U(2).unitModel.gameObject.activeSelf);
        Assert.True(Run(() => battle.mainCamera.GetComponent<CameraMove>().model == CameraMove.Model.tankEnter));
        Assert.True(U(2).unitModel.gameObject.activeSelf);
        Assert.Equal(Unit.UnitState.move, U(2).state);
        Assert.True(Run(() => Shown().Contains("-300")));
        Assert.Equal(U(2).standPosition, U(2)._transform.position);
        // With no late units at all, the round must still begin.
        Start(Reply("story = { { time = 5, allies = true } }", oneRecord));
        Assert.True(Run(() => Shown().Contains("-300")));
    }

    [Fact]
    public void TheRoundsPreludeShowsTheFactorsAndFiresTheBunkers()
    {
        // The damage factors 150 and 200 are shown as "X 1.5" and "X 2", each divided by 100. The
        // bunker's fire effect appears only after the prelude runs, not at start.
        BattleControl battle = Start(Reply("", Unit(1, 1, "Tank", 1000, "dmg_factor = {150, 200}") + ", " + Unit(11, 7, "NoRig") + "|" + Once(1, 11, Hit(11, 1, 700, 300))));
        Bunker bunker = (Bunker)U(11);
        Assert.Null(bunker.firePoint.Find("Bunker_Fire"));
        Assert.True(Run(() => bunker.firePoint.Find("Bunker_Fire") != null));
        Assert.Equal(new[] { "X 1.5", "X 2" }, Shown().Where(t => t.StartsWith("X")).ToArray());
        Assert.True(Run(() => Shown().Contains("-300")));
    }

    [Fact]
    public void RecordlessStagesRunToTheEndAndTheNextStageKeepsTheAttackers()
    {
        // Each stage has no records, so its fight runs straight to the next stage. The second
        // stage changes one quoted value, so its units differ from the first stage's.
        string stage = Unit(1, 1, "Tank") + ", " + Unit(7, 5, "Copter") + ", " + Unit(11, 1, "Tank") + ", " + Unit(12, 1, "Tank") + "|;";
        BattleControl battle = Start(Reply("", stage, stage.Replace("'U1'", "'again'")));
        Unit tank = U(1);
        Unit[] defenders = { U(11), U(12) };
        // Waits up to 120 seconds for the third stage. The same tank object carries over, with
        // move indices -1 and 9.
        Assert.True(Run(() => battle.fightIndex == 2, 120f));
        Assert.Same(tank, U(1));
        Assert.Equal(-1, tank.moveStartIndex);
        Assert.Equal(9, tank.moveEndIndex);
        // The two defenders are the first dead units recorded, and stage two builds a new unit 11
        // in place of the old one.
        Assert.Equal(defenders, battle.deadTanks.Take(2));
        Assert.All(defenders, d => Assert.False(d.isAlive));
        Assert.NotSame(defenders[0], U(11));
        Assert.Equal(new Vector3(0, 0, 220), U(12).standPosition);
        Assert.Equal(new Vector3(30, 15, 155), ((Copter)U(7)).enterWaypoint.position);
        Assert.True(BattleHost.RunToEnd(120f));
        // Unity's bool conversion is false for a destroyed object, so the old defender is gone
        // once the battle ends.
        Assert.False(defenders[0].gameObject);
    }

    [Fact]
    public void AFightJumpSetsTheAttackersHpAndKillsAtZero()
    {
        BattleControl battle = Start(Reply("", Duel + ", " + Unit(2, 1, "Tank")));
        // Here the values land on units 1 and 2 in order: unit 1 gets 350, and unit 2's 0 kills it
        // and stops the fight.
        battle.onFightJump(new object[] { 350.0, 0.0 });
        Assert.False(battle.isFighting);
        Assert.Equal(350, U(1).heath);
        Assert.Equal(35, U(1)._scriptHPBar.hp);
        Assert.False(U(2).isAlive);
        Assert.Equal(Unit.UnitState.dead, U(2).state);
    }

    [Fact]
    public void CameraAndBarCalls()
    {
        BattleControl battle = Start(Reply("", oneRecord));
        Transform camera = battle.mainCamera.transform;
        Assert.True(Run(() => Shown().Contains("-300")));
        Vector3 rest = camera.position;
        battle.switchCamera();
        // One switch moves the camera 15 units from rest. After a second switch and a third made
        // with `RotateCamera` disabled, the camera is back at rest.
        Assert.Equal(15f, (camera.position - rest).magnitude, 3);
        battle.switchCamera();
        battle.mainCamera.GetComponent<RotateCamera>().enabled = false;
        battle.switchCamera();
        Assert.Equal(rest, camera.position);
        // With (true, false), ally 1's bar hides while enemy 11's stays visible.
        battle.setHpBarState(true, false);
        Assert.False(U(1)._scriptHPBar.gameObject.activeSelf);
        Assert.True(U(11)._scriptHPBar.gameObject.activeSelf);
        U(1).dead(Unit.UnitState.dead);
        // Reviving a dead unit restores its life, its health, a bar value of 40 and the bar's
        // visibility.
        battle.reviveUnit(new Battle.UnitData { id = 1, hp = 400 });
        Assert.True(U(1).isAlive);
        Assert.Equal(400, U(1).heath);
        Assert.Equal(40, U(1)._scriptHPBar.hp);
        Assert.True(U(1)._scriptHPBar.gameObject.activeSelf);
        ShakeCamera shake = camera.GetComponent<ShakeCamera>();
        // The default shake ends within 2 seconds; the call with explicit arguments starts a new
        // one.
        battle.shakeCamera();
        Assert.True(shake.isShaking);
        Assert.True(Run(() => !shake.isShaking, 2f));
        battle.shakeCamera(0.2f, 30f);
        Assert.True(shake.isShaking);
    }
}
