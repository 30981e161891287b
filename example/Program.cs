/*
 * Runs one battle from the command line. It builds the host around the reply file named by its
 * only argument and steps the simulated loop until the fight clears. It then prints every loaded
 * unit in id order. It exits with 2 on wrong arguments, 1 when the fight is still running after
 * 900 simulated seconds, and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Plays the battle of a server reply to its end and prints each unit's end state.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- stubs/server/<reply>.lua");
            return 2;
        }
        BattleHost.Start("dofile([[" + Path.GetFullPath(args[0]) + "]])");
        if (!BattleHost.RunToEnd(900f))
        {
            Console.Error.WriteLine("the fight did not end within 900 simulated seconds");
            return 1;
        }
        Console.WriteLine("The fight has ended.");
        // The keys are copied and sorted so the output follows unit id rather than dictionary
        // order.
        List<int> ids = new List<int>(BattleHost.units.Keys);
        ids.Sort();
        foreach (int id in ids)
        {
            Unit unit = BattleHost.units[id];
            Console.WriteLine("unit {0,2} {1,-10} hp {2,6}/{3,-6} {4}", unit.id, unit.type, unit.heath, unit.maxHp, unit.isAlive ? "alive" : "dead");
        }
        return 0;
    }
}
