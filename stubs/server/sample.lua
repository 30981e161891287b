-- Stands in for the game's server: a battle reply as the server sends it. Two stages; every unit
-- type; crit, dodge, heal, buffs added and removed, damage over time, a skill banner, a super skill
-- with assists and cut-in, a death, a revive (otherList effectType 18), and a dead attacker passed over.
-- Story entries: { time, allies = 'ids' } brings in the listed allies (tanks and copters together);
-- { time, allies = true } brings in every unit with enterTime 1.
return {
  scene = 'desert',
  beginFightIndex = 1,
  story = { { time = 5, allies = '5,7' } },
  stages = {
    { units = {
      { id = 1, type = 1, prefab = 'Model/Tank', name = 'Tiger', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1, dmg_factor = { 150 } },
      { id = 2, type = 2, prefab = 'Model/Artillery', name = 'Howitzer', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 3, type = 3, prefab = 'Model/RockCar', name = 'Katyusha', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 4, type = 4, prefab = 'Model/ArmoredCar', name = 'Scout', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 5, type = 8, prefab = 'Model/RockCar', name = 'Fantan', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 1, flag = 1, color = 1 },
      { id = 7, type = 5, prefab = 'Model/Copter', name = 'Hornet', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 11, type = 6, prefab = 'Model/Tank', name = 'Long Tom', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      { id = 12, type = 7, prefab = 'Model/NoRig', name = 'Bunker', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      { id = 13, type = 9, prefab = 'Model/NoRig', name = 'Cruiser', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      { id = 14, type = 1, prefab = 'Model/Tank', name = 'Panther', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      },
      rounds = { {
        [[{"attackId":1,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":11,"hitList":[{"targetId":11,"attackId":1,"hp":700,"anger":30,"value":300,"effectType":1}],"skillId":10011,"skillPic":"Piercing Shot"}]],
        [[{"attackId":11,"beforeAttackHp":700,"hp":700,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":2,"hitList":[{"targetId":1,"attackId":11,"hp":550,"anger":30,"value":450,"effectType":1,"isCrit":true}]}]],
        [[{"attackId":2,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":12,"hitList":[{"targetId":12,"attackId":2,"hp":1000,"anger":30,"value":0,"effectType":1,"isDodge":true}]}]],
        [[{"attackId":12,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":3,"hitList":[{"targetId":2,"attackId":12,"hp":800,"anger":30,"value":200,"effectType":1}],"damageList":[{"type":6,"value":50}]}]],
        [[{"attackId":3,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":13,"hitList":[{"targetId":13,"attackId":3,"hp":750,"anger":30,"value":250,"effectType":1,"hitList":[{"type":7,"value":10}]}]}]],
        [[{"attackId":13,"beforeAttackHp":750,"hp":950,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":4,"hitList":[{"targetId":13,"attackId":13,"hp":950,"anger":30,"value":200,"effectType":2}]}]],
        [[{"attackId":4,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":14,"hitList":[{"targetId":11,"attackId":4,"hp":400,"anger":30,"value":300,"effectType":1},{"targetId":12,"attackId":4,"hp":700,"anger":30,"value":300,"effectType":1},{"targetId":13,"attackId":4,"hp":650,"anger":30,"value":300,"effectType":1},{"targetId":14,"attackId":4,"hp":700,"anger":30,"value":300,"effectType":1}],"assistAttackId":1,"assistAttackId2":2,"superSkillType":104,"skillEffectType":1,"targetType":11}]],
        [[{"attackId":14,"beforeAttackHp":700,"hp":700,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":5,"hitList":[{"targetId":4,"attackId":14,"hp":900,"anger":30,"value":100,"effectType":1}]}]],
        [[{"attackId":5,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":7,"hitList":[{"targetId":14,"attackId":5,"hp":0,"anger":30,"value":700,"effectType":1}]}]],
        [[{"attackId":7,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":11,"hitList":[{"targetId":13,"attackId":7,"hp":500,"anger":30,"value":150,"effectType":1}]}]],
        [[{"attackId":11,"beforeAttackHp":400,"hp":400,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":13,"hitList":[{"targetId":5,"attackId":11,"hp":900,"anger":30,"value":100,"effectType":1}],"otherList":[{"targetId":14,"effectType":18,"hp":1000}]}]],
      }, {
        [[{"attackId":13,"beforeAttackHp":500,"hp":500,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":1,"hitList":[{"targetId":1,"attackId":13,"hp":500,"anger":30,"value":50,"effectType":1}],"removeList":[{"type":7}]}]],
        [[{"attackId":1,"beforeAttackHp":500,"hp":500,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":11,"hitList":[{"targetId":11,"attackId":1,"hp":0,"anger":30,"value":400,"effectType":1}]}]],
        [[{"attackId":11,"beforeAttackHp":0,"hp":0,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":2,"hitList":[{"targetId":2,"attackId":11,"hp":700,"anger":30,"value":100,"effectType":1}]}]],
        [[{"attackId":2,"beforeAttackHp":700,"hp":700,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":12,"hitList":[{"targetId":12,"attackId":2,"hp":0,"anger":30,"value":700,"effectType":1}]}]],
        [[{"attackId":3,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":13,"hitList":[{"targetId":13,"attackId":3,"hp":0,"anger":30,"value":500,"effectType":1}]}]],
        [[{"attackId":4,"beforeAttackHp":900,"hp":900,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":14,"hitList":[{"targetId":14,"attackId":4,"hp":0,"anger":30,"value":1000,"effectType":1}]}]],
      } } },
    { units = {
      { id = 1, type = 1, prefab = 'Model/Tank', name = 'Tiger', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1, dmg_factor = { 150 } },
      { id = 2, type = 2, prefab = 'Model/Artillery', name = 'Howitzer', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 3, type = 3, prefab = 'Model/RockCar', name = 'Katyusha', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 4, type = 4, prefab = 'Model/ArmoredCar', name = 'Scout', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 5, type = 8, prefab = 'Model/RockCar', name = 'Fantan', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 7, type = 5, prefab = 'Model/Copter', name = 'Hornet', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 11, type = 1, prefab = 'Model/Tank', name = 'Tiger II', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      { id = 12, type = 4, prefab = 'Model/ArmoredCar', name = 'Puma', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      { id = 13, type = 2, prefab = 'Model/Artillery', name = 'Wespe', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      },
      rounds = { {
        [[{"attackId":1,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":12,"hitList":[{"targetId":11,"attackId":1,"hp":0,"anger":30,"value":1000,"effectType":1}]}]],
        [[{"attackId":12,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":2,"hitList":[{"targetId":1,"attackId":12,"hp":900,"anger":30,"value":100,"effectType":1}]}]],
        [[{"attackId":2,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":3,"hitList":[{"targetId":12,"attackId":2,"hp":0,"anger":30,"value":1000,"effectType":1,"isCrit":true}]}]],
        [[{"attackId":3,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":7,"hitList":[{"targetId":13,"attackId":3,"hp":500,"anger":30,"value":500,"effectType":1}]}]],
        [[{"attackId":7,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":0,"hitList":[{"targetId":13,"attackId":7,"hp":0,"anger":30,"value":500,"effectType":1}]}]],
      } } },
  },
}
