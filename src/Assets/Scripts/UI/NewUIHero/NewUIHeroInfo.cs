/*
 * Drives the hero detail page: one toggle per hero in DataList.HeroData picks nowHeroID, and the
 * page then shows that hero's portrait, stats, equipment, skill, level-up cost and bonus preview,
 * and the state entries from its combat slot. Awake caches the fixed child hierarchy in Init and
 * then wires the buttons and builds the toggles in BtnInit, so the child indices used there must
 * match the prefab. AddLvNumber chooses how many levels to buy (AddLv) and what they cost (jg),
 * and HeroLvUp spends that cost, raises Data.HeroLv and calls UpdateHeroInfo to redraw. The
 * ability and state lists are pools that grow by cloning their first, hidden row.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MelneLix;

public class NewUIHeroInfo : MonoBehaviour
{
    /// <summary>
    /// Singleton handle assigned in Awake; other code reaches this page through it.
    /// </summary>
    public static NewUIHeroInfo Ins;

    /// <summary>
    /// Top-level sections cached by child index in Init: Info is child 1, Buttons child 2, HeroTog
    /// child 3, HeroInfo child 4 and HeroOtherInfo child 5, while child 0 holds the backdrop whose
    /// child 3 is HeroOtherInfoBG.
    /// </summary>
    private Transform Buttons;
    private Transform Info;
    private Transform HeroTog;
    private Transform HeroInfo;
    private Transform HeroOtherInfo;

    /// <summary>
    /// Text found under Info in Init; public so code outside this class can write into it.
    /// </summary>
    public Text JG_UIHeroInfo;
    private Text lvNum_text;

    /// <summary>
    /// Parent inside the HeroTog scroll view that receives one cloned toggle per hero.
    /// </summary>
    private Transform heroComtent;           //武将复制的下标
    /// <summary>
    /// Template toggle, cloned once for each hero in BtnInit and destroyed afterwards.
    /// </summary>
    private GameObject heroItem;             //武将单个武将物体
    public ScrollRect YinDao;

    /// <summary>
    /// Level-mode badges on lvNum_btn: none are shown for +1, the first for +10, both for MAX.
    /// </summary>
    private GameObject[] lvBG = new GameObject[2];

    private Image heroImage;
    private Image prof;
    private Image FSSLImage;
    private Text heroName;
    /// <summary>
    /// Filled once in Init with every child of the state content, the hidden template row included.
    /// </summary>
    private List<GameObject> state = new List<GameObject>();
    private List<GameObject> ability = new List<GameObject>();
    private Text heroLv;
    private Text heroPo;
    private Text heroHP;
    private Text heroAtt;
    private Text heroAsp;
    private Text heroHpAdd;
    private Text heroAttAdd;
    /// <summary>
    /// One marker per hero, indexed by the hero's numeric ID; UpdateHeroInfo shows it for each hero
    /// found in Data.place_hero.
    /// </summary>
    public GameObject[] heroState;        //是否上阵
    private GameObject isFighting;
    private Transform heroStateContent;
    private Transform heroAbilityContent;
    private Text jgJs_Info;
    private Text lvUpInfo;
    private Text jg_text;
    /// <summary>
    /// Four equipment slots; slot k shows DataList.HeroData[nowHeroID].equipID[k] when
    /// Data.dicEquip holds that ID.
    /// </summary>
    private Image[] equip_grade = new Image[4];
    private Image[] equip_image = new Image[4];
    private Text[] equip_lv = new Text[4];
    private Button lvNum_btn;
    private Button lvUp_btn;
    private Button combat_btn;
    private GameObject isOff;
    private Image skillImage;
    private Text skillInfo;
    private Button stateBtn;
    private GameObject HeroOtherInfoBG;
    /// <summary>
    /// Index 0 is the state tab and index 1 the ability tab, both under HeroOtherInfo.
    /// </summary>
    private GameObject[] togs_gameObject = new GameObject[2];
    /// <summary>
    /// The two faces of stateBtn; SetState keeps exactly one of them shown.
    /// </summary>
    private GameObject[] stateImage = new GameObject[2];
    private Text forConditions;
    private GameObject heroLvUpInfo;

    /// <summary>
    /// Parallel pools: entry n of AbilityItem, AbilityLv and AbilityInfo belong to the same row,
    /// and element 0 is the hidden template that new rows are cloned from.
    /// </summary>
    private List<GameObject> AbilityItem = new List<GameObject>();
    private List<Text> AbilityLv = new List<Text>();
    private List<Text> AbilityInfo = new List<Text>();

    /// <summary>
    /// Same pool pattern for state rows: StateItem[n] and StateHeroName[n] are one row, and
    /// StateItem[0] is the clone template.
    /// </summary>
    private List<GameObject> StateItem = new List<GameObject>();
    private List<Text> StateHeroName = new List<Text>();

    /// <summary>
    /// Key of the selected hero in DataList.HeroData, Data.HeroLv and the other tables; it is the
    /// decimal index of the hero's toggle, starting at "0".
    /// </summary>
    public string nowHeroID;
    /// <summary>
    /// Set by UpdateHeroInfo when nowHeroID is in Data.h; it chooses between the owned and
    /// not-owned layouts.
    /// </summary>
    private bool isHave;
    /// <summary>
    /// Number of levels the next upgrade buys: 1, 10, or the count AddLvNumber works out for MAX.
    /// </summary>
    private int AddLv;
    /// <summary>
    /// Cycles 1, 2, 3 on each lvNum_btn click; 3 means MAX.
    /// </summary>
    private int lvNumMode = 1;
    /// <summary>
    /// Per-hero dot on each toggle; hidden when created and again whenever that toggle's callback
    /// runs.
    /// </summary>
    public GameObject[] dianHero;
    /// <summary>
    /// Set by HeroLvUp when the upgraded hero occupies a slot in Data.place_hero.
    /// </summary>
    private bool isOn;
    /// <summary>
    /// Cost of buying AddLv levels, summed from column 2 of DataList.LvData times the hero's money;
    /// HeroLvUp checks and spends the value left by the last AddLvNumber or UpdateHeroInfo call.
    /// </summary>
    private double jg;

    /// <summary>
    /// Init must run before BtnInit, because BtnInit reads the buttons, the toggle template and
    /// stateImage that Init caches. nowHeroID and AddLv are set first because the first toggle's
    /// callback already fires inside BtnInit.
    /// </summary>
    private void Awake()
    {
        Ins = this;
        nowHeroID = "0";
        AddLv = 1;
        Init();
        BtnInit();
    }
    private void OnEnable()
    {
        // Each time the page is shown it redraws the selected hero and returns to the HeroInfo
        // panel rather than the state and ability panel.
        UpdateHeroInfo();
        SetState(true);

    }
    private void Start()
    {
        // Calls UIManager.Ins.UpdateJB and UpdateJG once when the page starts.
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateJG();
    }

    /// <summary>
    /// Caches every widget by fixed child index, so reordering the prefab's children breaks these
    /// lookups. It also hides the template rows and the secondary panel so nothing shows before the
    /// first update.
    /// </summary>
    private void Init()
    {
        Info = transform.GetChild(1);
        Buttons = transform.GetChild(2);
        HeroTog = transform.GetChild(3);
        HeroInfo = transform.GetChild(4);
        HeroOtherInfo = transform.GetChild(5);
        YinDao = HeroTog.GetComponent<ScrollRect>();
        JG_UIHeroInfo = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        lvNum_btn = Buttons.GetChild(0).GetComponent<Button>();
        lvNum_text = lvNum_btn.transform.GetChild(1).GetComponent<Text>();
        lvUp_btn = HeroInfo.GetChild(6).GetComponent<Button>();
        combat_btn = HeroInfo.GetChild(7).GetComponent<Button>();
        combat_btn.gameObject.SetActive(false);

        lvBG[0] = lvNum_btn.transform.GetChild(0).GetChild(0).gameObject;
        lvBG[1] = lvNum_btn.transform.GetChild(0).GetChild(1).gameObject;
        lvBG[0].SetActive(false);
        lvBG[1].SetActive(false);

        // The toggle template is the first child of the scroll content.
        heroComtent = HeroTog.GetChild(0).GetChild(0);
        heroItem = heroComtent.GetChild(0).gameObject;

        togs_gameObject[0] = HeroOtherInfo.GetChild(1).gameObject;
        togs_gameObject[1] = HeroOtherInfo.GetChild(2).gameObject;


        heroStateContent = togs_gameObject[0].transform.GetChild(0).GetChild(0);
        heroAbilityContent = togs_gameObject[1].transform.GetChild(0).GetChild(0);
        // The first ability row is kept in the pool but hidden; UpdateLvUpInfo clones it when more
        // rows are needed.
        AbilityItem.Add(togs_gameObject[1].transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
        AbilityLv.Add(AbilityItem[0].transform.GetChild(0).GetComponent<Text>());
        AbilityInfo.Add(AbilityItem[0].transform.GetChild(1).GetComponent<Text>());
        AbilityItem[0].SetActive(false);

        // Backdrop that SetState shows only together with HeroOtherInfo.
        HeroOtherInfoBG = transform.GetChild(0).GetChild(3).gameObject;
        HeroOtherInfoBG.SetActive(false);
        HeroOtherInfo.gameObject.SetActive(false);

        stateBtn = Buttons.GetChild(1).GetComponent<Button>();
        stateImage[0] = stateBtn.transform.GetChild(0).gameObject;
        stateImage[1] = stateBtn.transform.GetChild(1).gameObject;
        stateImage[1].SetActive(false);
        // Same template pattern for state rows, which UpdateHeroState clones.
        StateItem.Add(togs_gameObject[0].transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
        StateHeroName.Add(StateItem[0].transform.GetChild(0).GetComponent<Text>());
        StateItem[0].SetActive(false);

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

        // These lists take every child present now, including the templates just hidden.
        for (int i = 0; i < heroStateContent.childCount; i++)
        {
            state.Add(heroStateContent.GetChild(i).gameObject);
        }

        for (int i = 0; i < heroAbilityContent.childCount; i++)
        {
            ability.Add(heroAbilityContent.GetChild(i).gameObject);
        }

        lvUpInfo = HeroInfo.GetChild(4).GetChild(0).GetComponent<Text>();
        jg_text = HeroInfo.GetChild(4).GetChild(1).GetComponent<Text>();

        skillImage = HeroInfo.GetChild(3).GetChild(0).GetComponent<Image>();
        isOff = HeroInfo.GetChild(3).GetChild(0).GetChild(0).gameObject;
        skillInfo = HeroInfo.GetChild(3).GetChild(1).GetComponent<Text>();
        forConditions = HeroInfo.GetChild(5).GetComponent<Text>();

        jgJs_Info = HeroInfo.GetChild(8).GetComponent<Text>();

        // Each of the four slots under HeroInfo child 2 has its frame image at child 0, with the
        // icon at that frame's child 0 and the level text under its child 1.
        for (int i = 0; i < 4; i++)
        {
            equip_grade[i] = HeroInfo.GetChild(2).GetChild(i).GetChild(0).GetComponent<Image>();
            equip_image[i] = equip_grade[i].transform.GetChild(0).GetComponent<Image>();
            equip_lv[i] = equip_grade[i].transform.GetChild(1).GetChild(0).GetComponent<Text>();
        }
        // The level-up cost block, hidden for heroes that are not owned.
        heroLvUpInfo = HeroInfo.GetChild(4).gameObject;


    }
    /// <summary>
    /// Wires the level-mode and upgrade buttons, builds one toggle per hero, and makes stateBtn
    /// switch panels. The toggle for hero 0 is turned on after its listener is attached, so
    /// selecting it already runs SetHero and AddLvNumber during Awake.
    /// </summary>
    private void BtnInit()
    {
        // A click advances the level mode, which is why it passes isUpdate false.
        lvNum_btn.onClick.AddListener(() =>
        {
            AddLvNumber(false);
        });
        lvUp_btn.onClick.AddListener(() =>
        {
            HeroLvUp();
        });
        // 武将头像
        {
            // Both arrays are sized to the hero count; index i matches the toggle named
            // i.ToString(), which is also the hero ID.
            heroState = new GameObject[DataList.HeroData.Count];
            dianHero = new GameObject[DataList.HeroData.Count];
            for (int i = 0; i < DataList.HeroData.Count; i++)
            {
                GameObject go = Instantiate(heroItem, heroComtent);
                heroState[i] = go.transform.GetChild(1).gameObject;
                heroState[i].SetActive(false);
                // The object name is the hero ID; the listener reads it back to select the hero
                // and to index dianHero.
                go.name = i.ToString();

                dianHero[i] = go.transform.GetChild(3).gameObject;
                dianHero[i].SetActive(false);


                // The badge sprite is looked up in the FSSL bundle by the hero's FS value.
                go.transform.GetChild(4).GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/FSSL", DataList.HeroData[i.ToString()].FS);

                Text heroName = go.transform.GetChild(2).GetChild(0).GetComponent<Text>();
                heroName.text = DataList.HeroData[i.ToString()].Name;
                // Two-character names get lineSpacing 2; other names keep the template's spacing.
                if (heroName.text.Length == 2)
                {
                    heroName.lineSpacing = 2;
                }
                // Portrait sprite named by the hero ID.
                go.GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", go.name);
                // The selected argument is ignored, so the callback runs whenever the toggle
                // changes, on or off. It selects this hero, hides its dot, and recomputes cost and
                // preview with the current level mode, since isUpdate true keeps the mode.
                go.GetComponent<Toggle>().onValueChanged.AddListener((bool selected) =>
                {
                    SetHero(go.name);
                    dianHero[int.Parse(go.name)].SetActive(false);
                    AddLvNumber(true);

                });

                // Turning the first toggle on fires the listener just attached, selecting hero "0"
                // at startup.
                if (i == 0)
                {
                    go.GetComponent<Toggle>().isOn = true;
                }
            }
            // The template is removed once all clones exist; Unity destroys it at the end of the
            // frame.
            Destroy(heroItem);
        }
        // Flips stateImage[0] and then calls SetState with its new state, so each click swaps
        // between HeroInfo and HeroOtherInfo.
        stateBtn.onClick.AddListener(() =>
        {
            stateImage[0].SetActive(!stateImage[0].activeSelf);
            if (stateImage[0].activeSelf)
            {
                SetState(true);
            }
            else
            {
                SetState(false);
            }
        });

    }

    /// <summary>
    /// true shows HeroInfo with stateImage[0]; false shows HeroOtherInfo, its backdrop and
    /// stateImage[1]. The two sides are always set to opposite states.
    /// </summary>
    private void SetState(bool showHeroInfo)
    {
        stateImage[0].SetActive(showHeroInfo);
        HeroInfo.gameObject.SetActive(showHeroInfo);
        stateImage[1].SetActive(!showHeroInfo);
        HeroOtherInfo.gameObject.SetActive(!showHeroInfo);
        HeroOtherInfoBG.SetActive(!showHeroInfo);
    }


    private void SetHero(string heroID)
    {
        // While Data.GuidanceID equals 5, choosing a hero closes the guidance popup and calls
        // G_4_83 before the selection is applied.
        if (Data.GuidanceID == 5)
        {
            POPGuidance.Ins.CloseG(false);
            POPGuidance.Ins.G_4_83();
        }
        // Only the ID and the page change here; cost and preview are recomputed by the AddLvNumber
        // call that follows in the toggle callback.
        nowHeroID = heroID;
        UpdateHeroInfo();
    }

    /// <summary>
    /// Sets AddLv from lvNumMode, sums jg for that many levels and fills the cost and stat-bonus
    /// preview texts. isUpdate false, from a button click, advances the mode first; true keeps the
    /// mode and recomputes for the current hero and level.
    /// </summary>
    public void AddLvNumber(bool isUpdate)
    {
        if (!isUpdate)
        {
            // Mode cycles 1 → 2 → 3 → 1.
            lvNumMode++;
            if (lvNumMode > 3)
            {
                lvNumMode = 1;
            }
        }

        // Mode 3 has no case here; its AddLv is worked out below, and until then AddLv keeps its
        // previous value.
        switch (lvNumMode)
        {
            case 1:
                AddLv = 1;
                break;
            case 2:
                AddLv = 10;
                break;
            default:
                break;
        }

        // Mode 3 overwrites this "+N" label with "MAX" just below.
        lvNum_text.text = "+" + AddLv;
        // MAX mode: buy as many levels as the current Goods.GetJG covers.
        if (lvNumMode == 3)
        {
            lvNum_text.text = "MAX";
            jg = 0;

            if (Data.HeroLv.ContainsKey(nowHeroID))
            {
                // Adds cost one level at a time for lv from 1 while lv < LvData.Count − HeroLv −
                // 1. Example: Count 100, HeroLv 5, each step costing 20 and Goods.GetJG 50: lv 1
                // sums 20, lv 2 sums 40, lv 3 sums 60 > 50, so AddLv falls back to 2. If the loop
                // finishes, AddLv is the last lv tried; if it never runs, AddLv keeps its previous
                // value.
                for (int lv = 1; lv < DataList.LvData.Count - Data.HeroLv[nowHeroID] - 1; lv++)
                {
                    jg += DataList.LvData[Data.HeroLv[nowHeroID] + lv - 1][2] * DataList.HeroData[nowHeroID].money;
                    AddLv = lv;

                    if (Goods.GetJG < jg)
                    {
                        AddLv = lv - 1;
                        // When even the first level is unaffordable, AddLv stays at 1 so a
                        // one-level cost is shown; HeroLvUp then refuses it with a hint.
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
                // Hero not owned: MAX buys nothing.
                AddLv = 0;
            }


        }

        // Recomputed from scratch for the chosen AddLv, whichever mode set it. Step i costs
        // LvData[HeroLv + i − 1][2] × money, and rows past the end of LvData are skipped. With
        // HeroLv 5 and AddLv 2 this adds rows 5 and 6; at 20 each that gives 40.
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





        // Bonus preview for an owned hero; its source depends on whether the hero holds a combat
        // slot and whether that slot has a live instance in Variable.rowHero.
        if (Data.HeroLv.ContainsKey(nowHeroID))
        {
            // 这个武将上阵情况
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    //武将有上阵情况
                    if (Data.place_hero[i, j] == nowHeroID)
                    {
                        // Deployed and instantiated: HP gain is base hp times the change in LvData
                        // column 1 between the current and target level rows; attack gain is the
                        // change in column 0 times the instance's AttAllBuff.
                        if (Variable.rowHero[i, j] != null)
                        {
                            //实例化的
                            heroHpAdd.text = "(+" + Tools.DoubleToAa(DataList.HeroData[nowHeroID].hp * DataList.LvData[AddLv + Data.HeroLv[nowHeroID] - 1][1] - DataList.HeroData[nowHeroID].hp * DataList.LvData[Data.HeroLv[nowHeroID] - 1][1]) + ")";
                            heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[AddLv + Data.HeroLv[nowHeroID] - 1][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * Variable.rowHero[i, j].AttAllBuff) + ")";

                        }
                        else
                        {
                            //上阵没实例化的
                            heroHpAdd.text = heroAttAdd.text = string.Empty;
                        }

                    }
                    else
                    {
                        //没上阵的
                        HeroRest hero = HeroContrler.Ins.GetHero(nowHeroID);
                        // The target row is clamped to the last LvData row, so +10 or MAX near the
                        // cap stays inside the table. Example: Count 100, HeroLv 95, AddLv 10
                        // gives min(104, 99) = 99.
                        int lv = Mathf.Min(AddLv + Data.HeroLv[nowHeroID] - 1, DataList.LvData.Count - 1);
                        // Benched hero: both HP values pass through HeroRest.GetHPAttPro with
                        // their level before being subtracted; attack uses the column 0 difference
                        // times HeroRest's AttAllBuff.
                        heroHpAdd.text = "(+" + Tools.DoubleToAa(hero.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[lv][1], AddLv + Data.HeroLv[nowHeroID] - 1) - hero.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[Data.HeroLv[nowHeroID] - 1][1], Data.HeroLv[nowHeroID])) + ")";
                        heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[lv][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * hero.AttAllBuff) + ")";
                    }
                }
            }
        }
        else
        {
            //没有这个武将的情况
            heroHpAdd.text = heroAttAdd.text = string.Empty;
        }
        //升级数量 
        if (lvNumMode == 1 || lvNumMode == 0)
        {
            // Mode 1, or 0, hides both level-mode badges; mode 2 shows the first and mode 3 shows
            // both.
            lvBG[0].SetActive(false);
            lvBG[1].SetActive(false);
        }
        else if (lvNumMode == 2)
        {
            //十级
            lvBG[0].SetActive(true);
            lvBG[1].SetActive(false);
        }
        else
        {
            lvBG[0].SetActive(true);
            lvBG[1].SetActive(true);
        }


    }


    //武将升级
    private void HeroLvUp()
    {
        // Spends jg and raises the selected hero by AddLv levels. jg is whatever the last
        // AddLvNumber or UpdateHeroInfo computed, so one of them must have run for the current
        // hero and mode. lvUp_btn is only shown for a hero in Data.h, which the Data.HeroLv
        // lookups below rely on.
        Log.E("判断升级条件是否成立");

        // Both checks run before anything changes: too little Goods.GetJG, or a hero already on
        // the last LvData row, leaves all state untouched.
        if (Goods.GetJG < jg)
        {
            UIManager.Ins.Hint("军功不足");
            return;
        }
        // The top level is LvData.Count − 1; with Count 100 a hero at level 99 cannot go higher.
        if (Data.HeroLv[nowHeroID] >= DataList.LvData.Count - 1)
        {
            UIManager.Ins.Hint("武将已经升至最高等级");
            return;
        }

        // The cost is taken before the level changes.
        Goods.SubJG(jg);
        isOn = false;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Data.place_hero[i, j] == nowHeroID)
                {
                    isOn = true;
                    // The new level is capped at LvData.Count − 1; level 95 + 10 with Count 100
                    // becomes 99.
                    int lv = Data.HeroLv[nowHeroID] + AddLv;
                    Data.HeroLv[nowHeroID] = Mathf.Min(lv, DataList.LvData.Count - 1);
                    //升级成功之后判断Manager上阵武将是否已经实例化
                    if (Variable.rowHero[i, j] != null)
                    {
                        // The live instance re-reads its skills and equipment for the new level; a
                        // failure is logged and rethrown, so the refreshes below do not run.
                        try
                        {
                            Variable.rowHero[i, j].SetSkillAndEquip();
                        }
                        catch (Exception e)
                        {
                            Log.E("武将升级：" + e);
                            throw;
                        }

                    }

                    break;
                }
            }
        }
        // A deployed hero also makes CombatManager refresh; a benched hero has its level raised
        // here instead, with the same cap.
        if (isOn)
        {
            CombatManager.Ins.UpdateHeroInfo();
        }
        else
        {
            int lv = Data.HeroLv[nowHeroID] + AddLv;
            Data.HeroLv[nowHeroID] = Mathf.Min(lv, DataList.LvData.Count - 1);
        }


        // Redraws the page for the new level and calls UIManager.Ins.UpdateJG for the new balance.
        UpdateHeroInfo();
        UIManager.Ins.UpdateJG();

        // Hero "0" also calls MouseAtt.Ins.SetAtt after upgrading.
        if (nowHeroID == "0")
        {
            MouseAtt.Ins.SetAtt();
        }

    }

    /// <summary>
    /// Redraws every field for nowHeroID. It picks the owned or not-owned layout, then for an owned
    /// hero the deployed or benched stat source, and finally fills portrait, name and the
    /// deployment markers on every toggle.
    /// </summary>
    public void UpdateHeroInfo()
    {
        // The Contains test does not depend on i, so the first pass decides: an owned hero sets up
        // the level-up block and breaks, while a hero not in Data.h runs the not-owned setup on
        // every pass with the same result. With Data.h empty neither branch runs and isHave keeps
        // its previous value.
        for (int i = 0; i < Data.h.Count; i++)
        {
            if (Data.h.Contains(nowHeroID))
            {
                forConditions.gameObject.SetActive(false);
                lvNum_btn.gameObject.SetActive(true);
                lvUp_btn.gameObject.SetActive(true);
                heroLvUpInfo.SetActive(true);

                jg = 0;
                // Cost for AddLv levels, step j using row HeroLv + j − 1, stopping once HeroLv + j
                // reaches LvData.Count. Example: HeroLv 5 and AddLv 2 sum rows 4 and 5.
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
                // Not owned: level-up controls, equipment and the fighting tag are hidden, and the
                // skill icon uses the "null" sprite.
                forConditions.gameObject.SetActive(true);
                lvNum_btn.gameObject.SetActive(false);
                lvUp_btn.gameObject.SetActive(false);
                heroLvUpInfo.SetActive(false);
                isFighting.SetActive(false);

                isHave = false;
                skillImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                for (int j = 0; j < 4; j++)
                {
                    equip_grade[j].gameObject.SetActive(false);
                }

                // The unlock hint names the first city whose heroID matches; with no match the
                // last pass leaves the shop text. With DataList.City empty the text is left as it
                // was.
                for (int j = 0; j < DataList.City.Count; j++)
                {
                    if (DataList.City[j].heroID == nowHeroID)
                    {
                        //该武将是就攻略解锁的
                        forConditions.text = "攻占<color=#782F2F>" + DataList.City[j].Name + "解锁</color>";
                        forConditions.gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        forConditions.text = "<color=#782F2F>商店购买</color>";
                        forConditions.gameObject.SetActive(true);
                    }
                }

                UpdateLvUpInfo(false);
                UpdateHeroState(false);
            }
        }

        // Both layouts read the skill description from key 10 of the hero's skill table, so every
        // hero needs that key.
        skillInfo.text = DataList.SkillData[DataList.HeroData[nowHeroID].skill[10][0]].info[0];
        FSSLImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/FSSL", DataList.HeroData[nowHeroID].FS);


        jgJs_Info.gameObject.SetActive(false);


        // isFighting is cleared first and set again only when a slot in Data.place_hero holds this
        // hero; the outer loop stops once it is set.
        if (isHave)
        {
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
                        // A live instance in Variable.rowHero supplies current HP, attack and
                        // speed; otherwise HP shows 0 and attack and speed come from HeroRest.
                        if (Variable.rowHero[i, j] != null)
                        {
                            //实例化状态
                            int HP = (int)Variable.rowHero[i, j].HP;
                            heroHP.text = Tools.DoubleToAa(HP);
                            heroAtt.text = Tools.DoubleToAa(Variable.rowHero[i, j].MBATT);
                            heroAsp.text = Variable.rowHero[i, j].MBAS + "秒";
                        }
                        else
                        {
                            heroHP.text = "0";  //是0但是可以复活
                            heroAtt.text = HeroContrler.Ins.GetHero(nowHeroID).MBATT;
                            heroAsp.text = HeroContrler.Ins.GetHero(nowHeroID).MBASP + "秒";
                        }
                        try
                        {
                            // The preview needs a live instance and a target row inside LvData;
                            // otherwise both bonus texts are cleared.
                            if (Variable.rowHero[i, j] != null && (AddLv + Data.HeroLv[nowHeroID] - 1) < DataList.LvData.Count)
                            {
                                heroHpAdd.text = "(+" + Tools.DoubleToAa(Variable.rowHero[i, j].GetHPAttPro(AddLv + Data.HeroLv[nowHeroID] - 1) - Variable.rowHero[i, j].GetHPAttPro(Data.HeroLv[nowHeroID] - 1)) + ")";
                                heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[AddLv + Data.HeroLv[nowHeroID] - 1][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * Variable.rowHero[i, j].AttAllBuff) + ")";
                            }
                            else
                            {
                                heroHpAdd.text = heroAttAdd.text = string.Empty;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.E("武将页面武将死亡:" + e);
                            heroHpAdd.text = heroAttAdd.text = string.Empty;
                            throw;
                        }


                        // equipIndex always equals k, so slot k shows equipID[k]. The slot object
                        // is renamed to the equip ID because EquipInfo reads its key from go.name.
                        int equipIndex = 0;
                        for (int k = 0; k < 4; k++)
                        {
                            //装备等级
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

                        // The skill icon appears from level 10; isOff is shown while
                        // Data.HeroSkillCD holds a value above 0 for this hero.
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
                            skillImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", nowHeroID);
                        }
                        else
                        {
                            isOff.SetActive(false);
                            skillImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                        }

                        // A deployed hero lists its state entries; the benched branch below passes
                        // false and gets an empty list.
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
            // Benched owned hero: stats come from HeroRest, and the preview clamps the target row
            // to the last LvData row as AddLvNumber does.
            if (!isFighting.activeSelf)
            {
                HeroRest hero = HeroContrler.Ins.GetHero(nowHeroID);
                heroHP.text = hero.MBHP;
                heroAtt.text = hero.MBATT;
                heroAsp.text = hero.MBASP + "秒";

                try
                {
                    int lv = Mathf.Min(AddLv + Data.HeroLv[nowHeroID] - 1, DataList.LvData.Count - 1);
                    heroHpAdd.text = "(+" + Tools.DoubleToAa(hero.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[lv][1], AddLv + Data.HeroLv[nowHeroID] - 1) - hero.GetHPAttPro(DataList.HeroData[nowHeroID].hp * DataList.LvData[Data.HeroLv[nowHeroID] - 1][1], Data.HeroLv[nowHeroID])) + ")";
                    heroAttAdd.text = "(+" + Tools.DoubleToAa((DataList.LvData[lv][0] - DataList.LvData[Data.HeroLv[nowHeroID] - 1][0]) * hero.AttAllBuff) + ")";
                }
                catch (Exception e)
                {
                    Log.E("武将页面武将死亡:" + e);
                    heroHpAdd.text = heroAttAdd.text = string.Empty;
                    throw;
                }

                int equipIndex = 0;
                for (int k = 0; k < 4; k++)
                {
                    //装备等级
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
                    skillImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", nowHeroID);
                }
                else
                {
                    isOff.SetActive(false);
                    skillImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Skills", "null");
                }

                SkillInfo();
                UpdateLvUpInfo(true);
                UpdateHeroState(false);
            }
            heroLv.text = "等级" + Data.HeroLv[nowHeroID];

            // Shows the first Data.PO entry whose value is this hero, as its POData name plus the
            // label at Const.POLV[level − 1]. Non-matching entries clear the text until a match is
            // found, so no match leaves it empty.
            if (Data.PO.Count > 0)
            {
                foreach (var po in Data.PO)
                {

                    if (po.Value == nowHeroID)
                    {
                        heroPo.text = DataList.POData[po.Key].Name + "（" + Const.POLV[DataList.POData[po.Key].level - 1] + "）";
                        break;
                    }
                    heroPo.text = string.Empty;
                }
            }
            else
            {
                heroPo.text = string.Empty;
            }
        }
        else
        {
            // Not owned: shown as level 1 with HeroRest's base stats.
            heroLv.text = "等级1";
            heroPo.text = string.Empty;
            HeroRest hero = HeroContrler.Ins.GetHero(nowHeroID);
            heroHP.text = hero.MBHP;
            heroAtt.text = hero.MBATT;
            heroAsp.text = hero.MBASP + "秒";
        }


        // Portrait, profession icon and name are set for every hero, owned or not.
        heroImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", nowHeroID);
        prof.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Prof", DataList.HeroData[nowHeroID].prof.ToString());
        heroName.text = DataList.HeroData[nowHeroID].Name;


        // Every deployment marker is hidden, then re-shown for each ID in Data.place_hero. The ID
        // is parsed as an index into heroState, which relies on hero IDs being the toggle indices
        // from BtnInit.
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
    /// Rewrites only the HP text for slot (i, j): live HP from Variable.rowHero when that slot is
    /// instantiated, otherwise HeroRest's MBHP for ID.
    /// </summary>
    public void UpdateHP(int i, int j, string ID)
    {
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
    /// Finds the first skill entry whose level key is above the hero's level and shows it as the
    /// next unlock: key 10 names the skill, other keys show its description with &lt;value&gt;
    /// replaced by skill[key][1]. Entries at or below the level clear the text, so a hero past
    /// every key gets an empty text, and an empty table leaves it unchanged.
    /// </summary>
    private void SkillInfo()
    {

        foreach (var Lv in DataList.HeroData[nowHeroID].skill)
        {
            if (Lv.Key > Data.HeroLv[nowHeroID])
            {
                if (Lv.Key == 10)
                {
                    lvUpInfo.text = "等级" + Lv.Key + "解锁技能:" + DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].Name;
                }
                else
                {
                    string info = string.Empty;
                    // info[1] is used once the hero is above level 1 and SkillData[nowHeroID] has
                    // more than one info line; otherwise info[0].
                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[nowHeroID].info.Count > 1)
                    {
                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                    }
                    else
                    {
                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                    }

                    lvUpInfo.text = "等级" + Lv.Key + "解锁:" + info;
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
    /// go.name must already hold the equip ID, a key of Data.dicEquip. The icon comes from the Img
    /// bundle via Const.GoodsID, the frame from the Grade bundle by SXLv, and the badge shows
    /// "+QHLv", hidden when QHLv is 0.
    /// </summary>
    private void EquipInfo(GameObject go)
    {
        go.transform.GetChild(0).GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(go.name));
        go.GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", Data.dicEquip[go.name].SXLv.ToString());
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
    /// Rebuilds the ability list from the hero's skill table, skipping key 10, which SkillInfo and
    /// the skill slot cover. All rows are hidden first; rows are reused by position, and new ones
    /// are cloned from AbilityItem[0] when the pool runs out. Owned heroes see reached levels in
    /// green and later ones plain; heroes not owned see every level plain.
    /// </summary>
    private void UpdateLvUpInfo(bool isOwned)
    {
        for (int i = 0; i < AbilityInfo.Count; i++)
        {
            AbilityItem[i].SetActive(false);
        }

        if (isOwned)
        {
            // This loop only confirms that nowHeroID is one of "0" to Count − 1 before rows are
            // filled.
            for (int j = 0; j < DataList.HeroData.Count; j++)
            {
                if (nowHeroID == j.ToString())
                {
                    int index = 0;
                    foreach (var Lv in DataList.HeroData[nowHeroID].skill)
                    {
                        // Level already reached: row shown in green.
                        if (Lv.Key <= Data.HeroLv[nowHeroID] && Lv.Key != 10)
                        {
                            if (index < AbilityInfo.Count)
                            {
                                AbilityItem[index].SetActive(true);
                                AbilityLv[index].text = "<color=#95F366>" + Lv.Key + "级：</color>";
                                if (Lv.Key != 10)
                                {
                                    string info = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[nowHeroID].info.Count > 1)
                                    {
                                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }
                                    else
                                    {
                                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }

                                    AbilityInfo[index].text = "<color=#95F366>" + GetInfo(info) + "</color>";
                                }
                            }
                            else
                            {
                                GameObject go = Instantiate(AbilityItem[0], AbilityItem[0].transform.parent);
                                Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                Text info = go.transform.GetChild(1).GetComponent<Text>();
                                lv.text = "<color=#95F366>" + Lv.Key + "</color>";

                                if (Lv.Key != 10)
                                {
                                    string Info = string.Empty;
                                    if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[nowHeroID].info.Count > 1)
                                    {
                                        Info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }
                                    else
                                    {
                                        Info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }

                                    info.text = "<color=#95F366>" + GetInfo(Info) + "</color>";
                                }


                                AbilityItem.Add(go);
                                AbilityLv.Add(lv);
                                AbilityInfo.Add(info);
                            }
                            index++;
                        }
                        else
                        {
                            // Level not yet reached: row shown without colour.
                            if (Lv.Key != 10)
                            {
                                if (index < AbilityInfo.Count)
                                {
                                    AbilityItem[index].SetActive(true);
                                    AbilityLv[index].text = Lv.Key + "级:";
                                    if (Lv.Key != 10)
                                    {
                                        string info = string.Empty;
                                        if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info.Count > 1)
                                        {
                                            info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                        }
                                        else
                                        {
                                            info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                        }

                                        AbilityInfo[index].text = GetInfo(info);
                                    }
                                }
                                else
                                {
                                    GameObject go = Instantiate(AbilityItem[0], AbilityItem[0].transform.parent);
                                    Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                    Text info = go.transform.GetChild(1).GetComponent<Text>();
                                    lv.text = Lv.Key + "级:";

                                    if (Lv.Key != 10)
                                    {
                                        string Info = string.Empty;
                                        if (Data.HeroLv[nowHeroID] > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info.Count > 1)
                                        {
                                            Info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                        }
                                        else
                                        {
                                            Info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                        }

                                        info.text = GetInfo(Info);
                                    }


                                    AbilityItem.Add(go);
                                    AbilityLv.Add(lv);
                                    AbilityInfo.Add(info);
                                }
                                index++;
                            }

                        }

                    }
                    break;
                }
            }
        }
        else
        {

            for (int j = 0; j < DataList.HeroData.Count; j++)
            {
                if (nowHeroID == j.ToString())
                {
                    int index = 0;
                    foreach (var Lv in DataList.HeroData[nowHeroID].skill)
                    {
                        if (Lv.Key != 10)
                        {
                            if (index < AbilityInfo.Count)
                            {
                                AbilityItem[index].SetActive(true);
                                AbilityLv[index].text = Lv.Key + "级:";
                                if (Lv.Key != 10)
                                {
                                    string info = string.Empty;
                                    // For a hero not owned, info[1] is chosen by the entry's level
                                    // key being above 1, not by the hero's level.
                                    if (Lv.Key > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info.Count > 1)
                                    {
                                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }
                                    else
                                    {
                                        info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }

                                    AbilityInfo[index].text = GetInfo(info);
                                }
                            }
                            else
                            {
                                GameObject go = Instantiate(AbilityItem[0], AbilityItem[0].transform.parent);
                                Text lv = go.transform.GetChild(0).GetComponent<Text>();
                                Text info = go.transform.GetChild(1).GetComponent<Text>();
                                lv.text = Lv.Key + "级:";

                                if (Lv.Key != 10)
                                {
                                    string Info = string.Empty;
                                    if (Lv.Key > 1 && DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info.Count > 1)
                                    {
                                        Info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[1].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }
                                    else
                                    {
                                        Info = DataList.SkillData[DataList.HeroData[nowHeroID].skill[Lv.Key][0]].info[0].Replace("<value>", DataList.HeroData[nowHeroID].skill[Lv.Key][1] + "");
                                    }

                                    info.text = GetInfo(Info);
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
    /// Splits at the full-width comma and returns the first two pieces joined by that comma and a
    /// line break, so "A，B" becomes "A，\nB"; text without that comma is returned as it is.
    /// </summary>
    private string GetInfo(string info)
    {
        string[] infos = info.Split('，');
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
    /// Hides all state rows, then for a deployed hero lists each entry of
    /// CombatManager.Ins.row_place[i, j].Info for its slot. Each entry is a '|'-separated string:
    /// pieces 0 and 1 are shown as "name:value", and piece 2 is the ID used for filtering. Nothing
    /// is listed when CombatManager.Ins is null.
    /// </summary>
    private void UpdateHeroState(bool hasFightingHero)
    {
        for (int j = 0; j < StateItem.Count; j++)
        {
            StateItem[j].SetActive(false);
        }



        if (hasFightingHero)
        {

            for (int i = 0; i < Data.place_hero.GetLength(0); i++)
            {
                for (int j = 0; j < Data.place_hero.GetLength(1); j++)
                {
                    if (Data.place_hero[i, j] == nowHeroID)
                    {
                        if (CombatManager.Ins != null)
                        {
                            for (int k = 0; k < CombatManager.Ins.row_place[i, j].Info.Count; k++)
                            {
                                string id = CombatManager.Ins.row_place[i, j].Info[k].Split('|')[2];

                                // Some IDs apply only to heroes with a given FS value, and ne12 to
                                // ne14 only to a given profession; entries that do not fit the
                                // selected hero are skipped.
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
                                else if (id == "ne12")  //骑兵
                                {
                                    if (DataList.HeroData[nowHeroID].prof != EnumType.ProfType.Cavalryman)
                                    {
                                        continue;
                                    }
                                }
                                else if (id == "ne13")   //步兵
                                {

                                    if (DataList.HeroData[nowHeroID].prof != EnumType.ProfType.Infantry)
                                    {
                                        continue;
                                    }
                                }
                                else if (id == "ne14")  //弓兵
                                {

                                    if (DataList.HeroData[nowHeroID].prof != EnumType.ProfType.Archer)
                                    {
                                        continue;
                                    }
                                }

                                // Row k is reused when the pool has more rows than there are
                                // entries; otherwise a new row is cloned from StateItem[0] and
                                // appended for this entry.
                                if (CombatManager.Ins.row_place[i, j].Info.Count < StateItem.Count)
                                {
                                    StateItem[k].SetActive(true);
                                    string[] state = CombatManager.Ins.row_place[i, j].Info[k].Split('|');
                                    if (state[0] == Data.place_hero[i, j])
                                    {
                                        state[0] = Data.place_hero[i, j];
                                    }
                                    StateHeroName[k].text = string.Format("<color=#ffffff>{0}:</color><color=#E1DF6A>{1}</color>", state[0], state[1]);
                                }
                                else
                                {
                                    GameObject go = Instantiate(StateItem[0], StateItem[0].transform.parent);
                                    Text heroName = go.transform.GetChild(0).GetComponent<Text>();

                                    string[] state = CombatManager.Ins.row_place[i, j].Info[k].Split('|');
                                    if (state[0] == Data.place_hero[i, j])
                                    {
                                        state[0] = Data.place_hero[i, j];
                                    }
                                    heroName.text = string.Format("<color=#ffffff>{0}:</color><color=#E1DF6A>{1}</color>", state[0], state[1]);
                                    StateItem.Add(go);
                                    StateHeroName.Add(heroName);
                                }

                            }
                        }

                    }
                }
            }
        }
    }


    /// <summary>
    /// Clears the first slot, scanning rows then columns, that holds HeroID and returns true;
    /// returns false when the hero is in no slot.
    /// </summary>
    private bool OnRetreat(string HeroID)
    {
        for (int i = 0; i < Data.place_hero.GetLength(0); i++)
        {
            for (int j = 0; j < Data.place_hero.GetLength(1); j++)
            {
                if (Data.place_hero[i, j] != null)
                {
                    if (Data.place_hero[i, j] == HeroID)
                    {
                        Data.place_hero[i, j] = null;
                        return true;
                    }
                }


            }
        }
        return false;
    }

    /// <summary>
    /// Places HeroID in the first empty slot in row-major order; with every slot filled it shows
    /// the full-slots hint instead.
    /// </summary>
    private void OnCombat(string HeroID)
    {
        for (int i = 0; i < Data.place_hero.GetLength(0); i++)
        {
            for (int j = 0; j < Data.place_hero.GetLength(1); j++)
            {
                if (Data.place_hero[i, j] == null)
                {
                    Data.place_hero[i, j] = HeroID;
                    return;
                }
            }
        }
        UIManager.Ins.Hint("武将已满");
    }

}
