/*
 * Forwards each call to a function of the Lua FightModule table through the running LuaScriptMgr.
 * It therefore works only once that manager exists and the table is defined. Results come back as
 * object arrays, and the first element is cast or converted.
 */
using System;
using LuaInterface;

/// <summary>
/// The C# face of the Lua fight module: each member calls the same-named member of the Lua
/// FightModule table.
/// </summary>
public class FightModule
{
    private static readonly FightModule _instance = new FightModule();

    public static FightModule GetInstance()
    {
        return _instance;
    }

    private static object[] call(string name, params object[] args)
    {
        // The function is looked up by its dotted name on every call.
        return LuaScriptMgr.Instance.GetLuaFunction("FightModule." + name).Call(args);
    }

    public int beginFightIndex
    {
        // Convert.ToInt32 is used because Lua numbers arrive as double, which a direct cast to int
        // would reject.
        get { return Convert.ToInt32(LuaScriptMgr.Instance.DoString("return FightModule.beginFightIndex")[0]); }
    }

    public void beginFight()
    {
        call("beginFight");
    }

    public void storyNext(int time)
    {
        call("storyNext", time);
    }

    public bool storyRefresh(int time)
    {
        return (bool)call("storyRefresh", time)[0];
    }

    public void nextRound()
    {
        call("nextRound");
    }

    public void nextOnce()
    {
        call("nextOnce");
    }

    public void onTankEnter()
    {
        call("onTankEnter");
    }

    public string getEffectName(int type)
    {
        return (string)call("getEffectName", type)[0];
    }
}
