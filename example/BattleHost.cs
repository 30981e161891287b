using System;
using System.Collections.Generic;
using LuaInterface;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part, as Unity does it: the battle scene's objects, GameControl, the reply handed
/// to the fight module, BattleControl, and the player loop stepped until the fight has cleared.
/// </summary>
public static class BattleHost
{
    public const float frameTime = 1f / 30f;

    /// <summary>
    /// Every unit the fight loaded, by id (the latest of an id).
    /// </summary>
    public static readonly Dictionary<int, Unit> units = new Dictionary<int, Unit>();

    private static GameObject add(string path, params Type[] components)
    {
        string[] names = path.Split('/');
        GameObject node = GameObject.Find(names[0]);
        if (node == null)
        {
            node = new GameObject(names[0]);
        }
        for (int i = 1; i < names.Length; i++)
        {
            Transform child = node.transform.Find(names[i]);
            if (child == null)
            {
                child = new GameObject(names[i]).transform;
                child.parent = node.transform;
            }
            node = child.gameObject;
        }
        foreach (Type type in components)
        {
            node.AddComponent(type);
        }
        return node;
    }

    /// <summary>
    /// Loads the reply's scene and its objects, starts Lua, hands the reply on and starts the
    /// battle.
    /// </summary>
    /// <param name="reply">A Lua expression giving the reply, such as dofile([[stubs/server/sample.lua]]).</param>
    public static BattleControl Start(string reply, Action<GameControl> configure = null)
    {
        string scene = (string)new LuaScriptMgr().DoString("return (" + reply + ").scene")[0];
        SceneManager.LoadScene(scene);
        units.Clear();
        add("Game/Tanks");
        add("Game/HpBar");
        add("Game/Cameras/Main Camera", typeof(Camera), typeof(RotateCamera), typeof(CameraMove), typeof(HDRGlow), typeof(ReflectionFx), typeof(Bloom), typeof(Blur), typeof(ShakeCamera));
        add("Game/Sky", typeof(PlaneFly));
        add("Game/EffectPool", typeof(SpawnPool), typeof(SkillEffectPool));
        add("Game/BombPool", typeof(SpawnPool), typeof(BombManager));
        add("Game/AudioPool", typeof(SpawnPool), typeof(AudioClipManager), typeof(BombAudioManager));
        add("Game/BuffPool", typeof(SpawnPool), typeof(BuffPool));
        add("UIRoot2D", typeof(UIRoot));
        add("UIRoot2D/Camera", typeof(Camera));
        add("UIRoot2D/UIPool", typeof(SpawnPool), typeof(Battle.UIPool));
        GameControl game = add("GameControl", typeof(GameControl)).GetComponent<GameControl>();
        if (configure != null)
        {
            configure(game);
        }
        LuaScriptMgr.Instance.DoString("FightModule.setReport(" + reply + ")");
        BattleControl battle = add("Game/BattleControl", typeof(BattleControl)).GetComponent<BattleControl>();
        Step();
        return battle;
    }

    /// <summary>
    /// One frame of the player loop.
    /// </summary>
    public static void Step()
    {
        EngineLoop.Step(frameTime);
        GameObject tanks = GameObject.Find("Game/Tanks");
        if (tanks != null)
        {
            foreach (Unit unit in tanks.GetComponentsInChildren<Unit>())
            {
                units[unit.id] = unit;
            }
        }
    }

    /// <summary>
    /// Steps until the condition holds; false when maxSeconds of simulated time pass first.
    /// </summary>
    public static bool RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0f; t < maxSeconds; t += frameTime)
        {
            if (done())
            {
                return true;
            }
            Step();
        }
        return done();
    }

    /// <summary>
    /// Steps until the fight has cleared; false when maxSeconds of simulated time pass first.
    /// </summary>
    public static bool RunToEnd(float maxSeconds)
    {
        return RunUntil(new Func<bool>(fightHasCleared), maxSeconds);
    }

    private static bool fightHasCleared()
    {
        return BattleControl.GetInstance() == null;
    }
}
