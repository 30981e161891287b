/*
 * Each test builds a one-stage reply with the Battles helpers and starts the battle. It then steps
 * the game with Until or Run until a text or a condition appears. Finally it checks unit health,
 * HP bars, the printed texts and their order, objects taken from the pools, and buff counts. A
 * test's own hit values, such as 300 printed as -300, mark how far the battle has played.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Battles;

/// <summary>
/// Tests in one xUnit collection run one at a time, which matters because they share the
/// BattleControl instance and the redirected console.
/// </summary>
[Collection("battle")]
public class AttackTurnTests
{
    /// <summary>
    /// These six units back every test started through start, and the Once and Hit records refer to
    /// them by ids 1 to 4, 11 and 12.
    /// </summary>
    private static readonly string side = Unit(1, 1, "Tank") + ", " + Unit(2, 2, "Artillery") + ", " + Unit(3, 3, "RockCar") + ", " + Unit(4, 4, "ArmoredCar") + ", " + Unit(11, 1, "Tank") + ", " + Unit(12, 8, "RockCar");

    private static BattleControl start(params string[] records)
    {
        // All records go into one round, followed by a last record in which unit 1 hits unit 11
        // for 999 with next attacker 0. CritDodgeAndHealTexts waits on that -999.
        return Start(Reply("", side + "|" + string.Join(", ", records) + ", " + Once(1, 0, Hit(11, 1, 500, 999))));
    }

    private static int spawned(string pool, string name)
    {
        return GameObject.Find(pool).GetComponentsInChildren<Transform>().Count(t => t.name == name);
    }

    [Fact]
    public void APlainAttackLandsAndTheNextAttackStarts()
    {
        start(Once(1, 11, Hit(11, 1, 700, 300)), Once(11, 1, Hit(1, 11, 550, 450)));
        Assert.True(Until("-300"));
        Assert.Equal(700, U(11).heath);
        // The bar holds hp as a percentage of maxHp 1000, so 700 left gives 70.
        Assert.Equal(70, U(11)._scriptHPBar.hp);
        Assert.Equal("wound", U(11).anim.playing);
        Assert.True(Until("-450"));
        Assert.Equal(55, U(1)._scriptHPBar.hp);
    }

    [Fact]
    public void CritDodgeAndHealTexts()
    {
        start(Once(1, 11, Hit(11, 1, 550, 450, ",\"isCrit\":true")), Once(11, 2, Hit(1, 11, 1000, 0, ",\"isDodge\":true")),
            Once(2, 3, Hit(1, 2, 1000, 200, ",\"effectType\":2")), Once(3, 1, Hit(1, 3, 1000, 150, ",\"effectType\":2,\"isCrit\":true")));
        Assert.True(Until("-999"));
        string[] texts = Shown().ToArray();
        // Unit names start with U, so the filter keeps hit texts only: a crit adds Crit, a dodge
        // shows no number, effectType 2 heals with +, and a critical heal shows CD+.
        Assert.Equal(new[] { "Crit -450", "Dodge", "+200", "CD+150", "-999" }, texts.Where(t => !t.StartsWith("U")).ToArray());
    }

    [Fact]
    public void ASuperSkillWithTwoAssistsHitsInPieces()
    {
        string target = Hit(11, 4, 700, 100, ",\"revertHpValue\":50,\"backHitValue\":20,\"hitList\":[{\"type\":3},{\"type\":4,\"value\":20},{\"type\":5,\"value\":10},{\"type\":7}]");
        start(Once(4, 12, target, ",\"assistAttackId\":2,\"assistAttackId2\":3,\"superSkillType\":104,\"skillEffectType\":1,\"targetType\":11"),
            Once(12, 1, Hit(1, 12, 900, 100), ",\"assistAttackId\":11,\"superSkillType\":100,\"skillEffectType\":0"));
        // After one object named 1001 appears in the UI pool, the test expects three selections
        // (attacker 4 plus assists 2 and 3), two assist lines and one fitfire selection.
        Assert.True(Run(() => spawned("UIRoot2D/UIPool", "1001") == 1));
        Assert.Equal(3, spawned("Game/EffectPool", "unit_select2"));
        Assert.Equal(2, spawned("Game/EffectPool", "assist_line"));
        Assert.Equal(1, spawned("Game/EffectPool", "fitfire_select"));
        Assert.NotNull(U(4).GetComponent<ZhangLiaoZhaDan>());
        Assert.True(Until("-100"));
        // The first record's 100 is expected as three texts of -34. The -100 waited on comes from
        // the second record.
        Assert.Equal(new[] { "-34", "-34", "-34" }, Shown().Where(t => t == "-34").ToArray());
        // Ordinal sorting puts + before - before letters. revertHpValue 50 shows +50, backHitValue
        // 20 shows -20, and hitList values 20 and 10 show as Engry+20 and Engry-10.
        Assert.Equal(new[] { "+50", "-20", "Attack Down", "Attack Up", "Engry+20", "Engry-10" }, Shown().Where(t => t.Contains("Attack") || t.StartsWith("Engry") || t == "+50" || t == "-20").OrderBy(t => t, System.StringComparer.Ordinal).ToArray());
        Assert.Equal(1, U(11).countList[3]);
        Assert.Equal(1, U(11).countList[4]);
        // The second record also names super skill 100, yet attacker 12 is expected to carry no
        // SuperSkillBase.
        Assert.Null(U(12).GetComponent<SuperSkillBase>());
        Assert.NotNull(GameObject.Find("UIRoot2D/UIPool").transform.Find("1002"));
    }

    [Fact]
    public void BuffsAreCountedAndRemoved()
    {
        string buff = ",\"hitList\":[{\"type\":3}]";
        start(Once(1, 2, Hit(11, 1, 900, 101, buff)), Once(2, 3, Hit(11, 2, 800, 102, buff)),
            Once(3, 11, Hit(11, 3, 700, 103, ",\"hitList\":[{\"type\":1,\"buffRemoveList\":[{\"type\":3}]}]")),
            Once(11, 1, Hit(1, 11, 900, 104), ",\"removeList\":[{\"type\":3}]"));
        Assert.True(Until("-102"));
        // Two type 3 entries on unit 11 count 2 but leave a single buffList entry.
        Assert.Equal(2, U(11).countList[3]);
        Assert.Single(U(11).buffList);
        Assert.True(Until("-103"));
        Assert.Equal(1, U(11).countList[3]);
        Assert.True(Until("-104"));
        // The record-level removeList clears the buff, and its attack_up object in the buff pool
        // is expected to be inactive.
        Assert.Empty(U(11).buffList);
        Assert.False(GameObject.Find("Game/BuffPool").transform.Find("attack_up").gameObject.activeSelf);
    }

    [Fact]
    public void DamageOverTimeShowsAndAUnitDeadBeforeItsAttackDies()
    {
        // Damage-over-time type 6 shows Burn-50 and type 16 shows Maintain+30, both before the
        // -300 hit, while type 3 shows nothing. Unit 11 starts its turn with beforeAttackHp 0, so
        // its 5000 never shows and unit 1 lives.
        start(Once(1, 11, Hit(11, 1, 700, 300), ",\"damageList\":[{\"type\":6,\"value\":50},{\"type\":16,\"value\":30},{\"type\":3,\"value\":9}]"),
            Once(11, 2, Hit(1, 11, 0, 5000)).Replace("\"beforeAttackHp\":1000", "\"beforeAttackHp\":0"), Once(2, 1, Hit(12, 2, 600, 100)));
        Assert.True(Until("-100"));
        Assert.Equal(new[] { "Burn-50", "Maintain+30", "-300", "-100" }, Shown().Where(t => !t.StartsWith("U")).ToArray());
        Assert.False(U(11).isAlive);
        Assert.True(U(1).isAlive);
    }

    [Fact]
    public void ASkillIdEndingIn1ShowsItsBannerBeforeFiring()
    {
        // skillId 10011 ends in 1, so the skillPic text is shown before the hit.
        start(Once(1, 11, Hit(11, 1, 700, 300), ",\"skillId\":10011,\"skillPic\":\"Fire Storm\""));
        Assert.True(Until("-300"));
        Assert.Equal(new[] { "Fire Storm", "-300" }, Shown().Where(t => !t.StartsWith("U")).ToArray());
    }

    [Fact]
    public void TheTotalDamageShowsInThousandsAndStaysBattleControlsOwn()
    {
        // Each 1,250,000 hit shows as -1250K, and their sum 2,500,000 shows in thousands as 2500k.
        start(Once(1, 11, Hit(11, 1, 0, 1250000) + "," + Hit(12, 1, 0, 1250000)));
        Assert.True(Until("Total DMG 2500k"));
        Assert.Equal(2, Shown().Count(t => t == "-1250K"));
        // This second battle shows the total per attack, not as a running sum: 101+102 gives 203,
        // then 104+105 gives 209.
        start(Once(1, 11, Hit(11, 1, 900, 101) + "," + Hit(12, 1, 900, 102)), Once(11, 2, Hit(1, 11, 900, 103)), Once(2, 11, Hit(11, 2, 800, 104) + "," + Hit(12, 2, 800, 105)));
        Assert.True(Until("Total DMG 203"));
        Assert.True(Until("Total DMG 209"));
        NodeFightDamageNum[] numbers = GameObject.Find("UIRoot2D/UIPool").GetComponentsInChildren<NodeFightDamageNum>();
        Assert.Equal(new[] { "-104", "-105", "Total DMG 209" }, numbers.Select(n => n.transform.Find("Label").GetComponent<UILabel>().text).Where(t => t != "-103").OrderBy(t => t));
        Transform total = numbers.Single(n => n._text == "Total DMG 209").transform;
        Assert.Equal(new Vector3(-450, 250, 0), total.localPosition);
        Assert.True(Run(() => !total.gameObject.activeSelf, 2f));
        // While BattleControl holds the hidden total, the pool does not hand it out. After
        // removeTotalDamage, the pool returns that same object.
        Assert.NotSame(total, Battle.UIPool.getInstance().getBattleNumber(Battle.UIPool.Type.total));
        BattleControl.GetInstance().removeTotalDamage();
        Assert.Same(total, Battle.UIPool.getInstance().getBattleNumber(Battle.UIPool.Type.total));
    }

    [Fact]
    public void AReviveTakesTheUnitsDataFromLua()
    {
        // An otherList entry with effectType 18 on dead unit 12 revives it with the 1000 hp from
        // its Lua unit entry.
        start(Once(1, 11, Hit(12, 1, 0, 1000)), Once(11, 2, Hit(1, 11, 900, 100), ",\"otherList\":[{\"targetId\":12,\"effectType\":18}]"));
        Assert.True(Until("-1000"));
        Assert.False(U(12).isAlive);
        Assert.True(Until("-100"));
        Assert.True(Run(() => U(12).isAlive, 2f));
        Assert.Equal(1000, U(12).heath);
        Assert.True(U(12)._scriptHPBar.gameObject.activeSelf);
    }

    [Fact]
    public void ATurnWithNoTargetsAndACoptersTurnHandOn()
    {
        // No trailing -999 record here. Unit 1's empty record hands the turn to Copter 7, which
        // should fly near its fire waypoint, hit for 301, and be back at its stand waypoint after
        // unit 2's 302.
        Start(Reply("story = { { time = 5, allies = '7' } }", side + ", " + Unit(7, 5, "Copter") + "|" + Once(1, 7, "") + ", " + Once(7, 2, Hit(11, 7, 700, 301)) + ", " + Once(2, 0, Hit(11, 2, 600, 302))));
        Copter copter = (Copter)U(7);
        Assert.True(Run(() => copter.state == Unit.UnitState.fire));
        Assert.True(Run(() => (copter._transform.position - copter.fireWaypoint.position).magnitude < 0.2f, 5f));
        Assert.True(Until("-301"));
        Assert.True(Until("-302"));
        Assert.Equal(copter.standWaypoint.position, copter._transform.position);
    }
}
