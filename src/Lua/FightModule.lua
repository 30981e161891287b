-- The fight module: it plays a server reply through BattleControl, stage by stage, round by
-- round, record by record, and runs the reply's story entries at their times.
local BattleControl = luanet.import_type("BattleControl")
local UnitData = luanet.import_type("Battle.UnitData")

FightModule = { beginFightIndex = 1, unitData = {} }

local stageNo, roundNo, onceNo, storyNo

local function bc()
  return BattleControl.GetInstance()
end

function FightModule.setReport(reply)
  FightModule.report = reply
  FightModule.beginFightIndex = reply.beginFightIndex or 1
  FightModule.unitData = {}
  stageNo, roundNo, onceNo, storyNo = 1, 0, 0, 1
end

local function loadStage()
  for _, u in ipairs(FightModule.report.stages[stageNo].units) do
    local data = UnitData()
    for key, value in pairs(u) do
      if key ~= "prefab" then
        data[key] = value
      end
    end
    FightModule.unitData[u.id] = data
    bc():loadUnit(u.id, false, u.type, u.prefab, data)
  end
end

function FightModule.beginFight()
  local b = bc()
  b.fightIndex = FightModule.beginFightIndex
  b.firstFightIndex = FightModule.beginFightIndex
  b.isStoryFighting = FightModule.report.isStory == true
  loadStage()
  if not FightModule.storyRefresh(0) then
    b:doFighterEnter(true, "", 0)
  end
end

-- The stage's next round, or the stage's end: the next stage, or the fight's end.
function FightModule.nextRound()
  local stages = FightModule.report.stages
  roundNo, onceNo = roundNo + 1, 0
  if roundNo <= #stages[stageNo].rounds then
    FightModule.nextOnce()
    return
  end
  local b = bc()
  b:onRoundFightingEnd()
  if stageNo < #stages then
    stageNo, roundNo = stageNo + 1, 0
    b:onNextBattle(FightModule.beginFightIndex + stageNo - 1)
    loadStage()
    b:doFighterEnter(true, "", 0)
  elseif not FightModule.storyRefresh(4) then
    b:clear()
  end
end

-- The round's next record goes to its attacker; a dead or missing attacker is passed over.
function FightModule.nextOnce()
  local records = FightModule.report.stages[stageNo].rounds[roundNo] or {}
  while true do
    onceNo = onceNo + 1
    local record = records[onceNo]
    if record == nil then
      bc():beginRoundFighting()
      return
    end
    local once = Battle.OnceData.create()
    once:getWriter():Write(record)
    once:parseData()
    local unit = bc():getUnitById(once.attackId)
    if unit ~= nil and unit.isAlive then
      unit:setOnceData(once)
      unit:prepareFire()
      return
    end
  end
end

local function storyEntry(time)
  local story = FightModule.report.story or {}
  local entry = story[storyNo]
  if entry ~= nil and entry.time == time then
    return entry
  end
end

-- Runs the current story entry when its time is time, and says whether it did.
function FightModule.storyRefresh(time)
  local entry = storyEntry(time)
  if entry == nil then
    return false
  end
  local b = bc()
  if entry.anim then
    b:play3DAnim(entry.anim, entry.param or 0)
  elseif entry.cg then
    b:playCG(entry.cg, time)
  elseif entry.enter then
    storyNo = storyNo + 1
    b:doFighterEnter(false, entry.enter, entry.camera or 0)
  elseif entry.allies == true then
    storyNo = storyNo + 1
    b:doAlliesFighterEnter(true, "", "")
  elseif entry.allies then
    storyNo = storyNo + 1
    b:doAlliesFighterEnter(false, entry.allies, entry.paths or "")
  end
  return true
end

-- Steps past the current entry when its time is time; the fight ends when no entry of time 4 is
-- left after a time-4 step.
function FightModule.storyNext(time)
  if storyEntry(time) == nil then
    return
  end
  storyNo = storyNo + 1
  if time == 4 then
    for i = storyNo, #FightModule.report.story do
      if FightModule.report.story[i].time == 4 then
        return
      end
    end
    bc():clear()
  end
end

function FightModule.onTankEnter()
  FightModule.storyRefresh(1)
end

function FightModule.getEffectName(type)
  return EffectName[type] or ""
end
