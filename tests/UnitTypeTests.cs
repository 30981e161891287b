/*
 * Checks how `BattleControl.getUnitType` picks a unit type from a model prefab's rig together with
 * a data type number.
 */
using UnityEngine;
using Xunit;

[Collection("battle")]
public class UnitTypeTests
{
    /// <summary>
    /// Loads the prefab under `Model/` from the shared pool and passes it with the type number.
    /// </summary>
    private static Unit.UnitType typeOf(string model, int type)
    {
        return BattleControl.getUnitType(PrefabPool.GetInstance().GetPrefab("Model/" + model), type);
    }

    [Fact]
    public void TheRigOrTheDataDecidesTheType()
    {
        Assert.Equal(Unit.UnitType.tank, typeOf("Tank", 1));
        Assert.Equal(Unit.UnitType.artillery, typeOf("Artillery", 2));
        Assert.Equal(Unit.UnitType.rockcar, typeOf("RockCar", 3));
        // Type 8 gives `fantan` only on a RockCar rig; on a Tank rig it stays `tank`.
        Assert.Equal(Unit.UnitType.fantan, typeOf("RockCar", 8));
        Assert.Equal(Unit.UnitType.tank, typeOf("Tank", 8));
        Assert.Equal(Unit.UnitType.armoredcar, typeOf("ArmoredCar", 4));
        // A model without a rig and type 1 gives `armoredcar`, while types 5 and 6 override a Tank
        // rig.
        Assert.Equal(Unit.UnitType.armoredcar, typeOf("NoRig", 1));
        Assert.Equal(Unit.UnitType.copter, typeOf("Tank", 5));
        Assert.Equal(Unit.UnitType.bigcannon, typeOf("Tank", 6));
        Assert.Equal(Unit.UnitType.bunker, typeOf("NoRig", 7));
        Assert.Equal(Unit.UnitType.warship, typeOf("RockCar", 9));
    }
}
