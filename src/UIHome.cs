/*
 * Drives the home map screen. Awake binds a fixed child hierarchy into per-map city lists, and the
 * Update* methods turn saved progress (Data.occupyNumber, rebirth counters, guidance flags) into
 * button visibility and city states. After a battle, CityAnimator starts a chain that runs through
 * the city skeleton's End event (OnEndAnim), the path-fill coroutine IPath, the walking coroutine
 * IChenTuPath and finally UpdateCity, with the mask shown meanwhile. Every method shares one index
 * rule: global cities 0–21 sit on the first map, 22–40 on the second and 41–59 on the third.
 * Combat hides the panel by moving it off screen rather than deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using MelneLix;
using System.Collections.Generic;
using System;
using Spine.Unity;
using Spine;
using DG.Tweening;
public class UIHome : UIBase
{
    /// <summary>
    /// Static handle assigned in Awake; the rest of this class and other scripts reach the home
    /// screen through it, so it points at the instance that woke last.
    /// </summary>
    public static UIHome Ins;
    Transform message, Buttons, MapT;
    Transform City_1, City_2, City_3;
    GameObject mask;
    /// <summary>
    /// Created in Start on the parent object, so Show and Hide, which pause and resume it, need
    /// Start to have run first.
    /// </summary>
    [NonSerialized]
    public AudioSource BGM;
    [NonSerialized]
    public GameObject[] Maps;
    /// <summary>
    /// One entry per child of the info panel's sixth child, each hidden in Awake; buffTime holds
    /// the Text on the first child of the entry with the same index.
    /// </summary>
    public GameObject[] Buff { get; private set; }
    Transform mapPath_1, mapPath_2, mapPath_3;
    SkeletonGraphic chenTu;
    /// <summary>
    /// Per-map city lists, indexed by the city's position inside its map: the _1 lists cover global
    /// cities 0–21, _2 cover 22–40 (local = global − 22) and _3 cover 41–59 (local = global − 41).
    /// The button, the two CanvasGroup layers and the SkeletonGraphic at one index belong to the
    /// same city. The chenTuPath lists instead hold one array of walk points per child of the map's
    /// sixth child.
    /// </summary>
    private List<Button> city_1_button = new List<Button>();
    private List<CanvasGroup> city_1_Map_1 = new List<CanvasGroup>();
    private List<CanvasGroup> city_1_Map_2 = new List<CanvasGroup>();
    private List<SkeletonGraphic> cityAnim_1 = new List<SkeletonGraphic>();
    private List<Transform[]> chenTuPath_1 = new List<Transform[]>();
    private List<Button> city_2_button = new List<Button>();
    private List<CanvasGroup> city_2_Map_1 = new List<CanvasGroup>();
    private List<CanvasGroup> city_2_Map_2 = new List<CanvasGroup>();
    private List<SkeletonGraphic> cityAnim_2 = new List<SkeletonGraphic>();
    private List<Transform[]> chenTuPath_2 = new List<Transform[]>();
    private List<Button> city_3_button = new List<Button>();
    private List<CanvasGroup> city_3_Map_1 = new List<CanvasGroup>();
    private List<CanvasGroup> city_3_Map_2 = new List<CanvasGroup>();
    private List<SkeletonGraphic> cityAnim_3 = new List<SkeletonGraphic>();
    private List<Transform[]> chenTuPath_3 = new List<Transform[]>();
    /// <summary>
    /// Two CanvasGroups per map (indices 2m and 2m+1 for map m), taken from the child right after
    /// the per-city children of each layer; UpdateBtn makes all six opaque after any rebirth and
    /// transparent otherwise.
    /// </summary>
    private CanvasGroup[] SQ_BG = new CanvasGroup[6];
    Text JB, SW, CityNum_text, HeroNum_text;
    [NonSerialized]
    public Text JB_UIHome, SW_UIHome;
    Button ZZ_btn, JS_btn, newEquip_Btn, QH_btn, DJ_btn, SZ_btn, SD_btn, BQ_Btn, JBP_Btn, ZS_Btn, QD_Btn;
    public GameObject JBP { get { return JBP_Btn.gameObject; } }
    public Transform NewEquip_BtnT { get { return newEquip_Btn.transform; } }
    public Button BZ_Btn { get; private set; }
    Button btn_ZJHD,btn_ZXCJ,btn_RW;
    Text txt_timeLimitQuset;
    Text txt_litteryTime;
    [NonSerialized]
    public GameObject JBP_dian, euqip_dian, dian_RW, bz_dian, qd_dian,dian_ZJHD,dian_ZXCJ;
    Transform TabMap;
    Button TabMap_U, TabMap_N;
    Text mapName;
    private GameObject[] tabMap_LR = new GameObject[2];
    [NonSerialized]
    public Text[] buffTime;
    Transform CaiDaiT;
    /// <summary>
    /// Set at the very end of Start; OnEnable checks it because the first enable runs before Start
    /// has created BGM or set up the cities.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Every reference is resolved by child position, so reordering children in the prefab silently
    /// changes what each field points to. For each map, layers 1 and 2 are walked in step with the
    /// city children of child 4, so each layer needs one more child than there are cities; that
    /// extra child goes to SQ_BG. City buttons start disabled; UpdateCity later enables the
    /// occupied ones and the next target.
    /// </summary>
    void Awake()
    {
        try
        {
            Ins = this;
            MapT = transform.GetChild(1);
            Maps = new GameObject[3];
            Maps[0] = MapT.transform.GetChild(0).GetChild(0).gameObject;
            Maps[1] = MapT.transform.GetChild(0).GetChild(1).gameObject;
            Maps[2] = MapT.transform.GetChild(0).GetChild(2).gameObject;
            City_1 = Maps[0].transform.GetChild(4);
            // With 22 city children this reads child 22 of layer 1, the entry that follows the 22
            // per-city ones.
            SQ_BG[0] = Maps[0].transform.GetChild(1).GetChild(City_1.childCount).GetComponent<CanvasGroup>();
            SQ_BG[1] = Maps[0].transform.GetChild(2).GetChild(City_1.childCount).GetComponent<CanvasGroup>();
            mapPath_1 = Maps[0].transform.GetChild(3);
            for (int i = 0; i < City_1.childCount; i++)
            {
                cityAnim_1.Add(City_1.GetChild(i).GetComponent<SkeletonGraphic>());
                city_1_Map_1.Add(Maps[0].transform.GetChild(1).GetChild(i).GetComponent<CanvasGroup>());
                city_1_Map_2.Add(Maps[0].transform.GetChild(2).GetChild(i).GetComponent<CanvasGroup>());
                city_1_button.Add(City_1.GetChild(i).GetComponent<Button>());
                city_1_button[i].enabled = false;
            }
            // Each child of the map's sixth child becomes one array of walk points in child order;
            // UpdateCity parks chenTu on point 0 and IChenTuPath walks it along the rest.
            for (int i = 0; i < Maps[0].transform.GetChild(5).childCount; i++)
            {
                Transform[] ts = new Transform[Maps[0].transform.GetChild(5).GetChild(i).childCount];
                for (int j = 0; j < ts.Length; j++)
                {
                    ts[j] = Maps[0].transform.GetChild(5).GetChild(i).GetChild(j).transform;
                }
                chenTuPath_1.Add(ts);
            }
            mapPath_2 = Maps[1].transform.GetChild(3);
            City_2 = Maps[1].transform.GetChild(4);
            SQ_BG[2] = Maps[1].transform.GetChild(1).GetChild(City_2.childCount).GetComponent<CanvasGroup>();
            SQ_BG[3] = Maps[1].transform.GetChild(2).GetChild(City_2.childCount).GetComponent<CanvasGroup>();
            for (int i = 0; i < City_2.childCount; i++)
            {
                cityAnim_2.Add(City_2.GetChild(i).GetComponent<SkeletonGraphic>());
                city_2_Map_1.Add(Maps[1].transform.GetChild(1).GetChild(i).GetComponent<CanvasGroup>());
                city_2_Map_2.Add(Maps[1].transform.GetChild(2).GetChild(i).GetComponent<CanvasGroup>());
                city_2_button.Add(City_2.GetChild(i).GetComponent<Button>());
                city_2_button[i].enabled = false;
            }
            for (int i = 0; i < Maps[1].transform.GetChild(5).childCount; i++)
            {
                Transform[] ts = new Transform[Maps[1].transform.GetChild(5).GetChild(i).childCount];
                for (int j = 0; j < ts.Length; j++)
                {
                    ts[j] = Maps[1].transform.GetChild(5).GetChild(i).GetChild(j).transform;
                }
                chenTuPath_2.Add(ts);
            }
            mapPath_3 = Maps[2].transform.GetChild(3);
            City_3 = Maps[2].transform.GetChild(4);
            SQ_BG[4] = Maps[2].transform.GetChild(1).GetChild(City_3.childCount).GetComponent<CanvasGroup>();
            SQ_BG[5] = Maps[2].transform.GetChild(2).GetChild(City_3.childCount).GetComponent<CanvasGroup>();
            for (int i = 0; i < City_3.childCount; i++)
            {
                cityAnim_3.Add(City_3.GetChild(i).GetComponent<SkeletonGraphic>());
                city_3_Map_1.Add(Maps[2].transform.GetChild(1).GetChild(i).GetComponent<CanvasGroup>());
                city_3_Map_2.Add(Maps[2].transform.GetChild(2).GetChild(i).GetComponent<CanvasGroup>());
                city_3_button.Add(City_3.GetChild(i).GetComponent<Button>());
                city_3_button[i].enabled = false;
            }
            for (int i = 0; i < Maps[2].transform.GetChild(5).childCount; i++)
            {
                Transform[] ts = new Transform[Maps[2].transform.GetChild(5).GetChild(i).childCount];
                for (int j = 0; j < ts.Length; j++)
                {
                    ts[j] = Maps[2].transform.GetChild(5).GetChild(i).GetChild(j).transform;
                }
                chenTuPath_3.Add(ts);
            }
            // This SkeletonGraphic is the figure UpdateCity places at the next target city and
            // IChenTuPath walks along a path after a conquest.
            chenTu = MapT.GetChild(2).GetComponent<SkeletonGraphic>();

            // Hidden at start; CityAnimator shows it for the length of the conquest sequence, and
            // OnEndAnim or IChenTuPath hides it again when that sequence ends.
            mask = transform.GetChild(4).gameObject;
            mask.SetActive(false);
            message = transform.GetChild(2);
            JB_UIHome = message.GetChild(0).GetChild(1).GetComponent<Text>();
            SW_UIHome = message.GetChild(1).GetChild(1).GetComponent<Text>();
            CityNum_text = message.GetChild(2).GetChild(1).GetComponent<Text>();
            HeroNum_text = message.GetChild(3).GetChild(1).GetComponent<Text>();
            TabMap = message.GetChild(4);
            TabMap_U = TabMap.GetChild(1).GetComponent<Button>();
            TabMap_N = TabMap.GetChild(2).GetComponent<Button>();
            mapName = TabMap.GetChild(0).GetComponent<Text>();
            tabMap_LR[0] = TabMap.transform.GetChild(1).gameObject;
            tabMap_LR[1] = TabMap.transform.GetChild(2).gameObject;
            Buttons = transform.GetChild(3);
            SZ_btn = Buttons.GetChild(0).GetComponent<Button>();
            SD_btn = Buttons.GetChild(1).GetComponent<Button>();
            ZZ_btn = Buttons.GetChild(2).GetComponent<Button>();
            newEquip_Btn = Buttons.GetChild(4).GetComponent<Button>();
            BQ_Btn = Buttons.GetChild(5).GetComponent<Button>();
            JBP_Btn = Buttons.GetChild(6).GetComponent<Button>();
            ZS_Btn = Buttons.GetChild(7).GetComponent<Button>();
            QD_Btn = Buttons.GetChild(8).GetComponent<Button>();
            // These are looked up by name instead of by index, so they may sit anywhere among
            // their siblings.
            btn_RW = Buttons.Find("Btns").Find("Btn_RW").GetComponent<Button>();
            btn_ZJHD = Buttons.Find("Btns").Find("Btn_ZJHD").GetComponent<Button>();
            txt_timeLimitQuset = btn_ZJHD.transform.GetChild(0).GetChild(0).GetComponent<Text>();
            btn_ZXCJ = Buttons.Find("Btn_ZXCJ").GetComponent<Button>();
            txt_litteryTime = btn_ZXCJ.transform.GetChild(0).GetChild(0).GetComponent<Text>();
            // JBP_Btn, QD_Btn and the two event buttons start hidden; UpdateBtn, UpdateZJHD and
            // UpdateZXCJ decide later whether they appear.
            JBP_Btn.gameObject.SetActive(false);
            QD_Btn.gameObject.SetActive(false);
            btn_ZJHD.gameObject.SetActive(false);
            btn_ZXCJ.gameObject.SetActive(false);
            dian_RW = btn_RW.transform.GetChild(0).gameObject;
            JBP_Btn.gameObject.SetActive(false);
            QD_Btn.gameObject.SetActive(false);
            newEquip_Btn.enabled = true;
            JBP_dian = JBP_Btn.transform.GetChild(0).gameObject;
            dian_ZJHD = btn_ZJHD.transform.GetChild(1).gameObject;
            dian_ZJHD.gameObject.SetActive(false);
            dian_ZXCJ = btn_ZXCJ.transform.GetChild(1).gameObject;
            dian_ZXCJ.gameObject.SetActive(false);

            JS_btn = Buttons.GetChild(3).GetChild(3).GetComponent<Button>();
            BZ_Btn = Buttons.GetChild(3).GetChild(2).GetComponent<Button>();
            QH_btn = Buttons.GetChild(3).GetChild(1).GetComponent<Button>();
            DJ_btn = Buttons.GetChild(3).GetChild(0).GetComponent<Button>();
            euqip_dian = QH_btn.transform.GetChild(0).gameObject;
            euqip_dian.SetActive(false);
            bz_dian = BZ_Btn.transform.GetChild(0).gameObject;
            bz_dian.SetActive(false);
            qd_dian = QD_Btn.transform.GetChild(0).gameObject;
            qd_dian.SetActive(false);

            Buff = new GameObject[message.GetChild(5).childCount];
            buffTime = new Text[message.GetChild(5).childCount];
            for (int i = 0; i < Buff.Length; i++)
            {
                Buff[i] = message.GetChild(5).GetChild(i).gameObject;
                buffTime[i] = message.GetChild(5).GetChild(i).GetChild(0).GetComponent<Text>();
                Buff[i].SetActive(false);
            }

            // Confetti pieces come in pairs: child i of CaiDaiT's first child and child i of its
            // second child, so the second group needs at least as many children as the first. A
            // gravity scale of 0.5 makes them fall slowly after Play pushes them upward; all start
            // hidden.
            CaiDaiT = MapT.GetChild(3);
            for (int i = 0; i < MapT.GetChild(3).GetChild(0).childCount; i++)
            {
                caiDai_1.Add(MapT.GetChild(3).GetChild(0).GetChild(i).GetComponent<Image>());
                caiDai_2.Add(MapT.GetChild(3).GetChild(1).GetChild(i).GetComponent<Image>());

                cRigi_1.Add(MapT.GetChild(3).GetChild(0).GetChild(i).GetComponent<Rigidbody2D>());
                cRigi_2.Add(MapT.GetChild(3).GetChild(1).GetChild(i).GetComponent<Rigidbody2D>());

                cRigi_1[i].gravityScale = 0.5f;
                cRigi_2[i].gravityScale = 0.5f;

                cRigi_1[i].gameObject.SetActive(false);
                cRigi_2[i].gameObject.SetActive(false);
            }

        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Show runs only after Start has finished and only while no battle is in progress, so enabling
    /// the screen during combat leaves it off screen.
    /// </summary>
    private void OnEnable()
    {
        if(isInit && Variable.IsCombat == false)
        {
            Show();
        }

    }
    /// <summary>
    /// chenTu loops "animation" on track 0 and gets its End handler before being hidden. The music
    /// source goes on the parent with volume 0.5 or 0 depending on Data.BGM_IsOn. Init must come
    /// before BtnInit and the Update* calls because it sets the city animations, hides the paths
    /// and selects the visible map.
    /// </summary>
    void Start()
    {
        chenTu.AnimationState.SetAnimation(0, "animation", true);
        chenTu.AnimationState.End += OnChenTuEndAnim;
        chenTu.gameObject.SetActive(false);
        BGM = transform.parent.gameObject.AddComponent<AudioSource>();
        BGM.clip = ZXResourceManager.Instance.LoadAsset<AudioClip>("assetbundles/Music", "HomeBGM");
        BGM.loop = true;
        if (Data.BGM_IsOn) { BGM.volume = 0.5f; } else { BGM.volume = 0; }
        BGM.Play();
        Init();
        
        BtnInit();
        if (POPGuidance.Ins != null)
        {
            // Guidance IDs 3 and 4 are both reset to 3 and resumed through G_6, which then calls
            // G_3_62; ID 5 resumes through G_4_7. All of these checks are skipped when
            // POPGuidance.Ins is null.
            if (Data.GuidanceID < 5 && Data.GuidanceID >= 3)
            {
                Data.GuidanceID = 3;
                G_6();
            }
            else if (Data.GuidanceID == 5)
            {
                POPGuidance.Ins.G_4_7();
            }

            if (Data.isGuidance[1] == false && Data.occupyNumber == 2)
            {
                POPGuidance.Ins.G_21_1();
            }

            // G_13 is shown once: isGuidance[3] is set right after it, and OnEndAnim checks the
            // same flag when the 22nd city is taken.
            if (Data.isGuidance[3] == false && Data.occupyNumber == 22)
            {
                POPGuidance.Ins.G_13();
                Data.isGuidance[3] = true;
            }
        }
        
        UpdateInfo();
        UpdateCity();
        UpdateBtn();
        QusetManager.Ins.Dian();

        UIManager.Ins.UpdateSW();
        UIManager.Ins.UpdateJB();
        UIManager.Ins.EquipDian();
        isInit = true;
        // When the time-limit quest state array exists but its data string is null or empty,
        // SanGuoTime is asked to create that data.
        if (Data.arrTimeLimitQusetState!=null)
        {
            if (Data.timeLimitQusetData == string.Empty ||
                Data.timeLimitQusetData == null)
            {
                SanGuoTime.Ins.SetTimeLimitQusetData();
            }
        }
    }
    /// <summary>
    /// Puts every city into its unoccupied look. Track 1 plays "G_&lt;n&gt;A" once, where n is the
    /// global city index plus one, so local index 0 gives "G_23A" on map 2 and "G_42A" on map 3,
    /// matching the names UpdateCity builds. Each button's target graphic becomes the skeleton, and
    /// every city's End event goes to OnEndAnim, which filters by animation name.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < cityAnim_1.Count; i++)
        {
            string animName = "G_" + (i + 1) + "A";
            cityAnim_1[i].AnimationState.SetAnimation(1, animName, false);
            city_1_button[i].targetGraphic = cityAnim_1[i];
            cityAnim_1[i].AnimationState.End += OnEndAnim;
            city_1_Map_1[i].alpha = 0;
            city_1_Map_2[i].alpha = 0;
        }

        // Only the first 21 path children of map 1 are hidden here, matching the 21 paths
        // UpdateCity manages for that map.
        for (int i = 0; i < mapPath_1.childCount; i++)
        {
            if (i < 21)
                mapPath_1.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < cityAnim_2.Count; i++)
        {
            string animName = "G_" + (i + 23) + "A";
            cityAnim_2[i].AnimationState.SetAnimation(1, animName, false);
            city_2_button[i].targetGraphic = cityAnim_2[i];
            cityAnim_2[i].AnimationState.End += OnEndAnim;
            city_2_Map_1[i].alpha = 0;
            city_2_Map_2[i].alpha = 0;
        }

        for (int i = 0; i < mapPath_2.childCount; i++)
        {
            mapPath_2.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < cityAnim_3.Count; i++)
        {
            string animName = "G_" + (i + 42) + "A";
            cityAnim_3[i].AnimationState.SetAnimation(1, animName, false);
            city_3_button[i].targetGraphic = cityAnim_3[i];
            cityAnim_3[i].AnimationState.End += OnEndAnim;
            city_3_Map_1[i].alpha = 0;
            city_3_Map_2[i].alpha = 0;
        }

        for (int i = 0; i < mapPath_3.childCount; i++)
        {
            mapPath_3.GetChild(i).gameObject.SetActive(false);
        }

        // Caps the saved map index at Maps.Length before DoTabMap uses it to choose the visible
        // map.
        Data.MapID = Mathf.Min(Data.MapID, Maps.Length);

        MaxCityImageInit();
        DoTabMap();
    }

    /// <summary>
    /// Most handlers ignore clicks while UIYun.Ins.IsPlay is true (DJ_btn does not check it) and
    /// call ClosePopGuidance whether or not the click was acted on. SZ_btn, BZ_Btn, QH_btn, SD_btn,
    /// QD_Btn, newEquip_Btn, BQ_Btn, JBP_Btn, btn_RW, ZS_Btn and both map arrows also need
    /// Data.GuidanceID above 6; below that they only show a hint. ZZ_btn, JS_btn, DJ_btn and the
    /// two event buttons skip that gate.
    /// </summary>
    void BtnInit()
    {
        SZ_btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("设置");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<POPSetting>(UIType.WINDOW);
                }
                else
                {
                    Log.W("封号: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
        });
        // An attack starts only while some city is unoccupied; UIYun.Ins.Play receives Assault and
        // Guidance as its two callbacks. The statistics chain is an else-if, so at most one event
        // is sent per click: the isOne[2] event first, then on later clicks the event for 1 or 2
        // occupied cities, each guarded by its own isOne flag so it is sent once.
        ZZ_btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                if (Data.occupyNumber < DataList.City.Count)
                {
                    Log.L("征战");
                    UIYun.Ins.Play(Assault, Guidance);
                    if (POPGuidance.Ins != null)
                    {
                        if (Data.GuidanceID <= 1 || Data.GuidanceID == 5)
                        {
                            POPGuidance.Ins.CloseG(false);
                        }
                    }
                    if (!Data.isOne[2])
                    {
                        Data.isOne[2] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("02进入 1 - 1 ");
                        }
                    }
                    else if (!Data.isOne[13] && Data.occupyNumber == 1)
                    {
                        Data.isOne[13] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("13进入第二城");
                        }
                    }
                    else if (!Data.isOne[19] && Data.occupyNumber == 2)
                    {
                        Data.isOne[19] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("19进入第三城");
                        }
                        if (POPGuidance.Ins != null && !Data.isGuidance[1])
                        {
                            POPGuidance.Ins.C_21_5();
                        }
                    }
                }
                else
                {
                    UIManager.Ins.Hint("已攻占所有城池，等待更新");
                }
            }
            ClosePopGuidance();
        });
        // Variable.uiType is assigned before OpenPanel, the same pattern DJ_btn, newEquip_Btn and
        // the occupied city buttons use to pick a mode for UIInfo. At guidance ID 3 the guidance
        // advances with CloseG and G_3_63.
        JS_btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("建设");
                Variable.uiType = EnumType.UIInfoType.UIConstruction;
                ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
                if (Data.GuidanceID == 3)
                {
                    POPGuidance.Ins.CloseG(true);
                    POPGuidance.Ins.G_3_63();
                }
                if (!Data.isOne[11])
                {
                    Data.isOne[11] = true;
                    if (SanGuoStatistics.Ins != null)
                    {
                        SanGuoStatistics.Ins.OnEventAndSave("11打开建设页面");
                    }
                }
            }
            ClosePopGuidance();
        });
        // Besides opening UIEmbattle, this clears bz_dian and, when UIHeroInfo.Ins exists, every
        // object in its dianHero array.
        BZ_Btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("布阵");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIEmbattle>(UIType.WINDOW);
                    if (bz_dian.activeSelf)
                    {
                        bz_dian.SetActive(false);
                    }
                    if (UIHeroInfo.Ins != null)
                    {
                        for (int i = 0; i < UIHeroInfo.Ins.dianHero.Length; i++)
                        {
                            UIHeroInfo.Ins.dianHero[i].SetActive(false);
                        }
                    }
                    if (!Data.isOne[18])
                    {
                        Data.isOne[18] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("18引导布阵");
                        }
                    }
                }
                else
                {
                    Log.W("封号: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        // UIManager.Ins.EquipDian(false) runs even when the guidance gate blocks the panel.
        QH_btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("强化");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIEquip>(UIType.WINDOW);
                }
                else
                {
                    Log.W("封号: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
                UIManager.Ins.EquipDian(false);
            }
            ClosePopGuidance();
        });
        DJ_btn.onClick.AddListener(() =>
        {
            Log.L("道具");
            Variable.uiType = EnumType.UIInfoType.UIGameProps;
            ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
        });
        SD_btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("商店");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIShop>(UIType.WINDOW);
                }
                else
                {
                    Log.W("封号: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        QD_Btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("签到");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<POPQianDao>(UIType.WINDOW);
                }
                else
                {
                    Log.W("签到: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        newEquip_Btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("神器");
                if (Data.GuidanceID > 6)
                {
                    Variable.uiType = EnumType.UIInfoType.UINewEquip;
                    ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
                }
                else
                {
                    Log.W("入侵: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        BQ_Btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("我要变强");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIStrong>(UIType.WINDOW);
                }
                else
                {
                    Log.W("我要变强: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        JBP_Btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("聚宝盆");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UICornucopia>(UIType.WINDOW);
                }
                else
                {
                    Log.W("聚宝盆: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        btn_RW.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("任务");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIQuest>(UIType.WINDOW);
                }
                else
                {
                    Log.W("任务: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
                if (!Data.isGuidance[2])
                {
                    Data.isGuidance[2] = true;
                    if (!Data.isOne[20])
                    {
                        Data.isOne[20] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("20引导任务");
                        }
                    }
                }
            }
            ClosePopGuidance();
        });
        // The map index changes inside the UIYun.Ins.Play callback rather than at click time and
        // stays between 0 and Maps.Length − 1; DoTabMap then swaps the visible map. TabMap_N below
        // mirrors this for the next map.
        TabMap_U.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("地图上一张地图切换");
                if (Data.GuidanceID > 6)
                {
                    UIYun.Ins.Play(() =>
                    {
                        if (Data.MapID != 0)
                        {
                            Data.MapID--;
                            DoTabMap();
                        }
                    }, null);
                }
                else
                {
                    Log.W("地图切换: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        TabMap_N.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("地图下一张地图切换");
                if (Data.GuidanceID > 6)
                {
                    UIYun.Ins.Play(() =>
                    {
                        if (Data.MapID != Maps.Length - 1)
                        {
                            Data.MapID++;
                            DoTabMap();
                        }
                    }, null);
                }
                else
                {
                    Log.W("地图切换: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        ZS_Btn.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("任务");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<POPRebirth>(UIType.WINDOW);
                }
                else
                {
                    Log.W("任务: 引导未结束不能点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
            ClosePopGuidance();
        });
        // The two event buttons have no guidance gate; they can only be clicked once UpdateZJHD or
        // UpdateZXCJ has made them visible.
        btn_ZJHD.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                ZXUIManager.Instance.OpenPanel<UITimeLimitQuset>(UIType.WINDOW);
            }
            ClosePopGuidance();
        });
        btn_ZXCJ.onClick.AddListener(() =>
        {
            if (!UIYun.Ins.IsPlay)
            {
                ZXUIManager.Instance.OpenPanel<POPLottery>(UIType.WINDOW);
            }
            ClosePopGuidance();
        });
    }

    /// <summary>
    /// Sets the title and arrows for Data.MapID: map 0 hides the left arrow, map 2 hides the right
    /// one, and map 1 shows the right arrow only once 41 cities have been occupied in this run or
    /// an earlier one (rebirthMaxOccupyNumber). Only the map at Data.MapID stays active, and
    /// UpdateCity follows because it changes Spine animations only on the active map.
    /// </summary>
    public void DoTabMap()
    {
        if (Data.MapID == 0)
        {
            mapName.text = "逐鹿中原";
            tabMap_LR[0].SetActive(false);
            tabMap_LR[1].SetActive(true);
        }
        else if (Data.MapID == 1)
        {
            mapName.text = "南蛮之地";
            tabMap_LR[0].SetActive(true);
            if (Data.occupyNumber >= 41|| Data.rebirthMaxOccupyNumber >= 41)
            {
                tabMap_LR[1].SetActive(true);
            }
            else
            {
                tabMap_LR[1].SetActive(false);
            }
        }
        else if (Data.MapID == 2)
        {
            mapName.text = "远征西域";
            tabMap_LR[0].SetActive(true);
            tabMap_LR[1].SetActive(false);

        }
        for (int i = 0; i < Maps.Length; i++)
        {
            if (Data.MapID == i)
            {
                Maps[i].SetActive(true);
            }
            else
            {
                Maps[i].SetActive(false);
            }
        }
        UpdateCity();

    }

    /// <summary>
    /// 更新按钮
    /// </summary>
    public void UpdateBtn()
    {

        if (Data.occupyNumber > 0 || Data.rebirthNumber > 0)
        {
            JS_btn.gameObject.SetActive(true);
        }
        else
        {
            JS_btn.gameObject.SetActive(false);
        }
        if (Data.occupyNumber >= 2 || Data.rebirthNumber > 0)
        {
            BQ_Btn.gameObject.SetActive(true);
            BZ_Btn.gameObject.SetActive(true);
            BZ_Btn.enabled = true;
            // JBP_Btn appears only while Variable.dayDiff is below 7 and not −1; QD_Btn needs a
            // non-empty Variable.todayDate.
            if (Variable.dayDiff < 7 && Variable.dayDiff != -1)
            {
                JBP_Btn.gameObject.SetActive(true);
            }
            else
            {
                JBP_Btn.gameObject.SetActive(false);
            }

            if (Variable.todayDate != string.Empty)
            {
                QD_Btn.gameObject.SetActive(true);
            }
            else
            {
                QD_Btn.gameObject.SetActive(false);
            }
        }
        else
        {
            BQ_Btn.gameObject.SetActive(false);
            JBP_Btn.gameObject.SetActive(false);
            BZ_Btn.gameObject.SetActive(false);
            QD_Btn.gameObject.SetActive(false);
        }
        if (Data.occupyNumber > 2 || Data.rebirthNumber > 0)
        {
            btn_RW.gameObject.SetActive(true);
            btn_RW.enabled = true;
        }
        else
        {
            btn_RW.gameObject.SetActive(false);
        }

        if (Data.dicEquip.Count > 0)
        {
            QH_btn.gameObject.SetActive(true);
        }
        else
        {
            QH_btn.gameObject.SetActive(false);
        }
        if (Data.occupyNumber >= 22 || Data.rebirthMaxOccupyNumber >= 22)
        {
            TabMap.gameObject.SetActive(true);
        }
        else
        {
            TabMap.gameObject.SetActive(false);
        }
        // Any rebirth shows newEquip_Btn and makes all six SQ_BG layers opaque; without one they
        // are fully transparent.
        if (Data.rebirthNumber > 0)
        {
            newEquip_Btn.gameObject.SetActive(true);
            SQ_BG[0].alpha = 1;
            SQ_BG[1].alpha = 1;
            SQ_BG[2].alpha = 1;
            SQ_BG[3].alpha = 1;
            SQ_BG[4].alpha = 1;
            SQ_BG[5].alpha = 1;

        }
        else
        {
            newEquip_Btn.gameObject.SetActive(false);
            SQ_BG[0].alpha = 0;
            SQ_BG[1].alpha = 0;
            SQ_BG[2].alpha = 0;
            SQ_BG[3].alpha = 0;
            SQ_BG[4].alpha = 0;
            SQ_BG[5].alpha = 0;
        }
        if (Data.occupyNumber == DataList.City.Count)
        {
            ZS_Btn.gameObject.SetActive(true);
        }
        else
        {
            ZS_Btn.gameObject.SetActive(false);
        }

        // The event buttons are recalculated on every refresh together with the rest.
        UpdateZJHD();
        UpdateZXCJ();
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    public void UpdateInfo()
    {

        CityNum_text.text = Data.occupyNumber.ToString();
        HeroNum_text.text = Data.h.Count.ToString();
    }

    /// <summary>
    /// 更新城池
    /// </summary>
    public void UpdateCity()
    {
        for (int i = 0; i < DataList.City.Count; i++)
        {
            if (i < Data.occupyNumber)
            {
                if (i < 22)
                {
                    city_1_button[i].targetGraphic = city_1_button[i].GetComponent<Image>();
                    city_1_button[i].enabled = true;
                    // Listeners are cleared before adding because UpdateCity runs many times;
                    // otherwise each call would stack another handler on the same button.
                    city_1_button[i].onClick.RemoveAllListeners();
                    city_1_button[i].onClick.AddListener(() => {
                        if (!UIYun.Ins.IsPlay)
                        {
                            Variable.uiType = EnumType.UIInfoType.UIConstruction;
                            ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
                        }
                        ClosePopGuidance();
                    });
                    string animName = "G_" + (i + 1) + "B";
                    // The "B" animation is set only on the visible map; the alpha and button
                    // changes below apply either way.
                    if (Maps[0].activeSelf)
                    {
                        cityAnim_1[i].AnimationState.SetAnimation(1, animName, false);
                    }
                    city_1_Map_1[i].alpha = 1;
                    city_1_Map_2[i].alpha = 1;
                    city_1_button[i].targetGraphic = cityAnim_1[i];
                }
                else if (i < 41)
                {
                    city_2_button[i - 22].targetGraphic = city_2_button[i - 22].GetComponent<Image>();
                    city_2_button[i - 22].enabled = true;
                    city_2_button[i - 22].onClick.RemoveAllListeners();
                    city_2_button[i - 22].onClick.AddListener(() => {
                        if (!UIYun.Ins.IsPlay)
                        {
                            Variable.uiType = EnumType.UIInfoType.UIConstruction;
                            ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
                        }
                        ClosePopGuidance();
                    });

                    string animName = "G_" + (i + 1) + "B";
                    if (Maps[1].activeSelf)
                    {
                        cityAnim_2[i - 22].AnimationState.SetAnimation(1, animName, false);
                    }
                    city_2_Map_1[i - 22].alpha = 1;
                    city_2_Map_2[i - 22].alpha = 1;
                    city_2_button[i - 22].targetGraphic = cityAnim_2[i - 22];
                }
                else if (i < 60)
                {
                    city_3_button[i - 41].targetGraphic = city_3_button[i - 41].GetComponent<Image>();
                    city_3_button[i - 41].enabled = true;
                    city_3_button[i - 41].onClick.RemoveAllListeners();
                    city_3_button[i - 41].onClick.AddListener(() => {
                        if (!UIYun.Ins.IsPlay)
                        {
                            Variable.uiType = EnumType.UIInfoType.UIConstruction;
                            ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
                        }
                        ClosePopGuidance();
                    });

                    string animName = "G_" + (i + 1) + "B";
                    if (Maps[2].activeSelf)
                    {
                        cityAnim_3[i - 41].AnimationState.SetAnimation(1, animName, false);
                    }
                    city_3_Map_1[i - 41].alpha = 1;
                    city_3_Map_2[i - 41].alpha = 1;
                    city_3_button[i - 41].targetGraphic = cityAnim_3[i - 41];
                }
            }
            else
            {
                // Cities at or above the count are reset to the unoccupied look, so a count lower
                // than before is reflected as well.
                if (i < 22)
                {
                    city_1_button[i].targetGraphic = city_1_button[i].GetComponent<Image>();
                    city_1_button[i].enabled = false;
                    string animName = "G_" + (i + 1) + "A";
                    if (Maps[0].activeSelf)
                    {
                        cityAnim_1[i].AnimationState.SetAnimation(1, animName, false);
                    }
                    city_1_Map_1[i].alpha = 0;
                    city_1_Map_2[i].alpha = 0;
                }
                else if (i < 41)
                {
                    city_2_button[i - 22].targetGraphic = city_2_button[i - 22].GetComponent<Image>();
                    city_2_button[i - 22].enabled = false;
                    string animName = "G_" + (i + 1) + "A";
                    if (Maps[1].activeSelf)
                    {
                        cityAnim_2[i - 22].AnimationState.SetAnimation(1, animName, false);
                    }
                    city_2_Map_1[i - 22].alpha = 0;
                    city_2_Map_2[i - 22].alpha = 0;
                }
                else if (i < 60)
                {
                    city_3_button[i - 41].targetGraphic = city_3_button[i - 41].GetComponent<Image>();
                    city_3_button[i - 41].enabled = false;
                    string animName = "G_" + (i + 1) + "A";
                    if (Maps[2].activeSelf)
                    {
                        cityAnim_3[i - 41].AnimationState.SetAnimation(1, animName, false);
                    }
                    city_3_Map_1[i - 41].alpha = 0;
                    city_3_Map_2[i - 41].alpha = 0;
                }
            }
        }
        // Only the next city gets an attack handler. On map 1 it also passes Guidance to Play,
        // records the isOne[19] event at 2 cities and calls ClosePopGuidance; maps 2 and 3 pass
        // null and skip both. When every city is occupied this block is skipped and no target
        // remains.
        if (Data.occupyNumber < DataList.City.Count)
        {
            if (Data.occupyNumber < 22)
            {
                city_1_button[Data.occupyNumber].targetGraphic = cityAnim_1[Data.occupyNumber];
                city_1_button[Data.occupyNumber].enabled = true;
                city_1_button[Data.occupyNumber].onClick.RemoveAllListeners();
                city_1_button[Data.occupyNumber].onClick.AddListener(() =>
                {
                    if (!UIYun.Ins.IsPlay)
                    {
                        UIYun.Ins.Play(Assault, Guidance);

                        if (SanGuoStatistics.Ins != null)
                        {
                            if (Data.isOne[19] == false)
                            {
                                if (Data.occupyNumber == 2)
                                {
                                    Data.isOne[19] = true;
                                    SanGuoStatistics.Ins.OnEventAndSave("19进入第三城");
                                }
                            }
                        }
                    }
                    ClosePopGuidance();
                });
                // chenTu becomes a child of the target's first walk point at local zero, so it
                // follows that point; after the city is taken, IChenTuPath walks it along this
                // same point group.
                chenTu.gameObject.SetActive(true);
                chenTu.transform.SetParent(chenTuPath_1[Data.occupyNumber][0].transform);
                chenTu.transform.localPosition = Vector3.zero;
            }
            else if (Data.occupyNumber < 41)
            {
                city_2_button[Data.occupyNumber - 22].targetGraphic = cityAnim_2[Data.occupyNumber - 22];
                city_2_button[Data.occupyNumber - 22].enabled = true;
                city_2_button[Data.occupyNumber - 22].onClick.RemoveAllListeners();
                city_2_button[Data.occupyNumber - 22].onClick.AddListener(() =>
                {
                    if (!UIYun.Ins.IsPlay)
                    {
                        UIYun.Ins.Play(Assault, null);
                    }
                });
                // The looping "animation" is restarted here because a finished "animation2" entry
                // hides chenTu through OnChenTuEndAnim.
                chenTu.AnimationState.SetAnimation(0, "animation", true);
                chenTu.gameObject.SetActive(true);
                chenTu.transform.SetParent(chenTuPath_2[Data.occupyNumber - 22][0].transform);
                chenTu.transform.localPosition = Vector3.zero;
            }
            else if (Data.occupyNumber < 60)
            {
                city_3_button[Data.occupyNumber - 41].targetGraphic = cityAnim_3[Data.occupyNumber - 41];
                city_3_button[Data.occupyNumber - 41].enabled = true;
                city_3_button[Data.occupyNumber - 41].onClick.RemoveAllListeners();
                city_3_button[Data.occupyNumber - 41].onClick.AddListener(() =>
                {
                    if (!UIYun.Ins.IsPlay)
                    {
                        UIYun.Ins.Play(Assault, null);
                    }
                });
                chenTu.AnimationState.SetAnimation(0, "animation", true);
                chenTu.gameObject.SetActive(true);
                chenTu.transform.SetParent(chenTuPath_3[Data.occupyNumber - 41][0].transform);
                chenTu.transform.localPosition = Vector3.zero;
            }



        }
        // Paths are numbered by the city they lead to: for global city i, map 1 uses child i − 1
        // (i 1–21), map 2 child i − 23 (i 23–40) and map 3 child i − 42 (i 42–59). Cities 0, 22
        // and 41 open a map and have no incoming path. Example: occupyNumber 24 shows all 21 map-1
        // paths plus map-2 children 0 and 1.
        for (int i = 1; i < DataList.City.Count; i++)
        {
            if (i <= Data.occupyNumber)
            {

                if (i < 22)
                {
                    mapPath_1.GetChild(i - 1).gameObject.SetActive(true);
                }
                else if (i >= 23 && i < 41)
                {
                    mapPath_2.GetChild(i - 23).gameObject.SetActive(true);
                }
                else if (i >= 42 && i < 60)
                {
                    mapPath_3.GetChild(i - 42).gameObject.SetActive(true);
                }
            }
            else
            {
                if (i < 22)
                {
                    mapPath_1.GetChild(i - 1).gameObject.SetActive(false);
                }
                else if (i >= 23 && i < 41)
                {
                    mapPath_2.GetChild(i - 23).gameObject.SetActive(false);
                }
                else if (i >= 42 && i < 60)
                {
                    mapPath_3.GetChild(i - 42).gameObject.SetActive(false);
                }
            }
        }

        SetMaxCityImage();
    }

    /// <summary>
    /// Variable.IsCombat is set before hiding, so OnEnable will not bring the panel back during the
    /// battle. The combat UI prefab is instantiated under the object named "Canvas" the first time
    /// and reshown on later attacks.
    /// </summary>
    void Assault()
    {
        Variable.IsCombat = true;
        Hide();
        if (UICombat.Ins == null)
        {
            Instantiate(ZXResourceManager.Instance.LoadAsset<GameObject>("assetbundles/prefab/ui", "UICombat"), GameObject.Find("Canvas").transform);
        }
        else
        {
            UICombat.Ins.Show();
        }
    }

    /// <summary>
    /// Runs four POPGuidance steps in a row when the guidance popup exists and does nothing
    /// otherwise; the button handlers call it after their clicks.
    /// </summary>
    private void ClosePopGuidance()
    {
        if (POPGuidance.Ins != null)
        {
            POPGuidance.Ins.G_11_0();
            POPGuidance.Ins.G_12_0();
            POPGuidance.Ins.G_13_0();
            POPGuidance.Ins.G_15_0();
        }
    }

    /// <summary>
    /// 引导
    /// </summary>
    void Guidance()
    {
        if (Data.GuidanceID == -1)
        {
            if (Data.HeroLv["0"] == 1)
            {
                Time.timeScale = 0;
                POPGuidance.Ins.G_1_2(() => { Time.timeScale = 1; });
            }
        }
        else if (Data.GuidanceID == 0)
        {
            if (!Data.isOne[3])
                POPGuidance.Ins.G_1_21();
        }

        else if (Data.GuidanceID == 5)
        {
            POPGuidance.Ins.G_4_81();
        }

        if (Data.isGuidance != null)
        {
            if (POPGuidance.Ins != null)
            {
                if (Data.isGuidance[4] == false && Data.rebirthNumber == 0)
                {
                    if (Data.occupyNumber >= 5)
                    {
                        POPGuidance.Ins.G_14();
                        Data.isGuidance[4] = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 城池相机动画
    /// </summary>
    public void CityAnimator()
    {
        if (Data.occupyNumber <= 22)
        {
            mask.SetActive(true);
            city_1_button[Data.occupyNumber - 1].enabled = false;
            string animName = "G_" + Data.occupyNumber;
            cityAnim_1[Data.occupyNumber - 1].AnimationState.SetAnimation(1, animName, false);
            chenTu.AnimationState.SetAnimation(0, "animation2", false);
            CaiDaiT.SetParent(cityAnim_1[Data.occupyNumber - 1].transform);
            CaiDaiT.localPosition = Vector2.zero;
            // StartCoroutine cannot start on an inactive GameObject, hence the check on this
            // branch.
            if (gameObject.activeSelf)
                StartCoroutine(IFade0());
            
        }
        else if (Data.occupyNumber <= 41)
        {
            mask.SetActive(true);
            city_2_button[Data.occupyNumber - 23].enabled = false;
            string animName = "G_" + Data.occupyNumber;
            cityAnim_2[Data.occupyNumber - 23].AnimationState.SetAnimation(1, animName, false);
            chenTu.AnimationState.SetAnimation(0, "animation2", false);
            CaiDaiT.SetParent(cityAnim_2[Data.occupyNumber - 23].transform);
            CaiDaiT.localPosition = Vector2.zero;
            StartCoroutine(IFade0());

        }
        else if (Data.occupyNumber <= 60)
        {
            mask.SetActive(true);
            city_3_button[Data.occupyNumber - 42].enabled = false;
            string animName = "G_" + Data.occupyNumber;
            cityAnim_3[Data.occupyNumber - 42].AnimationState.SetAnimation(1, animName, false);
            chenTu.AnimationState.SetAnimation(0, "animation2", false);
            CaiDaiT.SetParent(cityAnim_3[Data.occupyNumber - 42].transform);
            CaiDaiT.localPosition = Vector2.zero;
            StartCoroutine(IFade0());
        }
    }

    /// <summary>
    /// Receives the End event of every city skeleton but acts only when the entry's animation is
    /// "G_" plus the current count, the clip CityAnimator started. It switches that city to its "B"
    /// look, then either fills the path leading to it through IPath or, for the last city of a map
    /// (counts 22, 41 and 60), refreshes with UpdateCity and hides the mask at once, since no path
    /// or walk follows there.
    /// </summary>
    private void OnEndAnim(Spine.TrackEntry t)
    {
        if (t.animation.name == "G_" + Data.occupyNumber)
        {
            if (Data.occupyNumber <= 22)
            {
                string animName = "G_" + Data.occupyNumber + "B";
                cityAnim_1[Data.occupyNumber - 1].AnimationState.SetAnimation(1, animName, false);
            }
            else if (Data.occupyNumber <= 41)
            {
                string animName = "G_" + Data.occupyNumber + "B";
                cityAnim_2[Data.occupyNumber - 23].AnimationState.SetAnimation(1, animName, false);
            }
            else if (Data.occupyNumber <= 60)
            {
                string animName = "G_" + Data.occupyNumber + "B";
                cityAnim_3[Data.occupyNumber - 42].AnimationState.SetAnimation(1, animName, false);
            }
            // A path child with several children is filled piece by piece in child order;
            // otherwise its own Image is used. Every fill starts at 0 and the child is activated
            // before IPath runs.
            if (Data.occupyNumber < 22)
            {
                List<Image> pathImages = new List<Image>();
                if (mapPath_1.GetChild(Data.occupyNumber - 1).childCount > 1)
                {
                    for (int i = 0; i < mapPath_1.GetChild(Data.occupyNumber - 1).childCount; i++)
                    {
                        pathImages.Add(mapPath_1.GetChild(Data.occupyNumber - 1).GetChild(i).GetComponent<Image>());
                        pathImages[i].fillAmount = 0;
                    }
                }
                else
                {
                    pathImages.Add(mapPath_1.GetChild(Data.occupyNumber - 1).GetComponent<Image>());
                    pathImages[0].fillAmount = 0;
                }
                mapPath_1.GetChild(Data.occupyNumber - 1).gameObject.SetActive(true);
                StartCoroutine(IPath(pathImages, chenTuPath_1, 0));
            }
            else if (Data.occupyNumber == 22)
            {
                // Reaching 22 also shows the map switcher and, once, the G_13 guidance through
                // isGuidance[3].
                UpdateCity();
                mask.SetActive(false);
                TabMap.gameObject.SetActive(true);
                if (Data.isGuidance[3] == false)
                {
                    if (POPGuidance.Ins != null)
                    {
                        Data.isGuidance[3] = true;
                        POPGuidance.Ins.G_13();
                    }
                }

            }
            else if (Data.occupyNumber > 22 && Data.occupyNumber < 41)
            {
                List<Image> pathImages = new List<Image>();
                if (mapPath_2.GetChild(Data.occupyNumber - 23).childCount > 1)
                {
                    for (int i = 0; i < mapPath_2.GetChild(Data.occupyNumber - 23).childCount; i++)
                    {
                        pathImages.Add(mapPath_2.GetChild(Data.occupyNumber - 23).GetChild(i).GetComponent<Image>());
                        pathImages[i].fillAmount = 0;
                    }
                }
                else
                {
                    pathImages.Add(mapPath_2.GetChild(Data.occupyNumber - 23).GetComponent<Image>());
                    pathImages[0].fillAmount = 0;
                }

                mapPath_2.GetChild(Data.occupyNumber - 23).gameObject.SetActive(true);
                StartCoroutine(IPath(pathImages, chenTuPath_2, 0));

            }
            else if (Data.occupyNumber == 41)
            {
                UpdateCity();
                mask.SetActive(false);

            }
            else if (Data.occupyNumber > 41 && Data.occupyNumber < 60)
            {
                List<Image> pathImages = new List<Image>();
                if (mapPath_3.GetChild(Data.occupyNumber - 42).childCount > 1)
                {
                    for (int i = 0; i < mapPath_3.GetChild(Data.occupyNumber - 42).childCount; i++)
                    {
                        pathImages.Add(mapPath_3.GetChild(Data.occupyNumber - 42).GetChild(i).GetComponent<Image>());
                        pathImages[i].fillAmount = 0;
                    }
                }
                else
                {
                    pathImages.Add(mapPath_3.GetChild(Data.occupyNumber - 42).GetComponent<Image>());
                    pathImages[0].fillAmount = 0;
                }
                mapPath_3.GetChild(Data.occupyNumber - 42).gameObject.SetActive(true);
                StartCoroutine(IPath(pathImages, chenTuPath_3, 0));
            }
            else if (Data.occupyNumber == 60)
            {
                UpdateCity();
                mask.SetActive(false);
                // At 60 the next-map arrow is turned on directly.
                tabMap_LR[1].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Hides chenTu when its one-shot "animation2" entry ends; the name check ignores End events of
    /// the looping "animation".
    /// </summary>
    private void OnChenTuEndAnim(Spine.TrackEntry t)
    {
        if (t.animation.Name == "animation2")
        {
            chenTu.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 相机渐变
    /// </summary>
    /// <returns></returns>
    IEnumerator IFade0()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        if (Data.occupyNumber <= 22)
        {
            StartCoroutine(IFade(city_1_Map_1[Data.occupyNumber - 1], 1));
            StartCoroutine(IFade(city_1_Map_2[Data.occupyNumber - 1], 1));
        }
        else if (Data.occupyNumber <= 41)
        {
            StartCoroutine(IFade(city_2_Map_1[Data.occupyNumber - 23], 1));
            StartCoroutine(IFade(city_2_Map_2[Data.occupyNumber - 23], 1));
        }
        else if (Data.occupyNumber <= 60)
        {
            StartCoroutine(IFade(city_3_Map_1[Data.occupyNumber - 42], 1));
            StartCoroutine(IFade(city_3_Map_2[Data.occupyNumber - 42], 1));
        }
        Play();
    }
    /// <summary>
    /// Adds unscaledDeltaTime × time to the alpha each frame, clamped to 1, by starting a fresh
    /// copy of itself until the clamp makes the alpha exactly 1; with time 1 the fade takes about
    /// one second of real time. The two layers fade in parallel.
    /// </summary>
    IEnumerator IFade(CanvasGroup cg, float time)
    {
        yield return null;
        cg.alpha = Mathf.Min(cg.alpha += Time.unscaledDeltaTime * time, 1);
        if (cg.alpha != 1)
        {
            StartCoroutine(IFade(cg, time));
        }
    }

    /// <summary>
    /// 土块路线移动
    /// </summary>
    /// <param name="image"></param>
    /// <param name="path"></param>
    /// <param name="n"></param>
    /// <returns></returns>
    IEnumerator IPath(List<Image> image, List<Transform[]> path, int n)
    {
        yield return null;
        image[n].fillAmount = Mathf.Min(1, image[n].fillAmount + Time.unscaledDeltaTime);
        if (image[n].fillAmount == 1)
        {
            if (image.Count > 1)
            {
                // Once n equals the piece count, every piece is full and the walk starts.
                n++;
                if (image.Count == n)
                {
                    chenTu.gameObject.SetActive(true);
                    chenTu.AnimationState.SetAnimation(0, "animation", true);
                    if (Data.occupyNumber <= 22)
                    {
                        StartCoroutine(IChenTuPath(path[Data.occupyNumber - 1], 0));
                    }
                    else if (Data.occupyNumber <= 41)
                    {
                        StartCoroutine(IChenTuPath(path[Data.occupyNumber - 23], 0));
                    }
                    else if (Data.occupyNumber <= 60)
                    {
                        StartCoroutine(IChenTuPath(path[Data.occupyNumber - 42], 0));
                    }
                }
                else
                {
                    StartCoroutine(IPath(image, path, n));
                }
            }
            else
            {
                chenTu.gameObject.SetActive(true);
                chenTu.AnimationState.SetAnimation(0, "animation", true);
                if (Data.occupyNumber <= 22)
                {
                    StartCoroutine(IChenTuPath(path[Data.occupyNumber - 1], 0));
                }
                else if (Data.occupyNumber <= 41)
                {
                    StartCoroutine(IChenTuPath(path[Data.occupyNumber - 23], 0));
                }
                else if (Data.occupyNumber <= 60)
                {
                    StartCoroutine(IChenTuPath(path[Data.occupyNumber - 42], 0));
                }
            }
        }
        else
        {
            StartCoroutine(IPath(image, path, n));
        }
    }

    /// <summary>
    /// Each frame moves chenTu toward point n + 1 by speed × Time.deltaTime (2 units per second, 4
    /// while exactly one city is occupied) and aims at the next point once within 0.05 units. A
    /// group with one point finishes on the first frame. At the last point, G_6 runs the guidance
    /// checks, UpdateCity parks chenTu on the next target and the mask is hidden, ending the
    /// conquest sequence.
    /// </summary>
    IEnumerator IChenTuPath(Transform[] tArr, int n)
    {
        yield return null;
        if (n < tArr.Length - 1)
        {
            Vector2 dir = (tArr[n + 1].position - chenTu.transform.position).normalized;
            int speed = 2;
            if (Data.occupyNumber == 1)
            {
                speed = 4;
            }
            chenTu.transform.Translate(dir * Time.deltaTime * speed);

            if (Vector3.Magnitude(chenTu.transform.position - tArr[n + 1].position) <= 0.05f)
            {
                n++;
            }
            StartCoroutine(IChenTuPath(tArr, n));
        }
        else
        {
            G_6();
            UpdateCity();
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// 新手引导运营数据
    /// </summary>
    private void G_6()
    {
        if (Data.GuidanceID == 3)
        {
            POPGuidance.Ins.G_3_62();
        }
        else
        {
            if (Data.isGuidance[2] == false)
            {
                if (Data.occupyNumber == 3)
                {
                    if (POPGuidance.Ins != null)
                    {
                        POPGuidance.Ins.G_12();
                    }
                }
            }
        }

        if (Data.isGuidance[1] == false)
        {
            if (Data.occupyNumber == 2)
            {
                if (POPGuidance.Ins != null)
                {
                    POPGuidance.Ins.G_21_1();
                }
            }
        }
    }

    /// <summary>
    /// Filled in Awake; index i of caiDai_1 and cRigi_1 is the same piece, and likewise for the _2
    /// lists.
    /// </summary>
    List<Image> caiDai_1 = new List<Image>(), caiDai_2 = new List<Image>();
    List<Rigidbody2D> cRigi_1 = new List<Rigidbody2D>(), cRigi_2 = new List<Rigidbody2D>();
    /// <summary>
    /// 彩带
    /// </summary>
    public void Play()
    {
        for (int i = 0; i < caiDai_1.Count; i++)
        {
            PlayCaiDai(caiDai_1[i], cRigi_1[i], -1);
            PlayCaiDai(caiDai_2[i], cRigi_2[i], 1);
            StartCoroutine(UpdateCaiDai(caiDai_1[i].transform));
            StartCoroutine(UpdateCaiDai(caiDai_2[i].transform));
        }
    }

    /// <summary>
    /// Checks each frame whether the piece has fallen more than 0.2 units below its parent's y;
    /// once it has, it hides the piece and scans the pairs. The scan stops at the first piece still
    /// active, so only the watcher of the last piece to land reaches the final index with
    /// everything hidden; that one counts the round. Example: caiDaiRound 2 becomes 3 and is reset
    /// to 0 without another burst.
    /// </summary>
    IEnumerator UpdateCaiDai(Transform go)
    {
        yield return null;
        if (go.position.y > go.parent.position.y - 0.2f)
        {
            StartCoroutine(UpdateCaiDai(go));
        }
        else
        {
            go.gameObject.SetActive(false);
            for (int i = 0; i < caiDai_1.Count; i++)
            {
                if (caiDai_1[i].gameObject.activeSelf || caiDai_2[i].gameObject.activeSelf)
                {
                    break;
                }
                else
                {
                    if (i == caiDai_1.Count - 1)
                    {
                        if (!caiDai_1[i].gameObject.activeSelf && !caiDai_2[i].gameObject.activeSelf)
                        {
                            caiDaiRound++;
                            if (caiDaiRound != 3)
                            {
                                Play();
                            }
                            else
                            {
                                caiDaiRound = 0;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reactivates the piece at its parent's origin with a random colour (each channel 0 to 0.99),
    /// adds a random turn of 0–599 degrees to its current rotation, clears leftover velocity and
    /// applies one push. The x bounds are multiplied by dir, so dir 1 draws from −30 to 80 and dir
    /// −1 mirrors them to 30 and −80; y comes from 100 to 149.
    /// </summary>
    void PlayCaiDai(Image image, Rigidbody2D rigi, int dir)
    {
        image.gameObject.SetActive(true);
        image.color = new Color(UnityEngine.Random.Range(0, 100) * 0.01f, UnityEngine.Random.Range(0, 100) * 0.01f, UnityEngine.Random.Range(0, 100) * 0.01f);
        image.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0, 600)));
        image.transform.localPosition = Vector2.zero;
        rigi.velocity = Vector2.zero;
        rigi.AddForce(new Vector2(UnityEngine.Random.Range(dir * (-30), dir * 80), UnityEngine.Random.Range(100, 150)));
    }
    /// <summary>
    /// Counts finished confetti bursts for UpdateCaiDai; it goes back to 0 after the third.
    /// </summary>
    private int caiDaiRound = 0;
    /// <summary>
    /// 出现
    /// </summary>
    public void Show()
    {
        transform.position = Vector2.zero;
        BGM.UnPause();
    }
    /// <summary>
    /// 隐身
    /// </summary>
    public void Hide()
    {
        transform.position = Vector2.up * Camera.main.orthographicSize * 3;
        BGM.Pause();
    }

    /// <summary>
    /// After guidance ID 7, if the combat UI exists but is inactive while this panel is still away
    /// from the origin, Show brings it back and a warning is logged. qd_dian is kept in step with
    /// Data.isTodayIsOn every frame.
    /// </summary>
    void Update()
    {
        if (Data.GuidanceID > 7)
        {
            if (UICombat.Ins != null && gameObject.activeSelf && transform.position != Vector3.zero && !UICombat.Ins.gameObject.activeSelf)
            {
                Show();
                Log.W("UI异常");
            }
        }
        if(Data.isTodayIsOn)
        {
            if (qd_dian.activeSelf)
            {
                qd_dian.SetActive(false);
            }
        }
        else
        {
            if (!qd_dian.activeSelf)
            {
                qd_dian.SetActive(true);
            }
        }
    }
    private static UnityEngine.Events.UnityAction amx = null;
    private static UnityEngine.Events.UnityAction amy = null;
    private static Action amz = null;
    Transform MaxCityImage;

    /// <summary>
    /// The fifth child of the map root, which SetMaxCityImage positions.
    /// </summary>
    private void MaxCityImageInit()
    {
        MaxCityImage = MapT.GetChild(4);
    }
    /// <summary>
    /// After a rebirth, while the current count is below the best earlier count, the marker goes to
    /// city index rebirthMaxOccupyNumber, the first city not reached in that run (best 30 gives
    /// local city 8 of map 2). It is parented to that city to take its position and then moved to
    /// the city's parent; SetParent keeps world position by default, so it stays in place without
    /// being a child of the skeleton. A best of 60 or more hides it.
    /// </summary>
    private void SetMaxCityImage()
    {
        if (Data.rebirthNumber > 0 && Data.occupyNumber < Data.rebirthMaxOccupyNumber)
        {
            if (!MaxCityImage.gameObject.activeSelf)
                MaxCityImage.gameObject.SetActive(true);
            if (Data.rebirthMaxOccupyNumber < 22)
            {
                MaxCityImage.SetParent(cityAnim_1[Data.rebirthMaxOccupyNumber].transform);
                MaxCityImage.localPosition = Vector3.zero;
                MaxCityImage.SetParent(cityAnim_1[Data.rebirthMaxOccupyNumber].transform.parent);
            }
            else if (Data.rebirthMaxOccupyNumber < 41)
            {
                MaxCityImage.SetParent(cityAnim_2[Data.rebirthMaxOccupyNumber - 22].transform);
                MaxCityImage.localPosition = Vector3.zero;
                MaxCityImage.SetParent(cityAnim_2[Data.rebirthMaxOccupyNumber - 22].transform.parent);
            }
            else if (Data.rebirthMaxOccupyNumber < 60)
            {
                MaxCityImage.SetParent(cityAnim_3[Data.rebirthMaxOccupyNumber - 41].transform);
                MaxCityImage.localPosition = Vector3.zero;
                MaxCityImage.SetParent(cityAnim_3[Data.rebirthMaxOccupyNumber - 41].transform.parent);
            }
            else
                MaxCityImage.gameObject.SetActive(false);
        }
        else
        {
            if (MaxCityImage.gameObject.activeSelf)
                MaxCityImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Writes a caller-supplied countdown string into the label on btn_ZJHD; no formatting happens
    /// here. LotteryCD below does the same for btn_ZXCJ.
    /// </summary>
    public void TimeLimitCD(string cdStr)
    {
        txt_timeLimitQuset.text = cdStr;
    }
    public void LotteryCD(string cdStr)
    {
        txt_litteryTime.text = cdStr;
    }
    /// <summary>
    /// Needs both the quest data string and the state array. The first state equal to 1 shows the
    /// button and its dot and, once Variable.timeLimitQusetNumberS has run out, replaces the label
    /// with fixed text. If no state is 1, the button stays only while the data string is non-empty,
    /// the timer is above 0 and state 2 is not 2, so the array needs at least three entries. An
    /// empty array changes nothing. Example: states {0, 2, 0} with time left keep the button shown.
    /// </summary>
    private void UpdateZJHD() 
    {
        if(Data.timeLimitQusetData!=null&& 
            Data.arrTimeLimitQusetState!=null)
        {
            bool noData = false;
            for (int i = 0; i < Data.arrTimeLimitQusetState.Length; i++)
            {
                if (Data.arrTimeLimitQusetState[i] == 1)
                {
                    if (!dian_ZJHD.activeSelf)
                    {
                        dian_ZJHD.SetActive(true);
                    }
                    if (Variable.timeLimitQusetNumberS <= 0)
                    {
                        txt_timeLimitQuset.text = "领取奖励";
                    }
                    btn_ZJHD.gameObject.SetActive(true);
                    noData = false;
                    break;
                }
                else
                    noData = true;
            }
            if (noData == true)
            {
                if (Data.timeLimitQusetData != string.Empty &&
                    Variable.timeLimitQusetNumberS > 0 &&
                    (Data.arrTimeLimitQusetState[2] != 2)) //没有就按钮关闭
                {
                    btn_ZJHD.gameObject.SetActive(true);
                }
                else { btn_ZJHD.gameObject.SetActive(false); }
                return;

            }
        }
        else { btn_ZJHD.gameObject.SetActive(false); }
    }
    /// <summary>
    /// btn_ZXCJ appears from 3 occupied cities or after any rebirth, and only while
    /// Data.lotteryNumber is below the length of Const.LotteryAwardInfo; with 5 entries it
    /// disappears once lotteryNumber reaches 5.
    /// </summary>
    private void UpdateZXCJ() 
    {
        if (Data.occupyNumber >= 3 || Data.rebirthNumber>0)
        {
            if (Data.lotteryNumber< Const.LotteryAwardInfo.Length)
            {
                btn_ZXCJ.gameObject.SetActive(true);
            }
            else
                btn_ZXCJ.gameObject.SetActive(false);
        }
        else { btn_ZXCJ.gameObject.SetActive(false); };
    }
}
