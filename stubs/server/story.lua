-- Stands in for the game's server: the reply of a story fight. The camera looks over the scene,
-- the boss door opens as the enemies come in, the allies follow, and a CG ends the fight.
return {
  scene = 'desert',
  beginFightIndex = 1,
  isStory = true,
  story = {
    { time = 0, anim = 'look_scene' },
    { time = 0, enter = '11,12', camera = 1 },
    { time = 0, allies = '1,2' },
    { time = 4, cg = 'CG/cg_story' },
  },
  stages = {
    { units = {
      { id = 1, type = 1, prefab = 'Model/Tank', name = 'Tiger', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 2, type = 3, prefab = 'Model/RockCar', name = 'Katyusha', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 1, color = 1 },
      { id = 11, type = 6, prefab = 'Model/Tank', name = 'Long Tom', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      { id = 12, type = 1, prefab = 'Model/Tank', name = 'Panther', maxHp = 1000, hp = 1000, energy = 20, initenergy = 20, enterTime = 0, flag = 0, color = 2 },
      },
      rounds = { {
        [[{"attackId":11,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":1,"hitList":[{"targetId":1,"attackId":11,"hp":800,"anger":30,"value":200,"effectType":1}]}]],
        [[{"attackId":1,"beforeAttackHp":800,"hp":800,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":12,"hitList":[{"targetId":11,"attackId":1,"hp":400,"anger":30,"value":600,"effectType":1}]}]],
        [[{"attackId":12,"beforeAttackHp":1000,"hp":1000,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":2,"hitList":[{"targetId":2,"attackId":12,"hp":700,"anger":30,"value":300,"effectType":1,"isCrit":true}]}]],
        [[{"attackId":2,"beforeAttackHp":700,"hp":700,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":11,"hitList":[{"targetId":11,"attackId":2,"hp":0,"anger":30,"value":400,"effectType":1}]}]],
        [[{"attackId":11,"beforeAttackHp":0,"hp":0,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":1,"hitList":[{"targetId":1,"attackId":11,"hp":700,"anger":30,"value":100,"effectType":1}]}]],
        [[{"attackId":1,"beforeAttackHp":700,"hp":700,"beforeAttackAnger":20,"anger":40,"isAlive":true,"nextAttackId":0,"hitList":[{"targetId":12,"attackId":1,"hp":0,"anger":30,"value":1000,"effectType":1}]}]],
      } } },
  },
}
