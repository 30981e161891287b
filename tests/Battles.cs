using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Replies for the tests, written as the server writes them, and what the console (the labels' screen) shows.</summary>
public static class Battles
{
    /// <summary>A unit entry of a reply: id, data type, model, HP and the rest as Lua fields.</summary>
    public static string Unit(int id, int type, string model, long hp = 1000, string more = "")
    {
        return string.Format("{{ id = {0}, type = {1}, prefab = 'Model/{2}', name = 'U{0}', maxHp = 1000, hp = {3}, energy = 10, initenergy = 5, enterTime = 0, flag = 1, color = 1, {4} }}", id, type, model, hp, more);
    }

    /// <summary>A once record: attacker, next attacker, targets (JSON objects) and more JSON fields.</summary>
    public static string Once(int attackId, int nextAttackId, string hits, string more = "")
    {
        return "[[{\"attackId\":" + attackId + ",\"beforeAttackHp\":1000,\"hp\":1000,\"isAlive\":true,\"nextAttackId\":" + nextAttackId + ",\"hitList\":[" + hits + "]" + more + "}]]";
    }

    public static string Hit(int targetId, int attackId, long hp, int value, string more = "")
    {
        return "{\"targetId\":" + targetId + ",\"attackId\":" + attackId + ",\"hp\":" + hp + ",\"value\":" + value + ",\"effectType\":1" + more + "}";
    }

    /// <summary>A reply of stages, each "units | round records; round records".</summary>
    public static string Reply(string more, params string[] stages)
    {
        IEnumerable<string> parts = stages.Select(s =>
        {
            string[] unitsAndRounds = s.Split('|');
            string rounds = unitsAndRounds.Length > 1 ? string.Join(", ", unitsAndRounds[1].Split(';').Select(r => "{ " + r + " }")) : "";
            return "{ units = { " + unitsAndRounds[0] + " }, rounds = { " + rounds + " } }";
        });
        return "{ scene = 'desert', beginFightIndex = 1, stages = { " + string.Join(", ", parts) + " }, " + more + " }";
    }

    public static readonly string Duel = Unit(1, 1, "Tank") + ", " + Unit(11, 1, "Tank");

    private static StringWriter screen;
    private static readonly List<string> seen = new List<string>();

    /// <summary>Starts the battle with the console captured.</summary>
    public static BattleControl Start(string reply, Action<GameControl> configure = null)
    {
        screen = new StringWriter();
        seen.Clear();
        Console.SetOut(screen);
        return BattleHost.Start(reply, configure);
    }

    /// <summary>The label texts shown since the start, in order.</summary>
    public static List<string> Shown()
    {
        seen.AddRange(screen.ToString().Split('\n').Where(l => l.StartsWith("[")).Select(l => l.Substring(l.IndexOf(']') + 2).TrimEnd('\r')));
        screen.GetStringBuilder().Clear();
        return seen;
    }

    /// <summary>Steps until the text has been shown.</summary>
    public static bool Until(string text, float seconds = 60f)
    {
        return Run(() => Shown().Contains(text), seconds);
    }

    public static bool Run(Func<bool> done, float seconds = 60f)
    {
        return BattleHost.RunUntil(done, seconds);
    }

    public static Unit U(int id)
    {
        return BattleControl.GetInstance().getUnitById(id);
    }
}
