/*
 * Exercises the Lua binding of `Battle.OnceData` through `LuaScriptMgr`: its two constructors,
 * reading back every field set from Lua, `parseData` on JSON written to its writer, `tostring` and
 * class type, and the errors the binding raises. xUnit builds a new instance per test, so each
 * test loads the desert scene and a fresh `GameControl` before taking the script manager. `run`
 * returns the chunk's results as CLR objects, and `error` returns the message of the
 * `LuaException` the chunk must raise.
 */
using System;
using Battle;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("battle")]
public class LuaBindingTests
{
    private readonly LuaScriptMgr lua;

    public LuaBindingTests()
    {
        SceneManager.LoadScene("desert");
        new GameObject("GameControl").AddComponent<GameControl>();
        lua = LuaScriptMgr.Instance;
    }

    private object[] run(string chunk)
    {
        return lua.DoString(chunk);
    }

    private string error(string chunk)
    {
        // Fails the test unless the chunk raises a `LuaException`; the message is returned so
        // callers can match the text.
        return Assert.Throws<LuaException>(() => run(chunk)).Message;
    }

    [Fact]
    public void NewLeavesTheListsNilWhereCreateMakesThemEmpty()
    {
        // `New` leaves the lists and the writer null, while `create` makes empty lists and a
        // `StringWriter`.
        object[] r = run("local n, c = Battle.OnceData.New(), Battle.OnceData.create() return n.hitList, #c.hitList, #c.otherList, n:getWriter(), c:getWriter()");
        Assert.Null(r[0]);
        // Lua lengths come back as doubles, and the range `r[1..3]` holds the two list lengths at
        // indices 1 and 2.
        Assert.Equal(new object[] { 0.0, 0.0 }, r[1..3]);
        Assert.Null(r[3]);
        Assert.IsType<System.IO.StringWriter>(r[4]);
    }

    [Fact]
    public void EveryFieldWrittenFromLuaReadsBack()
    {
        object[] r = run(@"
            local TargetData, Remove, Damage = luanet.import_type('Battle.TargetData'), luanet.import_type('Battle.BuffRemoveInfo'), luanet.import_type('Battle.BuffDamageData')
            local o = Battle.OnceData.New()
            o.attackId, o.assistAttackId, o.assistAttackId2, o.targetType = 1, 2, 3, 11
            o.beforeAttackHp, o.hp, o.beforeAttackAnger, o.anger = 900, 800, 40, 60
            o.skillId, o.skillPic, o.nextAttackId = 10011, 'skill_fire', 12
            o.superSkillType, o.skillEffectType, o.isAlive, o.suckValue, o.delay = 104, 1, true, 30, 2.75
            local t = TargetData() t.targetId = 12
            local rm = Remove() rm.type = 7
            local d = Damage() d.value = 50
            o.hitList, o.otherList, o.removeList, o.damageList = {t}, {t, t}, {rm}, {d}
            return o.attackId + o.assistAttackId + o.assistAttackId2 + o.targetType, o.beforeAttackHp + o.hp, o.beforeAttackAnger + o.anger,
              o.skillId, o.skillPic, o.nextAttackId, o.superSkillType + o.skillEffectType, o.isAlive, o.suckValue, o.delay,
              o.hitList[1].targetId, #o.otherList, o.removeList[1].type, o.damageList[1].value");
        // The sums check several fields at once: 1+2+3+11=17, 900+800=1700, 40+60=100 and
        // 104+1=105. A delay of 2.75 reads back as 2.0, so the field does not keep the fraction.
        Assert.Equal(new object[] { 17.0, 1700.0, 100.0, 10011.0, "skill_fire", 12.0, 105.0, true, 30.0, 2.0, 12.0, 2.0, 7.0, 50.0 }, r);
    }

    [Fact]
    public void ParseDataFillsTheRecordAndKeepsWhatItLeavesOut()
    {
        // The JSON names only `attackId`, `hp`, `isAlive` and `hitList`. `skillPic` and `delay`,
        // set beforehand, must survive `parseData`, and `otherList` stays empty. The nested lists
        // become `TargetData` and then hit entries carrying their own buff-remove lists.
        object[] r = run(@"
            local o = Battle.OnceData.create()
            o.skillPic, o.delay = 'kept', 3
            o:getWriter():Write('{""attackId"":4,""hp"":650,""isAlive"":true,""hitList"":[{""targetId"":12,""hp"":300,""hitList"":[{""type"":7,""value"":5,""buffRemoveList"":[{""type"":3}]}]}]}')
            o:parseData()
            return o.attackId, o.hp, o.isAlive, o.skillPic, o.delay, #o.otherList, o.hitList[1]");
        Assert.Equal(new object[] { 4.0, 650.0, true, "kept", 3.0, 0.0 }, r[..6]);
        TargetData hit = (TargetData)r[6];
        Assert.Equal(12, hit.targetId);
        Assert.Equal(7, hit.hitList[0].type);
        Assert.Equal(3, hit.hitList[0].buffRemoveList[0].type);
    }

    [Fact]
    public void ToStringAndClassType()
    {
        object[] r = run("local o = Battle.OnceData.create() return tostring(o), o:ToString(), Battle.OnceData.GetClassType()");
        Assert.Equal("Battle.OnceData", r[0]);
        Assert.Equal("Battle.OnceData", r[1]);
        Assert.Equal(typeof(OnceData), r[2]);
        // The metatable's `__tostring` called with a plain table gives "Table: Battle.OnceData"
        // instead of the object's name.
        Assert.Equal("Table: Battle.OnceData", run("return getmetatable(Battle.OnceData.create()).__tostring({})")[0]);
    }

    [Fact]
    public void TheWrapRaisesItsLuaErrors()
    {
        // The metamethods are called directly with a plain table or with nil, so the binding's own
        // checks produce each message.
        string meta = "local m = getmetatable(Battle.OnceData.create()) ";
        Assert.Contains("unknown member name hp", error(meta + "return m.__index({}, 'hp')"));
        Assert.Contains("attempt to index hp on a nil value", error(meta + "return m.__index(nil, 'hp')"));
        Assert.Contains("unknown member name skillPic", error(meta + "m.__newindex({}, 'skillPic', 'x')"));
        Assert.Contains("attempt to index delay on a nil value", error(meta + "m.__newindex(nil, 'delay', 1)"));
        Assert.Contains("invalid arguments to method: Battle.OnceData.New", error("Battle.OnceData.New(1)"));
        // `create` with an argument only needs a message mentioning arguments, not the exact
        // wording used for `New`.
        Assert.Contains("arguments", error("Battle.OnceData.create(1)"));
        Assert.Contains("takes 0 arguments", error("Battle.OnceData.ToString()"));
        Assert.Contains("Battle.OnceData expected", error("Battle.OnceData.ToString({})"));
        Assert.Contains("number expected", error("Battle.OnceData.create().hp = 'x'"));
    }
}
