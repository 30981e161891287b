using LuaInterface;
using UnityEngine;

/// <summary>
/// The game's settings, and the start of Lua: the script manager, the wraps, Main.lua.
/// </summary>
public class GameControl : MonoBehaviour
{
    public enum RenderLevel
    {
        economic = 0,
        normal = 1,
        high = 2,
    }

    private static GameControl _instance;
    public RenderLevel gameRenderLevel = RenderLevel.high;

    public static GameControl GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        LuaScriptMgr mgr = new LuaScriptMgr();
        LuaBinder.Bind(mgr.L);
        mgr.DoFile("Main.lua");
    }
}
