/*
 * Runs the 3D battle scene. Start caches scene objects and loads the level geometry through a Lua
 * function. It then reads waypoint circuits from a pathway prefab to derive per-battle positions,
 * directions and speed ratios, and asks FightModule to begin. loadUnit builds units into
 * attackTanks or defenseTanks (slot site - 1) and into allUnits keyed by id, and setTankPathNew or
 * setPlanePath gives each unit the waypoints for the current fightIndex. The entry methods count
 * units moving in, and onEnter plus the camera callbacks advance _moveWaitSignal until a story
 * refresh or beginRoundFighting hands control back to FightModule. clear tears the scene down at
 * the end.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;
using Battle;
using System.Collections;
using Race;
using LuaInterface;

/// <summary>
/// Singleton component: _instance is set in Start and reset to null in clear, so GetInstance
/// returns null before Start has run and after clear.
/// </summary>
public class BattleControl : MonoBehaviour
{
    public enum PlayTime
    {
        begin = 1,
        one = 2,
        two = 3,
        finish = 4,
        enter = 5
    }

    /// <summary>
    /// Holds a list of path nodes that starts with two Vector3.zero entries; getPath hands them out
    /// as an array.
    /// </summary>
    public class TankPath
    {
        public List<Vector3> nodes;

        public TankPath()
        {
            this.nodes = new List<Vector3>
            {
              Vector3.zero,
              Vector3.zero
            };
        }

        /// <summary>
        /// ToArray builds a new array, so editing the returned array does not change nodes.
        /// </summary>
        public Vector3[] getPath()
        {
            return this.nodes.ToArray();
        }
    } 

    private Transform _transform;
    private Transform pathCopter;
    private GameObject hpBarObj;
    private GameObject _tankHpNode;
    private GameObject _tanksRoot;
    public bool isStoryFighting;
    public bool isFighting;
    /// <summary>
    /// One fixed camera transform per battle, taken from the "Camera/Way2" waypoints 000 to 002 and
    /// indexed by fightIndex - 1 in smoothRestCamera and setCameraOrign.
    /// </summary>
    private Transform[] _cameraPositions;

    /// <summary>
    /// Attacker circuits, one per lane. A single circuit spans all three battles: setTankPathNew
    /// uses waypoints 0..5 for battle 1, 4..9 for battle 2 and 8..13 for battle 3.
    /// </summary>
    private WaypointCircuit[] selfPath;
    /// <summary>
    /// Enemy circuits for battles 1, 2 and 3, each indexed by lane (0..2); setTankPathNew uses
    /// waypoints 0..4 of them.
    /// </summary>
    private WaypointCircuit[] enemyPath1;
    private WaypointCircuit[] enemyPath2;
    private WaypointCircuit[] enemyPath3;

    /// <summary>
    /// Every loaded unit keyed by id. Attack ids run 1..7 and defense ids are the site plus 10;
    /// loadUnit replaces an existing entry with the same id.
    /// </summary>
    private Dictionary<int, Unit> allUnits = new Dictionary<int, Unit>();
    private List<Bunker> allBunkers = new List<Bunker>();

    /// <summary>
    /// Seven slots indexed by site - 1; slot 6 (site 7) is forced to a pet by loadUnit, and loops
    /// that stop at index 5 leave it out.
    /// </summary>
    public Unit[] attackTanks { get; private set; }

    public Unit[] defenseTanks { get; private set; }
    /// <summary>
    /// Filled by onNextBattle with the previous battle's defense units; onEnter destroys them once
    /// the new enemies have arrived.
    /// </summary>
    public Unit[] deadTanks { get; private set; }

    public GameObject _UIRoot2D { get; private set; }

    public GameObject mainCamera { get; private set; }

    /// <summary>
    /// The battle arrays below each have three entries, one per battle, filled by initWayPointsNew
    /// and read with fightIndex - 1.
    /// </summary>
    public Vector3[] battleDirections { get; private set; }
    public Vector3[] battleCenterPositions { get; private set; }
    public Vector3[] battleAttackPositions { get; private set; }
    public Vector3[] battleDefensePositions { get; private set; }
    public float[] battleSpeedScale { get; private set; }

    public PlaneFly _planeScript { get; private set; }

      
    protected static BattleControl _instance;
    public static BattleControl GetInstance()
    {
        return (BattleControl._instance);
    }

    private Unit player;
    /// <summary>
    /// Battle number 1..3; every per-battle array is read at fightIndex - 1, so 0 or values above 3
    /// index out of range.
    /// </summary>
    public int fightIndex = 1;
    /// <summary>
    /// enter compares fightIndex with this to choose the follow-tank camera for the first battle
    /// and the "next" camera for later battles.
    /// </summary>
    public int firstFightIndex = 1;
    private RotateCamera _rotateCamera;
    private CameraMove _cameraMoveScript;
    private ReflectionFx _reflectionFx;
    /// <summary>
    /// Counts arrivals reported through onEnter against _needEnterUnitNum, which the entry methods
    /// set to the number of units they sent moving.
    /// </summary>
    private int _currentEnterUnitNum;
    private int _needEnterUnitNum;
    /// <summary>
    /// Two signals must arrive before onUnitsEnterFinish runs: one when the enemies finish entering
    /// (onEnter) and one when the camera move finishes (onCameraMoveFinish).
    /// </summary>
    private int _moveNeedSignal = 2;
    private int _moveWaitSignal;

    
    
    /// <summary>
    /// The video prefab clone made by playCG; onMoviePlayEnd destroys it and sets it back to null.
    /// </summary>
    private GameObject movie;
    /// <summary>
    /// Story step passed to storyNext and storyRefresh once the video ends.
    /// </summary>
    private int _cgPlayTime;


    /// <summary>
    /// The order matters: the arrays must exist before initWayPointsNew fills them, mainCamera and
    /// _rotateCamera must be found before loadSceneResource reads ReflectionFx and sets
    /// isCanUpRotate, and onSceneLoadFinish must come last because it starts the fight.
    /// </summary>
    void Start()
    {

        BattleControl._instance = this;
        _transform = base.transform;
        this.isFighting = true;

        attackTanks = new Unit[7];
        defenseTanks = new Unit[7];
        deadTanks = new Unit[7];
        battleDirections = new Vector3[3];
        battleAttackPositions = new Vector3[3];
        battleDefensePositions = new Vector3[3];
        battleCenterPositions = new Vector3[3];
        battleSpeedScale = new float[3];
        _cameraPositions = new Transform[3];
        selfPath = new WaypointCircuit[3];
        enemyPath1 = new WaypointCircuit[3];
        enemyPath2 = new WaypointCircuit[3];
        enemyPath3 = new WaypointCircuit[3];
        _tanksRoot = GameObject.Find("Game/Tanks");
        _UIRoot2D = GameObject.Find("UIRoot2D");
        _tankHpNode = GameObject.Find("Game/HpBar");
        mainCamera = GameObject.Find("Game/Cameras/Main Camera");
        GameObject tempSky = GameObject.Find("Game/Sky");
        _planeScript = tempSky.GetComponent<PlaneFly>();
        // The sky object is deactivated only after its PlaneFly is cached, so _planeScript stays
        // reachable while the sky is hidden.
        tempSky.SetActive(false);

        _rotateCamera = mainCamera.GetComponent<RotateCamera>();
        _rotateCamera.enabled = false;

        _cameraMoveScript = mainCamera.GetComponent<CameraMove>();
        _cameraMoveScript.enabled = false;
        
        this.loadSceneResource();
        this.initWayPointsNew();

        loadSceneStoryEffect();

        float screenOffsetX = 240f;
        if (screenOffsetX <= 0f)
        {
            screenOffsetX = 0f;
        }

        if (screenOffsetX > 0f)
        {
            // The left part is integer arithmetic: the screen height scaled to a 1280 width, minus
            // 720. At 1280x720 it is 0 and the FOV stays 25. At 1024x768 it gives 960 - 720 = 240,
            // so the FOV is 25 + 8 * 240 / 240 = 33. At 2340x1080 it gives 590 - 720 = -130, so
            // the FOV is about 20.7.
            float heightOffset = Screen.height * 1280 / Screen.width - 720;
            Camera camera = mainCamera.GetComponent<Camera>();
            camera.fieldOfView = 25 + 8 * heightOffset / screenOffsetX;
            camera.enabled = true;
        }

        HDRGlow hdrGlow = mainCamera.GetComponent<HDRGlow>();
        // At the economic render level or lower, HDR glow and scene fog are turned off.
        if (GameControl.GetInstance().gameRenderLevel <= GameControl.RenderLevel.economic)
        {
            hdrGlow.enabled = false;
            RenderSettings.fog = false;
        }

        this.onSceneLoadFinish();
    }
    /// <summary>
    /// Clones "Scene/&lt;active scene name&gt;/pathway" and falls back to the desert pathway when
    /// no clone comes back. It reads lanes way1..way3 for self and enemy1..enemy3, then derives the
    /// per-battle values from the middle lane (index 1) only. It finally places the camera for the
    /// starting battle.
    /// </summary>
    private void initWayPointsNew()
    {
        string prefab = "Scene/" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "/pathway";
        GameObject path = PrefabPool.GetInstance().GetPrefabCloneNoChange(prefab);
        if (path == null)
        {
            path = PrefabPool.GetInstance().GetPrefabCloneNoChange("Scene/desert/pathway");
        }

        Transform wayPoint = path.transform.Find("WayPoint");
        for (int i = 0; i < 3; i++)
        {
            Transform selfWay = wayPoint.Find("Tank/self/way" + (i + 1));
            selfPath[i] = selfWay.gameObject.GetComponent<WaypointCircuit>();
            Transform wayEnemy1 = wayPoint.Find("Tank/enemy1/way" + (i + 1));
            enemyPath1[i] = wayEnemy1.gameObject.GetComponent<WaypointCircuit>();
            Transform wayEnemy2 = wayPoint.Find("Tank/enemy2/way" + (i + 1));
            enemyPath2[i] = wayEnemy2.gameObject.GetComponent<WaypointCircuit>();
            Transform wayEnemy3 = wayPoint.Find("Tank/enemy3/way" + (i + 1));
            enemyPath3[i] = wayEnemy3.gameObject.GetComponent<WaypointCircuit>();
        }

        // Ratio of the enemy entry distance (waypoint 0 to 3) to the attacker distance for the
        // same battle (self 0-4, 4-8, 8-12), both straight-line lengths between endpoints. For
        // example, 30 units for the enemy against 60 for self gives 0.5.
        battleSpeedScale[0] = (enemyPath1[1].Waypoints[3].position - enemyPath1[1].Waypoints[0].position).magnitude / (selfPath[1].Waypoints[4].position - selfPath[1].Waypoints[0].position).magnitude;
        battleSpeedScale[1] = (enemyPath2[1].Waypoints[3].position - enemyPath2[1].Waypoints[0].position).magnitude / (selfPath[1].Waypoints[8].position - selfPath[1].Waypoints[4].position).magnitude;
        battleSpeedScale[2] = (enemyPath3[1].Waypoints[3].position - enemyPath3[1].Waypoints[0].position).magnitude / (selfPath[1].Waypoints[12].position - selfPath[1].Waypoints[8].position).magnitude;

        // From the front attacker stand point (self waypoint 5, 9 or 13) to the front enemy stand
        // point (enemy waypoint 4).
        battleDirections[0] = enemyPath1[1].Waypoints[4].position - selfPath[1].Waypoints[5].position;
        battleDirections[1] = enemyPath2[1].Waypoints[4].position - selfPath[1].Waypoints[9].position;
        battleDirections[2] = enemyPath3[1].Waypoints[4].position - selfPath[1].Waypoints[13].position;

        // Midpoint between the two attacker stand waypoints of that battle; setTankPathNew ends
        // ids 1..3 at 5, 9 or 13 and the other attackers at 4, 8 or 12.
        battleAttackPositions[0] = (selfPath[1].Waypoints[5].position + selfPath[1].Waypoints[4].position) / 2;
        battleAttackPositions[1] = (selfPath[1].Waypoints[9].position + selfPath[1].Waypoints[8].position) / 2;
        battleAttackPositions[2] = (selfPath[1].Waypoints[13].position + selfPath[1].Waypoints[12].position) / 2;
        // Same idea for the enemy side: setTankPathNew ends ids up to 13 at waypoint 4 and the
        // rest at waypoint 3.
        battleDefensePositions[0] = (enemyPath1[1].Waypoints[4].position + enemyPath1[1].Waypoints[3].position) / 2;
        battleDefensePositions[1] = (enemyPath2[1].Waypoints[4].position + enemyPath2[1].Waypoints[3].position) / 2;
        battleDefensePositions[2] = (enemyPath3[1].Waypoints[4].position + enemyPath3[1].Waypoints[3].position) / 2;

        // An optional "Tank/enemy" transform overrides the third battle's defense position.
        Transform boss = wayPoint.Find("Tank/enemy");
        if (boss != null)
        {
            battleDefensePositions[2] = boss.position;
        }

        battleCenterPositions[0] = (selfPath[1].Waypoints[5].position + enemyPath1[1].Waypoints[4].position) / 2;
        battleCenterPositions[1] = (selfPath[1].Waypoints[9].position + enemyPath2[1].Waypoints[4].position) / 2;
        battleCenterPositions[2] = (selfPath[1].Waypoints[13].position + enemyPath3[1].Waypoints[4].position) / 2;
        // Recomputed after the possible override, so the third battle faces from the attack
        // midpoint to that defense point instead of between the two waypoints used above.
        battleDirections[2] = battleDefensePositions[2] - battleAttackPositions[2];

        pathCopter = wayPoint.Find("Plane");

        Transform cameraPath = wayPoint.Find("Camera/Way2");
        _cameraPositions[0] = cameraPath.Find("Waypoint 000");
        _cameraPositions[1] = cameraPath.Find("Waypoint 001");
        _cameraPositions[2] = cameraPath.Find("Waypoint 002");

        // The waypoint tree is hidden; the cached transforms and components can still be read for
        // positions.
        wayPoint.gameObject.SetActive(false);

        // beginFightIndex must be 1..3. The camera is placed 40 units behind the attack position
        // along the battle direction, raised 10 units, and looks along that direction.
        int index = FightModule.GetInstance().beginFightIndex;
       
        mainCamera.transform.position = battleAttackPositions[index - 1] - battleDirections[index - 1].normalized * 40f + Vector3.up * 10;
        mainCamera.transform.rotation = Quaternion.LookRotation(battleDirections[index - 1]);
    }

    /// <summary>
    /// Returns at once when a "csLoadSceneObj" object already exists; it creates that marker object
    /// first, so a second call does nothing. It then calls the Lua global of the same name with no
    /// arguments to get the scene root.
    /// </summary>
    public void loadSceneResource()
    {
        if (GameObject.Find("csLoadSceneObj") != null)
        {
            return;
        }
        GameObject gameObject = new GameObject("csLoadSceneObj");
        LuaFunction luaFunction = LuaScriptMgr.Instance.GetLuaFunction("csLoadSceneObj");
        int op = luaFunction.BeginPCall();
        System.IntPtr L = luaFunction.GetLuaState();
        luaFunction.PCall(op, 0);
        // The returned GameObject is read from the top of the Lua stack (-1) while the call is
        // still open, before EndPCall closes it.
        GameObject go = LuaScriptMgr.GetUnityObject<GameObject>(L, -1);
        luaFunction.EndPCall(op);
        // Static batching combines the meshes under the root, so those objects are not meant to be
        // moved one by one afterwards.
        StaticBatchingUtility.Combine(go);
        disableShadowCaster(go);
        this._reflectionFx = this.mainCamera.GetComponent<ReflectionFx>();
        // Reflections are kept only when the root's name contains "paris", with two ground
        // transforms as the reflective objects; every other scene disables ReflectionFx.
        if (go.name.Contains("paris"))
        {
            this._reflectionFx.reflectiveObjects = new Transform[2];
            this._reflectionFx.reflectiveObjects[0] = go.transform.Find("building/paris_ground/paris_dimian");
            this._reflectionFx.reflectiveObjects[1] = go.transform.Find("building/paris_ground/paris_road");
        }
        else
        {
            this._reflectionFx.enabled = false;
        }
        // A root name containing "port2" stops the rotating camera from tilting upward.
        if (go.name.Contains("port2"))
        {
            this._rotateCamera.isCanUpRotate = false;
        }
    }

    /// <summary>
    /// Depth-first over the whole hierarchy. Objects tagged BattleGround keep their shadow casting,
    /// but their children are still visited and turned off.
    /// </summary>
    private void disableShadowCaster(GameObject obj)
    {
        MeshRenderer component = obj.GetComponent<MeshRenderer>();
        if (!obj.CompareTag("BattleGround") && component != null)
        {
            component.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            this.disableShadowCaster(obj.transform.GetChild(i).gameObject);
        }
    }

    private void loadSceneStoryEffect()
    {
        Bloom bloom = this.mainCamera.GetComponent<Bloom>();
        bloom.enabled = false;
    }

    /// <summary>
    /// Last step of Start; from here FightModule drives the fight.
    /// </summary>
    private void onSceneLoadFinish()
    {
        FightModule.GetInstance().beginFight();
    }
    
    /// <summary>
    /// Ends the battle scene: it resets the entry counts, clears bunkers, stops this component's
    /// coroutines and destroys the tanks, the pools and the HP bars. It then calls the static
    /// destory of the story controllers and managers and starts the screen blur.
    /// </summary>
    public void clear()
    {
        this._currentEnterUnitNum = 0;
        this._needEnterUnitNum = 0;

        // Iterates a snapshot of the list and empties the list only after every bunker has been
        // cleared.
        Bunker[] allBunkersArray = allBunkers.ToArray();
        for (int i = 0; i < allBunkersArray.Length; i++)
        {
            allBunkersArray[i].clearBunker();
        }
        allBunkers.Clear();

        // Stops running coroutines such as doRoundFighting or playAlliesEffect; the blur coroutine
        // is started after this, at the end, so it keeps running.
        base.StopAllCoroutines();

        GameObject TanksRoot = GameObject.Find("Game/Tanks");
        // Object.Destroy takes effect at the end of the frame, so childCount does not shrink while
        // this loop runs; SetActive(false) hides each tank at once.
        for (int i = 0; i < TanksRoot.transform.childCount; i++)
        {
            Transform tankChild = TanksRoot.transform.GetChild(i);
            tankChild.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(tankChild.gameObject);
            
        }

        GameObject effectRoot = GameObject.Find("Game/EffectPool");
        SpawnPool effectPool = effectRoot.GetComponent<SpawnPool>();
        // Each pool despawns its instances first, then its object is hidden and destroyed; the
        // same three steps repeat for the bomb, audio, buff and UI pools.
        effectPool.DespawnAll();
        effectPool.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(effectPool.gameObject);

        GameObject bombRoot = GameObject.Find("Game/BombPool");
        SpawnPool bombPool = bombRoot.GetComponent<SpawnPool>();
        bombPool.DespawnAll();
        bombPool.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(bombPool.gameObject);

        GameObject audioRoot = GameObject.Find("Game/AudioPool");
        SpawnPool audioPool = audioRoot.GetComponent<SpawnPool>();
        audioPool.DespawnAll();
        audioPool.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(audioPool.gameObject);

        GameObject buffRoot = GameObject.Find("Game/BuffPool");
        SpawnPool buffPool = buffRoot.GetComponent<SpawnPool>();
        buffPool.DespawnAll();
        buffPool.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(buffPool.gameObject);

        GameObject UIRoot = GameObject.Find("UIRoot2D/UIPool");
        SpawnPool UIPool = UIRoot.GetComponent<SpawnPool>();
        UIPool.DespawnAll();
        UIPool.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(UIPool.gameObject);

        GameObject hpRoot = GameObject.Find("Game/HpBar");
        for (int i = 0; i < hpRoot.transform.childCount; i++)
        {
            Transform hpChild = hpRoot.transform.GetChild(i);
            UnityEngine.Object.Destroy(hpChild.gameObject);
        }

        if (_rotateCamera != null)
        {
            _rotateCamera.enabled = false;
        }
        if (_cameraMoveScript != null)
        {
            _cameraMoveScript.enabled = false;
        }
        // From here on, GetInstance returns null even though this component is still alive for the
        // blur coroutine.
        _instance = null;

        StoryFirstControl.destory();
        StoryBombControl.destory();
        StoryForestControl.destory();
        BombAudioManager.destory();
        SkillEffectPool.destory();
        BombManager.destory();
        Battle.UIPool.destory();
        BuffPool.destory();
        AudioClipManager.destory();

        // Ramps the camera blur up to 5 iterations over about half a second.
        base.StartCoroutine(doBlurScene());
    }

    /// <summary>
    /// Entry i of hpList holds the HP for unit id i + 1, so entry 0 is id 1 and, with more than ten
    /// entries, entries 10 and up reach the defense ids 11 and up. Each entry is parsed with
    /// long.Parse on its string form, so a non-numeric entry throws.
    /// </summary>
    public void onFightJump(object[] hpList)
    {
        isFighting = false;
        for (int i = 0; i < hpList.Length; i++)
        {
            long hp = long.Parse(hpList[i].ToString());
            int index = i + 1;
            Unit unit = getUnitById(index);
            // Pets, unknown ids and units that are already dead are skipped.
            if (unit != null && !unit.isPet && unit.isAlive)
            {
                // HP of zero or below kills the unit; otherwise the HP is set and the bar is
                // updated as a percentage of maxHp.
                if (hp <= 0)
                {
                    unit.dead(Unit.UnitState.dead);
                    continue;
                }
                else
                {
                    unit.heath = hp;
                    if (unit._scriptHPBar != null)
                    {
                        unit._scriptHPBar.setHp(unit.heath * 100 / unit.maxHp);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets iterations to 0, then raises it by one every 0.1 s; it stops after reaching 5, about
    /// 0.5 s later.
    /// </summary>
    private IEnumerator doBlurScene()
    {
        Blur _scriptBlur = mainCamera.GetComponent<Blur>();
        _scriptBlur.enabled = true;
        _scriptBlur.iterations = 0;
        while (true)
        {
            _scriptBlur.iterations++;
            yield return new WaitForSeconds(0.1f);
            if (_scriptBlur.iterations >= 5)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Starts the enemy entry. In normal mode every living unit with enterTime 0 and a move AI moves in.
    /// Otherwise only the comma-separated ids move. _needEnterUnitNum counts the arrivals that
    /// onEnter waits for.
    /// </summary>
    public void doFighterEnter(bool isNormal, string ids, int camera)
    {
        // Both counts restart so that onEnter counts only this entry wave.
        this._currentEnterUnitNum = 0;
        this._needEnterUnitNum = 0;
        Unit lastUnit = null;
        if (isNormal)
        {
            // In normal mode the attack units must also be alive; the defense loop checks only
            // enterTime and the move AI, so defense units are sent without an isAlive test.
            for (int i = 0; i < attackTanks.Length; i++)
            {
                Unit unit = attackTanks[i];
                if (unit != null && unit.isAlive && unit.enterTime == 0 && unit.moveAIScript)
                {
                    // isAllies false makes onEnter take the enemy branch once all arrivals are
                    // counted.
                    unit.isAllies = false;
                    unit.setBodyVisible(true);
                    unit.move();
                    lastUnit = unit;
                    this._needEnterUnitNum++;
                }
            }
            for (int i = 0; i < defenseTanks.Length; i++)
            {
                Unit unit = defenseTanks[i];
                if (unit != null && (unit.enterTime == 0 && unit.moveAIScript))
                {
                    unit.isAllies = false;
                    unit.setBodyVisible(true);
                    unit.move();
                    this._needEnterUnitNum++;
                }
            }
        }
        else
        {
            // Each id is parsed with int.Parse and looked up with the dictionary indexer, so an
            // empty string, a non-numeric id or an id not in allUnits throws.
            String[] ids2 = ids.Split(',');
            for (int i = 0; i < ids2.Length; i++)
            {
                int onLoadId = int.Parse(ids2[i]);
                Unit unit = allUnits[onLoadId];
                if (unit != null && unit.moveAIScript)
                {
                    if (isStoryFighting)
                    {
                        // In story fights, big cannons enter with speedUp 0.8.
                        if (unit.type == Unit.UnitType.bigcannon)
                        {
                            unit.speedUp = 0.8f;
                        }
                    }

                    unit.isAllies = false;
                    unit.setBodyVisible(true);
                    unit.move();
                    lastUnit = unit;
                    this._needEnterUnitNum++;
                }
            }
        }
        // Reset here; the last enemy arrival and the camera-move finish each add one toward
        // _moveNeedSignal.
        this._moveWaitSignal = 0;

        // In a story fight with camera above 0 and an existing StoryFirstControl, the door is
        // opened first, and onBossEnter supplies the camera signal when it ends. Every other case
        // goes to enter to pick the player role.
        if (isStoryFighting && camera > 0)
        {
            if (StoryFirstControl.getInstance() != null)
            {
                StoryFirstControl.getInstance().openDoor(new StoryFirstControl.onActionEnd(onBossEnter));
            }
            else
            {
                GetInstance().enter();
            }
        }else
        {
            GetInstance().enter();
        }
                
        // In a story fight with camera 0 and an existing StoryFirstControl, hitTank is called as
        // well.
        if (isStoryFighting && camera == 0 && StoryFirstControl.getInstance()!=null)
        {            
            StoryFirstControl.getInstance().hitTank();
        }
    }

    /// <summary>
    /// Runs when the story door has opened; the camera move it starts ends in onCameraMoveFinish,
    /// which counts one of the two signals.
    /// </summary>
    private void onBossEnter()
    {
        this.smoothRestCamera(new CameraMove.OnFinish(this.onCameraMoveFinish));
    }

    /// <summary>
    /// Brings in allies: in normal mode the units with enterTime 1 from both sides, otherwise the
    /// listed ids. The last unit moved becomes the camera target. When nothing moves, the story
    /// step 5 is advanced and round fighting starts unless the story refresh takes over.
    /// </summary>
    public void doAlliesFighterEnter(bool isNormal, string ids, string paths)
    {
        this._currentEnterUnitNum = 0;
        this._needEnterUnitNum = 0;
        // This local shadows the player field; the field picked by enter is left unchanged.
        Unit player = null;
        if (isNormal)
        {
            for (int i = 0; i < attackTanks.Length; i++)
            {
                Unit unit = attackTanks[i];
                if (unit != null && unit.enterTime == 1 && unit.moveAIScript)
                {
                    unit.isAllies = true;
                    unit.setBodyVisible(true);
                    unit.move();
                    player = unit;
                    this._needEnterUnitNum++;
                }
            }
            for (int i = 0; i < defenseTanks.Length; i++)
            {
                Unit unit = defenseTanks[i];
                if (unit != null && (unit.enterTime == 1 && unit.moveAIScript))
                {
                    unit.isAllies = true;
                    unit.setBodyVisible(true);
                    unit.move();
                    player = unit;
                    this._needEnterUnitNum++;
                }
            }
        }
        else
        {
            String[] ids2 = ids.Split(',');
            for (int i = 0; i < ids2.Length; i++)
            {
                int onLoadId = int.Parse(ids2[i]);
                Unit unit = allUnits[onLoadId];
                if (unit != null && unit.moveAIScript)
                {
                    // Only the length of paths is read: any non-empty string sends the unit along
                    // the third enemy circuit's middle lane, waypoints 0 to 3, at speedUp 3. A
                    // null paths throws here.
                    if (paths.Length > 0)
                    {
                        int p = 1;
                        int s = 0;
                        int e = 3;
                        unit.startPosition = enemyPath3[p].Waypoints[s].position;
                        unit.standPosition = enemyPath3[p].Waypoints[e].position;
                        unit.moveStartIndex = s;
                        unit.moveEndIndex = e;
                        unit.waypoint = enemyPath3[p];
                        unit.speedUp = 3;
                    }
                    unit.isAllies = true;
                    unit.setBodyVisible(true);
                    unit.move();
                    player = unit;
                    this._needEnterUnitNum++;
                }
                else if (unit != null && unit.isPet) {
                    unit.isAllies = true;
                    unit.setBodyVisible(true);
                    unit.move();
                    player = unit;
                    this._needEnterUnitNum++;
                }
            }
        }
        // Pets get the copterEnter view at -45 degrees and other units the tankEnter view at -30
        // degrees; the angle becomes positive when the unit is on the attacking side.
        if (player != null)
        {
            _cameraMoveScript.target = player.transform;
            if (player.isPet)
            {
                _cameraMoveScript.model = CameraMove.Model.copterEnter;
                _cameraMoveScript.offsetAngle = -45f;
                if (player.isAttack)
                {
                    _cameraMoveScript.offsetAngle = 45f;
                }
            }
            else
            {
                _cameraMoveScript.model = CameraMove.Model.tankEnter;
                _cameraMoveScript.offsetAngle = -30f;
                if (player.isAttack)
                {
                    _cameraMoveScript.offsetAngle = 30f;
                }
            }
            _cameraMoveScript.enabled = true;
            _rotateCamera.enabled = false;
            base.StartCoroutine(this.playAlliesEffect());
        }
        else
        {
            // With nothing to bring in, storyNext(5) runs, and round fighting starts only when
            // storyRefresh(5) returns false.
            FightModule.GetInstance().storyNext(5);
            if (!FightModule.GetInstance().storyRefresh(5))
            {
                GetInstance().beginRoundFighting();
            }
        }
    }

    /// <summary>
    /// After 0.2 s it takes the UI element that UIPool returns for 22, shows it at full scale, and
    /// hands it back to the pool 2.5 s later.
    /// </summary>
    private IEnumerator playAlliesEffect()
    {
        yield return new WaitForSeconds(0.2f);
        UIPool _uiManager = UIPool.getInstance();
        Transform allies = _uiManager.getLod(22);
        allies.localScale = Vector3.one;
        yield return new WaitForSeconds(2.5f);
        _uiManager.destoryBattleNumber(allies);
    }

   

    /// <summary>
    /// Dispatches a story animation by name. Names that match no branch, and "cg_3_6_3", do
    /// nothing.
    /// </summary>
    public void play3DAnim(string name, int param)
    {
        
        //summary:主线战斗动画
        if (name.Equals("ani_start"))
        {
            // "ani_start" and "look_scene" do the same: create a StoryFirstControl, give it the
            // camera and the third enemy circuits, and run lookScene, which ends in
            // onLookSceneEnd.
            GameObject storyControl = new GameObject("StoryControl");
            storyControl.AddComponent<StoryFirstControl>();

            if (StoryFirstControl.getInstance() != null)
            {
                StoryFirstControl.getInstance().init(mainCamera, enemyPath3);
                StoryFirstControl.getInstance().lookScene(new StoryFirstControl.onActionEnd(this.onLookSceneEnd));
            }
        }else if (name.Equals("ani_feidandianhuo"))
        {
            // AddComponent adds a new StoryBombControl to this object on every such call.
            this.gameObject.AddComponent<StoryBombControl>();
            StoryBombControl.GetInstance().init(this.mainCamera);
            StoryBombControl.GetInstance().fasheHeDan(param);
        }
        else if(name.Equals("ani_feidanfeixing"))
        {
            if(StoryBombControl.GetInstance())
                StoryBombControl.GetInstance().scaleSmall();
        }
        else if (name.Equals("ani_feidanbaozha"))
        {
            // When no bomb control exists, story step 4 is advanced and refreshed here directly
            // instead.
            if (StoryBombControl.GetInstance())
                StoryBombControl.GetInstance().scaleBig();
            else
            {
                FightModule.GetInstance().storyNext(4);
                FightModule.GetInstance().storyRefresh(4);
            }
        }
        else if (name.Equals("look_scene"))
        {
            GameObject storyControl = new GameObject("StoryControl");
            storyControl.AddComponent<StoryFirstControl>();

            if (StoryFirstControl.getInstance() != null)
            {
                StoryFirstControl.getInstance().init(mainCamera, enemyPath3);
                StoryFirstControl.getInstance().lookScene(new StoryFirstControl.onActionEnd(this.onLookSceneEnd));
            }
        }else if (name.Equals("cg_3_6_1"))
        {
            GameObject storyControl = new GameObject("StoryControl");
            // The port controller is created and initialised first, then the first CG is played
            // through its static instance.
            StoryPortControl ctr = storyControl.AddComponent<StoryPortControl>();

            ctr.init(mainCamera);
            if (StoryPortControl.getInstance())
                StoryPortControl.getInstance().PlayCG1();
        }
        else if (name.Equals("cg_3_6_2"))
        {
            if (StoryPortControl.getInstance())
                StoryPortControl.getInstance().PlayCG2();
        }else if (name.Equals("cg_3_6_3"))
        {
        }else if (name.Equals("cg_end"))
        {
            if (StoryPortControl.getInstance())
                StoryPortControl.getInstance().PlayCG4();
        }
        else if (name.Equals("cg_3_6_4"))
        {
            if (StoryPortControl.getInstance())
                StoryPortControl.getInstance().PlayCG11();
        }
        else if (name.Equals("cg_4_7_1"))
        {
            // The forest controller also receives the tanks root along with the camera.
            GameObject storyControl = new GameObject("StoryControl");
            StoryForestControl ctr = storyControl.AddComponent<StoryForestControl>();
            ctr.init(mainCamera,this._tanksRoot);

            if (StoryForestControl.getInstance())
                StoryForestControl.getInstance().PlayCG();
        }
    }

    /// <summary>
    /// Finishing the look-around advances and refreshes story step 0.
    /// </summary>
    private void onLookSceneEnd()
    {
        FightModule.GetInstance().storyNext(0);
        FightModule.GetInstance().storyRefresh(0);
    }

    /// <summary>
    /// Clones the named prefab under UIRoot2D with a reset local transform, draws its VideoManager
    /// on the "BattleHp" sorting layer and listens for the end of playback. A second call before
    /// the first video ends overwrites movie and _cgPlayTime.
    /// </summary>
    public void playCG(string name, int playTime)
    {
        _cgPlayTime = playTime;
        movie = PrefabPool.GetInstance().GetPrefabCloneNoChange(name);
        movie.transform.parent = _UIRoot2D.transform;
        movie.transform.localPosition = Vector3.zero;
        movie.transform.localRotation = Quaternion.identity;
        movie.transform.localScale = Vector3.one;
        Renderer r = movie.transform.Find("VideoManager").GetComponent<MeshRenderer>();
        r.sortingLayerID = SortingLayer.NameToID("BattleHp");
        
        MediaPlayerCtrl tempPlayer = movie.transform.Find("VideoManager").gameObject.GetComponent<MediaPlayerCtrl>();
        tempPlayer.OnEnd += this.onMoviePlayEnd;
    }
    /// <summary>
    /// Destroys the video clone, if any, then advances and refreshes the story step saved by
    /// playCG.
    /// </summary>
    private void onMoviePlayEnd()
    {
        if (movie != null)
        {
            DestroyObject(movie);
            movie = null;
        }
        FightModule.GetInstance().storyNext(_cgPlayTime);
        FightModule.GetInstance().storyRefresh(_cgPlayTime);
    }

    /// <summary>
    /// Chooses the player role: the last living attack unit in slots 0..5 with enterTime 0, stopping early
    /// at site 2 or 5. It throws when no such unit exists.
    /// </summary>
    public void enter()
    {
        // Cleared first so that only a unit found by this scan can become the player role.
        this.player = null;
        // Keeps the last living attack unit with enterTime 0 in slots 0..5, but stops as soon as
        // the match sits at site 2 or 5. With matches at sites 1, 3, 4 and 6 it picks 6; with
        // matches at 1, 2 and 3 it picks 2.
        for (int i = 0; i < 6; i++)
        {
            Unit unit = this.attackTanks[i];
            if (unit != null && unit.isAlive && unit.enterTime == 0)
            {
                this.player = unit;
                if (this.player.site == 2 || this.player.site == 5)
                {
                    break;
                }
            }
        }
        this.player.isPlayerRole = true;
        this.player.isPlayerEnter = false;
        // The first battle follows the player tank along the battle direction and reports
        // onTankEnter; later battles use the "next" camera mode with isBeginNext cleared.
        if (this.fightIndex == this.firstFightIndex)
        {
            CameraMove camera = this.mainCamera.GetComponent<CameraMove>();
            camera.reset();
            camera.enabled = true;
            camera.model = CameraMove.Model.followTank;
            camera.target = this.player._transform;
            camera.followDir = battleDirections[fightIndex - 1];
            FightModule.GetInstance().onTankEnter();
        }
        else
        {
            CameraMove camera = this.mainCamera.GetComponent<CameraMove>();
            camera.enabled = true;
            camera.model = CameraMove.Model.next;
            camera.target = this.player._transform;
            camera.isBeginNext = false;
        }
        _rotateCamera.enabled = false;
    }

    /// <summary>
    /// The camera move started here counts one of the two signals in onCameraMoveFinish.
    /// </summary>
    public void onPlayerEnter()
    {
        smoothRestCamera(new CameraMove.OnFinish(this.onCameraMoveFinish));
    }

    /// <summary>
    /// Moves the camera to this battle's fixed camera transform and calls back when it arrives.
    /// RotateCamera is given the same transform as its follow target but stays disabled until
    /// setCameraOrign enables it.
    /// </summary>
    public void smoothRestCamera(CameraMove.OnFinish callback)
    {
        CameraMove camera = mainCamera.GetComponent<CameraMove>();
        camera.model = CameraMove.Model.moveTo;
        camera.isFirstMoveTo = false;
        camera.onFinish = callback;

        Transform cameraPos = _cameraPositions[fightIndex - 1];
        camera.target = cameraPos;
        camera.enabled = true;

        RotateCamera rCamera = mainCamera.GetComponent<RotateCamera>();
        rCamera.followTarget = cameraPos;
        rCamera.enabled = false;
    }
    /// <summary>
    /// With _moveNeedSignal at 2, the second of the two signals (camera arrived, enemies arrived)
    /// finishes the entry.
    /// </summary>
    private void onCameraMoveFinish()
    {
        this._moveWaitSignal++;
        if (this._moveWaitSignal >= this._moveNeedSignal)
        {
            this.onUnitsEnterFinish();
        }
    }
    /// <summary>
    /// Snaps the camera and starts round fighting unless storyRefresh(0) takes over.
    /// </summary>
    private void onAlliesCameraMoveFinish()
    {
        setCameraOrign();
        if (!FightModule.GetInstance().storyRefresh(0))
        {
            GetInstance().beginRoundFighting();
        }
    }

    /// <summary>
    /// Each unit reports its arrival here. Until the count reaches _needEnterUnitNum the call
    /// returns; with 3 needed, the first two calls return and the third goes on. The last arriving
    /// unit's isAllies then chooses the branch.
    /// </summary>
    public void onEnter(Unit unit)
    {
        this._currentEnterUnitNum++;
        if (this._currentEnterUnitNum < this._needEnterUnitNum)
        {
            return;
        }
        if (!unit.isAllies)
        {
            // Removes the previous battle's defense units saved by onNextBattle before counting
            // the enemy-arrival signal.
            for (int i = 0; i < 7; i++)
            {
                Unit deadTank = this.deadTanks[i];
                if (deadTank != null)
                {
                    deadTank.destoryObject();
                }
            }
            this._moveWaitSignal++;
            if (this._moveWaitSignal >= this._moveNeedSignal)
            {
                this.onUnitsEnterFinish();
            }
        }
        else
        {
            // Allies skip the signal count: the camera returns to its battle position and
            // onAlliesCameraMoveFinish starts the round.
            this.smoothRestCamera(new CameraMove.OnFinish(this.onAlliesCameraMoveFinish));
        }
    }
    /// <summary>
    /// Snaps the camera, then asks the story to refresh at step 0 in story fights or step 5
    /// otherwise; round fighting starts only when the refresh returns false.
    /// </summary>
    private void onUnitsEnterFinish()
    {
        setCameraOrign();
        int n = isStoryFighting ? 0 : 5;
        if (FightModule.GetInstance().storyRefresh(n))
        {
            return;
        }
        GetInstance().beginRoundFighting();
    }

    /// <summary>
    /// Waits 0.9 s, then does the same as onAlliesCameraMoveFinish.
    /// </summary>
    private IEnumerator waitForCamera()
    {
        yield return new WaitForSeconds(0.9f);
        setCameraOrign();
        if (!FightModule.GetInstance().storyRefresh(0))
        {
            GetInstance().beginRoundFighting();
        }
    }

    /// <summary>
    /// Places the camera exactly on this battle's camera transform, hands control from CameraMove
    /// to RotateCamera, and is called before every start of round fighting in this class.
    /// </summary>
    public void setCameraOrign()
    {
        Transform cameraPos = _cameraPositions[fightIndex - 1];
        mainCamera.transform.position = cameraPos.position;
        mainCamera.transform.rotation = cameraPos.rotation;

        _cameraMoveScript.enabled = false;
        _rotateCamera.setEnable(true);
    }

    /// <summary>
    /// Moves on to battle fightIndex: bunkers are cleared, the defense units are killed with state
    /// nothing and moved into deadTanks, and attackers and the copter are re-pathed for the new
    /// battle.
    /// </summary>
    public void onNextBattle(int fightIndex)
    {
        this.fightIndex = fightIndex;

        _rotateCamera.setEnable(false);

        Bunker[] allBunkersArray = allBunkers.ToArray();
        for (int i = 0; i < allBunkersArray.Length; i++)
        {
            allBunkersArray[i].clearBunker();
        }
        allBunkers.Clear();

        for (int i = 0; i < 7; i++)
        {
            Unit unit = this.defenseTanks[i];
            if (unit != null)
            {
                // Units still alive or in the dead state get dead(Unit.UnitState.nothing); others
                // are only removed from the slot.
                if (unit.isAlive || unit.state == Unit.UnitState.dead)
                {
                    unit.dead(Unit.UnitState.nothing);
                }
                this.defenseTanks[i] = null;
            }
            // Runs for every slot, so empty slots also overwrite the older deadTanks entry with
            // null.
            deadTanks[i] = unit;
        }
        for (int i = 0; i < 6; i++)
        {
            Unit unit = this.attackTanks[i];
            if (unit != null)
            {
                unit.isPlayerEnter = false;
                // isEnter false makes battles 2 and 3 set moveStartIndex to -1 instead of the
                // start waypoint.
                setTankPathNew(unit, fightIndex, false);
            }
        }
        Unit item = attackTanks[6];
        // Uses UnityEngine.Object's bool conversion, which is false for null or destroyed objects.
        if (item)
        {
            Copter unit = item as Copter;
            setPlanePath(unit, fightIndex);
        }
        // Unloads assets that are no longer referenced once the old defense units are gone.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Clears bunkers and stops the first story controller, if one exists.
    /// </summary>
    public void onRoundFightingEnd()
    {
        Bunker[] allBunkersArray = allBunkers.ToArray();
        for (int i = 0; i < allBunkersArray.Length; i++)
        {
            allBunkersArray[i].clearBunker();
        }
        allBunkers.Clear();
        if (StoryFirstControl.getInstance())
        {
            StoryFirstControl.getInstance().stop();
        }
    }

    /// <summary>
    /// Default shake: 0.5 s at 30 fps.
    /// </summary>
    public void shakeCamera()
    {
        ShakeCamera shake = mainCamera.GetComponent<ShakeCamera>();
        shake.shakeCamera(0.5f, 30f);
    }

    public void shakeCamera(float time, float fps)
    {
        ShakeCamera shake = mainCamera.GetComponent<ShakeCamera>();
        shake.shakeCamera(time, fps);
    }

    public void beginRoundFighting()
    {
        base.StartCoroutine(doRoundFighting());
    }
    /// <summary>
    /// Each 0.3 s step, every attack unit in slots 0..5 is asked to show its multi-damage number
    /// for that step, and the loop goes on while any of them shows one. If the longest run shows
    /// numbers at steps 0, 1 and 2, the wait lasts 0.9 s. Bunkers then start firing and FightModule
    /// moves to the next round.
    /// </summary>
    private IEnumerator doRoundFighting()
    {
        int step = 0;
        while (true)
        {
            bool isNeedShowMulDmage = false;
            for (int index = 0; index < 6; index++)
            {
                Unit unit = this.attackTanks[index];
                if (unit != null)
                {
                    bool isShow = unit.showMulDmgNum(step);
                    if (isShow)
                    {
                        isNeedShowMulDmage = true;
                    }
                }
            }
            if (!isNeedShowMulDmage)
            {
                break;
            }
            step++;
            yield return new WaitForSeconds(0.3f);
        }
        Bunker[] allBunkersArray = allBunkers.ToArray();
        for (int i = 0; i < allBunkersArray.Length; i++)
        {
            allBunkersArray[i].beginBunkerFight();
        }
        FightModule.GetInstance().nextRound();
    }

    /// <summary>
    /// Turns an id into a site and side: ids above 10 are defense with site id - 10, so 13 is
    /// defense site 3. Site 7 or above always becomes a pet, so id 7 is the attack pet and id 17
    /// the defense pet.
    /// </summary>
    public void loadUnit(int id, bool isPet, int inttype, string prefab, UnitData data)
    {
        int site = id;
        bool isAttack = true;
        if (id > 10)
        {
            site = id - 10;
            isAttack = false;
        }
        if (site >= 7)
        {
            isPet = true;
        }

        Debugger.LogWarning("load unit : " + prefab);
        // An attack slot that still holds a living unit is reused instead of rebuilt: ground units
        // are revived and re-pathed with isEnter false (bunkers are re-added to allBunkers), pets
        // are only re-pathed. In both cases the method returns without touching allUnits.
        if (id <= 7)
        {
            int index = id - 1;
            Unit last = this.attackTanks[index];
            if (last != null && last.isAlive)
            {
                if (!last.isPet)
                {
                    if (last.type == Unit.UnitType.bunker)
                    {
                        allBunkers.Add(last as Bunker);
                    }
                    last.StopAllCoroutines();
                    last.revive();
                    setTankPathNew(last, fightIndex, false);
                    last.enter();
                }
                else
                {
                    last.StopAllCoroutines();
                    setPlanePath(last as Copter, fightIndex);
                }
                return;
            }
        }


        // Builds a root under Game/Tanks holding the model clone and an empty child; that child
        // becomes moveFollowTarget, the target the move AI follows. The root is named after the
        // model with the id in brackets.
        GameObject unitObj = new GameObject();
        unitObj.transform.parent = _tanksRoot.transform;
        GameObject model = Singleton<PrefabPool>.Instance.GetPrefabCloneNoChange(prefab);
        model.transform.parent = unitObj.transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        unitObj.name = model.name + "(" + id + ")"; 
        GameObject move = new GameObject();
        move.transform.parent = unitObj.transform;
        move.transform.localPosition = Vector3.zero;
        move.transform.localRotation = Quaternion.identity;

        Unit.UnitType type = getUnitType(model, data.type);
        Unit unit = null;
        // Pets become Copters with a rotor effect at Root/EffectPoint, or at the root when that
        // point is missing. They go on the Plane layer and are placed on their enter waypoint.
        // They start inactive and get no HP bar, and none of data's values are applied to them.
        if (isPet)
        {
            Copter copter = unitObj.AddComponent<Copter>();
            unit = copter;
            unit.type = Unit.UnitType.copter;
            unit.id = id;
            unit.site = site;
            unit.isAttack = isAttack;
            unit.isPet = true;
            unit.unitModel = model.transform;
            unit.onLoad();

            Transform effectPoint = unit.unitModel.Find("Root/EffectPoint");
            if (effectPoint == null)
            {
                effectPoint = unitObj.transform;
            }

            GameObject effect = Singleton<PrefabPool>.Instance.GetPrefab("Effect/Battle/Common_LuoXuanJiang");
            unit.shadow = NGUITools.AddChild(effectPoint.gameObject, effect);
            unit.shadow.transform.localPosition = Vector3.zero;
            unit.shadow.transform.localRotation = Quaternion.identity;

            Utilities.SetLayer(unitObj, LayerMask.NameToLayer("Plane"));
            setPlanePath(copter, fightIndex);
            unitObj.SetActive(false);
        }
        else
        {
            if (type == Unit.UnitType.tank)
            {
                unit = unitObj.AddComponent<Tank>();
                unit.id = id;
                unit.type = Unit.UnitType.tank;
                unit.addTankTrack();
            }
            else if (type == Unit.UnitType.rockcar)
            {
                unit = unitObj.AddComponent<RockCar>();
                unit.id = id;
                unit.type = Unit.UnitType.rockcar;
                unit.addTankTrack();
            }
            else if (type == Unit.UnitType.armoredcar)
            {
                unit = unitObj.AddComponent<ArmoredCar>();
                unit.id = id;
                unit.type = Unit.UnitType.armoredcar;
            }
            else if (type == Unit.UnitType.artillery)
            {
                unit = unitObj.AddComponent<Artillery>();
                unit.id = id;
                unit.type = Unit.UnitType.artillery;
                unit.addTankTrack();
            }
            else if (type == Unit.UnitType.bigcannon)//加农炮
            {
                unit = unitObj.AddComponent<BigCannon>();
                unit.id = id;
                unit.type = Unit.UnitType.bigcannon;
                unit.addTankTrack();
            }
            else if (type == Unit.UnitType.bunker)//堡垒
            {
                unit = unitObj.AddComponent<Bunker>();
                unit.id = id;
                unit.type = Unit.UnitType.bunker;

                // Bunkers are added to allBunkers so that doRoundFighting can start their fire and
                // the battle transitions can clear them.
                allBunkers.Add(unit as Bunker);
            }
            else if (type == Unit.UnitType.fantan)//发炮坦克
            {
                unit = unitObj.AddComponent<Fantan>();
                unit.id = id;
                unit.type = Unit.UnitType.fantan;
                unit.addTankTrack();
            }
            else if (type == Unit.UnitType.warship)
            {
                unit = unitObj.AddComponent<Warship>();
                unit.id = id;
                unit.type = Unit.UnitType.warship;
                GameObject effect = Singleton<PrefabPool>.Instance.GetPrefab("Effect/Battle/Common_ShuiHua");
                GameObject shuihua = NGUITools.AddChild(unitObj, effect);
                shuihua.transform.localPosition = new Vector3(0f, -2.3f, 0f);
                shuihua.transform.localRotation = Quaternion.identity;
            }
            // From here on the data is applied to every ground unit type.
            unit.site = site;
            unit.isAttack = isAttack;
            unit.maxHp = data.maxHp;
            unit.heath = data.hp;
            unit.initAnger = data.initenergy;
            unit.anger = data.energy;
            unit.enterTime = data.enterTime;
            unit._unitData = data;
            unit.unitModel = model.transform;
            unit.moveFollowTarget = move.transform;
            unit.onLoad();
            // Every ground unit but warships gets a shadow 0.1 units below its root; warships got
            // the water effect instead.
            if (type != Unit.UnitType.warship)
            {
                GameObject shadows = Singleton<PrefabPool>.Instance.GetPrefab("Effect/Battle/Shadows");
                unit.shadow = NGUITools.AddChild(unitObj, shadows);
                unit.shadow.transform.position = unitObj.transform.position + new Vector3(0, -0.1f, 0);
            }

            //hp
            NodeHpBar.Type typeHp = NodeHpBar.Type.ui3d;
            GameObject hpPrefab = Singleton<PrefabPool>.Instance.GetPrefab("UIPrefab/SceneBattle/FightNum/NodeHpPrefab");
            GameObject hpObj = null;
            if (typeHp == NodeHpBar.Type.ui2d)
            {
                hpObj = NGUITools.AddChild(hpBarObj, hpPrefab);
                Utilities.SetLayer(hpObj, LayerMask.NameToLayer("UI"));
            }
            else if (typeHp == NodeHpBar.Type.ui3d)
            {
                hpObj = NGUITools.AddChild(_tankHpNode, hpPrefab);
                float scale = 0.05f; //参考ScaleFlowNumbers
                hpObj.transform.localScale = new Vector3(scale, scale, scale);
            }
            NodeHpBar scriptHpNode = hpObj.GetComponent<NodeHpBar>();
            scriptHpNode.type = typeHp;
            scriptHpNode._fightCamera = mainCamera.GetComponent<Camera>();
            scriptHpNode._targetTransform = unit.BloodPoint;
            // The bar starts at hp as a percentage of maxHp; for example 300 of 1200 gives 25.
            scriptHpNode.setHp(data.hp * 100 / data.maxHp);
            scriptHpNode.setMp(data.energy);

            scriptHpNode.setName(data.name);
            scriptHpNode.setFlag(data.flag);
            scriptHpNode.setColor(data.color);
            if (data.techColor > 0)
            {
                scriptHpNode.setTechnology(data.techColor, data.techFloor);
            }
            if (data.starLevel > 0)
            {
                scriptHpNode.setStarNum(data.starLevel);
            }
            unit._scriptHPBar = scriptHpNode;
            // The bar starts hidden; setHpBarState shows it later.
            hpObj.SetActive(false);
            Utilities.SetLayer(unitObj, LayerMask.NameToLayer("Tank"));
            // isEnter defaults to true, so moveStartIndex is the start waypoint in every battle.
            setTankPathNew(unit, fightIndex);
            // Bunkers are placed on their stand point and other units on their start point; both
            // face from the start point toward the stand point.
            if (unit.type == Unit.UnitType.bunker)
            {
                unit._transform.position = unit.standPosition;
                unit._transform.rotation = Quaternion.LookRotation(unit.standPosition - unit.startPosition, Vector3.up);
            }
            else
            {
                unit._transform.position = unit.startPosition;
                unit._transform.rotation = Quaternion.LookRotation(unit.standPosition - unit.startPosition, Vector3.up);
            }
            unit.enter();
            // Attackers stay invisible until an entry method calls setBodyVisible(true).
            if (isAttack)
            {
                unit.setBodyVisible(false);
            }
        }
        // A unit with the same id replaces the old dictionary entry rather than throwing.
        if (this.allUnits.ContainsKey(unit.id))
        {
            this.allUnits.Remove(unit.id);
        }
        this.allUnits.Add(unit.id, unit);
        if (isAttack)
        {
            this.attackTanks[site - 1] = unit;
        }
        else
        {
            this.defenseTanks[site - 1] = unit;
        }
    }

    /// <summary>
    /// The data type codes 5, 6, 7 and 9 are mapped directly. Other codes are resolved by probing
    /// the model for known fire-point paths in a fixed order; the third path becomes fantan when
    /// the code is 8, and any model with no match falls back to armoredcar.
    /// </summary>
    public static Unit.UnitType getUnitType(GameObject obj, int type)
    {
        if (type == 5)
        {
            return Unit.UnitType.copter;
        }
        if (type == 6)
        {
            return Unit.UnitType.bigcannon;
        }
        if (type == 7)
        {
            return Unit.UnitType.bunker;
        }
        if (type == 9)
        {
            return Unit.UnitType.warship;
        }
        Transform tank = obj.transform.Find("Root/dipan/houzuoli/RotationPoint/FirePoint");
        if (tank != null)
        {
            return Unit.UnitType.tank;
        }
        Transform artillery = obj.transform.Find("Root/dipan/RotationPoint2/RotationPoint/FirePoint");
        if (artillery != null)
        {
            return Unit.UnitType.artillery;
        }
        Transform rockCar = obj.transform.Find("Root/Dummy001/houzuoli/RotationPoint01/RotationPoint/FirePoint");
        if (rockCar != null)
        {
            if (type == 8)
            {
                return Unit.UnitType.fantan;
            }
            return Unit.UnitType.rockcar;
        }
        Transform armoredCar = obj.transform.Find("Root/dipan/RotationPoint/FirePoint");
        if (armoredCar != null)
        {
            return Unit.UnitType.armoredcar;
        }
        return Unit.UnitType.armoredcar;
    }

    /// <summary>
    /// The id must be in allUnits, since the result is used without a null check. The unit is
    /// re-pathed with isEnter true.
    /// </summary>
    public void reviveUnit(UnitData data)
    {
        Unit unit = getUnitById(data.id);
        unit.doRevive(data);
        setTankPathNew(unit, fightIndex);
    }

    /// <summary>
    /// Id 0 and unknown ids both return null.
    /// </summary>
    public Unit getUnitById(int id)
    {
        if (id == 0)
        {
            return null;
        }
        if (!this.allUnits.ContainsKey(id))
        {
            return null;
        }
        return this.allUnits[id];
    }

    /// <summary>
    /// Lane p = (site - 1) % 3, so sites 1 and 4 share lane 0, 2 and 5 lane 1, and 3 and 6 lane 2.
    /// Attack ids 1..3 stand one waypoint ahead of the others, and each battle shifts the segment
    /// by 4; site 5 in battle 2 uses lane 1, waypoints 4 to 8. Enemies use waypoints 1 to 4 for ids
    /// up to 13 and 0 to 3 for the rest. A fightIndex outside 1..3 leaves the positions unchanged.
    /// </summary>
    private void setTankPathNew(Unit unit, int fightIndex, bool isEnter = true)
    {
        int p = (unit.site - 1) % 3;
        int s = 0;
        int e = 0;
        if (unit.isAttack)
        {
            if (fightIndex == 1)
            {
                if (unit.id <= 3)
                {
                    s = 1;
                    e = 5;
                    unit.startPosition = selfPath[p].Waypoints[s].position;
                    unit.standPosition = selfPath[p].Waypoints[e].position;
                    unit.moveStartIndex = s;
                    unit.moveEndIndex = e;
                    unit.waypoint = selfPath[p];
                }
                else
                {
                    s = 0;
                    e = 4;
                    unit.startPosition = selfPath[p].Waypoints[s].position;
                    unit.standPosition = selfPath[p].Waypoints[e].position;
                    unit.moveStartIndex = s;
                    unit.moveEndIndex = e;
                    unit.waypoint = selfPath[p];
                }
            }
            else if (fightIndex == 2)
            {
                if (unit.id <= 3)
                {
                    s = 5;
                    e = 9;
                    unit.startPosition = selfPath[p].Waypoints[s].position;
                    unit.standPosition = selfPath[p].Waypoints[e].position;
                    // isEnter false gives -1 instead of the start waypoint; in battle 1 isEnter is
                    // ignored.
                    unit.moveStartIndex = (isEnter ? s : -1);
                    unit.moveEndIndex = e;
                    unit.waypoint = selfPath[p];
                }
                else
                {
                    s = 4;
                    e = 8;
                    unit.startPosition = selfPath[p].Waypoints[s].position;
                    unit.standPosition = selfPath[p].Waypoints[e].position;
                    unit.moveStartIndex = (isEnter ? s : -1);
                    unit.moveEndIndex = e;
                    unit.waypoint = selfPath[p];
                }
            }
            else if (fightIndex == 3)
            {
                if (unit.id <= 3)
                {
                    s = 9;
                    e = 13;
                    unit.startPosition = selfPath[p].Waypoints[s].position;
                    unit.standPosition = selfPath[p].Waypoints[e].position;
                    unit.moveStartIndex = (isEnter ? s : -1);
                    unit.moveEndIndex = e;
                    unit.waypoint = selfPath[p];
                }
                else
                {
                    s = 8;
                    e = 12;
                    unit.startPosition = selfPath[p].Waypoints[s].position;
                    unit.standPosition = selfPath[p].Waypoints[e].position;
                    unit.moveStartIndex = (isEnter ? s : -1);
                    unit.moveEndIndex = e;
                    unit.waypoint = selfPath[p];
                }
            }
        }
        else if (fightIndex == 1)
        {
            if (unit.id <= 13)
            {
                s = 1;
                e = 4;
                unit.startPosition = enemyPath1[p].Waypoints[s].position;
                unit.standPosition = enemyPath1[p].Waypoints[e].position;
                unit.moveStartIndex = s;
                unit.moveEndIndex = e;
                unit.waypoint = enemyPath1[p];
            }
            else
            {
                s = 0;
                e = 3;
                unit.startPosition = enemyPath1[p].Waypoints[s].position;
                unit.standPosition = enemyPath1[p].Waypoints[e].position;
                unit.moveStartIndex = s;
                unit.moveEndIndex = e;
                unit.waypoint = enemyPath1[p];
            }
        }
        else if (fightIndex == 2)
        {
            if (unit.id <= 13)
            {
                s = 1;
                e = 4;
                unit.startPosition = enemyPath2[p].Waypoints[s].position;
                unit.standPosition = enemyPath2[p].Waypoints[e].position;
                unit.moveStartIndex = s;
                unit.moveEndIndex = e;
                unit.waypoint = enemyPath2[p];
            }
            else
            {
                s = 0;
                e = 3;
                unit.startPosition = enemyPath2[p].Waypoints[s].position;
                unit.standPosition = enemyPath2[p].Waypoints[e].position;
                unit.moveStartIndex = s;
                unit.moveEndIndex = e;
                unit.waypoint = enemyPath2[p];
            }
        }
        else if(fightIndex==3)
        {

            if (unit.id <= 13)
            {
                s = 1;
                e = 4;
                unit.startPosition = enemyPath3[p].Waypoints[s].position;
                unit.standPosition = enemyPath3[p].Waypoints[e].position;
                unit.moveStartIndex = s;
                unit.moveEndIndex = e;
                unit.waypoint = enemyPath3[p];
            }
            else
            {
                s = 0;
                e = 3;
                unit.startPosition = enemyPath3[p].Waypoints[s].position;
                unit.standPosition = enemyPath3[p].Waypoints[e].position;
                unit.moveStartIndex = s;
                unit.moveEndIndex = e;
                unit.waypoint = enemyPath3[p];
            }
        }
        // The tracker and move AI are added only once per unit, both aimed at moveFollowTarget;
        // later calls just refresh moveAIScript.
        TankMoveAI ai = unit.gameObject.GetComponent<TankMoveAI>();
        if (ai == null)
        {
            WaypointProgressTracker tracker = unit.gameObject.AddComponent<WaypointProgressTracker>();
            ai = unit.gameObject.AddComponent<TankMoveAI>();
            tracker.target = unit.moveFollowTarget;
            ai.m_Target = unit.moveFollowTarget;
        }
        unit.moveAIScript = ai;
    }
    /// <summary>
    /// Reuses or adds a disabled CopterMove aimed at the fire waypoint. In battle n an attacker
    /// uses "Way n" (001 enter, 003 stand, 002 fire) and a defender uses "Way n+1" (003 enter, 001
    /// stand, 000 fire). The copter is then placed on its enter waypoint in the stand state.
    /// </summary>
    private void setPlanePath(Copter unit, int fightIndex)
    {
        CopterMove move = unit.gameObject.GetComponent<CopterMove>();
        if (move == null)
        {
            move = unit.gameObject.AddComponent<CopterMove>();
        }
        unit.tracker = move;
        move.enabled = false;
        if (fightIndex == 1)
        {
            if (unit.isAttack)
            {
                unit.enterWaypoint = pathCopter.Find("Way1/Waypoint 001");
                unit.standWaypoint = pathCopter.Find("Way1/Waypoint 003");
                unit.fireWaypoint = pathCopter.Find("Way1/Waypoint 002");
                move.target = unit.fireWaypoint;
            }
            else
            {
                unit.enterWaypoint = pathCopter.Find("Way2/Waypoint 003");
                unit.standWaypoint = pathCopter.Find("Way2/Waypoint 001");
                unit.fireWaypoint = pathCopter.Find("Way2/Waypoint 000");
                move.target = unit.fireWaypoint;
            }
        }
        else if (fightIndex == 2)
        {
            if (unit.isAttack)
            {
                unit.enterWaypoint = pathCopter.Find("Way2/Waypoint 001");
                unit.standWaypoint = pathCopter.Find("Way2/Waypoint 003");
                unit.fireWaypoint = pathCopter.Find("Way2/Waypoint 002");
                move.target = unit.fireWaypoint;
            }
            else
            {
                unit.enterWaypoint = pathCopter.Find("Way3/Waypoint 003");
                unit.standWaypoint = pathCopter.Find("Way3/Waypoint 001");
                unit.fireWaypoint = pathCopter.Find("Way3/Waypoint 000");
                move.target = unit.fireWaypoint;
            }
        }
        else if (fightIndex == 3)
        {
            if (unit.isAttack)
            {
                unit.enterWaypoint = pathCopter.Find("Way3/Waypoint 001");
                unit.standWaypoint = pathCopter.Find("Way3/Waypoint 003");
                unit.fireWaypoint = pathCopter.Find("Way3/Waypoint 002");
                move.target = unit.fireWaypoint;
            }
            else
            {
                unit.enterWaypoint = pathCopter.Find("Way4/Waypoint 003");
                unit.standWaypoint = pathCopter.Find("Way4/Waypoint 001");
                unit.fireWaypoint = pathCopter.Find("Way4/Waypoint 000");
                move.target = unit.fireWaypoint;
            }
        }
        unit._transform.position = unit.enterWaypoint.position;
        unit.state = Unit.UnitState.stand;
    }

    /// <summary>
    /// Shows or hides the bars of one side; dead units and units without a bar are skipped.
    /// </summary>
    public void setHpBarState(bool isAttack, bool isVisible)
    {
        if (isAttack)
        {
            for (int i = 0; i < attackTanks.Length; i++)
            {
                Unit unit = attackTanks[i];
                if (unit != null && unit.isAlive && unit._scriptHPBar != null)
                {
                    unit._scriptHPBar.gameObject.SetActive(isVisible);
                }
            }
        }
        else
        {
            for (int i = 0; i < defenseTanks.Length; i++)
            {
                Unit unit = defenseTanks[i];
                if (unit != null && unit.isAlive && unit._scriptHPBar != null)
                {
                    unit._scriptHPBar.gameObject.SetActive(isVisible);
                }
            }
        }
    }

    /// <summary>
    /// The camera state switches only while RotateCamera is active.
    /// </summary>
    public void switchCamera()
    {
        RotateCamera camera = mainCamera.GetComponent<RotateCamera>();
        if (camera.enabled)
        {
            camera.switchCameraState();
        }
    }

    /// <summary>
    /// Damage total for one multi-hit display: beginTotalDamage resets it, addTotalDamage adds one
    /// hit, and showTotalDmage shows it only after more than one hit.
    /// </summary>
    private NodeFightDamageNum _totalDamage;
    private long totalDamage;
    private int damageCount;
    public void beginTotalDamage()
    {
        this.totalDamage = 0L;
        this.damageCount = 0;
    }

    public void addTotalDamage(long damage)
    {
        this.totalDamage += damage;
        this.damageCount++;
    }

    public void showTotalDmage()
    {
        if (this.damageCount > 1)
        {
            // The number display is taken from UIPool on first use and placed at (-450, 250); it
            // is reused until removeTotalDamage returns it.
            if (this._totalDamage == null)
            {
                Transform tf = UIPool.getInstance().getBattleNumber(UIPool.Type.total);
                tf.localPosition = new Vector3(-450f, 250f);
                this._totalDamage = tf.gameObject.GetComponent<NodeFightDamageNum>();
            }
            if (this._totalDamage != null)
            {
                string str = this.totalDamage.ToString();
                // Totals at or above Unit.maxDamageValue are shown in whole thousands; for example
                // 2345678 becomes "2345k".
                if (this.totalDamage >= Unit.maxDamageValue)
                {
                    str = (this.totalDamage / 1000L).ToString() + "k";
                }
                this._totalDamage._text = "Total DMG " + str;
                this._totalDamage.restart();
            }
        }
    }

    /// <summary>
    /// Returns the display to the pool and clears the reference, so the next showTotalDmage fetches
    /// a new one.
    /// </summary>
    public void removeTotalDamage()
    {
        if (this._totalDamage != null)
        {
            UIPool.getInstance().destoryBattleNumber(this._totalDamage.transform);
            this._totalDamage = null;
        }
    }

    public void switchPlaySpeed(int speed)
    {
    }

    /// <summary>
    /// Stops this component's coroutines, including the blur ramp started by clear, then turns the
    /// blur off with iterations back at 0.
    /// </summary>
    public void onBattleReview()
    {
        StopAllCoroutines();
        Blur _scriptBlur = mainCamera.GetComponent<Blur>();
        _scriptBlur.enabled = false;
        _scriptBlur.iterations = 0;
    }
}
