/*
 * Runs a combat scene on a 2×3 grid of hero slots, with three parallax background layers and a
 * wave-based enemy spawner. Awake caches slots, backgrounds and enemy parents by fixed child
 * index. OnEnable/EnableInit then fills the grid from Data.place_hero through HeroInit and starts
 * the level through LevelInit. Update lets the player drag a clone of a hero to swap or move it,
 * keeping Data.place_hero, Variable.rowHero and each Hero's Hang/Lie in step, and also scrolls the
 * backgrounds, rolls random events and ticks auto equipment upgrades. The level-change methods
 * edit the static Data level counters, then heal heroes, clear enemies and call LevelInit, mostly
 * inside a UIYun.Ins.Play callback.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using MelneLix;

public class CombatManager : MonoBehaviour
{
    /// <summary>
    /// Singleton handle set in Awake; other classes reach this manager through it.
    /// </summary>
    public static CombatManager Ins;
    private GameObject skillObj;
    /// <summary>
    /// Warrior-type enemies are parented here and archers under enemyParent_Archer; CreateEnemy
    /// picks one by the enemy's prof, and DespawnEnemy empties both.
    /// </summary>
    private Transform enemyParent_Warrior;
    public Transform enemyParent_Archer;
    /// <summary>
    /// World position of child 4, captured in Start.
    /// </summary>
    public Vector3 Apos;
    /// <summary>
    /// Slot transforms indexed [Hang, Lie], the same 2×3 layout as Data.place_hero and
    /// Variable.rowHero; a hero's slot is its parent transform.
    /// </summary>
    private Transform[,] row = new Transform[2, 3];
    /// <summary>
    /// Slot highlight sprites: hidden in Awake and turned on by SetRow only while a hero is being
    /// dragged.
    /// </summary>
    private SpriteRenderer[,] rowSp = new SpriteRenderer[2, 3];
    /// <summary>
    /// Slot colliders tagged "Row" are what a drag release raycasts against; SetRow disables them
    /// for slots that must not accept a drop.
    /// </summary>
    private BoxCollider[,] rowBox = new BoxCollider[2, 3];
    /// <summary>
    /// Place components of the slots; each one stores its own grid coordinates so a raycast hit can
    /// be mapped back to an index.
    /// </summary>
    public Place[,] row_place = new Place[2, 3];
    /// <summary>
    /// 2张背景图
    /// </summary>
    private Transform[] Map_0 = new Transform[2];

    /// <summary>
    /// Each background layer has two tiles; Start shifts the second tile one width to the right so
    /// the pair can loop.
    /// </summary>
    private Transform[] Map_1 = new Transform[2];
    private Transform[] Map_2 = new Transform[2];

    /// <summary>
    /// Layer parents; Update moves these, not the tiles, so both tiles of a layer scroll together.
    /// </summary>
    private Transform Map0;
    private Transform Map1;
    private Transform Map2;
    /// <summary>
    /// Width of one tile, read from Map_1[0] in Start; it is used for all three layers, both as the
    /// second tile's offset and as the wrap threshold.
    /// </summary>
    private float w;
    /// <summary>
    /// Scroll speeds in world units per second; the nearer layers move faster, which gives the
    /// parallax effect.
    /// </summary>
    private const float map_0_speed = 0.2f;
    private const float map_1_speed = 0.5f;
    private const float map_2_speed = 0.7f;
    /// <summary>
    /// Set only in Start, which runs after the first OnEnable, so the first EnableInit skips
    /// DespawnEnemy.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Clone that follows the pointer during a drag; being non-null is what puts Update into drag
    /// mode.
    /// </summary>
    private GameObject _pitchGo;
    private GameObject pitchGo;
    /// <summary>
    /// Hero component of the original pressed hero; a tap on a "HeroHurt" collider also sets it,
    /// but without starting a drag.
    /// </summary>
    private Hero _pitchGoHero;
    /// <summary>
    /// Slot the dragged hero came from; on a swap, the other hero is moved into it.
    /// </summary>
    private Transform pitchGoParent;
    private Vector2 pos;
    private Vector3 mousePos;


    /// <summary>
    /// Percent chance, out of 100, that a random event spawns on the next roll; it grows by 10
    /// after each miss and goes back to 50 on a hit.
    /// </summary>
    private int randomPro = 50;
    /// <summary>
    /// Unscaled seconds left until the next random-event roll.
    /// </summary>
    private float randomTime = 30;

    /// <summary>
    /// Enemy table key to spawn count for ordinary enemies on the current level, rebuilt by
    /// LevelInit.
    /// </summary>
    private Dictionary<string, int> enemyNum = new Dictionary<string, int>();
    /// <summary>
    /// Boss enemy keys for the current level; ILevelCreateEnemy indexes into it by round and clears
    /// it after spawning.
    /// </summary>
    private List<string> enemyBossNum = new List<string>();
    /// <summary>
    /// True on every fifth level and on the tutorial city's level 3; it allows the boss spawn in
    /// ILevelCreateEnemy.
    /// </summary>
    private bool IsBoss = false;
    /// <summary>
    /// Reset to true by LevelInit; while it stays true, spawning a boss ends the spawn chain.
    /// </summary>
    private bool isBossOne;
    /// <summary>
    /// Cap on living enemies that applies only when Data.occupyNumber is 1.
    /// </summary>
    private int MaxNum = 3;
    /// <summary>
    /// When Data.occupyNumber is 0, this is decremented once per enemy spawned; the spawn chain
    /// stops restarting when it reaches 0. LevelInit resets it to 4.
    /// </summary>
    private int DiYiGuanShu = 4;
    /// <summary>
    /// Unscaled seconds built up toward the next automatic equipment upgrade.
    /// </summary>
    private float autoUpdateTime;


    private static System.Action rv;

    /// <summary>
    /// Every enemy made by CreateEnemy is added here; LevelInit clears it, and its Count is checked
    /// against the spawn caps.
    /// </summary>
    public List<Enemy> enemyList = new List<Enemy>();
    /// <summary>
    /// Rebuilds the hero grid from saved placement: it despawns whatever each slot holds, spawns a
    /// Hero for every non-null Data.place_hero entry, and resets that hero's hurt value to 0 and
    /// its heroAnew flag to true.
    /// </summary>
    void HeroInit()
    {
        // Both counters start at zero because the per-slot HeroInit overload adds one to each for
        // every hero it places.
        Variable.heroNamber = Variable.heroCombatNamber = 0;
        for (int i = 0; i < row.GetLength(0); i++)
        {
            for (int j = 0; j < row.GetLength(1); j++)
            {
                if (row[i, j].childCount > 0)
                {
                    for (int k = 0; k < row[i, j].childCount; k++)
                    {
                        ZXResourceManager.Instance.DespawnObj(row[i, j].GetChild(k).gameObject);
                    }
                }

                if (Data.place_hero[i, j] != null)
                {
                    HeroInit(Data.place_hero[i, j], i, j);
                    // Checking ContainsKey before either setting or adding keeps one entry per
                    // hero ID, so entries left from an earlier battle are reused rather than added
                    // again, which would throw.
                    if (Variable.heroHurt.ContainsKey(Data.place_hero[i, j]))
                    {
                        Variable.heroHurt[Data.place_hero[i, j]] = 0;
                    }
                    else
                    {
                        Variable.heroHurt.Add(Data.place_hero[i, j], 0);
                    }
                    if (Variable.heroAnew.ContainsKey(Data.place_hero[i, j]))
                    {
                        Variable.heroAnew[Data.place_hero[i, j]] = true;
                    }
                    else
                    {
                        Variable.heroAnew.Add(Data.place_hero[i, j], true);
                    }
                }
            }
        }
        // Refreshed only once the whole grid is rebuilt, so the controller and skill buttons see
        // the final layout.
        HeroContrler.Ins.UpdateHero();
        UICombat.Ins.UpdateSkillBtn();
        //自由武将金币计数器清零
        NewEquipManager.JGzone = 0;
    }

    /// <summary>
    /// Everything here is found by child index: child 0 holds the backgrounds, 1/0/i/j the slots, 2
    /// the enemy parents (archer at 0, warrior at 1) and 3 the skill object, while Start reads
    /// child 4. Reordering these children in the scene breaks every lookup below.
    /// </summary>
    private void Awake()
    {
        Ins = this;
        enemyParent_Archer = transform.GetChild(2).GetChild(0);
        enemyParent_Warrior = transform.GetChild(2).GetChild(1);
        for (int i = 0; i < row.GetLength(0); i++)
        {
            for (int j = 0; j < row.GetLength(1); j++)
            {
                // Row i is child i of the grid root, and column j is child j of that row.
                row[i, j] = transform.GetChild(1).GetChild(0).GetChild(i).GetChild(j);
                row_place[i, j] = row[i, j].GetComponent<Place>();
                // Storing the coordinates on the Place lets the drop handler in Update write the
                // right Data.place_hero cell.
                row_place[i, j].Hang = i;
                row_place[i, j].Lie = j;
                rowSp[i, j] = row[i, j].GetComponent<SpriteRenderer>();
                // Slot markers stay hidden until a drag begins.
                rowSp[i, j].enabled = false;
                rowBox[i, j] = row[i, j].GetComponent<BoxCollider>();
            }
        }
        Map0 = transform.GetChild(0).GetChild(0);
        Map1 = transform.GetChild(0).GetChild(1);
        Map2 = transform.GetChild(0).GetChild(2);
        Map_0[0] = Map0.GetChild(0);
        Map_0[1] = Map0.GetChild(1);
        Map_1[0] = Map1.GetChild(0);
        Map_1[1] = Map1.GetChild(1);
        Map_2[0] = Map2.GetChild(0);
        Map_2[1] = Map2.GetChild(1);
        skillObj = transform.GetChild(3).gameObject;
        skillObj.SetActive(true);
    }

    void OnEnable()
    {
        EnableInit();
    }
    /// <summary>
    /// Public so it can be called again without toggling the object. It does nothing outside
    /// combat. With no cities loaded it refreshes only the UI; otherwise it rebuilds heroes before
    /// starting the level, then loads the current city's backgrounds.
    /// </summary>
    public void EnableInit()
    {
        // Clears enemies from a previous session, but only on re-enables after Start has run.
        if (isInit)
        {
            DespawnEnemy();
        }
        if (Variable.IsCombat)
        {
            UICombat.Ins.nextLv.enabled = true;
            UICombat.Ins.onLv.enabled = true;
            UICombat.Ins.Btn_OnOrOff(true);
            if (DataList.City.Count > 0)
            {
                HeroInit();
                if (Variable.IsCombat)
                {
                    LevelInit();
                }
                // Cleared after placement and level setup.
                Variable.orderHero.Clear();
                for (int i = 0; i < Map_0.Length; i++)
                {
                    // Both tiles of a layer get the same sprite, named from the city's mapID plus
                    // a layer suffix; for mapID 12, layer 1 loads "12_1".
                    Map_0[i].GetComponent<SpriteRenderer>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Map", DataList.City[Data.occupyNumber].mapID + "_0");
                    Map_1[i].GetComponent<SpriteRenderer>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Map", DataList.City[Data.occupyNumber].mapID + "_1");
                    Map_2[i].GetComponent<SpriteRenderer>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Map", DataList.City[Data.occupyNumber].mapID + "_2");
                }

                // Moving the parents back to the origin realigns the tiles with the wrap check in
                // Update.
                Map0.localPosition = Vector3.zero;
                Map1.localPosition = Vector3.zero;
                Map2.localPosition = Vector3.zero;
                // Shows the guidance step only at guidance step 0, with hero "0" at level 1, on
                // level 2.
                if (Data.GuidanceID == 0 && Data.HeroLv["0"] == 1 && Data.nowLevel == 2)
                {
                    POPGuidance.Ins.G_1_31();
                }
            }
            UICombat.Ins.HintRiskTip();
            NewEquipManager.SetAddBuff();
        }
    }
    /// <summary>
    /// Measures the tile width and places each layer's second tile at world x = w, right beside the
    /// first, so the scrolling can wrap without a gap.
    /// </summary>
    void Start()
    {
        w = Map_1[0].GetComponent<SpriteRenderer>().bounds.size.x;
        Map_0[1].position = Vector3.right * w;
        Map_1[1].position = Vector3.right * w;
        Map_2[1].position = Vector3.right * w;
        Apos = transform.GetChild(4).position;
        isInit = true;
    }

    /// <summary>
    /// Runs in one of two modes. With no clone present it watches for a press that can start a
    /// drag; with a clone present it moves the clone or completes the drop. After that, every frame
    /// it scrolls the backgrounds, handles random events and ticks AutoUpdate.
    /// </summary>
    void Update()
    {
        if (_pitchGo == null)
        {
            // A left-mouse press or the start of the first touch counts as a press.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // In the editor the pointer check uses the mouse. On devices it is given the first
                // touch's fingerId, or -1 when there is no touch, so presses over UI never reach
                // HW.
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    if (!EventSystem.current.IsPointerOverGameObject())
                    {
                        HW();
                    }
                }
                else
                {
                    if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
                    {
                        HW();
                    }
                }
            }
        }
        else
        {
            // While the button is held, the clone follows the pointer. If the original becomes
            // hurt while still alive, the drag is cancelled and nothing is moved.
            if (Input.GetMouseButton(0))
            {
                if (!_pitchGoHero.isHurt || _pitchGoHero.isDie)
                {
                    // Assigning the result to a Vector2 drops the camera's z, so the clone sits at
                    // z = 0.
                    pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    _pitchGo.transform.position = pos;
                }
                else
                {
                    Destroy(_pitchGo);
                    SetRow(false);
                    _pitchGo = null; pitchGo = null;
                    pitchGoParent = null;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // On release the ray can pass through the clone, whose collider HW disabled, and
                // hit whatever lies beneath the pointer.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.CompareTag("Hero"))
                    {
                        // A drop on another hero swaps the two heroes, but only when that hero's
                        // slot holds exactly one child.
                        if (hit.collider.transform.parent.childCount == 1)
                        {
                            pitchGo.transform.parent = hit.collider.transform.parent;
                            pitchGo.transform.localPosition = Vector2.zero;

                            // Both heroes' Hang/Lie are read before any are overwritten. For
                            // example, with h1 at (0,2) and h2 at (1,0), place_hero[0,2] gets h2's
                            // ID, place_hero[1,0] gets h1's ID, h1 becomes (1,0) and h2 becomes
                            // (0,2).
                            Hero h1 = pitchGo.GetComponent<Hero>();
                            int h1hang = h1.Hang;
                            int h1Lie = h1.Lie;
                            hit.collider.transform.parent = pitchGoParent;
                            hit.collider.transform.localPosition = Vector2.zero;

                            Hero h2 = hit.collider.GetComponent<Hero>();
                            int h2hang = h2.Hang;
                            int h2lie = h2.Lie;

                            Data.place_hero[h1hang, h1Lie] = h2.h.ID;
                            Variable.rowHero[h1hang, h1Lie] = h2;
                            Data.place_hero[h2hang, h2lie] = h1.h.ID;
                            Variable.rowHero[h2hang, h2lie] = h1;
                            h1.Hang = h2hang;
                            h1.Lie = h2lie;
                            h2.Hang = h1hang;
                            h2.Lie = h1Lie;
                            // The heroes' positions changed, so every hero's skills and equipment
                            // are recomputed.
                            UpdateHeroInfo();
                        }
                    }
                    else if (hit.collider.CompareTag("Row"))
                    {
                        // A drop on a slot moves the hero there only if the slot is empty; its old
                        // cell is cleared in both Data.place_hero and Variable.rowHero.
                        if (hit.collider.transform.childCount == 0)
                        {
                            Place place_change = hit.collider.GetComponent<Place>();
                            pitchGo.transform.parent = hit.collider.transform;
                            pitchGo.transform.localPosition = Vector2.zero;

                            Hero hero = pitchGo.GetComponent<Hero>();
                            int hang = hero.Hang;
                            int lie = hero.Lie;
                            hero.Hang = place_change.Hang;
                            hero.Lie = place_change.Lie;


                            Data.place_hero[hang, lie] = null;
                            Data.place_hero[place_change.Hang, place_change.Lie] = hero.h.ID;
                            Variable.rowHero[hang, lie] = null;
                            Variable.rowHero[place_change.Hang, place_change.Lie] = hero;
                            UpdateHeroInfo();
                        }
                    }
                    // The info popup is refreshed after any drop that hit a collider, even when
                    // nothing moved.
                    if (NewPOPHeroInfo.Ins.gameObject.activeSelf)
                    {
                        NewPOPHeroInfo.Ins.UpdateHeroItem();
                    }
                }

                // Whatever the ray hit, release always destroys the clone, hides the slot markers
                // and ends the drag.
                Destroy(_pitchGo);
                SetRow(false);
                _pitchGo = null; pitchGo = null;
                pitchGoParent = null;
            }
        }

        // Each layer moves left at its own speed. Once its world x reaches -w it snaps back to
        // local zero, and because the second tile sits at +w the picture loops. With w = 20, the
        // 0.7 layer wraps about every 28.6 seconds.
        Map0.Translate(Vector3.left * map_0_speed * Time.deltaTime);
        Map1.Translate(Vector3.left * map_1_speed * Time.deltaTime);
        Map2.Translate(Vector3.left * map_2_speed * Time.deltaTime);

        if (Map0.position.x <= -w)
        {
            Map0.localPosition = Vector3.zero;
        }
        if (Map1.position.x <= -w)
        {
            Map1.localPosition = Vector3.zero;
        }
        if (Map2.position.x <= -w)
        {
            Map2.localPosition = Vector3.zero;
        }
        // Random events run only after guidance step 7, only in combat, and only while
        // Variable.isOneNiao is false. This method sets isOneNiao to true when it spawns an event
        // and never clears it.
        if (Data.GuidanceID >= 7 && Variable.IsCombat && !Variable.isOneNiao)
        {
            // Random.Range(0, 100) returns 0–99, so randomPro 50 is a 50% chance. Each miss adds
            // 10, so after five misses randomPro is 100 and the next roll always succeeds.
            if (randomTime <= 0)
            {
                if (UnityEngine.Random.Range(0, 100) < randomPro)
                {
                    // The spawned event is parented under UICombat's randomEvent container, its
                    // scale is reset to one, and it is initialised.
                    GameObject go = ZXResourceManager.Instance.SpawnObj("RandomEvent");
                    go.transform.SetParent(UICombat.Ins.randomEvent);
                    go.transform.localScale = Vector3.one;
                    go.GetComponent<RandomEvent>().Init();
                    randomPro = 50;
                    Variable.isOneNiao = true;
                }
                else
                {
                    randomPro += 10;
                }
                randomTime = 30;
            }
            else
            {
                // Unscaled time keeps the countdown running at the same rate whatever
                // Time.timeScale is set to.
                randomTime -= Time.unscaledDeltaTime;
            }
        }
        //自动更新装备等级
        AutoUpdate();
    }
    /// <summary>
    /// 检测是否触碰到Hero
    /// </summary>
    private void HW()
    {
        // Ignores presses during a UIYun transition. It raycasts from the mouse position: a "JG"
        // hit plays its collect animation, a "Hero" hit starts a drag once guidance is past step
        // 1, and a "HeroHurt" hit only selects that hero.
        if (_pitchGo == null && !UIYun.Ins.IsPlay)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.CompareTag("JG"))
                {
                    hit.collider.GetComponent<JGAnimtion>().PlayJG();
                    Log.E("JG收集");
                }
                else
                {
                    mousePos = Input.mousePosition;
                    if (hit.collider.CompareTag("Hero"))
                    {
                        if (Data.GuidanceID > 1)
                        {
                            pitchGo = hit.collider.gameObject;
                            // The dragged object is a clone parented under child 1/0/2/0, so the
                            // real hero stays in its slot until the drop.
                            _pitchGo = Instantiate(hit.collider.gameObject, transform.GetChild(1).GetChild(0).GetChild(2).GetChild(0));
                            // With its collider and Hero behaviour disabled, the clone neither
                            // blocks the release raycast nor runs combat logic.
                            _pitchGo.GetComponent<BoxCollider>().enabled = false;
                            _pitchGo.GetComponent<Hero>().enabled = false;
                            _pitchGoHero = hit.collider.GetComponent<Hero>();
                            Variable.nowHeroID = _pitchGoHero.h.ID;
                            _pitchGo.GetComponent<Hero>().enabled = false;
                            // A sorting order of 100 draws the clone's mesh above the grid; child
                            // 0 is hidden and the mesh is re-centred on the pointer.
                            _pitchGo.transform.GetChild(1).GetChild(0).GetComponent<MeshRenderer>().sortingOrder = 100;
                            _pitchGo.transform.GetChild(0).gameObject.SetActive(false);
                            _pitchGo.transform.GetChild(1).GetChild(0).localPosition = Vector2.zero;
                            // The original's slot is kept so that a swap can move the other hero
                            // into it.
                            pitchGoParent = pitchGo.transform.parent;
                            // Shows the slots that can take a drop.
                            SetRow(true);
                        }
                    }
                    else if (hit.collider.CompareTag("HeroHurt"))
                    {
                        _pitchGoHero = hit.collider.GetComponent<Hero>();
                        Variable.nowHeroID = _pitchGoHero.h.ID;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 更新配置
    /// </summary>
    public void UpdateHeroInfo()
    {
        // Walks the fixed 2×3 grid and recomputes skills and equipment for every placed hero, so
        // effects that depend on position stay current after moves.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    Variable.rowHero[i, j].SetSkillAndEquip();
                }
            }
        }
        HeroContrler.Ins.UpdateHero();
    }
    /// <summary>
    /// 打开关闭Hero阵位的显示
    /// </summary>
    /// <param name="isShow"></param>
    private void SetRow(bool isShow)
    {
        // For each slot while showing: a slot assigned in Data but with no live Hero gets neither
        // marker nor collider; an occupied slot whose hero is hurt is switched off; an occupied
        // healthy slot is left as it is; an empty slot gets both marker and collider.
        if (isShow)
        {
            for (int i = 0; i < Variable.rowHero.GetLength(0); i++)
            {
                for (int j = 0; j < Variable.rowHero.GetLength(1); j++)
                {
                    if (Variable.rowHero[i, j] == null && Data.place_hero[i, j] != null)//战斗中的显示
                    {
                        rowBox[i, j].enabled = false;
                        rowSp[i, j].enabled = false;
                        continue;
                    }
                    if (Variable.rowHero[i, j] != null)
                    {
                        if (Variable.rowHero[i, j].isHurt)
                        {
                            rowBox[i, j].enabled = false;
                            rowSp[i, j].enabled = false;
                        }
                        continue;
                    }
                    rowBox[i, j].enabled = true;
                    rowSp[i, j].enabled = true;
                }
            }
        }
        else
        {
            // Hiding switches off only the markers; the collider states set while showing stay as
            // they are.
            for (int i = 0; i < Variable.rowHero.GetLength(0); i++)
            {
                for (int j = 0; j < Variable.rowHero.GetLength(1); j++)
                {
                    rowSp[i, j].enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// 初始化时放置Hero
    /// </summary>
    private void HeroInit(string HeroID, int i, int j)
    {
        // Places one saved hero in slot (i, j). The pooled object's scale and local position are
        // reset, because a reused instance may keep values from earlier use.
        Variable.heroCombatNamber++;
        Variable.heroNamber++;
        Hero g = ZXResourceManager.Instance.SpawnObj("Hero_Prefab").GetComponent<Hero>();
        g.enabled = true;
        g.Hang = i;
        g.Lie = j;
        g.transform.parent = row[i, j];
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = Vector3.zero;
        g.name = HeroID;
        g.SetHero(DataList.HeroData[HeroID], i, j);
        // The ID is read back from the spawned hero, so Data.place_hero matches what SetHero
        // loaded.
        Data.place_hero[i, j] = g.h.ID;
        Variable.rowHero[i, j] = g;
        Log.L("武将初始化：" + Variable.heroCombatNamber);
    }
    /// <summary>
    /// 放置Hero
    /// </summary>
    public void OnCombat(string HeroID)
    {
        // Cells are scanned in row-major order, (0,0), (0,1), (0,2), (1,0) and so on, and the hero
        // goes into the first empty one, after which the method returns. Unlike the private
        // overload, this one does not assign Hang and Lie; i and j are passed only through
        // SetHero.
        if (Variable.heroAnew.ContainsKey(HeroID))
        {
            Variable.heroAnew[HeroID] = true;
        }

        for (int i = 0; i < Data.place_hero.GetLength(0); i++)
        {
            for (int j = 0; j < Data.place_hero.GetLength(1); j++)
            {
                if (Data.place_hero[i, j] == null)
                {
                    Variable.heroCombatNamber++;
                    Variable.heroNamber++;
                    Hero g = ZXResourceManager.Instance.SpawnObj("Hero_Prefab").GetComponent<Hero>();
                    g.enabled = true;
                    g.transform.parent = row[i, j];
                    g.transform.localScale = Vector3.one;
                    g.transform.localPosition = Vector3.zero;
                    g.name = HeroID;
                    g.SetHero(DataList.HeroData[HeroID], i, j);
                    Data.place_hero[i, j] = g.h.ID;
                    Variable.rowHero[i, j] = g;
                    HeroContrler.Ins.UpdateHero();
                    if (NewPOPHeroInfo.Ins != null && NewPOPHeroInfo.Ins.gameObject.activeSelf)
                    {
                        NewPOPHeroInfo.Ins.UpdateHeroItem();
                    }
                    UICombat.Ins.ShowRiskTip(false);
                    //自由武将金币计数器重设置
                    NewEquipManager.JGzone = 0;
                    return;
                }
                else
                {
                    // This is reached only at the last cell, (1,2), when it is occupied. Because
                    // the method returns at the first free cell, reaching it means the grid is
                    // full; the "full" hint is shown only when UIHeroInfo.Ins exists.
                    if (i == Data.place_hero.GetLength(0) - 1 && j == Data.place_hero.GetLength(1) - 1)
                    {
                        if (Data.place_hero[i, j] != null)
                        {
                            if (UIHeroInfo.Ins != null)
                            {
                                UIManager.Ins.Hint("武将已满");
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 移除Hero
    /// </summary>
    /// <param name="HeroID"></param>
    public bool OnRetreat(string HeroID)
    {
        // Removes the named hero and returns true only when: a live Hero sits in its slot, it is
        // not both dead and hurt, its EnemeyPos has no children, and more than one hero is in
        // combat. In every other case it returns false and changes nothing.
        for (int i = 0; i < Data.place_hero.GetLength(0); i++)
        {
            for (int j = 0; j < Data.place_hero.GetLength(1); j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    if (Data.place_hero[i, j] == HeroID && !(Variable.rowHero[i, j].isDie && Variable.rowHero[i, j].isHurt))
                    {
                        if (Variable.rowHero[i, j].EnemeyPos.childCount == 0 && Variable.heroCombatNamber > 1)
                        {
                            Data.place_hero[i, j] = null;
                            // The object is renamed before the reference is dropped.
                            Variable.rowHero[i, j].name = "null";
                            Variable.rowHero[i, j] = null;
                            Variable.orderHero.Remove(HeroID);
                            // Child 0 of the slot is the hero's object, which goes back to the
                            // pool.
                            ZXResourceManager.Instance.DespawnObj(row[i, j].GetChild(0).gameObject);
                            Variable.heroCombatNamber--;
                            Log.L("武将下阵：" + Variable.heroCombatNamber);
                            Variable.heroNamber--;
                            UpdateHeroInfo();
                            if (NewPOPHeroInfo.Ins != null && NewPOPHeroInfo.Ins.gameObject.activeSelf)
                            {
                                NewPOPHeroInfo.Ins.UpdateHeroItem();
                            }
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 关卡初始化
    /// </summary>
    private void LevelInit()
    {
        // Builds the current level from scratch: clears both enemy lists, stops the running spawn
        // chain, decides whether this is a boss level, finds the matching enemy table entries and
        // restarts spawning.
        enemyBossNum.Clear();
        StopAllCoroutines();
        if (Data.nowLevel % 5 == 0)
        {
            IsBoss = true;
        }
        else
        {
            IsBoss = false;
        }
        //新手本逻辑
        if (Data.occupyNumber == 0 && Data.nowLevel == 3)
        {
            // On the tutorial city's level 3 the boss list is seeded with key "1", so the boss
            // index used later has an entry to point at.
            IsBoss = true;
            enemyBossNum.Add("1");
        }
        enemyNum.Clear();
        int number = 0;
        // The level number is global: the level counts of all earlier cities are summed and the
        // current level added. With earlier cities of 4 and 10 levels, occupyNumber 2 and nowLevel
        // 3, the number is 17.
        if (Data.occupyNumber != 0)
        {
            for (int i = 0; i < Data.occupyNumber; i++)
            {
                number += DataList.City[i].levelNum;
            }
        }
        else
        {
            DiYiGuanShu = 4;
        }
        number += Data.nowLevel;

        foreach (var item in DataList.EnemyTableData)
        {
            if (item.Value.level == number && item.Value.enemyType == EnumType.EnemyType.dogface)
            {
                enemyNum.Add(item.Key, item.Value.num);
            }
            else if (item.Value.level % 5 == 0 && item.Value.level == number && item.Value.enemyType == EnumType.EnemyType.boss)
            {
                enemyBossNum.Add(item.Key);
            }
        }
        enemyList.Clear();
        if (UICombat.Ins.gameObject.activeSelf)
        {
            // Arguments of 8 and 0 spawn the first wave at once and then wait 8 seconds between
            // waves. Nothing spawns if the combat UI is inactive.
            StartCoroutine(ILevelCreateEnemy(8, 0));
        }

        isBossOne = true;
        UICombat.Ins.UpdateLevelInfo();
    }
    /// <summary>
    /// 普通关卡敌人生成协程
    /// </summary>
    /// <param name="_time">敌人C的时间</param>
    /// <param name="time">当前时间</param>
    /// <returns></returns>
    private IEnumerator ILevelCreateEnemy(float _time, float time)
    {
        // Each call waits one frame, does one step, then starts a fresh copy of itself with the
        // updated timer, so the chain repeats every frame. StopAllCoroutines anywhere on this
        // component ends it.
        yield return null;
        if (time <= 0)
        {
            foreach (KeyValuePair<string, int> item in enemyNum)
            {
                int num = item.Value;
                // In cities 0 and 1 every entry spawns 2 regardless of its table count.
                if (Data.occupyNumber == 0 || Data.occupyNumber == 1)
                {
                    num = 2;
                }
                for (int i = 0; i < num; i++)
                {
                    // City 1 is capped at MaxNum living enemies; every city is capped at
                    // Variable.GetEnemyMaxNumber. A cap only ends the current entry's loop; the
                    // next entry is still tried.
                    if (enemyList.Count >= MaxNum && Data.occupyNumber == 1)
                    { break; }

                    if (enemyList.Count >= Variable.GetEnemyMaxNumber)
                    { break; }
                    CreateEnemy(item.Key);

                    if (Data.occupyNumber == 0)
                    {
                        DiYiGuanShu--;
                    }
                }
            }
            // The boss appears once kills reach the target. If the level is below the highest
            // reached, or the next level is already unlocked, isBossOne is cleared and ordinary
            // waves keep coming after the boss.
            if (IsBoss && UICombat.Ins.nowKills >= UICombat.Ins.maxKills && isBossOne)
            {
                if (Data.nowLevel < Data.nowLevelOnNumber || Data.nextLvIsOn)
                {
                    isBossOne = false;
                }
                if (enemyBossNum.Count > 0)
                {
                    // The boss is picked by round and clamped to the list: with two bosses in
                    // round 3, the index is min(1, 2) = 1.
                    int bossNumber = Mathf.Min(enemyBossNum.Count - 1, Data.nowLevelOnRound - 1);//做数组下标使用
                    CreateEnemy(enemyBossNum[bossNumber]);
                    enemyBossNum.Clear();
                    // On a first clear of the boss level, stopping every coroutine ends this
                    // chain, so no further waves spawn.
                    if (isBossOne)
                    {
                        StopAllCoroutines();
                        yield return null;
                    }
                }
            }
            time = _time;
        }
        else
        {
            // Counts down between waves; if no enemies are alive, the timer drops to 0 so the next
            // wave spawns on the next frame.
            time -= Time.unscaledDeltaTime;
            if (enemyList.Count == 0)
            {
                time = 0;
            }
            else
            {
                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (!enemyList[i].isX)
                        break;
                    if (!enemyList[i].isX && i == enemyList.Count - 1)
                    {
                        time = 0;
                    }
                }
            }

        }
        // In the tutorial city the chain keeps going only while DiYiGuanShu is positive. For
        // example, with one entry forced to 2 per wave, two waves use up all 4, and on level 3 the
        // boss is then spawned directly.
        if (Data.occupyNumber == 0)
        {
            if (DiYiGuanShu > 0)
            {
                StartCoroutine(ILevelCreateEnemy(_time, time));
            }
            else if (Data.nowLevel == 3)//新手关卡的boss特殊处理
            {
                int bossNumber = Mathf.Min(enemyBossNum.Count - 1, Data.nowLevelOnRound - 1);//做数组下标使用
                CreateEnemy(enemyBossNum[bossNumber]);
            }
        }
        else
        {
            StartCoroutine(ILevelCreateEnemy(_time, time));
        }
    }
    /// <summary>
    /// 检查是否达成了关卡胜利条件
    /// </summary>
    public void OpenNextLevelImage()
    {

        // Acts only on the highest level reached. On boss levels, once a boss is killed, the
        // next-level image is hidden when occupyNumber is past rebirthMaxOccupyNumber; otherwise
        // the image is shown and the next level unlocked. On other levels, reaching maxKills
        // unlocks it. Each case then tries auto-advance.
        if (Data.nowLevelOnNumber == Data.nowLevel)
        {
            if (Data.nowLevel % 5 == 0 || (Data.occupyNumber == 0 && Data.nowLevel == 3))  //Boss关卡
            {
                if (UICombat.Ins.nowBoss >= 1) //击杀Boss
                {
                    if (Data.rebirthMaxOccupyNumber < Data.occupyNumber)
                    {
                        if (Data.nowLevel == Data.nowLevelOnNumber)
                        {
                            UICombat.Ins.nextLvImage.SetActive(false);
                        }
                        else
                        {
                            UICombat.Ins.nextLvImage.SetActive(true);
                        }
                    }
                    else
                    {
                        UICombat.Ins.nextLvImage.SetActive(true);
                        Data.nextLvIsOn = true;
                    }
                    AutomaticNextLevel(true);
                }
            }
            else
            {
                if (UICombat.Ins.maxKills <= UICombat.Ins.nowKills)
                {
                    Data.nextLvIsOn = true;
                    UICombat.Ins.UpdateLevelInfo();
                    AutomaticNextLevel(false);
                }
            }
        }
    }
    /// <summary>
    /// 自动挑战下一个关卡
    /// </summary>
    private void AutomaticNextLevel(bool isBossLevel)
    {
        // Auto-advance needs at least one rebirth and no active mask. Before the rebirth city it
        // advances every level, but on boss levels only once no "BossBox" object is left. In the
        // rebirth city itself it advances only non-boss levels below rebirthMaxlevel.
        if (Data.rebirthNumber > 0 && !UICombat.Ins.mask.activeSelf)
        {
            if (Data.rebirthMaxOccupyNumber > Data.occupyNumber)
            {
                if (isBossLevel)
                {
                    if (GameObject.FindGameObjectsWithTag("BossBox").Length == 0)
                    {
                        NextLevel();
                    }
                }
                else
                {
                    NextLevel();
                }
            }
            else if (Data.rebirthMaxOccupyNumber == Data.occupyNumber && Data.rebirthMaxlevel > Data.nowLevel && !isBossLevel)
            {
                NextLevel();
            }
        }
    }
    /// <summary>
    /// 关卡延续
    /// </summary>
    public void NextLv()
    {
        // On the city's last level, once it is unlocked, the player moves on to the next city
        // rather than the next level.
        if (DataList.City[Data.occupyNumber].levelNum == Data.nowLevel && Data.nextLvIsOn)
        {
            Log.E("下一个城");
            NextCity();
            return;
        }
        else
        {
            // If the current level is unlocked, the highest level reached goes up by one and play
            // jumps to it; otherwise play jumps back to the highest level already reached.
            if (Data.nowLevelOnNumber > Data.nowLevel || (Data.nowLevelOnNumber == Data.nowLevel && Data.nextLvIsOn))
            {
                if (Data.nextLvIsOn)
                {
                    Data.nowLevelOnNumber++;
                    Data.nowLevel = Data.nowLevelOnNumber;
                }
                else
                {
                    Data.nowLevel = Data.nowLevelOnNumber;
                }
                Data.nextLvIsOn = false;
                UICombat.Ins.nextLvImage.SetActive(false);

                // The round is 1 + level / 5 on ordinary levels; boss levels keep the previous
                // round. Level 9 gives 2, level 10 stays at 2, and level 11 gives 3.
                if (Data.nowLevel % 5 != 0)
                {
                    Data.nowLevelOnRound = 1 + Data.nowLevel / 5;
                }

                UICombat.Ins.nowKills = 0;
                UICombat.Ins.nowBoss = 0;
                DespawnEnemy();
                // Healing, guidance and the level rebuild all run inside the transition callback;
                // enemies are cleared both before the transition and again inside it.
                UIYun.Ins.Play(() =>
                {
                    AddHPAll();//批量增加武将血量并且取消战损
                    if (Data.GuidanceID == 0 && Data.HeroLv["0"] == 1)
                    {
                        POPGuidance.Ins.G_1_31();
                    }

                    DespawnEnemy();
                    LevelInit();
                }, null);
            }
        }
        UIManager.Ins.AllJG(false);
    }
    public void NextLevel()
    {
        // From the highest level, once it is unlocked, both level counters advance. Going past the
        // city's level count, or reaching level 4 in the tutorial city, promotes to the next city;
        // when the rebirth city is reached, the siege flow runs instead.
        if (Data.nowLevelOnNumber == Data.nowLevel)
        {
            if (Data.nextLvIsOn)
            {
                Data.nowLevelOnNumber++;
                Data.nowLevel++;
                Data.nextLvIsOn = false;
                UICombat.Ins.nextLvImage.SetActive(false);

                if (Data.nowLevel % 5 != 0)
                {
                    Data.nowLevelOnRound = 1 + Data.nowLevel / 5;
                }

                UICombat.Ins.nowKills = 0;
                UICombat.Ins.nowBoss = 0;
                DespawnEnemy();
                //城市晋升
                if (Data.nowLevel > DataList.City[Data.occupyNumber].levelNum || (Data.occupyNumber == 0 && Data.nowLevel == 4))
                {
                    if (Data.occupyNumber >= Data.rebirthMaxOccupyNumber)
                    {
                        Log.E(DataList.City[Data.occupyNumber].Name + "攻占");
                        StopAllCoroutines();
                        Data.isSiege = true;
                        try
                        {
                            // GetDateTimeFormats('s')[0] gives "yyyy-MM-ddTHH:mm:ss", and
                            // replacing T gives "yyyy-MM-dd HH:mm:ss". If the call fails, the
                            // catch stores the fallback text and rethrows, so the panel and Occupy
                            // below are not reached.
                            Variable.time = Tools.DateDiff(Data.SiegeTime, System.DateTime.Now.GetDateTimeFormats('s')[0].Replace("T", " "));
                        }
                        catch
                        {
                            Variable.time = "时间获取失败";
                            throw;
                        }
                        MelneLix.Singleton<ZXUIManager>.Instance.OpenPanel<POPStatistics>(UIType.WINDOW);
                        Log.E("进入结算界面（页面跳出存在问题）");
                        Occupy();
                        return;
                    }
                    NextCity();
                    return;
                }
                UIYun.Ins.Play(() =>
                {
                    AddHPAll();
                    DespawnEnemy();
                    LevelInit();

                    if (Data.GuidanceID == 0 && Data.HeroLv["0"] == 1 && Data.nowLevel == 2)
                    {
                        POPGuidance.Ins.G_1_31();
                    }
                }, null);
            }
        }
        else
        {
            // From a lower level it steps up one level. The round is 1 + level / 5, minus 1 on
            // multiples of 5, so level 10 gives round 2. Kills count as full on levels below the
            // highest, and on the highest only if it is unlocked.
            if (Data.nowLevelOnNumber > Data.nowLevel)
            {
                Data.nowLevel++;
                if (Data.nowLevelOnNumber == Data.nowLevel)
                {
                    UICombat.Ins.nextLvImage.SetActive(false);
                }
                else
                {
                    UICombat.Ins.nextLvImage.SetActive(true);
                }
                Data.nowLevelOnRound = 1 + Data.nowLevel / 5;
                if (Data.nowLevel % 5 == 0)
                {
                    Data.nowLevelOnRound--;
                }
                DespawnEnemy();
                if (Data.nowLevelOnNumber == Data.nowLevel)
                {
                    if (Data.nextLvIsOn)
                    {
                        UICombat.Ins.nowKills = UICombat.Ins.maxKills;
                    }
                    else
                    {
                        UICombat.Ins.nowKills = 0;
                    }
                }
                else
                {
                    UICombat.Ins.nowKills = UICombat.Ins.maxKills;
                }
                UIYun.Ins.Play(() =>
                {
                    AddHPAll();
                    DespawnEnemy();
                    LevelInit();
                }, null);
            }
        }
        UIManager.Ins.AllJG(false);
    }
    /// <summary>
    /// 降级
    /// </summary>
    public void OnALevel()
    {
        // Steps down one level, if above 1, with kills counted as full. On a multiple of 5 the
        // round is level / 5 and the boss count is maxed; otherwise it is 1 + level / 5. Level 5
        // gives round 1 and level 9 gives round 2. The second callback shows the next-level image.
        UIManager.Ins.AllJG(false);
        if (Data.nowLevel > 1)
        {
            DespawnEnemy();
            Data.nowLevel--;
            UICombat.Ins.nowKills = UICombat.Ins.maxKills;
            if (Data.nowLevel % 5 == 0)
            {
                Data.nowLevelOnRound = Data.nowLevel / 5;
                UICombat.Ins.nowBoss = UICombat.Ins.maxKills;
            }
            else
            {
                Data.nowLevelOnRound = 1 + Data.nowLevel / 5;
            }
            Log.E("当前关卡：" + Data.nowLevel + "|当前轮数：" + Data.nowLevelOnRound + "|当前最高层：" + Data.nowLevelOnNumber);
            UIYun.Ins.Play(() =>
            {
                AddHPAll();
                DespawnEnemy();
                LevelInit();
            }, () =>
            {
                UICombat.Ins.nextLvImage.SetActive(true);
            });
        }
    }
    /// <summary>
    /// 战斗中补充血量
    /// </summary>
    private void AddHPAll()
    {
        // Both hurt and heroAnew dictionaries are rebuilt from the heroes actually in the slots.
        // Every Variable.rowHero entry is set to null here and not reassigned in this method.
        Variable.heroHurt.Clear();
        Variable.heroAnew.Clear();
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                Variable.rowHero[i, j] = null;
                if (row_place[i, j].transform.childCount > 0)
                {
                    Hero item = row_place[i, j].transform.GetChild(0).GetComponent<Hero>();
                    // Each placed hero is revived, and its hurt value and heroAnew flag are reset.
                    item.Resurgence();
                    Variable.heroHurt.Add(item.h.ID, 0);
                    Variable.heroAnew.Add(item.h.ID, true);
                }
            }
        }
        HeroContrler.Ins.UpdateHero();
        UICombat.Ins.HintRiskTip();
    }
    /// <summary>
    /// 生成敌人
    /// </summary>
    private void CreateEnemy(string ID)
    {
        // Takes an enemy from the pool, parents it by profession, loads its data, then places it
        // by type and assigns it one of three paths based on its world y.
        Enemy enemy = ZXResourceManager.Instance.SpawnObj("Enemy_Prefab").GetComponent<Enemy>();
        enemy.name = ID;
        enemy.NowLevel = Data.nowLevel;
        if (DataList.EnemyTableData[ID].prof == EnumType.ProfType.Archer)
        {
            enemy.transform.parent = enemyParent_Archer;
        }
        else
        {
            enemy.transform.parent = enemyParent_Warrior;
        }
        enemy.SetEnemy(ID);
        switch (enemy.ec.enemyType)
        {
            case EnumType.EnemyType.dogface:
                if (Data.occupyNumber == 0)
                {
                    // In the tutorial city ordinary enemies appear at local x 1.8–5.0. Elsewhere
                    // archers appear at 7.5–11.0 and warriors at 2.5–6.0, so archers start farther
                    // back.
                    enemy.transform.localPosition = new Vector2(UnityEngine.Random.Range(180f, 500f) * 0.01f, UnityEngine.Random.Range(-3, -20) * 0.1f);
                }
                else
                {
                    if (enemy.ec.prof == EnumType.ProfType.Archer)
                    {
                        enemy.transform.localPosition = new Vector2(UnityEngine.Random.Range(750f, 1100f) * 0.01f, UnityEngine.Random.Range(13, -37) * 0.1f);
                    }
                    else
                    {
                        enemy.transform.localPosition = new Vector2(UnityEngine.Random.Range(250f, 600f) * 0.01f, UnityEngine.Random.Range(13, -37) * 0.1f);
                    }
                }
                break;
            case EnumType.EnemyType.boss:
                if (Variable.IsCombat)
                {
                    // Bosses spawn at x 8 in combat and at x 4 otherwise, both at y -0.58.
                    enemy.transform.localPosition = new Vector2(8, -0.58f);
                }
                else
                {
                    enemy.transform.localPosition = new Vector2(4, -0.58f);
                }
                break;
            default:
                break;
        }

        // Path bands by world y: above -0.36 is path 0, below -2.04 is path 2, and anything else
        // is path 1. A y of -1.0 gives path 1.
        if (enemy.transform.position.y > -0.36)
        {
            enemy.pathNum = 0;
        }
        else if (enemy.transform.position.y < -2.04)
        {
            enemy.pathNum = 2;
        }
        else
        {
            enemy.pathNum = 1;
        }
        enemy.gameObject.SetActive(true);
        // Spawns count toward the caps only after the enemy is added to this list.
        enemyList.Add(enemy);
    }

    public void IsOver()
    {
        // While any slot still holds a live hero, the hero info is refreshed and the risk tip
        // shown. Only when the whole grid is empty does the defeat handling below run.
        for (int i = 0; i < Variable.rowHero.GetLength(0); i++)
        {
            for (int j = 0; j < Variable.rowHero.GetLength(1); j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    if (UIHeroInfo.Ins != null && UIHeroInfo.Ins.gameObject.activeSelf)
                    {
                        UIHeroInfo.Ins.UpdateHeroInfo();
                    }
                    UICombat.Ins.ShowRiskTip(true);
                    return;
                }
            }
        }
        UICombat.Ins.HintRiskTip();
        if (Variable.IsCombat)
        {
            // With the mask active, the same level restarts with fresh heroes. Otherwise the
            // player drops one level, or on level 1 returns to the home screen.
            if (UICombat.Ins.mask.activeSelf)
            {
                DespawnEnemy();
                HeroInit();
                LevelInit();
                // Kills go back to zero only on the highest level when the next level is not yet
                // unlocked, so progress toward unlocking starts over.
                if (Data.nowLevel == Data.nowLevelOnNumber && !Data.nextLvIsOn)
                {
                    UICombat.Ins.nowKills = 0;
                    UICombat.Ins.UpdateLevelSlider();
                }
            }
            else
            {
                if (SanGuoStatistics.Ins != null)
                {
                    SanGuoStatistics.Ins.FailLevel();
                }
                if (Data.nowLevel != 1)
                {
                    OnALevel();
                }
                else
                {
                    Log.E("第一关武将全部死亡");
                    StopAllCoroutines();
                    if (!UICombat.Ins.mask.activeSelf)
                    {
                        UIYun.Ins.Play(() =>
                        {
                            UIHome.Ins.Show();
                            DespawnEnemy();
                            UICombat.Ins.gameObject.SetActive(false);
                            for (int i = 0; i < Data.h.Count; i++)
                            {
                                if (Variable.heroHurt.ContainsKey(Data.h[i]))
                                {
                                    Variable.heroHurt[Data.h[i]] = 0;
                                }
                            }
                        }, null);
                    }
                    else
                    {
                        UICombat.Ins.StopAllCoroutines();
                        UICombat.Ins.gameObject.SetActive(false);
                    }

                }
            }
        }
    }
    /// <summary>
    /// 攻占流程
    /// </summary>
    private void Occupy()
    {
        // Completes a siege: resets the level, round and kill counters to 1 or 0, moves to the
        // next city, clamped to DataList.City.Count, marks that city at level 1 and saves
        // everything.
        int number = 1;
        Data.nowLevelOnRound = number;
        Data.nowLevelOnNumber = number;
        Data.nowLevel = number;
        Data.nextLvIsOn = false;
        Data.AllKills = 0;
        UICombat.Ins.nowKills = UICombat.Ins.nowBoss = 0;
        UIManager.Ins.UpdateJG();

        Variable.heroHurt.Clear();
        Variable.heroAnew.Clear();

        Data.occupyNumber++;
        Data.occupyNumber = Mathf.Min(Data.occupyNumber, DataList.City.Count);
        Data.cityLv[Data.occupyNumber] = 1;
        QusetManager.Ins.UpdateCJInfo();
        UIHome.Ins.UpdateBtn();
        UIHome.Ins.UpdateInfo();
        ZXSaveManager.Instance.SaveAll();
        Log.E("通关设置金币秒产量，以后再做修改");
        MiningCityManager.Ins.SetAllJB();
        // Reaching city 3 starts the lottery cooldown.
        if (Data.occupyNumber == 3)
        {
            SanGuoTime.Ins.SetLotteeryCD();
        }
        ZXUIManager.Instance.ClosePanel<POPBuff>(false);
    }
    /// <summary>
    /// 清除当前关卡
    /// </summary>
    public void DespawnEnemy()
    {
        // Stopping coroutines first ends the spawn chain, so no enemy appears during cleanup.
        // Every "Enemy"-tagged object is then closed, followed by the children of both enemy
        // parents.
        StopAllCoroutines();
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            Enemy enemy = enemies[i].GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.Close();
            }
        }
        if (enemyParent_Warrior.childCount > 0)
        {
            // Children are visited from last to first, so if Close detaches a child the indices
            // not yet visited stay valid.
            for (int i = enemyParent_Warrior.childCount - 1; i >= 0; i--)
            {
                enemyParent_Warrior.GetChild(i).GetComponent<Enemy>().Close();
            }
        }

        if (enemyParent_Archer.childCount > 0)
        {
            for (int i = enemyParent_Archer.childCount - 1; i >= 0; i--)
            {
                enemyParent_Archer.GetChild(i).GetComponent<Enemy>().Close();
            }
        }
    }
    /// <summary>
    /// 下一个城市
    /// </summary>
    private void NextCity()
    {
        // Unlike Occupy, this increments the city without clamping and without saving; on reaching
        // rebirthMaxOccupyNumber it starts the siege timer. The level counters are reset at once,
        // while heroes, level and backgrounds are rebuilt inside the transition callback, just as
        // EnableInit does.
        Data.occupyNumber++;
        if (Data.occupyNumber == Data.rebirthMaxOccupyNumber)
        {
            SanGuoTime.Ins.SiegeTime();
        }
        MiningCityManager.Ins.SetAllJB();
        int number = 1;
        Data.nowLevelOnRound = number;
        Data.nowLevelOnNumber = number;
        Data.nowLevel = number;
        Data.AllKills = 0;
        UICombat.Ins.nowKills = UICombat.Ins.nowBoss = 0;
        UIHome.Ins.UpdateCity();

        UIYun.Ins.Play(() =>
        {
            Data.nextLvIsOn = false;
            HeroInit();
            LevelInit();
            UICombat.Ins.ShowRiskTip(false);
            UICombat.Ins.nextLvImage.SetActive(false);
            for (int i = 0; i < Map_0.Length; i++)
            {
                Map_0[i].GetComponent<SpriteRenderer>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Map", DataList.City[Data.occupyNumber].mapID + "_0");
                Map_1[i].GetComponent<SpriteRenderer>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Map", DataList.City[Data.occupyNumber].mapID + "_1");
                Map_2[i].GetComponent<SpriteRenderer>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Map", DataList.City[Data.occupyNumber].mapID + "_2");
            }
            Map0.localPosition = Vector3.zero;
            Map1.localPosition = Vector3.zero;
            Map2.localPosition = Vector3.zero;
            UICombat.Ins.UpdateRebirthBtn();
        }, null);
    }
    /// <summary>
    /// 检查更新装备等级
    /// </summary>
    private void AutoUpdate()
    {
        // While auto-upgrade is on, UpdateLvUp runs about once per unscaled second. The timer
        // resets to 0 and any extra time is dropped, so at 60 fps a call happens roughly every 61
        // frames.
        if (NewEquipManager.isAutoUpdate)
        {
            if (autoUpdateTime >= 1)
            {
                Log.L("自动升级中");
                NewEquipManager.UpdateLvUp();
                autoUpdateTime = 0;
            }
            else
            {
                autoUpdateTime += Time.unscaledDeltaTime;
            }
        }
    }
}
