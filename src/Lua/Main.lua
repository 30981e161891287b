-- The game's Lua start: the fight module, and the globals the C# battle layer calls by name.
require "EffectName"
require "FightModule"

local PrefabPool = luanet.import_type("PrefabPool")

-- The scene root of the reply's scene.
function csLoadSceneObj()
  local scene = FightModule.report.scene
  return PrefabPool.GetInstance():GetPrefabCloneNoChange("Scene/" .. scene .. "/" .. scene)
end

-- The unit's data as it was loaded.
function getUnitDataById(id)
  return FightModule.unitData[id]
end
