/*
 * Drives the hero detail screen: it binds a fixed prefab hierarchy, builds one selectable list
 * entry per row of DataList.HeroData, and redraws the panel for the hero in nowHeroID whenever an
 * entry is toggled, the panel is enabled, or an upgrade, deploy or rest action completes.
 * UpdateHeroInfo is the central refresh. It reads ownership from Data.h, levels from Data.HeroLv,
 * battle slots from the 2×3 Data.place_hero grid and live units from Variable.rowHero, then fills
 * stats, equipment, skill icon and the ability and formation-state lists. AddLvNumber picks the
 * level step (+1, +10 or the most the JG balance affords) and stores its cost in jg, which
 * HeroLvUp later spends. The cost must therefore be computed for the current hero and step before
 * the upgrade button is pressed. The ability and state lists each start from one template row and
 * grow by cloning when more rows are needed.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MelneLix;

public class UIHeroInfo : UIBase
{
    /// <summary>
    /// Assigned in Awake so other screens can reach this panel; it holds whichever instance ran
    /// Awake last.
    /// </summary>
    public static UIHeroInfo Ins;
    /// <summary>
    /// The section transforms are bound by child index in Init, so reordering the prefab's children
    /// binds them to different objects.
    /// </summary>
    private Transform Buttons;
    private Transform Info;
    private Transform HeroTog;
    private Transform HeroInfo;
    private Transform HeroOtherInfo;
    [NonSerialized]
    public Text JB_UIHeroInfo;//金币
    [NonSerialized]
    public Text JG_UIHeroInfo;//军功
    [NonSerialized]
    public Text ZL_UIHeroInfo;//战力

    private Button return_btn;//返回按钮
    private Button lvNum_btn;//等级
    private Text combat_btn_t;
    private Text lvNum_text;
    private Transform heroComtent;//武将列表
    private GameObject heroItem;
    /// <summary>
    /// The hero list's ScrollRect; the deploy handler re-enables it during guidance step 5.
    /// </summary>
    [NonSerialized]
    public ScrollRect YinDao;

    /// <summary>
    /// One in-battle marker per list entry, indexed by hero index; UpdateHeroInfo lights the
    /// markers for every hero found in Data.place_hero.
    /// </summary>
    [NonSerialized]
    public GameObject[] heroState;
    private Image heroImage;//立绘
    private Image prof;
    private Image FSSLImage;//兵种、属性、门戟
    private Text heroName;//武将姓名


    private Text heroLv;//等级
    private Text heroPo;
    private Text heroHP;//兵力
    private Text heroAtt;//攻击
    private Text heroAsp;//攻速
    private Text heroHpAdd;//兵力增加
    private Text heroAttAdd;//攻击增加

    private GameObject isFighting;//出战状态
    private Transform heroStateContent;
    private Transform heroAbilityContent;
    private Text jgJs_Info;
    /// <summary>
    /// AbilityItem, AbilityLv and AbilityInfo are parallel lists, so index k in each refers to the
    /// same row. Element 0 is the template row bound in Init, and clones are appended to all three
    /// together.
    /// </summary>
    private List<GameObject> AbilityItem = new List<GameObject>();
    private List<Text> AbilityLv = new List<Text>();
    private List<Text> AbilityInfo = new List<Text>();
    /// <summary>
    /// StateItem and StateHeroNameAndInfo are parallel in the same way: element 0 is the template
    /// row bound in Init.
    /// </summary>
    private List<GameObject> StateItem = new List<GameObject>();
    private List<Text> StateHeroNameAndInfo = new List<Text>();
    private List<GameObject> state = new List<GameObject>();
    private List<GameObject> ability = new List<GameObject>();
    private Text lvUpInfo;
    private Text jg_text;//军功
    private Button lvUp_btn;//升级
    private Button combat_btn;//出战/休息
    /// <summary>
    /// Four equipment slots; slot k shows the hero's equipID[k] when the player holds that
    /// equipment.
    /// </summary>
    private Image[] equip_grade = new Image[4];//装备
    private Image[] equip_image = new Image[4];//装备
    private Text[] equip_lv = new Text[4];//装备
    private GameObject isOff;//技能冷却
    private Image skillImage;
    private Text skillInfo;
    private Button stateBtn;//状态按钮
    /// <summary>
    /// Level-step indicators: none lit at +1, the first lit at +10, both lit at MAX.
    /// </summary>
    private GameObject[] lvBG = new GameObject[2];
    /// <summary>
    /// Index 0 is the formation-state tab and index 1 is the ability tab inside HeroOtherInfo.
    /// </summary>
    private GameObject[] togs_gameObject = new GameObject[2];
    /// <summary>
    /// Index 0 is visible while the hero panel shows, and index 1 while the formation panel shows.
    /// </summary>
    private GameObject[] stateImage = new GameObject[2];
    private GameObject HeroOtherInfoBG;
    /// <summary>
    /// Step mode: 1 means +1 level, 2 means +10, 3 means the most levels the JG balance affords.
    /// AddLvNumber(false) advances it 1→2→3→1.
    /// </summary>
    private int lvNumMode = 1;
    private Text forConditions;
    private GameObject heroLvUpInfo;
    [NonSerialized]
    public string nowHeroID;//目前武将界面的武将ID
    private bool isHave;//是否拥有该武将
    /// <summary>
    /// Number of levels the next upgrade adds; set by AddLvNumber and read by the cost, preview and
    /// upgrade code.
    /// </summary>
    private int AddLv;//升级等级
    [NonSerialized]
    public GameObject[] dianHero;//未出场武将中的小点

    /// <summary>
    /// Set by HeroLvUp to record whether the upgraded hero was found in Data.place_hero.
    /// </summary>
    private bool isOn;
    /// <summary>
    /// JG cost of raising nowHeroID by AddLv levels. AddLvNumber and UpdateHeroInfo write it, and
    /// HeroLvUp deducts it.
    /// </summary>
    private double jg;

    /// <summary>
    /// nowHeroID and AddLv are seeded before Init and BtnInit. BtnInit switches the first list
    /// toggle on, and its listener can immediately refresh the panel with these values and the
    /// widgets Init binds, so Init must run before BtnInit.
    /// </summary>
    private void Awake()
    {
        Ins = this;
        nowHeroID = "0";
        AddLv = 1;
        Init();
        BtnInit();
    }

    /// <summary>
    /// Runs on every activation after Awake. It redraws the current hero and always returns to the
    /// hero panel rather than the formation panel.
    /// </summary>
    private void OnEnable()
    {
        UpdateHeroInfo();
        SetState(true);
    }

    private void Start()
    {
        // Refreshes the currency labels, then lights the dot of each list entry flagged in
        // Variable.newHero. Index i addresses dianHero, which has DataList.HeroData.Count slots,
        // so newHero must not be longer than that.
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateJG();
        for (int i = 0; i < Variable.newHero.Length; i++)
        {
            if (Variable.newHero[i])
            {//有新武将（未出战或部队未解锁）
                dianHero[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Child 0 is the background holder (its child 3 becomes HeroOtherInfoBG); children 1 to 5
        // are the sections bound here.
        Info = transform.GetChild(1);
        Buttons = transform.GetChild(2);
        HeroTog = transform.GetChild(3);
        HeroInfo = transform.GetChild(4);
        HeroOtherInfo = transform.GetChild(5);
        YinDao = HeroTog.GetComponent<ScrollRect>();
        JB_UIHeroInfo = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        JG_UIHeroInfo = Info.GetChild(1).GetChild(1).GetComponent<Text>();
        ZL_UIHeroInfo = Info.GetChild(2).GetChild(1).GetComponent<Text>();
        return_btn = Buttons.GetChild(0).GetComponent<Button>();
        lvNum_btn = Buttons.GetChild(1).GetComponent<Button>();
        lvNum_text = lvNum_btn.transform.GetChild(1).GetComponent<Text>();
        lvUp_btn = HeroInfo.GetChild(6).GetComponent<Button>();
        combat_btn = HeroInfo.GetChild(7).GetComponent<Button>();
        combat_btn_t = combat_btn.transform.GetChild(0).GetComponent<Text>();

        // Both step indicators start hidden, matching the initial step mode 1.
        lvBG[0] = lvNum_btn.transform.GetChild(0).GetChild(0).gameObject;
        lvBG[1] = lvNum_btn.transform.GetChild(0).GetChild(1).gameObject;

        lvBG[0].SetActive(false);
        lvBG[1].SetActive(false);

        heroComtent = HeroTog.GetChild(0).GetChild(0);
        // The first child of the list content is the entry template; BtnInit clones it once per
        // hero and then destroys it.
        heroItem = heroComtent.GetChild(0).gameObject;

        togs_gameObject[0] = HeroOtherInfo.GetChild(1).gameObject;
        togs_gameObject[1] = HeroOtherInfo.GetChild(2).gameObject;

        heroStateContent = togs_gameObject[0].transform.GetChild(0)
            .GetChild(0);
        heroAbilityContent = togs_gameObject[1].transform.GetChild(0)
            .GetChild(0);

        #region Ability能力
        // The existing first ability row serves both as the clone template and as the first
        // displayed row. It stays hidden until UpdateLvUpInfo fills it.
        AbilityItem.Add(togs_gameObject[1].transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
        AbilityLv.Add(AbilityItem[0].transform.GetChild(0).GetComponent<Text>());
        AbilityInfo.Add(AbilityItem[0].transform.GetChild(1).GetComponent<Text>());
        AbilityItem[0].SetActive(false);

        // The formation panel and its background start hidden together; SetState always toggles
        // them as a pair.
        HeroOtherInfoBG = transform.GetChild(0).GetChild(3).gameObject;
        HeroOtherInfoBG.SetActive(false);
        HeroOtherInfo.gameObject.SetActive(false);
        #endregion

        stateBtn = Buttons.GetChild(2).GetComponent<Button>();
        stateImage[0] = stateBtn.transform.GetChild(0).gameObject;
        stateImage[1] = stateBtn.transform.GetChild(1).gameObject;
        // Only the hero-panel icon starts visible, consistent with the hero panel being shown.
        stateImage[1].SetActive(false);

        #region State部队状态
        // Like the ability list, the first state row is the template and first row, and it is
        // hidden until UpdateHeroState uses it.
        StateItem.Add(togs_gameObject[0].transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
        StateHeroNameAndInfo.Add(StateItem[0].transform.GetChild(0).GetComponent<Text>());
        StateItem[0].SetActive(false);
        #endregion

        heroImage = HeroInfo.GetChild(0).GetChild(0).GetComponent<Image>();
        prof = HeroInfo.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
        FSSLImage = HeroInfo.GetChild(0).GetChild(3).GetComponent<Image>();

        heroName = HeroInfo.GetChild(0).GetChild(1).GetComponent<Text>();
        isFighting = HeroInfo.GetChild(0).GetChild(2).gameObject;

        heroLv = HeroInfo.GetChild(1).GetChild(0).GetComponent<Text>();
        heroPo = HeroInfo.GetChild(1).GetChild(1).GetComponent<Text>();
        heroHP = HeroInfo.GetChild(1).GetChild(2).GetComponent<Text>();
        heroAtt = HeroInfo.GetChild(1).GetChild(3).GetComponent<Text>();
        heroAsp = HeroInfo.GetChild(1).GetChild(4).GetComponent<Text>();
        heroHpAdd = HeroInfo.GetChild(1).GetChild(5).GetComponent<Text>();
        heroAttAdd = HeroInfo.GetChild(1).GetChild(6).GetComponent<Text>();

        #region 状态
        // Collects every child under the state content, template row included, as it exists at
        // this moment.
        foreach (Transform item in heroStateContent)
        {
            state.Add(item.gameObject);
        }
        #endregion

        #region 能力
        foreach (Transform item in heroAbilityContent)
        {
            ability.Add(item.gameObject);
        }
        #endregion

        lvUpInfo = HeroInfo.GetChild(4).GetChild(0).GetComponent<Text>();
        //武将等级-升级军功
        jg_text = HeroInfo.GetChild(4).GetChild(1).GetComponent<Text>();
        //武将技能
        skillImage = HeroInfo.GetChild(3).GetChild(0).GetComponent<Image>();
        isOff = HeroInfo.GetChild(3).GetChild(0).GetChild(0).gameObject;
        skillInfo = HeroInfo.GetChild(3).GetChild(1).GetComponent<Text>();
        //出战条件
        forConditions = HeroInfo.GetChild(5).GetComponent<Text>();
        //军功介绍
        jgJs_Info = HeroInfo.GetChild(8).GetComponent<Text>();

        // For slot i, HeroInfo child 2's child i holds the grade frame. Its child 0 is the item
        // icon, and its child 1's child 0 is the enhancement text.
        for (int i = 0; i < 4; i++)
        {
            equip_grade[i] = HeroInfo.GetChild(2).GetChild(i).GetChild(0).GetComponent<Image>();
            equip_image[i] = equip_grade[i].transform.GetChild(0).GetComponent<Image>();
            equip_lv[i] = equip_grade[i].transform.GetChild(1).GetChild(0).GetComponent<Text>();
        }

        // The whole level-up block is hidden for heroes the player does not own.
        heroLvUpInfo = HeroInfo.GetChild(4).gameObject;
    }
    /// <summary>
    /// 按钮注册
    /// </summary>
    private void BtnInit()
    {
        // Closes the current view through ZXUIManager. The combat mask is hidden only when the
        // home screen is inactive or has moved off the origin. During guidance step 6, it also
        // closes the guidance popup and sets Time.timeScale back to 1.
        return_btn.onClick.AddListener(() =>
        {
            ZXUIManager.Instance.Close();
            if (!UIHome.Ins.gameObject.activeSelf || UIHome.Ins.transform.position != Vector3.zero)
            {
                if (UICombat.Ins.mask.activeSelf)
                {
                    UICombat.Ins.mask.SetActive(false);
                }
            }
            if (Data.GuidanceID == 6)
            {
                POPGuidance.Ins.CloseG(false);
                Time.timeScale = 1;
            }
        });


        // Passing false advances the step mode; the list-toggle handler passes true to recompute
        // costs without changing the mode.
        lvNum_btn.onClick.AddListener(() => { AddLvNumber(false); });
        lvUp_btn.onClick.AddListener(() => { HeroLvUp(); });

        // Arrays are sized by the hero count. Entry i is named i, so the name doubles as the
        // HeroData key i.ToString() and as the index into heroState and dianHero.
        heroState = new GameObject[DataList.HeroData.Count];
        dianHero = new GameObject[DataList.HeroData.Count];
        for (int i = 0; i < DataList.HeroData.Count; i++)
        {
            // Entry layout: child 1 is the in-battle marker, child 2's child 0 the name, child 3
            // the new-hero dot, child 4 the faction icon.
            GameObject go = Instantiate(heroItem, heroComtent);
            heroState[i] = go.transform.GetChild(1).gameObject;
            heroState[i].SetActive(false);
            go.name = i.ToString();
            dianHero[i] = go.transform.GetChild(3).gameObject;
            dianHero[i].SetActive(false);
            go.transform.GetChild(4).GetComponent<Image>().sprite = ZXResourceManager.Instance.
                LoadAsset<Sprite>("assetbundles/Textures/FSSL", DataList.HeroData[i.ToString()].FS);
            Text heroname = go.transform.GetChild(2).GetChild(0).GetComponent<Text>();
            heroname.text = DataList.HeroData[i.ToString()].Name;
            // A name of exactly two characters gets lineSpacing 2; other lengths keep the
            // template's spacing.
            if (heroname.text.Length == 2)
            {
                heroname.lineSpacing = 2;
            }

            go.GetComponent<Image>().sprite = ZXResourceManager.Instance.
                    LoadAsset<Sprite>("assetbundles/Textures/Hero", go.name);
            // The listener ignores the selected flag, so it runs on every change of this toggle,
            // including turning off. It selects the hero named by the entry, clears that entry's
            // dot, then recomputes cost and preview for the current step mode.
            go.GetComponent<Toggle>().onValueChanged.AddListener((selected) =>
            {
                SetHero(go.name);
                dianHero[int.Parse(go.name)].SetActive(false);

                AddLvNumber(true);
            });
            // Turning the first entry on during setup makes hero "0" the initial selection.
            if (i == 0)
            {
                go.GetComponent<Toggle>().isOn = true;
            }
        }
        // The template is destroyed only after every clone exists, so it never shows as an extra
        // list entry.
        Destroy(heroItem);

        // Flips the hero-panel icon, then passes its new state to SetState, so each press
        // alternates between the hero panel and the formation panel.
        stateBtn.onClick.AddListener(() =>
        {
            stateImage[0].SetActive(!stateImage[0].activeSelf);
            if (stateImage[0].activeSelf)
                SetState(true);
            else
                SetState(false);
        });
    }
    /// <summary>
    /// 武将界面和部队界面切换
    /// </summary>
    /// <param name="showHeroInfo">true显示武将界面</param>
    private void SetState(bool showHeroInfo)
    {
        // The hero panel and the formation panel with its background are shown mutually
        // exclusively, and the two icons follow them.
        stateImage[0].SetActive(showHeroInfo);
        HeroInfo.gameObject.SetActive(showHeroInfo);
        stateImage[1].SetActive(!showHeroInfo);
        HeroOtherInfo.gameObject.SetActive(!showHeroInfo);
        HeroOtherInfoBG.SetActive(!showHeroInfo);
    }

    private void SetHero(string heroID)
    {
        // In guidance step 5, selecting a hero closes the current guidance prompt and opens the
        // next one before the panel redraws.
        if (Data.GuidanceID == 5)
        {
            POPGuidance.Ins.CloseG(false);
            POPGuidance.Ins.G_4_83();
        }
        nowHeroID = heroID;
        UpdateHeroInfo();
    }


    /// <summary>
    /// 加一级军功
    /// </summary>
    public void AddLvNumber(bool isUpdate)
    {
        // Only a user press advances the mode; wrapping means the sequence runs 1, 2, 3, 1.
        if (!isUpdate)
        {
            lvNumMode++;
            if (lvNumMode > 3)
                lvNumMode = 1;
        }
        // Mode 3 leaves AddLv untouched here because the MAX search below computes it.
        switch (lvNumMode)
        {
            case 1:
                AddLv = 1; break;
            case 2:
                AddLv = 10; break;
            default:
                break;
        }
        lvNum_text.text = "+" + AddLv;
        // MAX search, adding level costs until the balance runs out. Example: HeroLv 3,
        // LvData.Count 6, money 1, LvData[3][2]=10, LvData[4][2]=20, balance 25. At i=1, jg is 10
        // and AddLv is 1. At i=2, jg is 30, which exceeds 25, so AddLv drops back to 1 and the
        // loop stops.
        if (lvNumMode == 3)
        {
            lvNum_text.text = "MAX";
            jg = 0;
            if (Data.HeroLv.ContainsKey(nowHeroID))
            {
                // The loop runs i from 1 to Count minus HeroLv. At HeroLv equal to Count it does
                // not run, and AddLv keeps its earlier value.
                for (int i = 1; i < DataList.LvData.Count - Data.HeroLv[nowHeroID] + 1; i++)
                {
                    jg += DataList.LvData[Data.HeroLv[nowHeroID] + i - 1][2] * DataList.HeroData[nowHeroID].money;
                    AddLv = i;
                    if (Goods.GetJG < jg)
                    {
                        AddLv = i - 1;
                        // Even when not one level is affordable, AddLv is kept at 1, so the shown
                        // cost is for one level.
                        if (AddLv <= 0)
                        {
                            AddLv = 1;
                        }
                        break;
                    }
                }
            }
            else
            {
                // An unowned hero has no level entry, so MAX falls back to one level.
                AddLv = 1;
            }
        }
        // The cost is recomputed from zero for the final AddLv, skipping table rows past the end.
        // With HeroLv 3, AddLv 10 and Count 6, only rows 3, 4 and 5 contribute.
        jg = 0;
        if (Data.HeroLv.ContainsKey(nowHeroID))
        {
            for (int i = 1; i <= AddLv; i++)
            {
                if (Data.HeroLv[nowHeroID] + i - 1 < DataList.LvData.Count)
                {
                    jg += DataList.LvData[Data.HeroLv[nowHeroID] + i - 1][2] * DataList.HeroData[nowHeroID].money;
                }
            }
        }

        jg_text.text = Tools.DoubleToAa(jg);

        // Previews the stat gain of the chosen step. Only owned heroes have a Data.HeroLv entry to
        // compute from.
        if (Data.HeroLv.ContainsKey(nowHeroID))
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (Data.place_hero[i, j] == nowHeroID)
                    {
                        if (Variable.rowHero[i, j] != null)
                        {

                            // The target level row is clamped to the last table row. Example:
                            // AddLv 10, HeroLv 3, Count 6 gives min(12, 5) = 5.
                            int lv = Mathf.Min(AddLv + Data.HeroLv[nowHeroID] - 1, DataList.LvData.Count - 1);

                            // The HP gain is base hp times the difference in column 1 between the
                            // target row and the current row. The attack gain scales the column 0
                            // difference by the live unit's AttAllBuff.
                            heroHpAdd.text = "(+" + Tools.DoubleToAa(DataList.HeroData[nowHeroID].hp * DataList.LvData[lv][1] - DataList.HeroData[nowHeroID].hp * DataList.LvData[Data.HeroLv[nowHeroID] - 1][1]) + ")";
                            heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[lv][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * Variable.rowHero[i, j].AttAllBuff) + ")";
                        }
                        else
                        {
                            heroHpAdd.text = heroAttAdd.text = string.Empty;
                        }
                    }
                    else if (!isFighting.activeSelf)
                    {
                        HeroRest heroRest = HeroContrler.Ins.GetHero(nowHeroID);
                        int lv = Mathf.Min(AddLv + Data.HeroLv[nowHeroID] - 1, DataList.LvData.Count - 1);
                        heroHpAdd.text = "(+" + Tools.DoubleToAa(heroRest.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[lv][1], AddLv + Data.HeroLv[nowHeroID] - 1) - heroRest.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[Data.HeroLv[nowHeroID] - 1][1], Data.HeroLv[nowHeroID])) + ")";
                        heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[lv][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * heroRest.AttAllBuff) + ")";

                    }
                }
            }
        }
        else
        {
            heroHpAdd.text = heroAttAdd.text = string.Empty;
        }

        // Indicator images follow the mode: none for mode 1, the first for mode 2, and both
        // otherwise.
        if (lvNumMode == 1||lvNumMode==0)
        {
            lvBG[0].SetActive(false);
            lvBG[1].SetActive(false);

        }
        else if (lvNumMode == 2)
        {
            lvBG[0].SetActive(true);
            lvBG[1].SetActive(false);
        }
        else
        {
            lvBG[0].SetActive(true);
            lvBG[1].SetActive(true);
        }
    }

    /// <summary>
    /// 武将升级
    /// </summary>
    private void HeroLvUp()
    {
        // Relies on jg having been computed by AddLvNumber or UpdateHeroInfo for the current hero
        // and step. The button is hidden for unowned heroes, so the Data.HeroLv lookups below have
        // an entry.
        Log.E("判断升级条件是否成立");
        if (Goods.GetJG < jg)
        {
            UIManager.Ins.Hint("军功不足");
            return;
        }
        // A level equal to the table length is the top level, so no further cost rows exist.
        if (Data.HeroLv[nowHeroID] >= DataList.LvData.Count)
        {
            UIManager.Ins.Hint("武将已经升至最高等级");
            return;
        }
        // JG is deducted before the level changes, so it is already spent if the unit refresh
        // below throws.
        Goods.SubJG(jg);

        isOn = false;
        // The grid is scanned for the hero. When it is found, the level rises and any live unit on
        // that slot re-derives its skills and equipment. Exceptions are logged and rethrown to the
        // caller.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Data.place_hero[i, j] == nowHeroID)
                {
                    isOn = true;
                    int lv = Data.HeroLv[nowHeroID] + AddLv;
                    // The new level is clamped to the table length. Example: HeroLv 4, AddLv 10,
                    // Count 6 gives 6.
                    Data.HeroLv[nowHeroID] = Mathf.Min(lv, DataList.LvData.Count);
                    if (Variable.rowHero[i, j] != null)
                    {
                        try
                        {
                            Variable.rowHero[i, j].SetSkillAndEquip();
                        }
                        catch (Exception ex)
                        {
                            Log.E("武将升级：" + ex);
                            throw;
                        }
                    }
                    break;
                }
            }
        }
        // Combat data is refreshed only for a deployed hero; an undeployed hero just gets the same
        // clamped level increase.
        if (isOn)
        {
            CombatManager.Ins.UpdateHeroInfo();
        }
        else
        {
            int lv = Data.HeroLv[nowHeroID] + AddLv;
            Data.HeroLv[nowHeroID] = Mathf.Min(lv, DataList.LvData.Count);
        }

        // Redraws the panel and balance. Hero "0" additionally pushes its new attack to MouseAtt.
        UpdateHeroInfo();
        UIManager.Ins.UpdateJG();
        if (nowHeroID == "0")
            MouseAtt.Ins.SetAtt();
    }
    /// <summary>
    /// 更新武将
    /// </summary>
    public void UpdateHeroInfo()
    {
        // The loop decides on its first pass: Data.h.Contains is checked against the whole
        // collection each time. The owned branch breaks, while the unowned branch repeats
        // identical work once per element. When Data.h is empty, neither branch runs and isHave
        // keeps its previous value.
        for (int i = 0; i < Data.h.Count; i++)
        {
            if (Data.h.Contains(nowHeroID))
            {//已拥有
                forConditions.gameObject.SetActive(false);
                lvNum_btn.gameObject.SetActive(true);
                lvUp_btn.gameObject.SetActive(true);
                combat_btn.gameObject.SetActive(true);

                heroLvUpInfo.SetActive(true);
                jg = 0;
                // Cost of the current step. Example: HeroLv 3, AddLv 2, Count 6 adds rows 2 and 3
                // times money. Summing stops once HeroLv plus j reaches the table length.
                for (int j = 0; j < AddLv; j++)
                {
                    if (Data.HeroLv[nowHeroID] + j < DataList.LvData.Count)
                    {
                        jg += DataList.LvData[Data.HeroLv[nowHeroID] + j - 1][2] * DataList.HeroData[nowHeroID].money;
                    }
                    else
                    {
                        break;
                    }
                }

                jg_text.text = Tools.DoubleToAa(jg);
                isHave = true;
                break;
            }
            else
            {

                forConditions.gameObject.SetActive(true);

                lvNum_btn.gameObject.SetActive(false);
                lvUp_btn.gameObject.SetActive(false);
                combat_btn.gameObject.SetActive(false);
                heroLvUpInfo.SetActive(false);
                isFighting.SetActive(false);
                isHave = false;
                // An unowned hero shows the placeholder skill sprite named "null" and no
                // equipment.
                skillImage.sprite = ZXResourceManager.Instance
                            .LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                for (int j = 0; j < 4; j++)
                {
                    equip_grade[j].gameObject.SetActive(false);
                }

                // The unlock hint names the first city whose heroID matches. If no city matches,
                // the text ends as the shop hint; if DataList.City is empty, neither text is
                // written.
                for (int j = 0; j < DataList.City.Count; j++)
                {
                    if (DataList.City[j].heroID == nowHeroID)
                    {
                        forConditions.text = "攻占<color=#782F2F>" + DataList.City[j].Name + "</color>解锁";
                        forConditions.gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        forConditions.text = "<color=#782F2F>商店购买</color>";
                        forConditions.gameObject.SetActive(true);
                    }
                }

                // Unowned heroes list every ability as locked and show no formation states.
                UpdateLvUpInfo(false);
                UpdateHeroState(false);
            }
        }

        // Every hero's skill table needs an entry keyed 10; its first value selects the skill
        // whose first description is shown.
        skillInfo.text = DataList.SkillData[DataList.HeroData[nowHeroID].skill[10][0]].info[0];
        FSSLImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/FSSL", DataList.HeroData[nowHeroID].FS);
        jgJs_Info.gameObject.SetActive(false);

        if (isHave)
        {
            // Cleared first so the grid scan below can use isFighting as its "found" flag and stop
            // the outer loop.
            isFighting.SetActive(false);

            for (int i = 0; i < Data.place_hero.GetLength(0); i++)
            {
                if (isFighting.activeSelf)
                {
                    break;
                }
                for (int j = 0; j < Data.place_hero.GetLength(1); j++)
                {

                    if (Data.place_hero[i, j] == nowHeroID)
                    {
                        isFighting.SetActive(true);
                        if (Variable.rowHero[i, j] != null)
                        {
                            // A live unit shows its current HP, attack and attack interval.
                            // Without a live unit, the slot shows 0 HP and the resting stats.
                            int HP = (int)Variable.rowHero[i, j].HP;
                            heroHP.text = Tools.DoubleToAa(HP);
                            heroAtt.text = Tools.DoubleToAa(Variable.rowHero[i, j].MBATT);
                            // The interval is truncated to one decimal. Example: 1.37 becomes 13
                            // tenths, shown as "1.3".
                            float asp = (int)(Variable.rowHero[i, j].MBAS * 10) * 0.1f;
                            heroAsp.text = asp.ToString("f1") + "秒";
                        }
                        else
                        {
                            heroHP.text = "0";
                            heroAtt.text = HeroContrler.Ins.GetHero(nowHeroID).MBATT;
                            heroAsp.text = (HeroContrler.Ins.GetHero(nowHeroID).MBASP) + "秒";
                        }

                        try
                        {
                            // The gain preview is computed only while the target level stays
                            // inside the table. The exception path clears the preview text and
                            // then rethrows.
                            if (Variable.rowHero[i, j] != null && AddLv + Data.HeroLv[nowHeroID] - 1 < DataList.LvData.Count)
                            {
                                heroHpAdd.text = "(+" + Tools.DoubleToAa(Variable.rowHero[i, j].GetHPAttPro(AddLv + Data.HeroLv[nowHeroID] - 1) - Variable.rowHero[i, j].GetHPAttPro(Data.HeroLv[nowHeroID] - 1)) + ")";
                                heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[AddLv + Data.HeroLv[nowHeroID] - 1][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * Variable.rowHero[i, j].AttAllBuff) + ")";
                            }
                            else
                            {
                                heroHpAdd.text = heroAttAdd.text = string.Empty;
                            }
                        }
                        catch (Exception ex) //武将死亡时
                        {
                            Log.E("武将页面武将死亡:" + ex);

                            heroHpAdd.text = heroAttAdd.text = string.Empty;
                            throw;
                        }

                        // equipIndex always equals k, so slot k shows equipID[k] and is hidden
                        // when Data.dicEquip lacks that equipment.
                        int equipIndex = 0;
                        for (int k = 0; k < 4; k++)
                        {
                            if (Data.dicEquip.ContainsKey(DataList.HeroData[nowHeroID].equipID[k]))
                            {
                                GameObject go = equip_grade[equipIndex].gameObject;
                                go.SetActive(true);
                                go.name = DataList.HeroData[nowHeroID].equipID[k];
                                EquipInfo(go);
                            }
                            else
                            {
                                equip_grade[equipIndex].gameObject.SetActive(false);
                            }
                            equipIndex++;
                        }

                        // At level 10 or higher, the skill icon named by the hero ID is shown. The
                        // cooldown overlay is shown while Data.HeroSkillCD holds a value above
                        // zero for this hero.
                        if (Data.HeroLv[nowHeroID] >= 10)
                        {
                            if (Data.HeroSkillCD.ContainsKey(nowHeroID))
                            {
                                if (Data.HeroSkillCD[nowHeroID] > 0)
                                {
                                    isOff.SetActive(true);
                                }
                                else
                                {
                                    isOff.SetActive(false);
                                }
                            }
                            else
                            {
                                isOff.SetActive(false);
                            }
                            skillImage.sprite = ZXResourceManager.Instance
                            .LoadAsset<Sprite>("assetbundles/Textures/Skills", nowHeroID);
                        }
                        else
                        {
                            isOff.SetActive(false);
                            skillImage.sprite = ZXResourceManager.Instance
                            .LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                        }

                        // The ability and state lists refresh before SkillInfo writes the
                        // next-unlock text.
                        UpdateLvUpInfo(true);
                        UpdateHeroState(true);
                        SkillInfo();
                        break;
                    }
                    else
                    {
                        isFighting.SetActive(false);
                    }
                }
            }
            // A hero not in the grid shows stats and gains from its HeroRest data; its level row
            // is clamped to the table like the preview in AddLvNumber.
            if (!isFighting.activeSelf)
            {//未出战武将显示
                HeroRest heroRest = HeroContrler.Ins.GetHero(nowHeroID);

                heroHP.text = heroRest.MBHP;
                heroAtt.text = heroRest.MBATT;
                heroAsp.text = heroRest.MBASP + "秒";

                try
                {
                    #region 计算未出战武将升级
                    var lv = Mathf.Min(AddLv + Data.HeroLv[nowHeroID] - 1, DataList.LvData.Count - 1);
                    heroHpAdd.text = "(+" + Tools.DoubleToAa(heroRest.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[lv][1], AddLv + Data.HeroLv[nowHeroID] - 1) - heroRest.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[Data.HeroLv[nowHeroID] - 1][1], Data.HeroLv[nowHeroID])) + ")";
                    heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[lv][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * heroRest.AttAllBuff) + ")"; 
                    #endregion
                }
                catch (Exception ex) //武将死亡时
                {
                    Log.E("武将页面武将死亡:" + ex);

                    heroHpAdd.text = heroAttAdd.text = string.Empty;
                    throw;
                }

                // Same slot mapping as for a deployed hero: slot i shows equipID[i] only when the
                // player holds it.
                int equipIndex = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (Data.dicEquip.ContainsKey(DataList.HeroData[nowHeroID].equipID[i]))
                    {
                        GameObject go = equip_grade[equipIndex].gameObject;
                        go.SetActive(true);
                        go.name = DataList.HeroData[nowHeroID].equipID[i];
                        EquipInfo(go);
                    }
                    else
                    {
                        equip_grade[equipIndex].gameObject.SetActive(false);
                    }
                    equipIndex++;
                }

                // The overlay is reset before the cooldown check, so it appears only for a
                // positive remaining cooldown.
                if (Data.HeroLv[nowHeroID] >= 10)
                {
                    isOff.SetActive(false);
                    if (Data.HeroSkillCD.ContainsKey(nowHeroID))
                    {
                        if (Data.HeroSkillCD[nowHeroID] > 0)
                        {
                            isOff.SetActive(true);
                        }
                    }

                    skillImage.sprite = ZXResourceManager.Instance
                        .LoadAsset<Sprite>("assetbundles/Textures/Skills", nowHeroID);
                }
                else
                {
                    isOff.SetActive(false);
                    skillImage.sprite = ZXResourceManager.Instance
                        .LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                }
                SkillInfo();
                UpdateLvUpInfo(true);
                UpdateHeroState(false);

                combat_btn_t.text = "上阵";
                // The deploy button appears unless Variable.heroCombatNamber is 6.
                if (Variable.heroCombatNamber != 6)
                {
                    combat_btn.gameObject.SetActive(true);
                    // This method runs repeatedly, so old handlers are removed first; without
                    // that, each refresh would stack another OnCombat call.
                    combat_btn.onClick.RemoveAllListeners();
                    combat_btn.onClick.AddListener(() =>
                    {
                        if (Data.GuidanceID == 5)
                        {
                            YinDao.enabled = true;
                            POPGuidance.Ins.CloseG(true);
                            POPGuidance.Ins.G_4_84();
                            // The isOne[15] flag makes the statistics event fire at most once.
                            if (!Data.isOne[15])
                            {
                                Data.isOne[15] = true;
                                if (SanGuoStatistics.Ins != null)
                                {
                                    SanGuoStatistics.Ins.OnEventAndSave("15点击上阵");
                                }
                            }

                        }
                        // After deploying, the redraw finds the hero in the grid and turns this
                        // button into the rest button.
                        CombatManager.Ins.OnCombat(nowHeroID);
                        UpdateHeroInfo();

                        if (UIHome.Ins != null)
                        {
                            if (UIHome.Ins.bz_dian.activeSelf)
                            {
                                UIHome.Ins.bz_dian.SetActive(false);
                            }
                        }

                    });
                }
                else
                {
                    combat_btn.gameObject.SetActive(false);
                }
            }
            else
            {
                combat_btn_t.text = "休息";
                // The rest button appears unless Variable.heroCombatNamber is 1.
                if (Variable.heroCombatNamber != 1)
                {
                    combat_btn.gameObject.SetActive(true);
                    combat_btn.onClick.RemoveAllListeners();
                    combat_btn.onClick.AddListener(() =>
                    {
                        // OnRetreat reports failure with false, and then the panel is left
                        // unchanged and a hint is shown.
                        if (CombatManager.Ins.OnRetreat(nowHeroID))
                        {
                            Log.E(nowHeroID + "休息");
                            UpdateHeroInfo();
                        }
                        else
                            UIManager.Ins.Hint("武将被攻击中");
                    });
                }
                else
                {
                    combat_btn.gameObject.SetActive(false);
                }
            }

            heroLv.text = "等级" + Data.HeroLv[nowHeroID];

            // Shows the title whose Data.PO value is this hero. Non-matching entries write empty
            // text until a match ends the loop, so the final text is the match or empty.
            if (Data.PO.Count > 0)
            {
                foreach (KeyValuePair<string, string> item in Data.PO)
                {
                    if (item.Value == nowHeroID)
                    {
                        // The level label comes from Const.POLV at index level minus 1, so title
                        // levels start at 1.
                        heroPo.text = DataList.POData[item.Key].Name + "（" + Const.POLV[DataList.POData[item.Key].level - 1] + "）";
                        break;
                    }
                    else
                    {
                        heroPo.text = string.Empty;
                    }
                }
            }
            else
            {
                heroPo.text = string.Empty;
            }
        }
        else
        {//没拥有的时候跳过
            // An unowned hero has no level entry, so level 1 and resting stats are shown.
            heroLv.text = "等级1";
            heroPo.text = string.Empty;
            HeroRest heroRest = HeroContrler.Ins.GetHero(nowHeroID);
            heroHP.text = heroRest.MBHP;
            heroAtt.text = heroRest.MBATT;
            heroAsp.text = heroRest.MBASP + "秒";
        }

        heroImage.sprite = ZXResourceManager.Instance
            .LoadAsset<Sprite>("assetbundles/Textures/Hero", nowHeroID);

        prof.sprite = ZXResourceManager.Instance
            .LoadAsset<Sprite>("assetbundles/Textures/Prof", DataList.HeroData[nowHeroID].prof.ToString());
        heroName.text = DataList.HeroData[nowHeroID].Name;


        // All markers are cleared, then relit for every hero in the grid. This relies on hero IDs
        // being the list indexes assigned in BtnInit.
        for (int i = 0; i < heroState.Length; i++)
        {
            if (heroState[i] != null)
            {
                if (heroState[i].activeSelf)
                {
                    heroState[i].SetActive(false);
                }
            }
        }

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Data.place_hero[i, j] != null)
                {
                    if (heroState[int.Parse(Data.place_hero[i, j])] != null)
                    {
                        if (!heroState[int.Parse(Data.place_hero[i, j])].activeSelf)
                        {
                            heroState[int.Parse(Data.place_hero[i, j])].SetActive(true);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 根据战斗界面血量变化更新武将界面血量
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    /// <param name="ID"></param>
    public void UpdateHP(int i, int j, string ID)
    {
        // Called with a grid slot and hero ID. It shows the live unit's HP, falling back to the
        // resting maximum when the slot has no live unit.
        if (Variable.rowHero[i, j] != null)
        {
            heroHP.text = Tools.DoubleToAa(Variable.rowHero[i, j].HP);
        }
        else
        {
            heroHP.text = HeroContrler.Ins.GetHero(ID).MBHP;
        }
    }
    /// <summary>
    /// 技能介绍
    /// </summary>
    private void SkillInfo()
    {
        // Writes the next unlock for the current level. The first entry in the skill table's
        // enumeration order whose key exceeds the level sets the text and stops the loop. Keys at
        // or below the level clear the text, so a hero past every key shows nothing.
        foreach (var item in DataList.HeroData[nowHeroID].skill)
        {
            if (item.Key > Data.HeroLv[nowHeroID])
            {
                if (item.Key == 10)
                {
                    // Key 10 shows the skill name; other keys show a description with "<value>"
                    // replaced by the entry's second number.
                    lvUpInfo.text = "等级" + item.Key + "解锁技能:" + DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].Name;
                }
                else
                {
                    string info1 = string.Empty;
                    // The second description form is used only above level 1 and only when the
                    // skill has two forms.
                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                    {
                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                        .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                    }
                    else
                    {
                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                        .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                    }
                    lvUpInfo.text = "等级" + item.Key + "解锁:" + info1;
                }

                break;
            }
            else
            {
                lvUpInfo.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// 装备
    /// </summary>
    private void EquipInfo(GameObject go)
    {
        // The slot's name carries the equipment ID. It selects the icon via Const.GoodsID, the
        // frame via SXLv, and an enhancement label shown only when QHLv is non-zero.
        go.transform.GetChild(0).GetComponent<Image>().sprite = ZXResourceManager.Instance
            .LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(go.name));
        go.GetComponent<Image>().sprite = ZXResourceManager.Instance
            .LoadAsset<Sprite>("assetbundles/Textures/Grade", Data.dicEquip[go.name].SXLv.ToString());
        if (Data.dicEquip[go.name].QHLv == 0)
        {
            go.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            go.transform.GetChild(1).gameObject.SetActive(true);
            go.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "+" + Data.dicEquip[go.name].QHLv;
        }
    }
    /// <summary>
    /// 等级军功解锁的技能与攻击光环
    /// </summary>
    private void UpdateLvUpInfo(bool isOwned)
    {
        // Every row is hidden first, so rows left over from a hero with more abilities stay
        // hidden.
        for (int i = 0; i < AbilityInfo.Count; i++)
        {
            AbilityItem[i].SetActive(false);
        }
        if (isOwned)//已经拥有该武将
        {
            // This loop only confirms that nowHeroID is one of the list indexes before filling
            // rows.
            for (int i = 0; i < DataList.HeroData.Count; i++)
            {
                if (nowHeroID == i.ToString())
                {
                    int index = 0;
                    foreach (var item in DataList.HeroData[nowHeroID].skill)
                    {
                        // Key 10 is excluded from this list because it is the skill, shown
                        // separately. Unlocked keys, at or below the current level, are wrapped in
                        // the green colour tag, while locked keys use plain text.
                        if (item.Key <= Data.HeroLv[nowHeroID] && item.Key != 10)
                        {
                            // Existing rows are reused by index; once they run out, a clone of row
                            // 0 is appended to all three lists. Row 0 was already activated
                            // earlier in this pass, so clones start visible.
                            if (index < AbilityInfo.Count)
                            {
                                AbilityItem[index].SetActive(true);
                                AbilityLv[index].text = "<color=#95F366>" + item.Key + "级：</color>";
                                if (item.Key != 10)
                                {
                                    string info1 = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    AbilityInfo[index].text = "<color=#95F366>" +
                                       GetInfo(info1) + "</color>";
                                }
                            }
                            else
                            {
                                GameObject go = Instantiate(AbilityItem[0],
                                    AbilityItem[0].transform.parent);
                                Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                Text info = go.transform.GetChild(1).GetComponent<Text>();
                                lv.text = "<color=#95F366>" + item.Key + "级：</color>";
                                if (item.Key != 10)
                                {
                                    string info1 = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    info.text = "<color=#95F366>" +
                                       GetInfo(info1) + "</color>";
                                }

                                AbilityItem.Add(go);
                                AbilityLv.Add(lv);
                                AbilityInfo.Add(info);
                            }
                            index++;
                        }
                        else if (item.Key != 10)
                        {
                            if (index < AbilityInfo.Count)
                            {
                                AbilityItem[index].SetActive(true);
                                AbilityLv[index].text = item.Key + "级:";
                                if (item.Key != 10)
                                {
                                    string info1 = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    AbilityInfo[index].text = GetInfo(info1);
                                }

                            }
                            else
                            {
                                GameObject go = Instantiate(AbilityItem[0],
                                    AbilityItem[0].transform.parent);
                                Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                Text info = go.transform.GetChild(1).GetComponent<Text>();
                                lv.text = item.Key + "级:";
                                if (item.Key != 10)
                                {
                                    string info1 = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }

                                    info.text = GetInfo(info1);
                                }
                                                               

                                AbilityItem.Add(go);
                                AbilityLv.Add(lv);
                                AbilityInfo.Add(info);
                            }
                            index++;
                        }
                    }
                    break;
                }
            }
        }
        else
        {//武将没拥有时
            // For an unowned hero, every key except 10 is listed as locked.
            for (int i = 0; i < DataList.HeroData.Count; i++)
            {
                if (nowHeroID == i.ToString())
                {
                    int index = 0;
                    foreach (var item in DataList.HeroData[nowHeroID].skill)
                    {
                        if (item.Key != 10)
                        {
                            if (index < AbilityInfo.Count)
                            {
                                AbilityItem[index].SetActive(true);
                                AbilityLv[index].text = item.Key + "级:";
                                if (item.Key != 10)
                                {
                                    string info1 = string.Empty;
                                    // Unlike the owned case, the second description form is chosen
                                    // by the key being above 1 rather than by the current level.
                                    if (item.Key > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }

                                    AbilityInfo[index].text = GetInfo(info1);
                                }
                            }
                            else
                            {
                                GameObject go = Instantiate(AbilityItem[0],
                                    AbilityItem[0].transform.parent);
                                Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                Text info = go.transform.GetChild(1).GetComponent<Text>();
                                lv.text = item.Key + "级:";
                                if (item.Key != 10)
                                {
                                    string info1 = string.Empty;
                                    if (item.Key > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info.Count > 1)
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[1]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }
                                    else
                                    {
                                        info1 = DataList.SkillData[DataList.HeroData[nowHeroID].skill[item.Key][0]].info[0]
                .Replace("<value>", DataList.HeroData[nowHeroID].skill[item.Key][1].ToString());
                                    }

                                    info.text = GetInfo(info1);
                                }
                                AbilityItem.Add(go);
                                AbilityLv.Add(lv);
                                AbilityInfo.Add(info);
                            }
                            index++;
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 信息截取
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private string GetInfo(string info)
    {
        // Only the first two parts are kept. Example: "A，B，C" becomes "A，" then a newline then
        // "B"; text with no full-width comma is returned unchanged.
        string[] infos = info.Split('，');//按中文逗号分割
        if (infos.Length > 1)
        {
            return infos[0] + "，\n" + infos[1];
        }
        else
        {
            return info;
        }
    }
    /// <summary>
    /// 部队的状态（状态、攻击光环）
    /// </summary>
    /// <param name="hasFightingHero">有无出战武将</param>
    private void UpdateHeroState(bool hasFightingHero)
    {
        for (int i = 0; i < StateItem.Count; i++)
        {
            //这是为了更新内容而直接将内容隐藏
            //不推荐此方法
            StateItem[i].SetActive(false);
        }
        // States are listed only for a deployed hero, taken from the Info strings of its grid slot
        // in CombatManager.
        if (hasFightingHero)
        {
            for (int i = 0; i < Data.place_hero.GetLength(0); i++)
            {
                for (int j = 0; j < Data.place_hero.GetLength(1); j++)
                {
                    if (Data.place_hero[i, j] == nowHeroID)
                    {
                        for (int k = 0; k < CombatManager.Ins.row_place[i, j].Info.Count; k++)
                        {
                            // Each Info entry is pipe-separated: field 0 is the source label,
                            // field 1 the description, and field 2 an ID used for filtering.
                            string id = CombatManager.Ins.row_place[i, j].Info[k].Split('|')[2];
                            // The listed IDs are shown only when the hero's FS equals a particular
                            // value or its prof equals a particular type. Other IDs are always
                            // shown.
                            if (id == "128" || id == "ne8")
                            {
                                if (DataList.HeroData[nowHeroID].FS != "魏")
                                {
                                    continue;
                                }
                            }
                            else if (id == "132" || id == "ne7")
                            {
                                if (DataList.HeroData[nowHeroID].FS != "蜀")
                                {
                                    continue;
                                }
                            }
                            else if (id == "135" || id == "ne9")
                            {
                                if (DataList.HeroData[nowHeroID].FS != "吴")
                                {
                                    continue;
                                }
                            }
                            else if (id == "ne10")
                            {
                                if (DataList.HeroData[nowHeroID].FS != "群")
                                {
                                    continue;
                                }
                            }
                            else if (id == "ne12")
                            {
                                if (DataList.HeroData[nowHeroID].prof != EnumType.ProfType.Cavalryman)
                                {
                                    continue;
                                }
                            }
                            else if (id == "ne13")
                            {
                                if (DataList.HeroData[nowHeroID].prof != EnumType.ProfType.Infantry)
                                {
                                    continue;
                                }
                            }
                            else if (id == "ne14")
                            {
                                if (DataList.HeroData[nowHeroID].prof != EnumType.ProfType.Archer)
                                {
                                    continue;
                                }
                            }
                            // Rows are addressed by k, the entry's position in Info. Existing rows
                            // are reused, and missing ones are cloned from row 0 and appended to
                            // both lists.
                            if (k < StateItem.Count)
                            {
                                StateItem[k].SetActive(true);
                                string[] des = CombatManager.Ins.row_place[i, j].Info[k].Split('|');
                                if (des[0] == Data.place_hero[i, j])
                                {
                                    des[0] = Data.place_hero[i, j];
                                }
                                // Each row reads as the white label, a colon, then the yellow
                                // description.
                                StateHeroNameAndInfo[k].text = string.Format("<color=#ffffff>{0}:</color><color=#E1DF6A>{1}</color>", des[0], des[1]);
                            }
                            else
                            {
                                GameObject go = Instantiate(StateItem[0],
                                    StateItem[0].transform.parent);
                                Text state = go.transform.GetChild(0).GetComponent<Text>();
                                string[] des = CombatManager.Ins.row_place[i, j].Info[k].Split('|');
                                if (des[0] == Data.place_hero[i, j])
                                {
                                    des[0] = Data.place_hero[i, j];
                                }
                                state.text = string.Format("<color=#ffffff>{0}:</color><color=#E1DF6A>{1}</color>", des[0], des[1]);
                                StateItem.Add(go);
                                StateHeroNameAndInfo.Add(state);
                            }
                        }
                    }
                }
            }
        }
    } 
}
