/*
 * Plays one battle unit's side of a fight whose results it is handed. It moves the unit along
 * waypoints into place, then replays each action record set through setOnceData: it updates the HP
 * and energy bar, shows damage, heal, buff and energy popups, and spawns selection, tip, cut-in
 * and skill effects. After a timed delay it passes control back to FightModule.nextOnce.
 * Subclasses hook in through the empty virtual on* methods, which the public entry points call
 * after the shared work. Buff visuals are pooled transforms counted per display type, and effect
 * arrays are filled with a running length that the matching clear methods reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;
using Battle;
using Race;
using LuaInterface;

/// <summary>
/// Awake looks up BattleControl and the scene objects by name, and most methods go through the
/// BattleControl, FightModule, UIPool and BuffPool singletons, so all of these must exist before a
/// unit is spawned.
/// </summary>
public class Unit : MonoBehaviour 
{	
	/// <summary>
	/// Used as the key for BattleControl.getUnitById lookups and as the base for the tank track ids
	/// built in addTankTrack.
	/// </summary>
	public int id;							
	public int site;						
	/// <summary>
	/// Overwritten from the hp values in the action data (OnceData, TargetData, UnitData) rather
	/// than computed here; dead and revive also set it directly.
	/// </summary>
	public long heath;                      // 当前血量                   
    public int anger;                       // 当前能量
	/// <summary>
	/// Written by stand, move, fire, dead and revive; moveLogic acts only while it is move, and
	/// dead with nothing re-runs onDeath on a unit that is already dead.
	/// </summary>
	public UnitState state;
	public UnitType type;
	/// <summary>
	/// Pets skip waypoint movement, the per-frame moveLogic and the damage-over-time replay, and
	/// they fire directly from prepareFire.
	/// </summary>
	public bool isPet;
	/// <summary>
	/// Chooses the side: attackers move at the unscaled rate, and defenders flip the battle
	/// direction and read the opposite side's positions.
	/// </summary>
	public bool isAttack;
	public bool isPlayerRole;
	/// <summary>
	/// The HP bar percent is heath * 100 / maxHp in integer math, so 750 of 1000 gives 75; a zero
	/// maxHp would make that division fail.
	/// </summary>
	public long maxHp;						// 原始血量、用来计算比率
    public int initAnger;                   // 初始能量
	public string unit_name;
	public int flag;						// 归属 我方1 对方0
    public int enterTime;                   // 路线(进入时间)
	public bool isAllies;					
	/// <summary>
	/// When the unit dies its m_Target is cleared, and revive sets it back to moveFollowTarget.
	/// </summary>
	public TankMoveAI moveAIScript;			// 移动控制
	public WaypointCircuit waypoint;		// 导航器 
	/// <summary>
	/// The index into waypoint.Waypoints where move starts; moveEndIndex is also where a bunker is
	/// placed at once.
	/// </summary>
	public int moveStartIndex;				// 起始导航点
	public int moveEndIndex;				// 目的导航点
	public Transform moveFollowTarget;		// 跟随
	/// <summary>
	/// Latched true once a player-role unit comes within 30 units of standPosition, so
	/// BattleControl.onPlayerEnter fires only once per entry; revive clears it.
	/// </summary>
	public bool isPlayerEnter;
	
	/// <summary>
	/// Names of animation clips; move and onMoveEnd play a clip only when the Animation has it and
	/// it isn't already playing.
	/// </summary>
	public static string anim_stand = "stand";
	public static string anim_run = "run";
	public static string anim_wound = "wound";
	public static string anim_attack = "attack";
    public static string anim_stop = "stop";

    public bool isAlive = true;
	/// <summary>
	/// Multiplies the waypoint speed passed to TankMoveAI.Move, together with the battle rate and
	/// fightMoveSpeedScale.
	/// </summary>
	public float speedUp = 1.0f;
	public float turnSpeed = 10.0f;
	public float moveSpeed = 10.0f;
    public float explosionPer = 30.0f;
    /// <summary>
    /// May be unset; every use checks it first. enterFinish shows it, dead hides it, and revive
    /// hides it while resetting its values.
    /// </summary>
    public NodeHpBar _scriptHPBar;
    public TankTrail _tankTrail;
    protected AudioSource moveSound;

	public static int maxDamageValue = 100000;		// 数值大于这就显示K
	/// <summary>
	/// Scales the base delay in nextOnceWithDelay unless the next attacker is a pet, so a 0.5 s
	/// base becomes 0.05 s before the action's own delay is added.
	/// </summary>
	public static float nextOnceTimeScale = 0.1f;
    public Transform unitModel;
    public TrailRenderer[] trails;
    protected GameObject _tankLayer;
    protected GameObject _mainCamera;
    protected GameObject _root2D;
    protected GameObject _UICamera;
    protected GameObject _cutIn;
    protected GameObject effectDead;
    protected GameObject effectSmoke;
    public Animation anim;
    private ParticleSystem[] particles;
    public GameObject shadow;
    /// <summary>
    /// The spot the unit moves to for the fight; moveLogic measures its distance from here, and
    /// prepareFire spreads wantFirePosition around it.
    /// </summary>
    public Vector3 standPosition;
    public Vector3 startPosition;
    protected Vector3 wantFirePosition;
    /// <summary>
    /// The action currently being replayed; setOnceData must set it before prepareFire, fire,
    /// onSuperFire or nextOnce runs, since all of them read it without a null check.
    /// </summary>
    protected OnceData _once;
    public UnitData _unitData;
    /// <summary>
    /// Each effect array is paired with a count of filled slots; adding writes at the count and
    /// increments it, and the clear method deactivates slots below the count and resets it to zero.
    /// </summary>
    private int _superEffectLength;
    private GameObject[] _superEffectList;
    protected int _fireEffectLength;
    protected GameObject[] _fireEffectList;
    protected int _selectEffectLength;
    protected GameObject[] _selectEffectList;
    protected int _tipEffectLength;
    protected GameObject[] _tipEffectList;
    /// <summary>
    /// Pool of battle effects; clearSelectEffect compares an effect's parent with this manager's
    /// transform to decide whether to hand the effect back to the pool.
    /// </summary>
    protected SkillEffectPool _fightEffectManager;
    protected BombManager _bombManager;

    /// <summary>
    /// Keyed by the display type from BuffPool.getShowEffectType; it maps to the pooled visual
    /// attached to the unit. Its keys always match countList's keys, because both are added and
    /// removed together.
    /// </summary>
    public Dictionary<int, Transform> buffList { get; private set; }
    /// <summary>
    /// Counts how many active buffs share each display type; a key is removed as soon as its count
    /// reaches zero, so a stored count is always at least one.
    /// </summary>
    public Dictionary<int, int> countList { get; private set; }
    public Transform _transform { get; private set; }
    public Transform hitPoint { get; protected set; }
    public Transform rootPoint { get; protected set; }
    public Transform BloodPoint { get; protected set; }
	/// <summary>
	/// Falls back to the unit's root transform when no hit point has been assigned; the setter does
	/// nothing.
	/// </summary>
	public Transform skillHitPoint 
	{ 
		get 
		{
			if (hitPoint != null)
			{
				return hitPoint;
			}
			
			return _transform;
		} 
		set {} 
	} 

    /// <summary>
    /// Static, so it applies to every unit: fightMoveSpeedScale multiplies movement speed, and
    /// bombFlySpeedScale divides the cut-in waits (2.0 halves a 0.8 s wait to 0.4 s).
    /// </summary>
    public static float fightMoveSpeedScale = 1.0f;
    public static float bombFlySpeedScale = 1.0f;

    // ---------------------------------------------------- MONOBEHAVIOUR ----------------------------------------------------------
	
	void Awake()
	{
        // Caches the transform and builds the buff maps and effect arrays before anything else
        // runs; Update and the later methods rely on these existing.
        _transform = transform;
        buffList = new Dictionary<int, Transform>();
        countList = new Dictionary<int, int>();
        _tankLayer = GameObject.Find("Game/Tanks");
        _mainCamera = BattleControl.GetInstance().mainCamera;
        _root2D = GameObject.Find("UIRoot2D");
        // Requires a UIRoot2D object with a child named Camera; updateSkillCutInPos uses that
        // camera to project the unit onto the UI.
        _UICamera = _root2D.transform.FindChild("Camera").gameObject;
        // Fixed capacities: 10 super, 20 fire, 10 select and 10 tip slots. assistEffect can fill
        // five select slots in a single action.
        _superEffectList = new GameObject[10];
        _superEffectLength = 0;
        _fireEffectList = new GameObject[20];
        _fireEffectLength = 0;
        _selectEffectList = new GameObject[10];
        _selectEffectLength = 0;
        _tipEffectList = new GameObject[10];
        _tipEffectLength = 0;
        _fightEffectManager = GameObject.Find("Game/EffectPool").GetComponent<SkillEffectPool>();
        _bombManager = GameObject.Find("Game/BombPool").GetComponent<BombManager>();

        GameObject effectSmokePrefab = PrefabPool.GetInstance().GetPrefab("Effect/Battle/Common_Smok");
		// The smoke effect is created once as a child and left inactive; move turns it on and
		// restarts its particles, and onMoveEnd only stops the particles.
		effectSmoke = NGUITools.AddChild(gameObject, effectSmokePrefab);
		effectSmoke.SetActive(false);
        particles = effectSmoke.GetComponentsInChildren<ParticleSystem>();
	}

	void Start () 
	{
	}

	void Update () 
	{
		// Pets never follow waypoints, so the entry-distance check runs only for other units;
		// onUpdate and the cut-in repositioning run every frame for all units.
		if (!isPet)
		{
			moveLogic();
		}

		onUpdate();
        updateSkillCutInPos();
	}

    public virtual void onLoad() 
    {
    }

    protected virtual void onUpdate()
    {
    }

    protected virtual void onMove()
    {
    }

    protected virtual void onPrepare()
    {
    }

    protected virtual void onFire()
    {
    }

    protected virtual void onHit()
    {
    }

    protected virtual void onDeath(UnitState state)
    {
    }

    protected virtual void onRevive()
    {
    }

    protected virtual void onEnter()
    {
    }

    protected virtual void onEnterFinish()
    {
    }

    /// <summary>
    /// Destroys only the death effect, if there is one; the unit's own GameObject is left alone.
    /// </summary>
    public void destoryObject()
    {
        if (effectDead != null)
        {
            GameObject.Destroy(effectDead);
            effectDead = null;
        }
    }

    public void enter()
    {
        // Resets the unit to alive and standing before onEnter, so a unit that entered before
        // starts clean.
        isAlive = true;
        state = UnitState.stand;
        onEnter();
    }

	public void stand()
	{
		state = UnitState.stand;
	}

	public void move()
	{
		if (!isPet)
        {
            // A bunker doesn't drive: it is placed straight at the end waypoint and goes through
            // the same arrival steps as a unit that drove there.
            if (type == UnitType.bunker)
            {
                Vector3 pos = waypoint.Waypoints[moveEndIndex].position;
                _transform.position = pos;
                onMoveEnd();

            }
            else
            {
                state = UnitState.move;
                if (moveSound && !moveSound.isPlaying)
                {
                    moveSound.Play();
                }

                if (anim != null && !anim.IsPlaying(anim_run) && anim.GetClip(anim_run) != null)
                {
                    anim.Play(anim_run);
                }

                if (effectSmoke != null)
                {
                    effectSmoke.SetActive(true);
                    startSmoke();
                }

                if (trails != null)
                {
                    for (int i = 0; i < trails.Length; i++)
                    {
                        TrailRenderer trail = trails[i];
                        trail.Clear();
                    }

                }

                float rate = 1.0f;
                // Defenders move at the per-fight rate from battleSpeedScale, whose index is
                // fightIndex - 1 because fightIndex counts from one; attackers use 1.
                if (!isAttack)
                {
                    rate = BattleControl.GetInstance().battleSpeedScale[BattleControl.GetInstance().fightIndex - 1];

                }
                else
                {
                    rate = 1.0f;
                }

                // The speed is 20 * rate * speedUp * fightMoveSpeedScale; with rate 1.5 and both
                // factors at 1 that is 30. TankMoveAI calls onMoveEnd when the end waypoint is
                // reached.
                moveAIScript.Move(moveStartIndex, moveEndIndex, waypoint, 20 * rate * speedUp * fightMoveSpeedScale, new TankMoveAI.onReach(onMoveEnd));
            }
        }

		// Runs for pets and bunkers as well, even though they start no movement.
		onMove();
	}

	/// <summary>
	/// Arrival handler: it returns the unit to stand, silences movement sound and smoke, shows the
	/// HP bar through enterFinish, and only then tells BattleControl the unit has entered.
	/// </summary>
	private void onMoveEnd()
	{
		stand(); 
        if (moveSound && moveSound.isPlaying)
        {
            moveSound.Stop();
        }

        if (anim != null && !anim.IsPlaying(anim_stop) && anim.GetClip(anim_stop) != null)
        {
            anim.Play(anim_stop);
        }

        if (effectSmoke != null)
        {
            stopSmoke();
        }

        enterFinish();
        BattleControl.GetInstance().onEnter(this);
	}

	public void prepare()
	{
        onPrepare();
	}

    /// <summary>
    /// Non-pets first pick a random fire spot up to 2 units either way from standPosition along the
    /// fight direction (reversed for defenders), then replay damage over time, which ends in fire
    /// or in death. Pets fire right away.
    /// </summary>
    public void prepareFire()
    {
        if (!isPet)
        {
            float dt = 2.0f;
            Vector3 fightDir = BattleControl.GetInstance().battleDirections[BattleControl.GetInstance().fightIndex - 1];
            if (!isAttack)
            {
                fightDir = -fightDir;
            }
            wantFirePosition = standPosition + fightDir.normalized * UnityEngine.Random.Range(-dt, dt);
            StartCoroutine(dealDot());
        }
        else
        {
            fire();
        }
    }

	public void fire()
	{
        // Opens a new damage total; hit adds each damage segment to it, and nextOnceWithDelay
        // shows the total.
        BattleControl.GetInstance().beginTotalDamage();
        if (!isPet)
        {
            // Non-pets take this action's hp and anger, but the bar shows beforeAttackAnger, the
            // energy before the attack; dealFightEndEffect later puts in the final anger.
            heath = _once.hp;
            anger = _once.anger;

            if (_scriptHPBar)
            {
                _scriptHPBar.setHp(heath * 100 / maxHp);
                _scriptHPBar.setMp(_once.beforeAttackAnger);
            }

            removeBuff(_once.removeList);
            effectSelected();

            // With no hit targets the action just ends after 0.5 s, scaled down in
            // nextOnceWithDelay. A pet with no targets skips that and calls FightModule.nextOnce
            // directly, so no end effects or revives are processed.
            if (_once.hitList.Length > 0)
            {
                if (_once.assistAttackId > 0)
                {
                    onSuperFire();

                }
                else
                {
                    // A skill id ending in 1 (11, 21 and so on) is shown with target tips and a
                    // skill-name cut-in before onFire; any other id fires at once.
                    if (_once.skillId % 10 == 1)
                    {
                        showRedTips();
                        StartCoroutine(doShowSkill());

                    }
                    else
                    {
                        state = UnitState.fire;
                        onFire();
                    }
                }

            }
            else
            {
                StartCoroutine(nextOnceWithDelay(0.5f));
            }

        }
        else
        {
            if (_once.hitList.Length > 0)
            {
                state = UnitState.fire;
                onFire();

            }
            else
            {
                FightModule.GetInstance().nextOnce();
            }
        }
	}

    /// <summary>
    /// Shows one floating number per entry in damageList, 0.2 s apart. Types 6, 8 and 15 are shown
    /// as Burn damage and type 16 as a Maintain heal; any other type still takes its 0.2 s slot but
    /// shows nothing.
    /// </summary>
    IEnumerator dealDot()
    {
        int index = 0;
        while (index < _once.damageList.Length)
        {
            BuffDamageData info = _once.damageList[index];
            if (info.type == 6 || info.type == 8 || info.type == 15)
            {
                GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.damage).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "Burn-" + info.value.ToString();
                script._type = NodeFightDamageNum.TextType.Normal;
                script.restart();
            }
            else if (info.type == 16)
            {
                GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.health).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "Maintain+" + info.value.ToString();
                script._type = NodeFightDamageNum.TextType.Normal;
                script.restart();
            }

            yield return new WaitForSeconds(0.2f);
            index++;
        }

        // beforeAttackHp at zero or below means the effects over time killed the unit before it
        // could act, so it dies and the turn passes without firing.
        if (_once.beforeAttackHp <= 0)
        {
            heath = 0;
            dead(UnitState.dead);
            FightModule.GetInstance().nextOnce();

        }
        else
        {
            fire();
        }
    }

    /// <summary>
    /// For each entry in otherList with effect type 18, asks the Lua function getUnitDataById for
    /// the target's UnitData and hands it to BattleControl.reviveUnit. The result is read from the
    /// top of the Lua stack (index -1) before EndPCall releases the call.
    /// </summary>
    private void dealFightEndRevive()
    {
        for (int i = 0; i < _once.otherList.Length; i++)
        {
            TargetData targetData = _once.otherList[i];
            Unit targetUnit = BattleControl.GetInstance().getUnitById(targetData.targetId);
            if (targetData.effectType == 18)
            {
                LuaFunction getUnitDataById = LuaScriptMgr.Instance.GetLuaFunction("getUnitDataById");
                int index = getUnitDataById.BeginPCall();
                IntPtr luaState = getUnitDataById.GetLuaState();
                LuaScriptMgr.Push(luaState, targetUnit.id);
                getUnitDataById.PCall(index, 1);
                UnitData unit = LuaScriptMgr.GetNetObjectSelf(luaState, -1, "Battle.UnitData") as UnitData;
                getUnitDataById.EndPCall(index);

                BattleControl.GetInstance().reviveUnit(unit);
            }

        }
    }

    /// <summary>
    /// Brings the acting unit to its post-action state (energy, life steal heal, hp) and then,
    /// after 0.2 s, applies buff and popup changes to every side-effect target in otherList. Units
    /// killed by the action die last.
    /// </summary>
    IEnumerator dealFightEndEffect()
    {
        if (_scriptHPBar)
        {
            _scriptHPBar.setMp(_once.anger);
        }

        if (_once.suckValue > 0)
        {
            GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.health).gameObject;
            NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
            script._fightCamera = _mainCamera.GetComponent<Camera>();
            script._targetTransform = BloodPoint;
            script._text = "+" + _once.suckValue.ToString();
            script.restart();
        }

        heath = _once.hp;
        anger = _once.anger;

        if (_scriptHPBar)
        {
            _scriptHPBar.setHp(heath * 100 / maxHp);
            _scriptHPBar.setMp(anger);
        }

        yield return new WaitForSeconds(0.2f);
        int index = 0;
        while (index < _once.otherList.Length)
        {
            TargetData targetData = _once.otherList[index];
            Unit targetUnit = BattleControl.GetInstance().getUnitById(targetData.targetId);

            // getUnitById isn't null-checked here, so every targetId in otherList must resolve to
            // a unit.
            targetUnit.addAndRemoveBuff(targetData);
            targetUnit.showEffectNumber(targetData);
            index++;
        }

        if (!_once.isAlive)
        {
            heath = 0;
            dead(UnitState.dead);
        }
    }
	
	/// <summary>
	/// For each removal, lowers the count of its display type and returns the pooled visual only
	/// when the count reaches zero, so two stacked buffs of one type keep a single visual until
	/// both are removed. Removals for types with no entry are ignored.
	/// </summary>
	private void removeBuff(BuffRemoveInfo[] removeList)
	{
		for (int i = 0; i < removeList.Length; i++)
		{
			BuffRemoveInfo remove = removeList[i];
			int buff_type = BuffPool.getShowEffectType(remove.type);
			if (countList.ContainsKey(buff_type) && countList[buff_type] > 0)
			{
				countList[buff_type]--;
				if (countList[buff_type] == 0)
				{
					BuffPool.getInstance().destoryBuff(buffList[buff_type]);
					buffList.Remove(buff_type);
					countList.Remove(buff_type);
				}
			}
		}
	}

    /// <summary>
    /// An assist attack: the actor shows target tips and clears its old super effects, then links
    /// to the assist units. If the first assist unit can't be found, the assist display is skipped
    /// and this is a normal fire.
    /// </summary>
    public void onSuperFire()
    {
        showRedTips();
        clearSuperEffect();

        Unit firstUnit = BattleControl.GetInstance().getUnitById(_once.assistAttackId);
        Unit secondUnit = BattleControl.GetInstance().getUnitById(_once.assistAttackId2);
        if (firstUnit != null)
        {
            assistEffect(firstUnit, secondUnit);

        }
        else
        {
            state = UnitState.fire;
            onFire();
        }
    }

    /// <summary>
    /// Schedules a hit after a delay. The checks here stop scheduling, and hit runs the same checks
    /// again because the fight can end or the unit die while the delay runs.
    /// </summary>
    public void hitDelay(TargetData targetData, int index = 0, int total = 1, float delay = 0)
    {
        if (!BattleControl.GetInstance().isFighting)
        {
            return;
        }

        if (!isAlive)
        {
            return;
        }

        StartCoroutine(doHitDelay(targetData, index, total, delay));
    }

    protected IEnumerator doHitDelay(TargetData targetData, int index, int total, float delay)
    {
        yield return new WaitForSeconds(delay);
        hit(targetData, index, total);
        yield return null;
    }

	/// <summary>
	/// Applies one segment of a hit that may be split into total parts: index is the segment, from
	/// 0 to total - 1. Every segment writes the same final hp and anger, so the bar shows the
	/// post-attack values from the first segment on.
	/// </summary>
	public void hit(TargetData targetData, int index = 0, int total = 1)
	{
        if (!BattleControl.GetInstance().isFighting)
        {
            return;
        }

        if (!isAlive)
        {
            return;
        }

		heath = targetData.hp;
        anger = targetData.anger;
        if (_scriptHPBar)
        {
            _scriptHPBar.setHp(heath * 100 / maxHp);
            _scriptHPBar.setMp(targetData.anger);
        }

        // Buff changes and effect popups are applied only on the first segment, so they aren't
        // repeated for every part of a multi-segment hit.
        if (index == 0)
        {
            addAndRemoveBuff(targetData);
        }

        // Heal-back and back-damage popups wait for the last segment; isAlive is still true here
        // because the death check comes at the end of this method.
        if (index == total - 1 && isAlive)
        {
            if (targetData.revertHpValue > 0)
            {
                StartCoroutine(showRevertHp(targetData));
            }

            if (targetData.backHitValue > 0)
            {
                StartCoroutine(showBackHit(targetData));
            }

        }

        showDamageNumber(targetData, total);

        if (index == 0)
        {
            showEffectNumber(targetData);
        }

        if (targetData.effectType == 1)
        {
            // Each segment adds ceil(value / total) to the damage total, so 1000 split over 3
            // segments adds 334 three times, 1002 in all.
            BattleControl.GetInstance().addTotalDamage(Mathf.CeilToInt((float)targetData.value / total)); 
        }

        if (targetData.effectType == 1)
        {
            if (!targetData.isDodge)
            {
	            // anim is used without a null check here, so a damageable unit needs an Animation
	            // component.
	            anim.Play(anim_wound);

            }

            onHit();
        }

        if (heath <= 0)
        {
            dead(UnitState.dead);
        }
	}


    /// <summary>
    /// The heal popup appears 0.4 s after the last segment, over this unit.
    /// </summary>
    IEnumerator showRevertHp(TargetData targetData)
    {
        yield return new WaitForSeconds(0.4f);
        GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.health).gameObject;
        NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
        script._fightCamera = _mainCamera.GetComponent<Camera>(); 
        script._targetTransform = BloodPoint;
        script._text = "+" + targetData.revertHpValue.ToString();
        script.restart();
    }

    /// <summary>
    /// The back-damage popup is placed over the attacker's BloodPoint, not this unit's, after the
    /// same 0.4 s delay.
    /// </summary>
    IEnumerator showBackHit(TargetData targetData)
    {
        yield return new WaitForSeconds(0.4f);
        Unit attackUnit = BattleControl.GetInstance().getUnitById(targetData.attackId);
        GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.damage).gameObject;
        NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
        script._fightCamera = _mainCamera.GetComponent<Camera>(); 
        script._targetTransform = attackUnit.BloodPoint;
        script._text = "-" + targetData.backHitValue.ToString();
        script._type = NodeFightDamageNum.TextType.Normal;
        script.restart();
    }

	/// <summary>
	/// For each hit, adds or counts up the buff visual for its display type and then applies that
	/// hit's removals. Display types 1 and 2 get no visual. A new type is recorded only if the pool
	/// returned a transform, which is parented to the unit at local origin and unit scale.
	/// </summary>
	private void addAndRemoveBuff(TargetData targetData)
	{
		for (int i = 0; i < targetData.hitList.Length; i++)
		{
			HitData hitData = targetData.hitList[i];
			int buff_type = BuffPool.getShowEffectType(hitData.type);
			if (buff_type != 1 && buff_type != 2)
			{
				if (countList.ContainsKey(buff_type) && countList[buff_type] > 0)
				{
					countList[buff_type]++;
				
				}
				else
				{
					Transform buffTransform = BuffPool.getInstance().getBuff((BuffPool.Type)buff_type);
					if (buffTransform != null)
					{
						buffTransform.parent = _transform;
						buffTransform.localPosition = Vector3.zero;
						buffTransform.localScale = Vector3.one;
						
						buffList.Add(buff_type,buffTransform);
						countList.Add(buff_type,1);
					}
				}
			}
			
			removeBuff(hitData.buffRemoveList);
		}
	}
	
	/// <summary>
	/// Hides the body and buffs and zeroes hp on every call. Only the first call from alive hides
	/// the bar, stops following and calls onDeath. A repeat call with state nothing calls onDeath
	/// again; other repeat calls do nothing more.
	/// </summary>
	public void dead(UnitState state)
	{
        this.state = state;
        setBodyVisible(false);
	    clearBuffEffect();
        heath = 0;
        if (isAlive)
        {
            isAlive = false;
            if (_scriptHPBar != null)
                _scriptHPBar.gameObject.SetActive(false);

            if (moveAIScript != null)
                moveAIScript.m_Target = null;

            onDeath(state);

        }
        else if (state == UnitState.nothing)
        {
            onDeath(state);
        }
	}

	/// <summary>
	/// Resets the unit to full hp and its starting energy and restores its follow target. The bar
	/// is filled but kept hidden until enterFinish shows it after the unit enters again.
	/// </summary>
	public void revive()
	{
		state = UnitState.stand;
        isAlive = true;
        setBodyVisible(true);
        heath = maxHp;
        anger = initAnger;
        if (_scriptHPBar != null)
        {
            _scriptHPBar.gameObject.SetActive(false);
            _scriptHPBar.setHp(100);
            _scriptHPBar.setMp(anger);
        }

        if (moveAIScript != null)
            moveAIScript.m_Target = moveFollowTarget;

        isPlayerEnter = false;
        clearBuffEffect();
        onRevive();
	}

    /// <summary>
    /// Hands every buff visual back to BuffPool and empties both maps together, so they keep the
    /// same keys.
    /// </summary>
    private void clearBuffEffect()
    {
        foreach (Transform buff in buffList.Values)
        {
            BuffPool.getInstance().destoryBuff(buff);
        }

        buffList.Clear();
        countList.Clear(); 
    }

    protected void enterFinish()
    {
        if (_scriptHPBar != null)
            _scriptHPBar.gameObject.SetActive(true);

        onEnterFinish();
    }

    public void setOnceData(OnceData once)
    {
        _once = once;
    }

    protected void onFireEnd()
    {
    }

    /// <summary>
    /// Revives mid-fight with the hp from the given data instead of maxHp, and shows the bar at
    /// once instead of waiting for an entry.
    /// </summary>
    public void doRevive(UnitData data)
    {
        revive();
        heath = data.hp;
        if (_scriptHPBar != null)
        {
            _scriptHPBar.gameObject.SetActive(true);
            _scriptHPBar.setHp(heath * 100 / maxHp);
            _scriptHPBar.setMp(anger);
        }

    }

    protected void effectSelected()
    {
        GameObject effect = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.unit_select1).gameObject;
        effect.transform.position = _transform.position;
        effect.transform.rotation = _transform.rotation;
        // Each call takes a select slot that stays filled until clearSelectEffect runs in
        // nextOnceWithDelay.
        _selectEffectList[_selectEffectLength] = effect;
        _selectEffectLength++;
    }

    protected void moveLogic()
    {
        switch (state)
        {
            case UnitState.move:
                Vector3 dir = standPosition - transform.position;
                // Uses the distance from the current position to standPosition; the check runs
                // every frame while moving, but the isPlayerEnter latch lets it fire only once.
                if (!isPlayerEnter && isPlayerRole && dir.magnitude <= 30)
                {
                    isPlayerEnter = true;
                    BattleControl.GetInstance().onPlayerEnter();
                }
                break;
        }
    }

    public void nextOnce(float delay)
    {
        StartCoroutine(nextOnceWithDelay(delay));
    }

    /// <summary>
    /// Ends the action: clears tips and selections, shows the damage total, handles revives and
    /// starts the end effects without waiting for them. It then waits and advances the fight. A pet
    /// up next makes the base wait 0.1 s; otherwise base 0.5 scaled by 0.1 plus _once.delay 1.0
    /// gives 1.05 s.
    /// </summary>
    protected IEnumerator nextOnceWithDelay(float delay)
    {
        clearSelectEffect();
        clearTipEffect();
        BattleControl.GetInstance().showTotalDmage();
        dealFightEndRevive();
        StartCoroutine(dealFightEndEffect());
        Unit nextUnit = BattleControl.GetInstance().getUnitById(_once.nextAttackId);
        if (nextUnit != null && nextUnit.isPet)
        {
            delay = 0.1f;

        }
        else
        {
            delay *= nextOnceTimeScale;
        }

        delay = delay + _once.delay;
        yield return new WaitForSeconds(delay);
        FightModule.GetInstance().nextOnce();
    }

    /// <summary>
    /// Shows the skill-name cut-in, waits 0.8 s divided by bombFlySpeedScale, then runs the
    /// callback or, if none is given, fires. Setting _cutIn to null after returning the cut-in to
    /// the pool stops Update from moving it.
    /// </summary>
    protected IEnumerator doShowSkill(CallBack callback = null)
    {
        yield return new WaitForSeconds(0.1f);
        _cutIn = UIPool.getInstance().getBattleNumber(UIPool.Type.cutinskill).gameObject;
        _cutIn.transform.localScale = Vector3.one;
        // Expects the cut-in prefab to hold a child at Panel1/skill_wenzi; the label text is the
        // action's skillPic string.
        Transform transWenzi = _cutIn.transform.Find("Panel1/skill_wenzi");
        UILabel skillname = transWenzi.gameObject.GetComponent<UILabel>();
        string spriteName = _once.skillPic;
        if (skillname != null)
        {
            skillname.text = spriteName;
        }

        updateSkillCutInPos();

        yield return new WaitForSeconds(0.8f / Unit.bombFlySpeedScale);
        if (callback != null)
        {
            callback();

        }
        else
        {
            state = UnitState.fire;
            onFire();
        }

        yield return new WaitForSeconds(0.4f);
        UIPool.getInstance().destoryBattleNumber(_cutIn.transform);
        _cutIn = null;
        yield return null;
    }

    /// <summary>
    /// Re-projects the unit's world position into the NGUI root every frame while a cut-in is
    /// showing, so the cut-in follows the unit on screen.
    /// </summary>
    private void updateSkillCutInPos()
    {
        if (_cutIn != null)
        {
            Camera ui_camera = _UICamera.GetComponent<Camera>();
            Camera mian_camera = _mainCamera.GetComponent<Camera>();
            UIRoot ui_root = _root2D.GetComponent<UIRoot>();
            _cutIn.transform.localPosition = Race.XTool.getScreenPosFromWorld(ui_root, ui_camera, mian_camera, _transform);

        }
    }

    /// <summary>
    /// Plays the cut-in sound from a temporary AudioSource, then shows the portrait cut-in. Its id
    /// is superSkillType * 10 + 1 for an attacker and + 2 for a defender, so 104 gives 1041 or
    /// 1042. If that id returns nothing it falls back to 1001 or 1002.
    /// </summary>
    private IEnumerator doShowCutIn()
    {
        AudioSource sound = _transform.gameObject.AddComponent<AudioSource>();
        sound.clip = AudioClipManager.getInstance().soundCutin;
        sound.loop = false;
        sound.playOnAwake = false;
        sound.volume = 0.5f;
        sound.Play();
        yield return new WaitForSeconds(1.0f / Unit.bombFlySpeedScale);
        Transform cutIn = null;
        if (isAttack)
        {
            cutIn = UIPool.getInstance().getLod((_once.superSkillType * 10) + 1);

        }
        else
        {
            cutIn = UIPool.getInstance().getLod((_once.superSkillType * 10) + 2);
        }

        if (cutIn == null)
        {
            if (isAttack)
            {
                cutIn = UIPool.getInstance().getLod(1001);

            }
            else
            {
                cutIn = UIPool.getInstance().getLod(1002);
            }
        }

        cutIn.localScale = Vector3.one;
        yield return new WaitForSeconds(0.5f / Unit.bombFlySpeedScale);

        // Only a skill with skillEffectType 0 fires here. When the type is above zero, onFire
        // isn't called here, and assistEffect has already started a skill component.
        if (_once.skillEffectType == 0)
        {
            state = UnitState.fire;
            onFire();
        }

        yield return new WaitForSeconds(0.5f);
        UIPool.getInstance().destoryBattleNumber(cutIn);
        // Removes the AudioSource added at the start, so components don't pile up on the unit over
        // many cut-ins.
        Destroy(sound);
        yield return null;
    }

    /// <summary>
    /// Marks the actor and its assist units with head effects, and joins the actor to each assist
    /// unit with a line effect. The line is placed at their midpoint, turned along the vector
    /// between them and stretched on z by distance / 14, so units 28 apart give a scale of 2. All
    /// these effects go into the select list.
    /// </summary>
    public void assistEffect(Unit assistUnit, Unit assistUnit2)
    {
        Vector3 fightDir = BattleControl.GetInstance().battleDirections[BattleControl.GetInstance().fightIndex - 1];
        if (!isAttack)
        {
            fightDir = -fightDir;
        }


        GameObject headEffect1 = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.unit_select2).gameObject;
        headEffect1.transform.position = _transform.position;
        headEffect1.transform.rotation = _transform.rotation;
        Race.Utilities.setSortLayer(headEffect1, "BattleHp");
        _selectEffectList[_selectEffectLength] = headEffect1;
        _selectEffectLength++;

        GameObject headEffect2 = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.unit_select2).gameObject;
        headEffect2.transform.position = assistUnit._transform.position;
        headEffect2.transform.rotation = assistUnit._transform.rotation;
        Race.Utilities.setSortLayer(headEffect2, "BattleHp");
        _selectEffectList[_selectEffectLength] = headEffect2;
        _selectEffectLength++;


        Vector3 dir1 = (_transform.position + assistUnit._transform.position) / 2.0f;
        Vector3 dir1p = _transform.position - assistUnit._transform.position;
        float dl1 = dir1p.magnitude / 14.0f;
        GameObject headLine1 = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.assist_line).gameObject;
        headLine1.transform.position = dir1;
        headLine1.transform.rotation = Quaternion.LookRotation(dir1p, Vector3.up);
        headLine1.transform.localScale = new Vector3(1.0f, 1.0f, dl1);
        _selectEffectList[_selectEffectLength] = headLine1;
        _selectEffectLength++;

        if (assistUnit2 != null)
        {
            GameObject headEffect3 = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.unit_select2).gameObject;
            headEffect3.transform.position = assistUnit2._transform.position;
            headEffect3.transform.rotation = assistUnit2._transform.rotation;
            Race.Utilities.setSortLayer(headEffect3, "BattleHp");
            _selectEffectList[_selectEffectLength] = headEffect3;
            _selectEffectLength++;

            Vector3 dir2 = (_transform.position + assistUnit2._transform.position) / 2.0f;
            Vector3 dir2p = _transform.position - assistUnit2._transform.position;
            float dl2 = dir2p.magnitude / 14.0f;
            GameObject headLine2 = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.assist_line).gameObject;
            headLine2.transform.position = dir2;
            headLine2.transform.rotation = Quaternion.LookRotation(dir2p, Vector3.up);
            headLine2.transform.localScale = new Vector3(1.0f, 1.0f, dl2);
            _selectEffectList[_selectEffectLength] = headLine2;
            _selectEffectLength++;
        }

        StartCoroutine(doShowCutIn());

        // DestroyImmediate removes the previous SuperSkillBase component now, rather than at the
        // end of the frame, before the matching coroutine adds a new skill component. A
        // superSkillType with no branch below starts nothing.
        if (_once.skillEffectType > 0)
        {
            DestroyImmediate (this.gameObject.GetComponent<SuperSkillBase>());
            if(_once.superSkillType == 100)
            {
                StartCoroutine(doCommonSuperSkill ());
            }else if (_once.superSkillType == 104)
            {
                StartCoroutine(doHongZhaMore());
            }else if (_once.superSkillType == 102)
            {
                StartCoroutine(doHangMuDaoDan());
            }
            else if (_once.superSkillType == 202)
            {
                StartCoroutine(doDaDaoDan());
            }  else if (_once.superSkillType == 301)
            {
                StartCoroutine(doZYQiYouDian());
            }else if (_once.superSkillType == 303)
            {
                StartCoroutine(doLvMeng());
            }else if (_once.superSkillType == 101)
            {
                StartCoroutine(doCaoCao()); 
            } else if (_once.superSkillType == 402)
            {
                StartCoroutine(doZuoCi());
            } else if (_once.superSkillType == 105)
            {
                StartCoroutine(doSiMaYi());
            }else if (_once.superSkillType == 401)
            {
                StartCoroutine(doLvBu());
            }else if (_once.superSkillType == 203)
            {
                StartCoroutine(doPangTong());
            }else if (_once.superSkillType == 103)
            {
                StartCoroutine(doXiaHouDun());
            }else if (_once.superSkillType == 204)
            {
                StartCoroutine(doZhaoYun());
            }else if (_once.superSkillType == 205)
            {
                StartCoroutine(doMaChao());
            }else if (_once.superSkillType == 304)
            {
                StartCoroutine(doTaiShiCi());
            }else if (_once.superSkillType == 305)
            {
                StartCoroutine(doLuSu());
            }else if (_once.superSkillType == 403)
            {
                StartCoroutine(doZhangJiao());
            }else if (_once.superSkillType == 405)
            {
                StartCoroutine(doDongZhuo());
            }else if (_once.superSkillType == 406)
            {
                StartCoroutine(doHuangYueYing());
            } else if (_once.superSkillType == 302)
            {
                StartCoroutine(doSunJian());
            }else if (_once.superSkillType == 404)
            {
                StartCoroutine(doLuZhi());
            }else if (_once.superSkillType == 201)
            {
                StartCoroutine(doZhuGeLiang());
            }
        }

    }

    /// <summary>
    /// Each of these coroutines adds one skill component to the unit and calls begin with this unit
    /// and the current action. That component then carries out the attack.
    /// </summary>
    private IEnumerator doCommonSuperSkill()
    {
        CommonSuperSkill script = this.gameObject.AddComponent<CommonSuperSkill>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doHongZhaMore()
    {
        ZhangLiaoZhaDan script = this.gameObject.AddComponent<ZhangLiaoZhaDan>();
        script.begin(this, _once, null, null);
        yield return null;

    }

    private IEnumerator doDaDaoDan()
    {
        GuanYuDaDaoDan script = this.gameObject.AddComponent<GuanYuDaDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doZYQiYouDian()
    {
        ZYQiYouDian script = this.gameObject.AddComponent<ZYQiYouDian>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doHangMuDaoDan()
    {
        XunYuXiaoDaoDan script = this.gameObject.AddComponent<XunYuXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doLvMeng()
    {
        LMRanShaoDan script = this.gameObject.AddComponent<LMRanShaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }


    private IEnumerator doCaoCao()
    {
        CCDaZhaDan script = this.gameObject.AddComponent<CCDaZhaDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doZuoCi()
    {
        ZCXiaoDaoDan script = this.gameObject.AddComponent<ZCXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doSiMaYi()
    {
        SMYXiaoDaoDan script = this.gameObject.AddComponent<SMYXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doLvBu()
    {
        LBJiSuZhaDan script = this.gameObject.AddComponent<LBJiSuZhaDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }


    private IEnumerator doPangTong()
    {
        PangTongXiaoDaoDan script = this.gameObject.AddComponent<PangTongXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doXiaHouDun()
    {
        XiaHouDunXiaoDaoDan script = this.gameObject.AddComponent<XiaHouDunXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doZhaoYun()
    {
        ZhaoYunZhaDan script = this.gameObject.AddComponent<ZhaoYunZhaDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doMaChao()
    {
        MaChaoXiaoDaoDan script = this.gameObject.AddComponent<MaChaoXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doTaiShiCi()
    {
        TaiShiCiPaoDan script = this.gameObject.AddComponent<TaiShiCiPaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doLuSu()
    {
        LuSuXiaoDaoDan script = this.gameObject.AddComponent<LuSuXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doZhangJiao()
    {
        ZhangJiaoXiaoDaoDan script = this.gameObject.AddComponent<ZhangJiaoXiaoDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doDongZhuo()
    {
        DongZhuoZhaDan script = this.gameObject.AddComponent<DongZhuoZhaDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doHuangYueYing()
    {
        HuangYueYingPaoDan script = this.gameObject.AddComponent<HuangYueYingPaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doSunJian()
    {
        SunJianChuanJiaDan script = this.gameObject.AddComponent<SunJianChuanJiaDan>();
        // This skill component's begin is called with the unit and the action only, without the
        // two extra null arguments the others pass.
        script.begin(this, _once);
        yield return null;
    }

    private IEnumerator doLuZhi()
    {
        LuZhiDaoDan script = this.gameObject.AddComponent<LuZhiDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    private IEnumerator doZhuGeLiang()
    {
        ZhuGeLiangDaDaoDan script = this.gameObject.AddComponent<ZhuGeLiangDaDaoDan>();
        script.begin(this, _once, null, null);
        yield return null;
    }

    /// <summary>
    /// Returns false when no damage factor is stored for this step. Otherwise it shows the factor,
    /// stored in hundredths: 300 shows as "X 3" and 250 as "X 2.5", because the one-decimal format
    /// is used only when the factor has a fractional part.
    /// </summary>
    public bool showMulDmgNum(int step)
    {
        if (_unitData == null || _unitData.dmg_factor.Length <= step)
        {
            return false;
        }

        float factor = _unitData.dmg_factor[step] / 100.0f;
        string factorText = string.Format("X {0:D}", Mathf.FloorToInt(factor));
        if ((factor - Mathf.FloorToInt(factor)) > 0)
        {
            factorText = string.Format("X {0:F1}", factor);
        }

        GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.mulDmg).gameObject;
        NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
        script._fightCamera = _mainCamera.GetComponent<Camera>();
        script._targetTransform = BloodPoint;
        script._text = factorText;
        script.restart();
        return true;
    }

    public void showPetAddNum()
    {
        // Shows the popup only when both petAttrType and petAttrValue are positive; the text shown
        // is fixed and doesn't depend on petAttrValue.
        if (_unitData == null || _unitData.petAttrType <= 0 || _unitData.petAttrValue <= 0)
        {
            return;
        }

        string text = "+12%";
        GameObject damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.mulDmg).gameObject;
        NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
        script._fightCamera = _mainCamera.GetComponent<Camera>();
        script._targetTransform = BloodPoint;
        script._text = text;
        script.restart();
        return;
    }

    private void showEffectNumber(TargetData targetData)
    {
        StartCoroutine(doShowEffectNumber(targetData));
    }

    /// <summary>
    /// Syncs hp and energy again, then shows one popup per hit entry, 0.3 s apart. Types 1 and 2
    /// are skipped without waiting. Types 4 and 5 show as energy gained or lost, and any other type
    /// shows the name from FightModule.getEffectName. These are raw hit types, not the display
    /// types used for buff visuals.
    /// </summary>
    private IEnumerator doShowEffectNumber(TargetData targetData)
    {
        heath = targetData.hp;
        anger = targetData.anger;
        if (_scriptHPBar)
        {
            _scriptHPBar.setHp(heath * 100 / maxHp);
            _scriptHPBar.setMp(anger);
        }

        int index = 0;
        while (index < targetData.hitList.Length)
        {
            HitData hitData = targetData.hitList[index];
            if (hitData.type != 1 && hitData.type != 2)
            {
                GameObject damageNum = null;
                if (hitData.type == 4 || hitData.type == 5)
                {
                    damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.anger).gameObject;

                }
                else
                {
                    damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.buff).gameObject;
                }

                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._type = NodeFightDamageNum.TextType.Buff;
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;

                if (hitData.type == 4)
                {
                    script._text = "Engry+" + hitData.value;

                }
                else if (hitData.type == 5)
                {
                    script._text = "Engry-" + hitData.value;
                }
                else
                {
                    string buff_text = FightModule.GetInstance().getEffectName(hitData.type);
                    script._text = buff_text;
                }

                script.restart();

                yield return new WaitForSeconds(0.3f);
            }

            index++;
        }
    }

    /// <summary>
    /// Values of maxDamageValue (100000) or more are cut to whole thousands with a K: 123456 shows
    /// as "123K", while 99999 stays as it is.
    /// </summary>
    private string getDamageStr(int damageValue)
    {
        string str = damageValue.ToString();
        if (damageValue >= Unit.maxDamageValue)
        {
            str = (damageValue / 1000).ToString() + "K";
        }

        return str;
    }

	private void showDamageNumber(TargetData hitData, int total)
	{
        GameObject damageNum = null;
		// Effect type 1 is damage: a dodge shows text only, and crit and normal hits show
		// ceil(value / total), the same per-segment share that hit adds to the damage total.
		if (hitData.effectType == 1)
		{
            if (hitData.isDodge)
            {
                damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.health).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "Dodge";
                script.restart();

            }
            else if (hitData.isCrit)
            {
                int damageValue = Mathf.CeilToInt((float)hitData.value / total);
                string str = getDamageStr(damageValue);
                damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.crit).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "Crit -" + str;
                script.restart();
            }
            else
            {
                int damageValue = Mathf.CeilToInt((float)hitData.value / total);
                string str = getDamageStr(damageValue);
                damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.damage).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "-" + str;
                script._type = NodeFightDamageNum.TextType.Normal;
                script.restart();
            }

		}
		else if (hitData.effectType == 2)
		{
            if (hitData.isCrit)
            {
                int damageValue = Mathf.CeilToInt(hitData.value);
                string str = getDamageStr(damageValue);
                damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.health).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "CD+" + str;
                script.restart();
            }
            else
            {
                int damageValue = Mathf.CeilToInt(hitData.value);
                string str = getDamageStr(damageValue);
                damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.health).gameObject;
                NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
                script._fightCamera = _mainCamera.GetComponent<Camera>();
                script._targetTransform = BloodPoint;
                script._text = "+" + str;
                script.restart();
            }

		}
        else if (hitData.effectType == 20)
        {
            damageNum = UIPool.getInstance().getBattleNumber(UIPool.Type.buff).gameObject;
            NodeFightDamageNum script = damageNum.GetComponent<NodeFightDamageNum>();
            script._type = NodeFightDamageNum.TextType.Normal;
            script._fightCamera = _mainCamera.GetComponent<Camera>();
            script._targetTransform = BloodPoint;
            script._text = "23";
            script.restart();
        }
	}
    

	/// <summary>
	/// Deactivates fire effects up to the filled count and resets the count; empty slots are
	/// skipped.
	/// </summary>
	protected void clearFireEffect()
	{
		
		for (int i=0; i<_fireEffectLength; ++i)
		{
			GameObject effectItem = _fireEffectList[i];
            if (effectItem != null)
            {
                effectItem.SetActive(false);
            }
		}
		_fireEffectLength = 0;
	}
	protected void clearSelectEffect()
	{
        for (int i = 0; i < _selectEffectLength; ++i)
		{
			GameObject effectItem = _selectEffectList[i];
            if (effectItem != null)
            {
                // Effects still under the pool manager are handed back through SkillEffectPool as
                // well as deactivated; effects that were moved under another parent are only
                // deactivated.
                if (effectItem.transform.parent != _fightEffectManager.transform)
                {
                    effectItem.SetActive(false);

                }
                else
                {
                    SkillEffectPool.getInstance().destoryBattleEffect(effectItem.transform);
                    effectItem.SetActive(false);
                }
            }
		}
		_selectEffectLength = 0;
	}

    public void clearSuperEffect()
	{
		
		for (int i=0; i<_superEffectLength; ++i)
		{
			GameObject effectItem = _superEffectList[i];
            if (effectItem != null)
            {
                effectItem.SetActive(false);
            }
		}
		_superEffectLength = 0;
	}

    /// <summary>
    /// Moves the unit by dl along backDir, taken in the given transform's local axes, for 0.1 s and
    /// then puts it back at the saved position. With dl 0.5 the unit sits half a unit back for that
    /// moment.
    /// </summary>
    protected void doFireBack(Transform paotong, Vector3 backDir, float dl)
    {
        StartCoroutine(effectFireBack(paotong, backDir, dl));
    }

    private IEnumerator effectFireBack(Transform paotong, Vector3 backDir, float dl)
    {
        Vector3 direction = paotong.TransformDirection(backDir).normalized;

        Vector3 savePosition = _transform.position;
        _transform.position = _transform.position + (direction * dl);
        yield return new WaitForSeconds(0.1f);
        _transform.position = savePosition;
    }

    protected void showRedTips()
    {
        // A non-pet assist attack on all enemies gets one tip at the opposing side's position: the
        // defense position for an attacker, the attack position for a defender. Any other action
        // gets one tip per hit target.
        if (!isPet && _once.assistAttackId > 0 && _once.targetType == (int)TargetType.enemyall)
        {
            Vector3 pos = BattleControl.GetInstance().battleDefensePositions[BattleControl.GetInstance().fightIndex - 1];
            if (!isAttack)
            {
                pos = BattleControl.GetInstance().battleAttackPositions[BattleControl.GetInstance().fightIndex - 1];
            }
            
            GameObject selectTip = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.fitfire_select).gameObject;
            selectTip.transform.position = pos;
            _tipEffectList[_tipEffectLength] = selectTip;
            _tipEffectLength++;
        }
        else
        {
            for (int i = 0; i < _once.hitList.Length; i++)
            {
                TargetData target = _once.hitList[i];
                Unit unit = BattleControl.GetInstance().getUnitById(target.targetId);
                GameObject selectTip = null;
                // Targets on the actor's own side get a self tip at their feet. Enemy targets get
                // an enemy tip at their feet, or a red tip at BloodPoint when the actor is a pet.
                if (isAttack == unit.isAttack)
                {
                    selectTip = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.common_self_tip).gameObject;
                    selectTip.transform.position = unit._transform.position;

                }
                else
                {
                    if (isPet)
                    {
                        selectTip = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.common_red_tip).gameObject;
                        selectTip.transform.position = unit.BloodPoint.position;

                    }
                    else
                    {
                        selectTip = _fightEffectManager.getBattleEffect(SkillEffectPool.Type.common_enemy_tip).gameObject;
                        selectTip.transform.position = unit._transform.position;
                    }
                }

                _tipEffectList[_tipEffectLength] = selectTip;
                _tipEffectLength++;
            }
        }
    }

    protected void clearTipEffect()
    {
        for (int i = 0; i < _tipEffectLength; ++i)
        {
            GameObject effectItem = _tipEffectList[i];
            if (effectItem != null)
            {
                effectItem.SetActive(false);
            }
        }
        _tipEffectLength = 0;
    }

    /// <summary>
    /// Plain fields compare these values directly; dead is given state nothing to run onDeath again
    /// on a unit that is already dead.
    /// </summary>
    public enum UnitState
    {
        stand = 0,
        move = 1,
        fire = 2,
        attack = 3,
        dead = 4,
        nothing = 5,
    }

    /// <summary>
    /// Named shapes for bomb paths.
    /// </summary>
    public enum BombPath
    {
        none = 0,
        line = 1,
        parabole = 2,
        missle = 3,
        turnloop = 4,
    }

    public enum UnitType
    {
        none = 0,
        tank = 1,
        artillery = 2,
        rockcar = 3,
        armoredcar = 4,
        copter = 5,
        bigcannon = 6,
        bunker = 7,
        fantan = 8,
        warship = 9,
    }

    /// <summary>
    /// The values aren't sequential; they are compared as ints with OnceData.targetType, so each
    /// value must match the number the fight data uses.
    /// </summary>
    public enum TargetType
    {
        single = 1,
        singleback = 2, 
        front = 3,
        back = 4,
        line = 5,
        random1 = 12,
        random2 = 14,
        random3 = 6,
        highhp = 13,
        lowhp = 7,
        singleandneighbor = 8,
	    singleandrandom = 9,
        highenergy3 = 10,
        enemyall = 11,
        self = 51,
        friendrandom1 = 52,
        friendrandom2 = 53,
        friendrandom3 = 54,
        friendlowhp = 55,
        friendhplow60p = 56,
	    friendall = 57,
        frienddeadone = 58,
        hittarget = 88,
        hittargetornew = 89,
        selfadd = 99
    }

    /// <summary>
    /// Stops only the particle systems cached in Awake; the smoke object stays active, and
    /// startSmoke restarts any system that isn't playing.
    /// </summary>
    protected void stopSmoke()
    {
        if (particles != null )
        {
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Stop();
            }
        }
    }

    protected void startSmoke()
    {
        if (particles != null )
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if(!particles[i].isPlaying){
                    particles[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// Hides or shows the model and shadow only; the unit's GameObject, and with it its coroutines,
    /// keeps running.
    /// </summary>
    public void setBodyVisible(bool isVisible)
    {
        if (unitModel != null)
        {
            unitModel.gameObject.SetActive(isVisible);
        }

        if (shadow != null)
        {
            shadow.SetActive(isVisible);
        }
    }

    // 喷气
    public void addTrail(string name)
    {
        // Replaces any earlier trails array with two fresh clones set 0.9 units to each side of
        // the unit's origin; move clears these when the unit starts moving.
        trails = new TrailRenderer[2];
        GameObject instance0 = PrefabPool.GetInstance().GetPrefabClone(name);
        instance0.transform.parent = _transform;
        instance0.transform.localPosition = new Vector3(-0.9f, 0.0f, 0.0f);
        trails[0] = instance0.GetComponent<TrailRenderer>();

        GameObject instance1 = PrefabPool.GetInstance().GetPrefabClone(name);
        instance1.transform.parent = _transform;
        instance1.transform.localPosition = new Vector3(0.9f, 0.0f, 0.0f);
        trails[1] = instance1.GetComponent<TrailRenderer>();
    }

    /// <summary>
    /// Adds left and right TankTrail children 1.3 units to each side and 2 units behind. Their
    /// trackIds are id * 10 + 1 and id * 10 + 2, so unit 7 gets 71 and 72.
    /// </summary>
    public void addTankTrack()
    {
        GameObject leftTrans = new GameObject("TrackLeft");
        leftTrans.transform.parent = this.transform;
        leftTrans.transform.localPosition = new Vector3(-1.3f, 0.0f, -2.0f);
        leftTrans.transform.localRotation = Quaternion.identity;
        leftTrans.transform.localScale = Vector3.one;
        TankTrail leftTrail = leftTrans.AddComponent<TankTrail>();
        leftTrail.trackId = id * 10 + 1;

        GameObject rightTrans = new GameObject("TrackRight");
        rightTrans.transform.parent = this.transform;
        rightTrans.transform.localPosition = new Vector3(1.3f, 0.0f, -2.0f);
        rightTrans.transform.localRotation = Quaternion.identity;
        rightTrans.transform.localScale = Vector3.one;
        TankTrail rightTrail = rightTrans.AddComponent<TankTrail>();
        rightTrail.trackId = id * 10 + 2;

    }

    /// <summary>
    /// Optional callback for doShowSkill, run in place of the default onFire once the cut-in delay
    /// has passed.
    /// </summary>
    public delegate void CallBack(); 
}
