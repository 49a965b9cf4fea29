/*
 * Runs the combat screen's on-screen interface: it finds every widget by fixed child indices,
 * attaches button handlers, and keeps the level progress strip, kill slider, hero skill buttons,
 * red dots and blinking hints in step with the shared Data and Variable state. Other scripts reach
 * it through the static Ins field and call UpdateLevelInfo, UpdateLevelSlider, UpdateSkillBtn,
 * UpdateAttAll and similar methods when that state changes. Skill cooldowns run as coroutines that
 * each advance one frame and then start a fresh copy of themselves. The remaining time is written
 * back to Data.HeroSkillCD, and the running enumerator is stored in DicSkillCD, so a cooldown can
 * be resumed or stopped later. Update handles the per-frame work: alpha blinking, the marker that
 * follows the current level, and switching Time.timeScale between 1 and 2.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;
using Logger;

public class UICombat : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake only after UIInit, BtnInit and BUFF_Init have finished, so code running
    /// inside those three methods cannot use it; the last instance to awaken wins.
    /// </summary>
    public static UICombat Ins;

    #region UI
    // 挂载
    [System.NonSerialized]
    public GameObject mask;  // 底
    Transform HurtParent;
    // 随机事件结果
    [System.NonSerialized]
    public Transform randomEvent;
    /// <summary>
    /// APosY, BPosY and EndPosY hold the world-space Y of randomEvent's first three children, read
    /// once in UIInit. They are not refreshed if the layout moves afterwards.
    /// </summary>
    [System.NonSerialized]
    public float APosY;
    [System.NonSerialized]
    public float BPosY;
    [System.NonSerialized]
    public float EndPosY;

    // boss强化
    [System.NonSerialized]
    public GameObject BossIntensify;
    [System.NonSerialized]
    public Slider BossSlider;

    // BGM
    [System.NonSerialized]
    public AudioSource BGM;

    // 1:信息
    Transform Info;
    [System.NonSerialized]
    public Text JB_UICombat;    // 金币
    [System.NonSerialized]
    public Text JG_UICombat;    // 金钢石
    [System.NonSerialized]
    public Text SW_UICimbat;    // 书：威望
    Text ZL_UICombat;    // 战力
    Transform Level;
    Text Title_text;
    Text level_text;
    Slider level_slider;

    // Skill按钮
    Button[,] skill_btn = new Button[2, 3];
    /// <summary>
    /// These 2×3 arrays are indexed [row, column] in the same shape as Data.place_hero and
    /// Variable.rowHero. Slot (i, j) of the hero grid therefore drives the button found at HeroInfo
    /// child path 0/0/i/j.
    /// </summary>
    Image[,] skill_image = new Image[2, 3];
    Image[,] CD_image = new Image[2, 3];
    Text[,] CD_text = new Text[2, 3];
    /// <summary>
    /// Returns the array itself, not a copy, so callers can change its entries.
    /// </summary>
    public Button[,] skillT
    {
        get
        {
            return skill_btn;
        }
    }

    /// <summary>
    /// WJ_btn and QH_btn return btn[1] and btn[0], which are filled in UIInit, so they can only be
    /// read after Awake has run.
    /// </summary>
    public Transform WJ_btn
    {
        get
        {
            return btn[1].transform;
        }
    }

    public Transform QH_btn
    {
        get
        {
            return btn[0].transform;
        }
    }

    public Transform nextLvBtnT
    {
        get
        {
            return nextLvImage.transform;
        }
    }

    //挑战阶级人数
    [System.NonSerialized]
    public Image[] numberImage = new Image[3];
    // 转生按钮
    Button RebirthBtn;
    /// <summary>
    /// RebirthBtn_1 is the CanvasGroup that blinks on the rebirth button. RebirthBtn_A is its phase
    /// flag: 0 means fading in and 1 means fading out, and Update flips it at full and zero alpha.
    /// </summary>
    CanvasGroup RebirthBtn_1;
    float RebirthBtn_A;

    // 风险提示
    CanvasGroup riskTip;
    /// <summary>
    /// Serves both as the blink phase and as the sign applied to the per-frame step: +1 raises
    /// riskTip.alpha and -1 lowers it. Update flips it when alpha reaches 1 or 0.
    /// </summary>
    private int _a_riskTip = 1;

    // 2：其他按钮
    Transform Buttons;
    Button Home_Btn;
    /// <summary>
    /// From BtnInit: otherBtn[0] opens UIShop and otherBtn[1] opens POPSetting.
    /// </summary>
    Button[] otherBtn = new Button[2];

    // 3：头像信息
    Transform HeroInfo;
    [System.NonSerialized]
    public Button onLv;
    [System.NonSerialized]
    public Button nextLv;

    //下个关卡提示
    [System.NonSerialized]
    public GameObject nextLvImage;
    /// <summary>
    /// nextLvImage_1 is a child group that stays active with alpha 0 from UIInit onward.
    /// nextLvImageA is its phase flag, 0 while fading in and 1 while fading out.
    /// </summary>
    CanvasGroup nextLvImage_1;
    private float nextLvImageA;
    Button nextLvBtn;

    //进度条动画
    Transform le_anim;

    // 快捷面板
    Button showHeroInfo;
    //按钮动画
    Image showHeroInfo_Image;
    //提示
    CanvasGroup showHeroInfo_TiShi;
    CanvasGroup showHeroInfo_TiShi1;
    /// <summary>
    /// Each of the two quick-panel hint groups has its own phase flag, because they blink at
    /// different speeds (0.5 and 1 alpha per second).
    /// </summary>
    private int _a_showHeroInfo = 1;
    private int _a_showHeroInfo1 = 1;

    // 阶段按钮
    Button[] btn = new Button[3];

    // 关数等级
    Image[] level_image = new Image[5];
    /// <summary>
    /// UIInit fills one entry per child of Level's child 2. That parent must have at most five
    /// children or the fill loop overruns these arrays.
    /// </summary>
    Text[] level_number = new Text[5];
    #endregion

    #region 其他变量
    // Buff
    [System.NonSerialized]
    public GameObject[] Buff;       // 0：暴击，1：x2，2：箱子
    /// <summary>
    /// buffTime[i] is the first child Text of Buff[i]. Both arrays are sized by BUFF_Init to the
    /// child count of Info's child 8.
    /// </summary>
    [System.NonSerialized]
    public Text[] buffTime;     // buff显示时间

    //英雄升级按钮小红点
    [System.NonSerialized]
    public GameObject equipDian;
    /// <summary>
    /// PO_Dian and heroDian are child 0 of btn[2] and btn[1]. heroDian is shown and hidden every
    /// frame by Update, while PO_Dian is set by UpdateDian.
    /// </summary>
    GameObject PO_Dian;
    GameObject heroDian;

    // 关数
    [System.NonSerialized]
    public float maxKills; // 最大怪物数量
    /// <summary>
    /// maxKills comes from DataList.City in UpdateLevelInfo. nowKills is written from outside and
    /// clamped to maxKills on normal levels in UpdateLevelSlider.
    /// </summary>
    [System.NonSerialized]
    public float nowKills; // 当前杀怪数量
    [System.NonSerialized]
    public float nowBoss;  // 已杀死Boss数量

    // 战力
    string attStr;

    // 关数
    int nowLv;
    /// <summary>
    /// UpdateLevelInfo recomputes nowLv (the strip slot 0–4 of the current level), nowLvOnNum (the
    /// slot of Data.nowLevelOnNumber), round (how many five-level groups come before the current
    /// one) and levelNum (the city's level count) on each call.
    /// </summary>
    int nowLvOnNum;
    int round;
    int levelNum;

    // 英雄面板去点
    bool isShow;

    // 转生按钮位置
    Transform showParent;
    /// <summary>
    /// HeroInfo is moved between showParent and hideParent and then to local zero, so these two
    /// transforms define the panel's open and closed spots. Update and ShowOrHideHeroInfo treat
    /// "showParent has a child" as meaning the panel is open.
    /// </summary>
    Transform hideParent;

    // 技能公共CD
    private Dictionary<string, IEnumerator> DicSkillCD = new Dictionary<string, IEnumerator>();
    #endregion

    /// <summary>
    /// Unity calls Awake before OnEnable and Start, so every widget reference is set before either
    /// of those runs.
    /// </summary>
    void Awake()
    {
        // UIInit must come first. BtnInit attaches listeners to buttons that UIInit looks up,
        // including RebirthBtn, and BUFF_Init reads Info.
        UIInit();
        BtnInit();
        BUFF_Init();

        // BGM is taken from an AudioSource on this same object. OnEnable, Start, Show and Hide all
        // use it.
        Ins = this;
        BGM = GetComponent<AudioSource>();

        for (int i = 0; i < DataList.HeroData.Count; i++)
        {
            if (!DicSkillCD.ContainsKey(gameObject.tag.ToString()))
            {
                DicSkillCD.Add(gameObject.tag.ToString(), null);
            }
            else
            {
                DicSkillCD[gameObject.tag.ToString()] = null;
            }
        }
    }

    /// <summary>
    /// Runs every time the panel is re-enabled, and also once before Start. Because Ins is already
    /// set by Awake, CombatInit runs on every enable while Variable.IsCombat is true.
    /// </summary>
    void OnEnable()
    {
        BGM.Play();
        //竞技场
        if (Variable.IsCombat)
        {
            if (Ins != null)
            {
                CombatInit();
            }
            // Recomputes which stage buttons and the rebirth button are visible on each enable,
            // since the data behind them can change while the panel is hidden.
            UpdateBtn();
            if (POPSetting.Ins != null)
            {
                BGM.volume = POPSetting.Ins.BGM_volume;
            }
        }
        // The risk tip is hidden on each enable and only comes back through ShowRiskTip.
        riskTip.gameObject.SetActive(false);
        // Starts auto-casting for any ready skills again, because coroutines stop when the object
        // is disabled.
        ASInit();
    }

    /// <summary>
    /// Start runs once, after the first OnEnable.
    /// </summary>
    void Start()
    {
        // The combat music clip is loaded from an asset bundle and set to loop.
        BGM.clip = ZXResourceManager.Instance.LoadAsset<AudioClip>("assetbundles/Music", "CombatBGM");
        BGM.loop = true;

        // The hero panel starts in its closed spot.
        HeroInfo.SetParent(hideParent);
        HeroInfo.localPosition = Vector3.zero;

        // The volume is first chosen from Data.BGM_IsOn (0.5 or 0) and then replaced by
        // POPSetting.Ins.BGM_volume when that panel exists, so the settings panel's value takes
        // priority.
        if (Data.BGM_IsOn)
        {
            BGM.volume = 0.5f;
        }
        else
        {
            BGM.volume = 0;
        }
        BGM.Play();
        //设置界面声音
        if (POPSetting.Ins != null)
        {
            BGM.volume = POPSetting.Ins.BGM_volume;
        }
        if (Variable.IsCombat)
        {
            CombatInit();
        }
        // Refreshes the three currency texts through UIManager once the references from UIInit are
        // in place.
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateJG();
        UIManager.Ins.UpdateSW();

        // Moves this panel to the first sibling slot, so later siblings in the same canvas draw
        // over it.
        transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// Every child of Info's child 8 becomes a buff icon and starts hidden. Its first child's Text
    /// shows the buff's remaining time.
    /// </summary>
    void BUFF_Init()
    {
        Buff = new GameObject[Info.GetChild(8).childCount];
        buffTime = new Text[Info.GetChild(8).childCount];
        for (int i = 0; i < Buff.Length; i++)
        {
            Buff[i] = Info.GetChild(8).GetChild(i).gameObject;
            buffTime[i] = Buff[i].transform.GetChild(0).GetComponent<Text>();
            Buff[i].SetActive(false);
        }
    }

    // 竞技场第一次执行
    void CombatInit()
    {
        // Entering combat hides the mask. If the siege flag is set and Data.occupyNumber has
        // reached Data.rebirthMaxOccupyNumber, SanGuoTime.Ins.SiegeTime is called once and the
        // flag is cleared, so it does not fire again on the next enable.
        mask.SetActive(false);
        //攻略战
        if (Data.isSiege)
        {
            if (Data.occupyNumber >= Data.rebirthMaxOccupyNumber)
            {
                SanGuoTime.Ins.SiegeTime();
                Data.isSiege = false;
            }
        }
    }

    #region UI初始化
    /// <summary>
    /// Every lookup is by child index, so reordering children under this object in the prefab
    /// changes which widget each field gets.
    /// </summary>
    void UIInit()
    {
        // 挂载
        riskTip = transform.GetChild(6).GetComponent<CanvasGroup>();
        mask = transform.GetChild(7).gameObject;
        riskTip.alpha = 0;
        riskTip.gameObject.SetActive(false);
        //boss强化显示
        BossIntensify = transform.GetChild(4).gameObject;
        BossIntensify.SetActive(false);
        BossSlider = BossIntensify.transform.GetChild(0).GetComponent<Slider>();
        // numberImage is filled in reverse order: entry 0 comes from child 3, entry 1 from child
        // 2, and entry 2 from child 1.
        numberImage[0] = BossIntensify.transform.GetChild(1).GetChild(3).GetComponent<Image>();
        numberImage[1] = BossIntensify.transform.GetChild(1).GetChild(2).GetComponent<Image>();
        numberImage[2] = BossIntensify.transform.GetChild(1).GetChild(1).GetComponent<Image>();

        randomEvent = transform.GetChild(0).GetChild(0);
        // Positions are read in world space at Awake time.
        APosY = randomEvent.GetChild(0).position.y;
        BPosY = randomEvent.GetChild(1).position.y;
        EndPosY = randomEvent.GetChild(2).position.y;

        //UI
        Info = transform.GetChild(2);
        JB_UICombat = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        JG_UICombat = Info.GetChild(1).GetChild(1).GetComponent<Text>();
        ZL_UICombat = Info.GetChild(2).GetChild(1).GetComponent<Text>();
        SW_UICimbat = Info.GetChild(5).GetChild(1).GetComponent<Text>();
        HurtParent = Info.GetChild(7);

        // Level is Info's child 3, because transform.GetChild(2) is the same transform as Info.
        Level = transform.GetChild(2).transform.GetChild(3);
        Title_text = Level.GetChild(1).GetComponent<Text>();
        level_slider = Level.GetChild(3).GetComponent<Slider>();
        le_anim = Level.GetChild(4);
        level_text = level_slider.transform.GetChild(1).GetComponent<Text>();
        nextLvImage = Info.GetChild(4).GetChild(0).gameObject;
        nextLvImage.SetActive(false);
        nextLvBtn = nextLvImage.GetComponent<Button>();
        // The blinking child is kept active with alpha 0. Update animates it whenever
        // nextLvImage's parent (Info child 4) is active, so the visibility of nextLvImage itself
        // decides whether it is seen.
        nextLvImage_1 = Info.GetChild(4).GetChild(0).GetChild(0).GetComponent<CanvasGroup>();
        nextLvImage_1.gameObject.SetActive(true);
        nextLvImageA = nextLvImage_1.alpha = 0;
        for (int i = 0; i < Level.GetChild(2).childCount; i++)
        {
            level_image[i] = Level.GetChild(2).GetChild(i).GetComponent<Image>();
            level_number[i] = level_image[i].transform.GetChild(0).GetComponent<Text>();
        }

        Buttons = transform.GetChild(3);
        for (int i = 0; i < otherBtn.Length; i++)
        {
            otherBtn[i] = Buttons.GetChild(0).GetChild(i).GetComponent<Button>();
        }
        // onLv and nextLv are Buttons' children 1 and 2. Child 0 holds otherBtn, and child 3 holds
        // RebirthBtn (see RebirthBtnInit).
        onLv = Buttons.GetChild(1).GetComponent<Button>();
        nextLv = Buttons.GetChild(2).GetComponent<Button>();
        showParent = transform.GetChild(5).GetChild(1);
        hideParent = transform.GetChild(5).GetChild(2);
        // 英雄信息

        HeroInfo = transform.GetChild(5).GetChild(0);
        // Home_Btn and the skill buttons are inside HeroInfo, so they move with the panel when it
        // opens and closes.
        Home_Btn = HeroInfo.GetChild(0).GetChild(1).GetComponent<Button>();
        //技能按钮
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                skill_btn[i, j] = HeroInfo.GetChild(0).GetChild(0).GetChild(i).GetChild(j).GetComponent<Button>();
                skill_image[i, j] = skill_btn[i, j].GetComponent<Image>();
                CD_image[i, j] = skill_image[i, j].transform.GetChild(0).GetComponent<Image>();
                CD_text[i, j] = CD_image[i, j].transform.GetChild(0).GetComponent<Text>();
                CD_image[i, j].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < btn.Length; i++)
        {
            btn[i] = HeroInfo.GetChild(0).GetChild(2).GetChild(i).GetComponent<Button>();
        }
        // btn[0..2] each carry their red dot as child 0. heroDian is not hidden here because
        // Update sets it every frame.
        equipDian = btn[0].transform.GetChild(0).gameObject;
        heroDian = btn[1].transform.GetChild(0).gameObject;
        PO_Dian = btn[2].transform.GetChild(0).gameObject;
        equipDian.SetActive(false);
        PO_Dian.SetActive(false);
        //以上为公共部分

        // 快捷面板
        showHeroInfo = HeroInfo.GetChild(0).GetChild(3).GetComponent<Button>();
        showHeroInfo_Image = showHeroInfo.GetComponent<Image>();
        showHeroInfo_TiShi = showHeroInfo.transform.GetChild(0).GetComponent<CanvasGroup>();
        showHeroInfo_TiShi1 = showHeroInfo.transform.GetChild(1).GetComponent<CanvasGroup>();
        // The quick-panel button does nothing while UIYun.Ins.IsPlay is true. It is blocked with a
        // hint while Data.occupyNumber is 0 and Data.nowLevel is 1.
        showHeroInfo.onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("快捷面板");
                if (Data.occupyNumber == 0 && Data.nowLevel == 1)
                {
                    Log.W("快捷面板：引导未结束无法点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
                else
                {
                    ShowOrHideHeroInfo();
                }
            }

        });
        // RebirthBtn must be found here, inside UIInit, because BtnInit runs next in Awake and
        // adds a listener to it.
        RebirthBtnInit();
    }
    #endregion

    #region 按钮初始化
    // 全部按钮初始化
    void BtnInit()
    {
        // Every handler in BtnInit is ignored while UIYun.Ins.IsPlay is true. The home button also
        // needs Data.GuidanceID above 6 and Variable.IsCombat.
        Home_Btn.onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("放回主页面");
                if (Data.GuidanceID > 6)
                {
                    if (Variable.IsCombat)
                    {
                        if (!UIHome.Ins.gameObject.activeSelf)
                        {
                            // UIHome is only opened when it is not already active. Otherwise it is
                            // reused.
                            ZXUIManager.Instance.OpenPanel<UIHome>(UIType.WINDOW);
                        }
                        //开启地图界面的tab
                        if (Data.occupyNumber <= 22)
                        {
                            // The map tab follows Data.occupyNumber: 0–22 gives map 0, 23–41 gives
                            // map 1, and 42 or more gives map 2. For example, 30 selects Maps[1],
                            // sets Data.MapID to 1 and calls DoTabMap, but only if that tab is not
                            // already showing.
                            if (!UIHome.Ins.Maps[0].activeSelf)
                            {
                                UIHome.Ins.Maps[0].SetActive(true);
                                UIHome.Ins.Maps[1].SetActive(false);
                                UIHome.Ins.Maps[2].SetActive(false);
                                Data.MapID = 0;
                                UIHome.Ins.DoTabMap();
                            }
                        }
                        else if (Data.occupyNumber <= 41)
                        {
                            if (!UIHome.Ins.Maps[1].activeSelf)
                            {
                                UIHome.Ins.Maps[0].SetActive(false);
                                UIHome.Ins.Maps[1].SetActive(true);
                                UIHome.Ins.Maps[2].SetActive(false);
                                Data.MapID = 1;
                                UIHome.Ins.DoTabMap();
                            }
                        }
                        else
                        {
                            if (!UIHome.Ins.Maps[2].activeSelf)
                            {
                                UIHome.Ins.Maps[0].SetActive(false);
                                UIHome.Ins.Maps[1].SetActive(false);
                                UIHome.Ins.Maps[2].SetActive(true);
                                Data.MapID = 2;
                                UIHome.Ins.DoTabMap();
                            }
                        }
                        if (Data.isGuidance != null)
                        {
                            // Whenever Data.isGuidance[4] is set, leaving through any of these
                            // buttons calls POPGuidance.Ins.G_14_0. The same check is repeated in
                            // most handlers below.
                            if (Data.isGuidance[4])
                            {
                                if (POPGuidance.Ins != null)
                                {
                                    POPGuidance.Ins.G_14_0();
                                }
                            }
                        }
                        //竞技场
                        UIYun.Ins.Play(delegate
                        {
                            // The switch to the home screen happens inside the callback passed to
                            // UIYun.Ins.Play, not immediately. Hide shows the mask and pauses the
                            // music.
                            Hide();
                            UIHome.Ins.Show();
                        }, null);
                    }
                }
                else
                {
                    Log.W("放回主页面:引导未结束无法点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
        });
        // The shop needs Data.GuidanceID above 6. Showing the mask after opening it is undone by
        // Show.
        otherBtn[0].onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("商店");
                if (Data.GuidanceID > 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIShop>(UIType.WINDOW);
                    mask.SetActive(true);
                    if (Data.isGuidance != null)
                    {
                        if (POPGuidance.Ins != null)
                        {
                            if (Data.isGuidance[4])
                            {
                                POPGuidance.Ins.G_14_0();
                            }
                        }
                    }
                }
                else
                {
                    Log.W("商店：引导未结束无法点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
        });
        otherBtn[1].onClick.AddListener(delegate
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
                    Log.W("设置：引导未结束无法点击");
                    UIManager.Ins.Hint("引导阶段，暂时不可用");
                }
            }
        });
        // Variable.uiType is set before OpenPanel, so it is already in place when UIInfo opens.
        btn[2].onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("官职");
                Variable.uiType = EnumType.UIInfoType.UIPublicOffice;
                ZXUIManager.Instance.OpenPanel<UIInfo>(UIType.WINDOW);
                mask.SetActive(true);
                if (Data.isGuidance != null)
                {
                    if (POPGuidance.Ins != null)
                    {
                        if (Data.isGuidance[4])
                        {
                            POPGuidance.Ins.G_14_0();
                        }
                    }
                }
            }
        });
        // Opening the hero screen at guidance step 5 closes the current guidance and moves on to
        // G_4_82. Data.isOne[14] makes the statistics event fire only once.
        btn[1].onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("武将");
                ZXUIManager.Instance.OpenPanel<UIHeroInfo>(UIType.WINDOW);
                mask.SetActive(true);
                if (Data.GuidanceID == 5)
                {
                    POPGuidance.Ins.CloseG(false);
                    POPGuidance.Ins.G_4_82();
                }
                if(!Data.isOne[14])
                {
                    Data.isOne[14] = true;
                    if (SanGuoStatistics.Ins != null)
                    {  
                        SanGuoStatistics.Ins.OnEventAndSave("14打开武将页面");
                    }
                }
                if (Data.isGuidance != null)
                {
                    if (Data.isGuidance[4])
                    {
                        if (POPGuidance.Ins != null)
                        {
                            POPGuidance.Ins.G_14_0();
                        }
                    }
                }
            }
        });
        btn[0].onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                Log.L("强化");
                // The equip panel is refused only when all three hold together: Data.nowLevel
                // below 2, Data.occupyNumber equal to 1 and Data.GuidanceID equal to 6. For
                // example, level 1 with occupyNumber 1 at guidance 6 is blocked, while level 2
                // with the same values opens.
                if (Data.nowLevel >= 2 || Data.occupyNumber != 1 || Data.GuidanceID != 6)
                {
                    ZXUIManager.Instance.OpenPanel<UIEquip>(UIType.WINDOW);
                    mask.SetActive(true);
                    if (Data.GuidanceID == 6)
                    {
                        POPGuidance.Ins.CloseG(false);
                        POPGuidance.Ins.G_5_92();
                    }
                }
                else
                {
                    Log.W("引导未到，不可点击");
                }
                // The one-time statistics event is recorded even when the panel was refused above.
                if (!Data.isOne[16])
                {
                    Data.isOne[16] = true;
                    if (SanGuoStatistics.Ins != null)
                    {
                        SanGuoStatistics.Ins.OnEventAndSave("16点击强化");
                    }
                }
                if (Data.isGuidance != null)
                {
                    if (POPGuidance.Ins != null)
                    {
                        if (Data.isGuidance[4])
                        {
                            POPGuidance.Ins.G_14_0();
                        }
                    }
                }
            }
        });

        // CombatManager.Ins.NextLv runs first, so the statistics checks below read Data.nowLevel
        // and Data.occupyNumber as NextLv leaves them. Each event is guarded by its own Data.isOne
        // flag.
        nextLvBtn.onClick.AddListener(delegate 
        {
            if (!UIYun.Ins.IsPlay)
            {
                CombatManager.Ins.NextLv();
                if (!Data.isOne[3])
                {
                    if (Data.nowLevel == 2)
                    {
                        Data.isOne[3] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("03进入 1 - 2");
                        }
                    }
                }
                if (!Data.isOne[7])
                {
                    if (Data.nowLevel == 3 && Data.occupyNumber == 0)
                    {
                        Data.isOne[7] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("07进入 1 - 3");
                        }
                    }
                }
                if (!Data.isOne[17])
                {
                    if (Data.nowLevel == 3 && Data.occupyNumber == 1)
                    {
                        Data.isOne[17] = true;
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("17进入 2 - 2");
                        }
                    }
                }
                // When occupyNumber is 1 and the level is above 1, the next-level guidance prompt
                // is closed.
                if (POPGuidance.Ins != null)
                {
                    if (Data.occupyNumber == 1)
                    {
                        if (Data.nowLevel > 1)
                        {
                            POPGuidance.Ins.G_1_21_Close();
                        }
                    }
                }
            }
        });

        onLv.onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                // Going back a level is only allowed once Data.occupyNumber is above 0.
                if (Data.occupyNumber > 0)
                {
                    CombatManager.Ins.OnALevel();
                }
                else
                {
                    Log.W("上一关：引导未结束无法点击");
                }
            }
        });
        nextLv.onClick.AddListener(delegate
        {
            if (!UIYun.Ins.IsPlay)
            {
                // Unlike nextLvBtn, this records the isOne[3] event on its first click whatever
                // level it leads to.
                CombatManager.Ins.NextLevel();
                if (!Data.isOne[3])
                {
                    Data.isOne[3] = true;
                    SanGuoStatistics.Ins.OnEventAndSave("03进入 1 - 2");
                }
            }
        });
        //转生
        RebirthBtn.onClick.AddListener(delegate
        {
            // Only the panel opening is gated by IsPlay here. The guidance check below runs on
            // every click.
            if (!UIYun.Ins.IsPlay)
            {
                ZXUIManager.Instance.OpenPanel<POPRebirth>(UIType.WINDOW);
            }
            if (Data.isGuidance != null)
            {
                if (Data.isGuidance[4])
                {
                    if (POPGuidance.Ins != null)
                    {
                        POPGuidance.Ins.G_14_0();
                    }
                }
            }
        });
    }

    #endregion

    //是否开启相关按钮
    void UpdateBtn()
    {
        // btn[0] is shown when Data.dicEquip has any entry, btn[1] when Data.h has more than one
        // entry, and btn[2] when Data.occupyNumber is above 0 or Data.rebirthMaxOccupyNumber is
        // above 3.
        if (Data.dicEquip.Count > 0)
        {
            btn[0].gameObject.SetActive(true);
        }
        else
        {
            btn[0].gameObject.SetActive(false);
        }
        if (Data.h.Count > 1)
        {
            btn[1].gameObject.SetActive(true);
        }
        else
        {
            btn[1].gameObject.SetActive(false);
        }
        if (Data.occupyNumber > 0 || Data.rebirthMaxOccupyNumber > 3)
        {
            btn[2].gameObject.SetActive(true);
        }
        else
        {
            btn[2].gameObject.SetActive(false);
        }
        UpdateRebirthBtn();
    }
    //更新转生按钮can
    public void UpdateRebirthBtn()
    {
        // The rebirth button is visible from Data.occupyNumber 5 upward. The activeSelf checks
        // skip SetActive calls that would not change anything.
        if (Data.occupyNumber >= 5)
        {
            if (!RebirthBtn.gameObject.activeSelf)
            {
                RebirthBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            if (RebirthBtn.gameObject.activeSelf)
            {
                RebirthBtn.gameObject.SetActive(false);
            }
        }
    }

    // 是否显示低等威望点红点
    public void UpdateDian()
    {
        // The dot lights for the first DataList.POData entry not yet in Data.PO whose swNum is
        // within Data.Goods["3"], and the method returns straight away. If no entry qualifies,
        // including when POData is empty, the dot is hidden.
        foreach (KeyValuePair<string, PublicOffice> item in DataList.POData)
        {
            if (!Data.PO.ContainsKey(item.Key) && item.Value.swNum <= Data.Goods["3"])
            {
                PO_Dian.SetActive(true);
                return;
            }
        }
        PO_Dian.SetActive(false);
    }



    // 全部按钮控制
    public void Btn_OnOrOff(bool isOn)
    {
        // Every fixed button is cleared first (the skill buttons and showHeroInfo are not), so
        // calling this repeatedly never stacks handlers. RemoveAllListeners only removes listeners
        // added from code, not ones set in the Inspector.
        RebirthBtn.onClick.RemoveAllListeners();
        Home_Btn.onClick.RemoveAllListeners();
        onLv.onClick.RemoveAllListeners();
        nextLv.onClick.RemoveAllListeners();
        nextLvBtn.onClick.RemoveAllListeners();

        for (int i = 0; i < otherBtn.Length; i++)
        {
            otherBtn[i].onClick.RemoveAllListeners();
        }
        for (int i = 0; i < btn.Length; i++)
        {
            btn[i].onClick.RemoveAllListeners();
        }
        if (isOn)
        {
            // isOn true restores the normal handlers by running BtnInit again. isOn false points
            // every one of these buttons at ClaimRewardHint, so any click only shows the
            // claim-reward hint.
            BtnInit();
        }
        else
        {
            RebirthBtn.onClick.AddListener(ClaimRewardHint);
            Home_Btn.onClick.AddListener(ClaimRewardHint);
            onLv.onClick.AddListener(ClaimRewardHint);
            nextLv.onClick.AddListener(ClaimRewardHint);
            nextLvBtn.onClick.AddListener(ClaimRewardHint);
            for (int i = 0; i < otherBtn.Length; i++)
            {
                otherBtn[i].onClick.AddListener(ClaimRewardHint);
            }
            for (int i = 0; i < btn.Length; i++)
            {
                btn[i].onClick.AddListener(ClaimRewardHint);
            }
        }
    }

    void ClaimRewardHint()
    {
        UIManager.Ins.Hint("请领取奖励");
    }


    //战力
    public void UpdateAttAll()
    {
        // Adds up MBATT over every non-null Variable.rowHero slot. An empty formation gives 0. The
        // text made by Tools.DoubleToAa is also copied to UIHeroInfo and UIStrong when those
        // exist.
        double att = 0;
        for (int i = 0; i < Variable.rowHero.GetLength(0); i++)
        {
            for (int j = 0; j < Variable.rowHero.GetLength(1); j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    att += Variable.rowHero[i, j].MBATT;
                }
            }
        }
        attStr = Tools.DoubleToAa(att);
        ZL_UICombat.text = attStr;
        if (UIHeroInfo.Ins != null)
        {
            UIHeroInfo.Ins.ZL_UIHeroInfo.text = attStr;
        }
        if (UIStrong.Ins != null)
        {
            UIStrong.Ins.Att_UIEquip.text = attStr;
        }
    }

    //关卡信息
    public void UpdateLevelInfo()
    {
        // Rebuilds the progress text, slider and five-slot strip from Data for the city at index
        // Data.occupyNumber in DataList.City. The boss-strengthen panel is hidden each time.
        if (BossIntensify.activeSelf)
        {
            BossIntensify.SetActive(false);
        }
        Title_text.text = DataList.City[Data.occupyNumber].Name + "攻略战";
        levelNum = DataList.City[Data.occupyNumber].levelNum;
        maxKills = DataList.City[Data.occupyNumber].enemyNumber;
        // Every fifth level (nowLevel % 5 == 0) is a boss level and shows the boss label instead
        // of a count. For example, level 10 is a boss level and level 7 shows "nowKills/maxKills".
        if (Data.nowLevel % 5 != 0)
        {
            level_text.text = nowKills + "/" + maxKills;
            level_slider.value = nowKills;
            level_slider.maxValue = maxKills;
        }
        else
        {
            level_slider.value = nowKills;
            level_slider.maxValue = maxKills;
            level_text.text = "击退Boss";
        }
        // A level below the furthest reached one (Data.nowLevelOnNumber) is shown as already
        // cleared, with a full bar and the next-level button visible.
        if (Data.nowLevelOnNumber > Data.nowLevel)
        {
            level_text.text = "已过关";
            nowKills = maxKills;
            level_slider.value = level_slider.maxValue;
            nextLvImage.SetActive(true);
        }
        else if (Data.nextLvIsOn && Data.nowLevelOnNumber == Data.nowLevel)
        {
            // When the current level is the furthest one and Data.nextLvIsOn is set, it is shown
            // as cleared. The tutorial case (occupyNumber 0, level 3) keeps the next-level button
            // hidden.
            if (Data.nowLevel % 5 != 0)
            {
                level_text.text = maxKills + "/" + maxKills;
            }
            else
            {
                level_text.text = "击退成功";
            }
            nowKills = maxKills;
            level_slider.value = level_slider.maxValue;
            if (Data.occupyNumber == 0 && Data.nowLevel == 3)
            {
                nextLvImage.SetActive(false);
            }
            else
            {
                nextLvImage.SetActive(true);
            }
        }

        // Tutorial level 3 always ends up with the boss label, overriding any text set above.
        if (Data.occupyNumber == 0 && Data.nowLevel == 3)
        {
            level_text.text = "击退Boss";
        }


        // City 0 uses a three-slot tutorial strip with the boss in slot 2. Slots 3 and 4 stay off
        // and blank. For example, at nowLevel 2 with nextLvIsOn, slots 0 and 1 become past, slot 2
        // becomes lv_on_boss, and then slot 1 is marked lv_now with the number 2.
        if (Data.occupyNumber == 0)
        {
            for (int i = 0; i < level_image.Length; i++)
            {
                if (i == 2)
                {
                    level_image[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_off_boss");
                }
                else
                {
                    level_image[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_off");
                }
                level_number[i].text = string.Empty;
            }

            // This loop writes slots 0 to nowLevel−1, so nowLevel must stay at 5 or below here.
            for (int i = 0; i < Data.nowLevel; i++)
            {
                level_image[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_past");
                level_number[i].text = (i + 1).ToString();
            }

            if (Data.nextLvIsOn)
            {
                if (Data.nowLevel == 1)
                {
                    level_image[1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_on");
                }
                else if (Data.nowLevel == 2)
                {
                    level_image[2].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_on_boss");
                }
            }
            if (Data.nowLevel == 3)
            {
                level_image[2].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_now_boss");
                level_number[2].text = string.Empty;
                le_anim.position = level_image[2].transform.position;
            }
            else if (Data.nowLevel < 3)
            {
                level_image[Data.nowLevel - 1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_now");
                level_number[Data.nowLevel - 1].text = Data.nowLevel.ToString();
                le_anim.position = level_image[Data.nowLevel - 1].transform.position;
            }
        }
        else
        {
            // round counts the full groups of five before the current level, with a boss level
            // counted in its own group. For example, level 7 gives 7/5 = 1, and level 10 gives
            // 10/5 = 2, reduced to 1 because it is the fifth of levels 6–10.
            round = Data.nowLevel / 5;
            if (Data.nowLevel % 5 == 0)
            {
                round -= 1;
            }
            // With five levels or fewer, slots map straight to level − 1. Longer cities wrap every
            // five levels.
            if (levelNum <= 5)
            {
                nowLv = Data.nowLevel - 1;
                nowLvOnNum = Data.nowLevelOnNumber - 1;
            }
            else
            {
                nowLv = (Data.nowLevel - 1) % 5;
                // For example, with levelNum 15 and nowLevelOnNumber 8, 4 − (7 % 5) = 2, so slot 2
                // holds the eighth level. The overrides force a furthest level of 10 to slot 4 and
                // 11 to slot 0, whatever levelNum is.
                nowLvOnNum = 4 - (levelNum - Data.nowLevelOnNumber) % 5;
                //特殊制造case
                if (Data.nowLevelOnNumber % 5 == 0)
                {
                    nowLvOnNum = 4;
                }
                else if (Data.nowLevelOnNumber % 5 == 1)
                {
                    nowLvOnNum = 0;
                }
            }


            // Slots after the furthest reached one are turned off and blank. Slots up to it become
            // past and are numbered 5 × round + i + 1; for round 1 that gives 6, 7, 8, and so on.
            for (int i = nowLvOnNum + 1; i < level_image.Length; i++)
            {
                level_image[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_off");
                level_number[i].text = string.Empty;
            }

            for (int i = 0; i <= nowLvOnNum; i++)
            {
                level_image[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_past");
                level_number[i].text = (5 * round + i + 1).ToString();
            }

            //判断是否是boss
            if (Data.nowLevelOnRound == Data.nowLevelOnNumber / 5 + 1)
            {
                level_image[level_image.Length - 1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_off_boss");
                level_number[level_image.Length - 1].text = string.Empty;
                //激活下一关卡是否是boss
                if (Data.nextLvIsOn)
                {
                    if (Data.nowLevelOnNumber < DataList.City[Data.occupyNumber].levelNum)
                    {
                        if ((Data.nowLevelOnNumber + 1) % 5 == 0)
                        {
                            level_image[nowLvOnNum + 1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_on_boss");
                        }
                        else
                        {
                            level_image[nowLvOnNum + 1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_on");
                        }
                    }
                }
            }
            else
            {
                //纠错模仿数据表显示
                for (int i = 0; i < level_image.Length; i++)
                {
                    // Otherwise all five slots are shown as past and numbered from group
                    // Data.nowLevelOnRound. For example, round 2 gives 6 to 10.
                    level_image[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_past");
                    level_number[i].text = (5 * (Data.nowLevelOnRound - 1) + i + 1).ToString();
                }
            }
            //当前是boss
            if (Data.nowLevel == Data.nowLevelOnNumber && Data.nowLevel % 5 == 0)
            {
                level_image[nowLv].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_now_boss");
                level_number[nowLv].text = string.Empty;
            }
            else
            {
                level_image[nowLv].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Level", "lv_now");
                level_number[nowLv].text = (round * 5 + nowLv + 1).ToString();
            }
            // le_anim is the marker that sits on the current slot. Update also moves it there
            // every frame.
            le_anim.position = level_image[nowLv].transform.position;
        }
    }

    #region 控制tab图标
    /// <summary>
    /// While in combat the marker follows slot nowLevel − 1, wrapped every five for levels above 5;
    /// for example, level 7 puts it on slot 1. Outside combat it sits on slot 0.
    /// </summary>
    void Update()
    {
        if (Variable.IsCombat)
        {
            if (Data.nowLevel <= 5)
            {
                if (le_anim.position != level_image[Data.nowLevel - 1].transform.position)
                {
                    le_anim.position = level_image[Data.nowLevel - 1].transform.position;
                }
            }
            else
            {
                if (le_anim.position != level_image[(Data.nowLevel - 1) % 5].transform.position)
                {
                    le_anim.position = level_image[(Data.nowLevel - 1) % 5].transform.position;
                }
            }
        }
        else
        {
            if (le_anim.position != level_image[0].transform.position)
            {
                le_anim.position = level_image[0].transform.position;
            }
        }
        // After guidance step 7, the hero button's dot is shown while Data.h holds more heroes
        // than Variable.heroNamber and heroNamber is below 6. Earlier it stays hidden.
        if (Data.GuidanceID > 7)
        {
            if (Data.h.Count > Variable.heroNamber && Variable.heroNamber < 6)
            {
                if (!heroDian.activeSelf)
                {
                    heroDian.SetActive(true);
                }
            }
            else
            {
                if (heroDian.activeSelf)
                {
                    heroDian.SetActive(false);
                }
            }
        }
        else
        {
            if (heroDian.activeSelf)
            {
                heroDian.SetActive(false);
            }
        }
        // The next-level hint fades in at 0.7 alpha per second (about 1.4 s) and out at 1 per
        // second. It uses unscaled time, so the 2× time scale set below does not speed it up.
        if (nextLvImage.transform.parent.gameObject.activeSelf)
        {
            if (nextLvImageA == 0)
            {
                nextLvImage_1.alpha = Mathf.Min(nextLvImage_1.alpha + Time.unscaledDeltaTime * 0.7f, 1);
                if (nextLvImage_1.alpha == 1)
                {
                    nextLvImageA = 1;
                }
            }
            else if (nextLvImageA == 1)
            {
                nextLvImage_1.alpha = Mathf.Max(nextLvImage_1.alpha - Time.unscaledDeltaTime * 1f, 0);
                if (nextLvImage_1.alpha == 0)
                {
                    nextLvImageA = 0;
                }
            }
        }

        //转生按钮闪动
        if (RebirthBtn.gameObject.activeSelf)
        {
            if (RebirthBtn_A == 0)
            {
                RebirthBtn_1.alpha = Mathf.Min(RebirthBtn_1.alpha + Time.unscaledDeltaTime * 0.7f, 1);
                if (RebirthBtn_1.alpha == 1)
                {
                    RebirthBtn_A = 1;
                }
            }
            else if (RebirthBtn_A == 1)
            {
                RebirthBtn_1.alpha = Mathf.Max(RebirthBtn_1.alpha - Time.unscaledDeltaTime * 1f, 0);
                if (RebirthBtn_1.alpha == 0)
                {
                    RebirthBtn_A = 0;
                }
            }
        }

        //风险提示
        if (riskTip.gameObject.activeSelf)
        {
            if (_a_riskTip == 1)
            {
                riskTip.alpha = Mathf.Max(riskTip.alpha + _a_riskTip * Time.unscaledDeltaTime, 0);
                if (riskTip.alpha == 1)
                {
                    _a_riskTip = -1;
                }
            }
            else if (_a_riskTip == -1)
            {
                riskTip.alpha = Mathf.Min(riskTip.alpha + _a_riskTip * Time.unscaledDeltaTime, 1);
                if (riskTip.alpha == 0)
                {
                    _a_riskTip = 1;
                }
            }
        }
        // 快捷面板显示
        if (showParent.childCount == 0 && Data.occupyNumber > 0 && Data.occupyNumber < 7)
        {
            if (isShow)
            {
                if (_a_showHeroInfo == 1)
                {
                    // The first hint moves at 0.5 alpha per second (about 2 s each way). The
                    // second, below, moves at 1 per second.
                    showHeroInfo_TiShi.alpha = Mathf.Max(showHeroInfo_TiShi.alpha + _a_showHeroInfo * Time.unscaledDeltaTime * 0.5f, 0);
                    if (showHeroInfo_TiShi.alpha == 1)
                    {
                        _a_showHeroInfo = -1;
                    }
                }
                else if (_a_showHeroInfo == -1)
                {
                    showHeroInfo_TiShi.alpha = Mathf.Min(showHeroInfo_TiShi.alpha + _a_showHeroInfo * Time.unscaledDeltaTime * 0.5f, 1);
                    if (showHeroInfo_TiShi.alpha == 0)
                    {
                        _a_showHeroInfo = 1;
                    }
                }

                if (_a_showHeroInfo1 == 1)
                {
                    showHeroInfo_TiShi1.alpha = Mathf.Max(showHeroInfo_TiShi1.alpha + _a_showHeroInfo1 * Time.unscaledDeltaTime, 0);
                    if (showHeroInfo_TiShi1.alpha == 1)
                    {
                        _a_showHeroInfo1 = -1;
                    }
                }
                else if (_a_showHeroInfo1 == -1)
                {
                    showHeroInfo_TiShi1.alpha = Mathf.Min(showHeroInfo_TiShi1.alpha + _a_showHeroInfo1 * Time.unscaledDeltaTime, 1);
                    if (showHeroInfo_TiShi1.alpha == 0)
                    {
                        _a_showHeroInfo1 = 1;
                    }
                }
            }
            else
            {
                if (showHeroInfo_TiShi.alpha != 0)
                {
                    showHeroInfo_TiShi.alpha = 0;
                }
                if (showHeroInfo_TiShi1.alpha != 0)
                {
                    showHeroInfo_TiShi1.alpha = 0;
                }
            }
        }
        else
        {
            if (showHeroInfo_TiShi.alpha != 0)
            {
                showHeroInfo_TiShi.alpha = 0;
            }
            if (showHeroInfo_TiShi1.alpha != 0)
            {
                showHeroInfo_TiShi1.alpha = 0;
            }
        }

        //如果有倍速元素
        if (NewEquipManager.isAddTime)
        {
            if(!mask.activeSelf)
            {
                // The checks only move from exactly 1 or exactly 2, so any other time scale set
                // elsewhere is left as it is here.
                if(Data.AddTime_x2_time > 0 && Time.timeScale == 1)
                {
                    Time.timeScale = 2;
                }
                else if(Data.AddTime_x2_time < 0 && Time.timeScale == 2)
                {
                    Time.timeScale = 1;
                }
            }
            else
            {
                if(Time.timeScale != 1)
                {
                    Time.timeScale = 1;
                }
            }
        }
    }
    #endregion

    #region 更新slider
    /// <summary>
    /// Boss levels and tutorial level 3 only move the slider, and the boss label appears once kills
    /// reach the maximum. Other levels clamp the count and show it as text; for example, 12 kills
    /// of 10 become 10 and show "10/10".
    /// </summary>
    public void UpdateLevelSlider()
    {
        if (Variable.IsCombat)
        {
            if (Data.nowLevel % 5 == 0 || (Data.nowLevel == 3 && Data.occupyNumber == 0))
            {
                if (nowKills >= maxKills)
                {
                    level_slider.value = nowKills;
                    level_text.text = "击退Boss";
                }
                else
                {
                    level_slider.value = nowKills;
                }
            }
            else
            {
                nowKills = Mathf.Min(maxKills, nowKills);
                level_slider.value = nowKills;
                level_text.text = nowKills + "/" + maxKills;
                if (nowKills >= maxKills)
                {
                    // A full bar during the first guidance step, before the isOne[3] event,
                    // triggers POPGuidance's G_1_21 prompt.
                    if (Data.GuidanceID == 0 && !Data.isOne[3])
                    {
                        POPGuidance.Ins.G_1_21();
                    }
                }
                if (Data.occupyNumber == 0 && Data.nowLevel == 3)
                {
                    level_slider.value = 0;
                    level_text.text = "击退Boss";
                }
            }
        }
    }
    #endregion

    #region 技能更新和使用
    /// <summary>
    /// StopAllCoroutines stops every coroutine on this behaviour. That includes all cooldown
    /// chains, pending hurt-text shrinks and a pending RebirthHid. Cooldowns are then resumed from
    /// the remaining times stored in Data.HeroSkillCD.
    /// </summary>
    public void UpdateSkillBtn()
    {
        StopAllCoroutines();
        for (int i = 0; i < Data.place_hero.GetLength(0); i++)
        {
            for (int j = 0; j < Data.place_hero.GetLength(1); j++)
            {
                // There are four cases per slot. No hero placed gives the blank sprite, disabled.
                // A placed hero with no Variable.rowHero goes through CloseSkill. A locked skill
                // gives the blank sprite, disabled. An unlocked skill gets its icon and either a
                // resumed cooldown or an enabled button.
                if (Data.place_hero[i, j] != null)
                {
                    if (Variable.rowHero[i, j] != null)
                    {
                        //解锁技能
                        if (Variable.rowHero[i, j].isSkill)
                        {
                            skill_image[i, j].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", Variable.rowHero[i, j].h.skill[10][0]);
                            // CD中
                            if (Data.HeroSkillCD[Data.place_hero[i, j]] > 0)
                            {
                                Log.L(Variable.rowHero[i, j].h.Name + "技能CD" + Data.HeroSkillCD[Variable.rowHero[i, j].h.ID]);
                                float cdMax = Variable.rowHero[i, j].SkillCDTime;
                                DicSkillCD[Variable.rowHero[i, j].h.ID] = ICD(Data.place_hero[i, j], Data.HeroSkillCD[Data.place_hero[i, j]], cdMax, i, j);
                                // StartCoroutine cannot start a coroutine on an inactive object.
                                // When the panel is hidden, the enumerator is only stored, and the
                                // button stays disabled with its mask shown.
                                if (gameObject.activeSelf)
                                {
                                    StartCoroutine(DicSkillCD[Variable.rowHero[i, j].h.ID]);
                                }
                                skill_btn[i, j].enabled = false;
                                CD_image[i, j].gameObject.SetActive(true);
                            }
                            //不在CD中
                            else
                            {
                                skill_btn[i, j].enabled = true;
                                CD_image[i, j].gameObject.SetActive(false);
                            }
                            CD_text[i, j].gameObject.SetActive(true);

                            //技能按钮委托
                            Hero H = Variable.rowHero[i, j];
                            Button skillBtn = skill_btn[i, j];
                            GameObject cdMask = CD_image[i, j].gameObject;
                            int _i = i;
                            int _j = j;
                            // Old listeners are removed first, so calling UpdateSkillBtn
                            // repeatedly leaves exactly one cast handler per button.
                            skill_btn[i, j].onClick.RemoveAllListeners();
                            skill_btn[i, j].onClick.AddListener(delegate
                            {
                                Log.E("技能CD最大时间");
                                // Outside combat the cooldown is halved; for example, a 20 s
                                // cooldown becomes 10 s. The chain is started before OnSkill is
                                // called.
                                float cdMax = Variable.rowHero[_i, _j].SkillCDTime;
                                if (!Variable.IsCombat)
                                {
                                    cdMax = cdMax * 0.5f;
                                    Log.E("副本模式下CD减半");
                                }
                                DicSkillCD[H.h.ID] = ICD(H.h.ID, cdMax, cdMax, _i, _j);
                                StartCoroutine(DicSkillCD[H.h.ID]);
                                skillBtn.enabled = false;
                                cdMask.SetActive(true);
                                Variable.rowHero[_i, _j].OnSkill();
                            });
                            // A dead hero's unlocked, ready skill is shown as unusable through
                            // CloseSkill.
                            if (Variable.rowHero[i, j].isDie)
                            {
                                CloseSkill(i, j, Data.place_hero[i, j]);
                            }
                        }
                        else
                        {
                            Log.L(Variable.rowHero[i, j].h.Name + "技能未解锁");
                            skill_image[i, j].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                            skill_btn[i, j].enabled = false;
                            CD_image[i, j].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        CloseSkill(i, j, Data.place_hero[i, j]);
                    }
                }
                else
                {
                    skill_image[i, j].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                    skill_btn[i, j].enabled = false;
                    CD_image[i, j].gameObject.SetActive(false);
                }
            }
        }
        ASInit();
    }

    /// <summary>
    /// Rebinds one slot's icon and click handler for hero h without starting or resetting any
    /// cooldown. A null h leaves the slot unchanged.
    /// </summary>
    public void SetSkillBtn(int i, int j, Hero h)
    {
        if (h != null)
        {
            skill_image[i, j].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", h.h.skill[10][0]);
            skill_btn[i, j].enabled = true;
            Button skillBtn = skill_btn[i, j];
            GameObject cdMask = CD_image[i, j].gameObject;
            int _i = i;
            int _j = j;
            skill_btn[i, j].onClick.RemoveAllListeners();
            skill_btn[i, j].onClick.AddListener(delegate
            {
                Log.E("技能CD最大时间");
                float cdMax = h.SkillCDTime;
                if (!Variable.IsCombat)
                {
                    cdMax = cdMax * 0.5f;
                    Log.E("副本模式下CD减半");
                }
                DicSkillCD[h.h.ID] = ICD(h.h.ID, cdMax, cdMax, _i, _j);
                StartCoroutine(DicSkillCD[Variable.rowHero[i, j].h.ID]);
                skillBtn.enabled = false;
                cdMask.SetActive(true);
                h.OnSkill();
            });
        }
    }
    /// <summary>
    /// 三国技能关闭
    /// </summary>
    public void CloseSkill(int i, int j, string heroID)
    {
        // Acts only for heroes at HeroLv 10 or more whose cooldown has finished. It disables the
        // button and shows the full mask (fillAmount 1) without a countdown text. Other heroes'
        // slots are left as they are.
        Log.E("判断技能是否解锁");
        if (Data.HeroLv[heroID] >= 10)
        {
            if (Data.HeroSkillCD[heroID] <= 0)
            {
                skill_btn[i, j].enabled = false;
                CD_image[i, j].gameObject.SetActive(true);
                CD_text[i, j].gameObject.SetActive(false);
                CD_image[i, j].fillAmount = 1;
            }
        }
    }

    /// <summary>
    /// 手动停止CD进程，阵营改变技能CD没了
    /// </summary>
    public void StopSkillCD(string heroID)
    {
        // Because ICD replaces itself every frame and stores each new step in DicSkillCD before
        // starting it, the stored entry is always the running step. Stopping it ends the whole
        // chain.
        if (DicSkillCD.ContainsKey(heroID))
        {
            StopCoroutine(DicSkillCD[heroID]);
        }
    }
    /// <summary>
    /// Each call is one frame of a cooldown: it waits a frame, subtracts unscaled time, and updates
    /// the text, fill and saved time. For example, cd 3, maxCD 10 and a 0.02 s frame give 2.98 and
    /// a fill of 0.298. Because the time is unscaled, the 2× time scale does not shorten cooldowns.
    /// </summary>
    IEnumerator ICD(string heroID, float cd, float maxCD, int _i, int _j)
    {
        yield return null;
        skill_btn[_i, _j].enabled = false;
        cd -= Time.unscaledDeltaTime;
        CD_text[_i, _j].text = Tools.CDText(cd);
        CD_image[_i, _j].fillAmount = cd / maxCD;
        // The remaining time is saved every frame, so UpdateSkillBtn can resume the cooldown after
        // StopAllCoroutines or after the panel is disabled.
        Data.HeroSkillCD[heroID] = cd;
        // When the cooldown ends, an empty slot goes through CloseSkill and a filled slot is
        // re-enabled with its mask hidden.
        if (cd <= 0)
        {
            //代表该挂已经下掉
            if (Variable.rowHero[_i, _j] == null)
            {
                CloseSkill(_i, _j, heroID);
            }
            else
            {
                skill_btn[_i, _j].enabled = true;
                CD_image[_i, _j].gameObject.SetActive(false);
            }
            // With both auto-cast flags set and a hero in the slot, a new full cooldown starts
            // straight away and the skill fires, so the skill keeps casting every cooldown.
            if (Data.isAutomatSkill && Data.isPayAutomatSkill && Variable.rowHero[_i, _j] != null)
            {
                Hero H = Variable.rowHero[_i, _j];
                float cdMax = H.SkillCDTime;
                DicSkillCD[H.h.ID] = ICD(H.h.ID, cdMax, cdMax, _i, _j);
                StartCoroutine(DicSkillCD[H.h.ID]);
                skill_btn[_i, _j].enabled = false;
                CD_image[_i, _j].gameObject.SetActive(true);
                H.OnSkill();
            }
        }
        else
        {
            // Not finished yet: the next one-frame step is stored under the same ID and started.
            DicSkillCD[heroID] = ICD(heroID, cd, maxCD, _i, _j);
            StartCoroutine(DicSkillCD[heroID]);
        }
    }

    #endregion

    #region 伤害文本动画
    // 设置伤害文本动画
    // isAdd：加减 color：颜色
    public void TextAnim(Vector3 pos, string hurtString, bool isAdd, EnumType.IColor color)
    {
        // The text object comes from a pool, so its scale and parent are reset on each use. Colour
        // r is red and g is green. y is orange and rises 1.5 units instead of 0.6. Other values
        // keep new Color().
        Text hurtText = ZXResourceManager.Instance.SpawnObj("HurtText").GetComponent<Text>();
        Vector2 EndPos = new Vector2();
        Color _color = new Color();
        EndPos = new Vector2(pos.x, pos.y + 0.6f);
        switch (color)
        {
            case EnumType.IColor.r:
                _color = Color.red;
                break;
            case EnumType.IColor.g:
                _color = new Color(140f / 255f, 246f / 255f, 76f / 255f);
                break;
            case EnumType.IColor.y:
                _color = new Color(255f / 255f, 175f / 255f, 63f / 255f);
                EndPos = new Vector2(pos.x, pos.y + 1.5f);
                break;
            default:
                break;
        }
        hurtText.color = _color;
        if (isAdd)
        {
            hurtText.text = "+" + hurtString;
        }
        else
        {
            hurtText.text = "-" + hurtString;
        }
        hurtText.transform.SetParent(HurtParent);
        hurtText.transform.localScale = Vector3.one;
        hurtText.transform.position = pos;

        // The shrink to 0.6 scale starts after 0.5 s of real time and lasts 0.5 s. It is only
        // started while the panel is active.
        if (gameObject.activeSelf)
        {
            StartCoroutine(IHurtText(hurtText.transform));
        }
        // The text drifts to EndPos over 1 s and is returned to the pool when the move completes.
        hurtText.transform.DOMove(EndPos, 1f).onComplete = delegate
        {
            ZXResourceManager.Instance.DespawnObj(hurtText.gameObject);
        };
    }

    IEnumerator IHurtText(Transform hurtText)
    {
        yield return new WaitForSecondsRealtime(0.5f);
        hurtText.transform.DOScale(Vector3.one * 0.6f, 0.5f);
    }
    #endregion

    #region Show、Hide
    /// <summary>
    /// These Unity null checks also cover destroyed objects. Show reverses Hide's mask and music
    /// pause, and activates the panel first if needed.
    /// </summary>
    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        if (mask)
        {
            mask.SetActive(false);
        }
        if (BGM)
        {
            BGM.UnPause();
        }
    }

    /// <summary>
    /// Hiding also snaps the hero panel closed without animation and resets the toggle arrow to
    /// "up", so it matches the closed state the next time the panel is shown.
    /// </summary>
    public void Hide()
    {
        if (mask)
        {
            mask.SetActive(true);
        }
        if (BGM)
        {
            BGM.Pause();
        }
        if (HeroInfo)
        {
            HeroInfo.SetParent(hideParent);
            HeroInfo.localPosition = Vector3.zero;
        }
        if (showHeroInfo_Image)
        {
            if (showHeroInfo_Image.sprite.name != "up")
            {
                showHeroInfo_Image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "up");
            }
        }
    }
    /// <summary>
    /// Deactivates the panel after 0.6 s of real time. An UpdateSkillBtn call during that wait
    /// would cancel it through StopAllCoroutines.
    /// </summary>
    public void RebirthHid()
    {

        StartCoroutine(ITimeSetActive());
    }

    IEnumerator ITimeSetActive()
    {
        yield return new WaitForSecondsRealtime(0.6f);
        gameObject.SetActive(false);
    }
    #endregion

    // 设置是否显示快捷升级
    public void SetIsShow()
    {
        // isShow becomes true as soon as one placed hero can afford its next level. The cost is
        // DataList.LvData[lvIndex][2] × that hero's money, compared with Goods.GetJG, and a hero
        // already on the last LvData row is excluded. For example, with 100 rows, a hero at level
        // 99 (or above, capped to 99) is skipped.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Data.place_hero[i, j] != null)
                {
                    int lvIndex = Mathf.Min(DataList.LvData.Count - 1, Data.HeroLv[Data.place_hero[i, j]]);
                    if (Goods.GetJG >= DataList.LvData[lvIndex][2] * DataList.HeroData[Data.place_hero[i, j]].money && lvIndex != DataList.LvData.Count - 1)
                    {
                        isShow = true;
                        return;
                    }
                }
            }
        }
        isShow = false;
    }

    void ShowOrHideHeroInfo()
    {
        // Guidance bookkeeping comes first. At step 0 past level 1 in city 0, the prompt is
        // closed. At step 1, both guidance overlays are closed and isShow is cleared.
        if (Data.GuidanceID == 0)
        {
            if (Data.nowLevel != 1)
            {
                if (Data.occupyNumber == 0)
                {
                    POPGuidance.Ins.CloseG(false);
                    if(!Data.isOne[4])
                    {
                        Data.isOne[4] = true;
                        if(SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEventAndSave("04点击快捷升级");
                        }
                    }
                }
            }
        }
        else if (Data.GuidanceID == 1)
        {
            if(!Data.isOne[6])
            {
                Data.isOne[6] = true;
                if(SanGuoStatistics.Ins != null)
                {
                    SanGuoStatistics.Ins.OnEventAndSave("06关闭界面");
                }
            }
            POPGuidance.Ins.CloseG(false);
            NewPOPHeroInfo.Ins.CloseG();
            isShow = false;
        }

        // Open panel, so close it. The toggle is disabled during the 0.5 s move so a second click
        // cannot start a conflicting tween. Reparenting keeps the world position, so DOLocalMove
        // to zero slides the panel from where it was.
        if (showParent.childCount > 0)
        {
            showHeroInfo.enabled = false;
            HeroInfo.SetParent(hideParent);
            if (showHeroInfo_Image.sprite.name != "up")
            {
                showHeroInfo_Image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "up");
            }
            HeroInfo.DOLocalMove(Vector3.zero, 0.5f).onComplete = delegate
            {
                // NewPOPHeroInfo is hidden only after the panel has finished sliding closed.
                NewPOPHeroInfo.Ins.gameObject.SetActive(false);
                showHeroInfo.enabled = true;
            };
        }
        else
        {
            // Closed panel, so open it. NewPOPHeroInfo is activated before the slide. When the
            // slide finishes, the early-guidance case continues with G_1_32.
            showHeroInfo.enabled = false;
            HeroInfo.SetParent(showParent);
            NewPOPHeroInfo.Ins.gameObject.SetActive(true);
            HeroInfo.DOLocalMove(Vector3.zero, 0.5f).onComplete = delegate
            {
                showHeroInfo.enabled = true;
                if (Data.GuidanceID == 0)
                {
                    if (Data.nowLevel != 1)
                    {
                        if (Data.occupyNumber == 0)
                        {
                            POPGuidance.Ins.G_1_32();
                        }
                    }
                }
            };
            if (showHeroInfo_Image.sprite.name != "down")
            {
                showHeroInfo_Image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "down");
            }
        }
    }
    void OnDisable()
    {
        // Disabling the panel snaps it to the closed spot and resets the arrow, matching Hide.
        HeroInfo.SetParent(hideParent);
        HeroInfo.localPosition = Vector3.zero;
        if (showHeroInfo_Image.sprite.name != "up")
        {
            showHeroInfo_Image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "up");
        }
    }

    /// <summary>
    /// 展示风险提示
    /// </summary>
    /// <param name="isOn">是否显示</param>
    public void ShowRiskTip(bool isOn)
    {
        // Counts the occupied Variable.rowHero slots. With 3 or fewer heroes the tip is shown only
        // when isOn is true, and with isOn false it is left as it is. With 4 or more it is hidden
        // whatever isOn is.
        int heroNumer = 0;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    heroNumer += 1;
                }
            }
        }
        if (heroNumer <= 3)
        {
            if (!riskTip.gameObject.activeSelf)
            {
                if (isOn)
                {
                    riskTip.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (riskTip.gameObject.activeSelf)
            {
                riskTip.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 风险提示提示
    /// </summary>
    public void HintRiskTip()
    {
        // Hides the risk tip if it is showing. ShowRiskTip or the next OnEnable decide whether it
        // appears again.
        if (riskTip.gameObject.activeSelf)
        {
            riskTip.gameObject.SetActive(false);
        }
    }

    #region 转生步骤1.0
    public Transform RebirthBtnT
    {
        get
        {
            return RebirthBtn.transform;
        }
    }
    void RebirthBtnInit()
    {
        // RebirthBtn is Buttons' child 3, and its child 0 holds the CanvasGroup that Update
        // blinks.
        RebirthBtn = Buttons.GetChild(3).GetComponent<Button>();
        RebirthBtn_1 = RebirthBtn.transform.GetChild(0).GetComponent<CanvasGroup>();
    }
    #endregion

    #region 自动施法
    public void ASInit()
    {
        // Runs on each OnEnable and at the end of UpdateSkillBtn. When both auto-cast flags are
        // set, every slot with a hero, an unlocked skill and a finished cooldown starts a full
        // cooldown chain and casts at once.
        if (Data.isAutomatSkill)
        {
            //提高用户留存
            if (Data.isPayAutomatSkill)
            {
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // The cooldown is looked up through Data.place_hero's ID for the slot,
                        // while the chain is stored under the hero's h.ID, the same keys
                        // UpdateSkillBtn uses.
                        if (Variable.rowHero[i, j] != null && Variable.rowHero[i, j].isSkill && Data.HeroSkillCD[Data.place_hero[i, j]] <= 0)
                        {
                            int _i = i;
                            int _j = j;
                            Hero H = Variable.rowHero[_i, _j];
                            float cdMax = H.SkillCDTime;
                            DicSkillCD[H.h.ID] = ICD(H.h.ID, cdMax, cdMax, _i, _j);
                            StartCoroutine(DicSkillCD[H.h.ID]);
                            skill_btn[_i, _j].enabled = false;
                            CD_image[_i, _j].gameObject.SetActive(true);
                            H.OnSkill();
                        }
                    }
                }
            }
        }
    }
    #endregion
}
