/*
 * Drives a three-tab info window with an equipment tab, a city-construction tab and a
 * public-office tab. Awake caches the fixed text and buttons, builds one row per city in
 * DataList.City and one row per office in DataList.POData, and wires their click handlers.
 * OnEnable refreshes the currency labels and then shows the tab chosen by Variable.uiType,
 * refreshing that tab's rows. City upgrades and office unlocks spend saved currency, write the new
 * state into Data, save everything and redraw the affected rows. The static Ins points at the last
 * instance that ran Awake.
 */
using System;
using System.Collections.Generic;
using MelneLix;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIInfo : UIBase
{
    public static UIInfo Ins;

    [NonSerialized]
    public Text JB_UIInfo_1, SW_UIInfo_2, JB_UIInfo_3,JG_UIInfo;
    private Text MB_text;
    private Button return_btn;
    /// <summary>
    /// Tab roots in panel order: 0 equipment, 1 construction, 2 public office; ShowUI indexes into
    /// this array.
    /// </summary>
    private GameObject[] panel = new GameObject[3];

    #region 建设

    private Transform cityContent;
    private GameObject[] city;
    private Image[] cityImage;
    private Text[] cityName;
    private Text[] cityLv;
    private Text[] cityLvUpInfo;
    private Text[] addJB;
    private Text[] JB_t;
    private Button[] btn;
    /// <summary>
    /// Indexed by a city's grade minus one, so grades must be "1" to "4".
    /// </summary>
    private string[] cityType = new string[] { "小型城池", "中型城池", "大型城池", "超大型城池" };
    private Image[] KJ_image;
    private Text[] KJ_text;
    private Text[] KJ_jb;
    double cityJB;
    /// <summary>
    /// Level cap, recomputed as grade × 5 before each use and shared by CityInit and CityLvUp.
    /// </summary>
    private int maxLv = 5;

    #endregion

    #region 公职

    private Transform poContent;
    List<GameObject> POItem = new List<GameObject>();
    List<Text> PoAtt = new List<Text>();
    List<Text> PoHP = new List<Text>();
    /// <summary>
    /// Number of offices in each level group, from level 7 downward, counted in POInit and used by
    /// UpdatePOItem to decide how many rows to show.
    /// </summary>
    List<int> poNumber = new List<int>();
    int _LV = 7;
    int LvNumber = 0;
    /// <summary>
    /// Key of the office row the player last clicked, set before the office window opens.
    /// </summary>
    public string POID;
    private Button shop;
    #endregion

    /// <summary>
    /// Resolves fixed UI parts by child index, so the prefab hierarchy must keep this layout. Every
    /// tab is hidden here until ShowUI picks one.
    /// </summary>
    private void Init()
    {
        return_btn = transform.GetChild(1).GetChild(0).GetComponent<Button>();

        for (int i = 0; i < panel.Length; i++)
        {
            panel[i] = transform.GetChild(2).GetChild(i).gameObject;
            panel[i].SetActive(false);
        }

        JB_UIInfo_1 = transform.GetChild(2).GetChild(1).GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>();

        SW_UIInfo_2 = transform.GetChild(2).GetChild(2).GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>();

        JG_UIInfo = transform.GetChild(2).GetChild(2).GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>();

        MB_text = transform.GetChild(2).GetChild(1).GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>();

    }

    private void BtnInit()
    {
        // Closes this window. If the home screen is inactive or moved off the origin, it also
        // hides the combat mask. During guidance step 5 it closes the current hint and moves the
        // guide on.
        return_btn.onClick.AddListener(() =>
        {
            ZXUIManager.Instance.ClosePanel<UIInfo>();
            if (UIHome.Ins.gameObject.activeSelf == false || UIHome.Ins.transform.position != Vector3.zero)
            {
                if (UICombat.Ins.mask.activeSelf)
                {
                    UICombat.Ins.mask.SetActive(false);
                }
            }

            if (Data.GuidanceID == 5)
            {
                POPGuidance.Ins.CloseG(false);
                POPGuidance.Ins.G_4_7();
            }
        });

    }

    private void Awake()
    {
        Ins = this;
        // Init must run before BtnInit, because BtnInit attaches a listener to return_btn, which
        // Init assigns.
        Init();
        BtnInit();
        CityInit();
        POInit();
    }


    void OnEnable()
    {
        // Currency labels are refreshed on every open, because they may have changed while the
        // window was hidden.
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateJG();
        UIManager.Ins.UpdateSW();

        switch (Variable.uiType)
        {

            case EnumType.UIInfoType.UINewEquip:
                ShowUI(0);
                break;
            case EnumType.UIInfoType.UIConstruction:
                ShowUI(1);
                UpdateCity();
                UpdateMC();
                break;
            case EnumType.UIInfoType.UIPublicOffice:
                ShowUI(2);
                UpdataPO();
                UpdatePOItem();
                UpdatePOInfo();
                break;
            case EnumType.UIInfoType.UIGameProps:
                // -1 matches no index, so ShowUI hides all three tabs.
                ShowUI(-1);
                break;
        }

    }

    void Start()
    {
        // Also refreshes the income label once, on the first frame after Awake.
        UpdateMC();
    }

    /// <summary>
    /// Deactivates every tab and activates only the one whose index equals n.
    /// </summary>
    void ShowUI(int n)
    {
        for (int i = 0; i < panel.Length; i++)
        {
            panel[i].SetActive(false);
            if (n == i)
            {
                panel[i].SetActive(true);
            }
        }
    }

    #region 建设

    /// <summary>
    /// Spawns one CityItem row per DataList.City entry and caches its parts into parallel arrays
    /// with the same index. A city's saved level is read from Data.cityLv[i + 1], which is
    /// one-based. All rows start inactive; UpdateCity later reveals the occupied ones.
    /// </summary>
    void CityInit()
    {
        cityContent = transform.GetChild(2).GetChild(1).GetChild(2).GetChild(0).GetChild(0);

        city = new GameObject[DataList.City.Count];
        cityImage = new Image[DataList.City.Count];
        cityName = new Text[DataList.City.Count];
        cityLv = new Text[DataList.City.Count];
        cityLvUpInfo = new Text[DataList.City.Count];
        addJB = new Text[DataList.City.Count];
        JB_t = new Text[DataList.City.Count];
        btn = new Button[DataList.City.Count];
        KJ_image = new Image[DataList.City.Count];
        KJ_text = new Text[DataList.City.Count];

        KJ_jb = new Text[DataList.City.Count];

        for (int i = 0; i < DataList.City.Count; i++)
        {
            city[i] = ZXResourceManager.Instance.SpawnObj("CityItem");
            city[i].GetComponent<RectTransform>().SetParent(cityContent);
            city[i].name = DataList.City[i].ID;

            cityImage[i] = city[i].transform.GetChild(0).GetChild(1).GetComponent<Image>();
            cityName[i] = city[i].transform.GetChild(0).GetChild(2).GetComponent<Text>();
            cityLv[i] = city[i].transform.GetChild(1).GetComponent<Text>();
            cityLvUpInfo[i] = city[i].transform.GetChild(2).GetComponent<Text>();
            addJB[i] = city[i].transform.GetChild(3).GetComponent<Text>();
            JB_t[i] = city[i].transform.GetChild(4).GetComponent<Text>();
            btn[i] = city[i].transform.GetChild(5).GetComponent<Button>();
            KJ_text[i] = city[i].transform.GetChild(6).GetChild(0).GetComponent<Text>();
            KJ_image[i] = KJ_text[i].transform.GetChild(0).GetComponent<Image>();
            KJ_jb[i] = city[i].transform.GetChild(6).GetChild(1).GetComponent<Text>();

            // The sprite bundle is chosen by row index: 0–21 use City, 22–40 use City2, 41–59 use
            // City3. A row at index 60 or above keeps the prefab's sprite.
            if (i < 22)
            {
                cityImage[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/City", DataList.City[i].grade);
            }
            else if (i >= 22 && i < 41)
            {
                cityImage[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/City2", DataList.City[i].grade);
            }
            else if (i >= 41 && i < 60)
            {
                cityImage[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/City3", DataList.City[i].grade);
            }
            cityImage[i].SetNativeSize();
            cityName[i].text = DataList.City[i].Name;
            // The shown level is capped at the grade's maximum. For example, a grade 2 city saved
            // at level 12 displays 10.
            cityLv[i].text = "等级" + Mathf.Min(Data.cityLv[i + 1], int.Parse(DataList.City[i].grade) * 5) + "(" + cityType[int.Parse(DataList.City[i].grade) - 1] + ")";

            maxLv = int.Parse(DataList.City[i].grade) * 5;

            int addjb = 0;

            // Income per second is the level plus a grade bonus of 0, 2, 4 or 9. A grade 3 city at
            // level 12 shows 16.
            switch (DataList.City[i].grade)
            {
                case "1":
                    addjb += Data.cityLv[i + 1];
                    break;
                case "2":
                    addjb += 2 + Data.cityLv[i + 1];
                    break;
                case "3":
                    addjb += 4 + Data.cityLv[i + 1];
                    break;
                case "4":
                    addjb += 9 + Data.cityLv[i + 1];
                    break;
            }
            addJB[i].text = addjb + "金币/秒";
            if (Data.cityLv[i + 1] >= maxLv)
            {
                cityLvUpInfo[i].text = "城池已经建设至最高等级";
                btn[i].gameObject.SetActive(false);
                JB_t[i].gameObject.SetActive(false);
            }
            else
            {
                Log.E("城池升级 资金计算");
                // Upgrade cost is 360 × (0.6L² − 0.6L + 0.1), rounded up and then multiplied by
                // 100. At level 2 the bracket is 1.3, so the cost is about 468 × 100. The float
                // math can push the ceiling up by one step.
                cityJB = 360f * (0.6f * Data.cityLv[i + 1] * Data.cityLv[i + 1] - 0.6f * Data.cityLv[i + 1] + 0.1f);
                cityJB = (Math.Ceiling(cityJB)) * 100;
                JB_t[i].text = Tools.DoubleToAa(cityJB);
            }
            // The index is copied so that each lambda captures its own row, not the shared loop
            // variable.
            int _i = i;
            btn[i].onClick.AddListener(() => {
                CityLvUp(_i);
                // The flag at index 12 makes the statistics event fire only on the first build
                // click ever saved.
                if (!Data.isOne[12])
                {
                    Data.isOne[12] = true;
                    if (SanGuoStatistics.Ins != null)
                    {
                        SanGuoStatistics.Ins.OnEventAndSave("12点击建设");
                    }
                }

            });
            city[i].SetActive(false);
        }

    }

    void UpdateMC()
    {

        // Shows the total income per second computed by MiningCityManager.
        MB_text.text = Tools.DoubleToAa(MiningCityManager.Ins.AllJB) + "金币/秒";

        // Once the text is longer than six characters, the font shrinks to 30. Nothing restores
        // the original size afterwards.
        if (MB_text.text.Length > 6)
        {
            MB_text.fontSize = 30;
        }
    }

    /// <summary>
    /// Reveals the first Data.occupyNumber city rows, so that count must not exceed
    /// DataList.City.Count. Rows that are already visible are left alone.
    /// </summary>
    public void UpdateCity()
    {
        for (int i = 0; i < Data.occupyNumber; i++)
        {
            city[i].SetActive(true);
        }
    }

    /// <summary>
    /// Upgrades city row i by one level. The cost is computed from the current level. In guidance
    /// step 4 the guide advances and no payment is taken. Otherwise the method returns early with a
    /// hint when gold, Data.Goods["2"], is below the cost. After the level rises, the row shows the
    /// cost of the next level and its new income. The button and price are hidden at the cap. Then
    /// the game saves and the total income is recomputed.
    /// </summary>
    private void CityLvUp(int i)
    {
        maxLv = int.Parse(DataList.City[i].grade) * 5;

        Log.E("城池升级 资金计算");
        cityJB = 360f * (0.6f * Data.cityLv[i + 1] * Data.cityLv[i + 1] - 0.6f * Data.cityLv[i + 1] + 0.1f);
        cityJB = (Math.Ceiling(cityJB)) * 100;

        if (Data.GuidanceID == 4)
        {
            POPGuidance.Ins.CloseG(true);
            POPGuidance.Ins.G_3_64();
        }
        else
        {
            if (Data.Goods["2"] < cityJB)
            {
                UIManager.Ins.Hint("金币不足");
                return;
            }
            else
            {
                Goods.SubJB(cityJB);
                UIManager.Ins.UpdateJB();
                QusetManager.Ins.UpdateCJInfo();
            }
        }
        // Clamped to maxLv, so a level never exceeds grade × 5, even on repeated clicks.
        Data.cityLv[i + 1] = Mathf.Min(maxLv, Data.cityLv[i + 1] + 1);
        cityLv[i].text = "等级" + Data.cityLv[i + 1] + "(" + cityType[int.Parse(DataList.City[i].grade) - 1] + ")";

        Log.E("城池升级 资金计算");
        cityJB = 360f * (0.6f * Data.cityLv[i + 1] * Data.cityLv[i + 1] - 0.6f * Data.cityLv[i + 1] + 0.1f);
        cityJB = (Math.Ceiling(cityJB)) * 100;
        JB_t[i].text = Tools.DoubleToAa(cityJB);
        int addjb = 0;

        switch (DataList.City[i].grade)
        {
            case "1":
                addjb += Data.cityLv[i + 1];
                break;
            case "2":
                addjb += 2 + Data.cityLv[i + 1];
                break;
            case "3":
                addjb += 4 + Data.cityLv[i + 1];
                break;
            case "4":
                addjb += 9 + Data.cityLv[i + 1];
                break;
        }
        addJB[i].text = addjb + "金币/秒";
        if (Data.cityLv[i + 1] >= maxLv)
        {
            btn[i].gameObject.SetActive(false);
            cityLvUpInfo[i].text = "城池已经建设至最高等级";
            JB_t[i].gameObject.SetActive(false);
        }
        // Save happens before SetAllJB and UpdateMC, so the stored level is the one the new income
        // is based on.
        ZXSaveManager.Instance.SaveAll();
        MiningCityManager.Ins.SetAllJB();
        UpdateMC();
    }

    #endregion

    #region 公职

    /// <summary>
    /// Builds one POItem row per DataList.POData entry and counts offices per level for poNumber.
    /// The count assumes entries arrive grouped by level, from 7 downward. For levels 7, 7, 6, 6, 6
    /// the list becomes [2, 3]. Each row is then set up as locked, unlocked without a hero, or
    /// filled, depending on Data.PO.
    /// </summary>
    private void POInit()
    {
        poContent = transform.GetChild(2).GetChild(2).GetChild(2).GetChild(0).GetChild(0);
        foreach (KeyValuePair<string, PublicOffice> item in DataList.POData)
        {
            // A level change closes the previous group and starts a new count at 1, for the
            // current item.
            if (item.Value.level == _LV)
            {
                LvNumber++;
            }
            else
            {
                poNumber.Add(LvNumber);
                LvNumber = 1;
                _LV--;
            }
            GameObject PO = ZXResourceManager.Instance.SpawnObj("POItem");
            PO.GetComponent<RectTransform>().SetParent(poContent);
            PO.name = item.Key;
            Image POItemImage = PO.transform.GetChild(0).GetChild(1).GetComponent<Image>();
            Text POName = PO.transform.GetChild(1).GetComponent<Text>();
            Text Att = PO.transform.GetChild(3).GetComponent<Text>();
            Text Hp = PO.transform.GetChild(2).GetComponent<Text>();
            Button addBtn = PO.transform.GetChild(4).GetComponent<Button>();
            Text btnName = addBtn.transform.GetChild(0).GetComponent<Text>();
            var heroPOImage = PO.transform.GetChild(5).gameObject;
            var image = heroPOImage.transform.GetComponent<Image>();
            var button = heroPOImage.transform.GetComponent<Button>();
            var poOF = PO.transform.GetChild(6).gameObject; //未解锁节点
            var swText = poOF.transform.GetChild(0).GetComponent<Text>();
            var num = poOF.transform.GetChild(1).GetComponent<Text>();

            POItemImage.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/PublicOffice", DataList.POData[item.Key].level.ToString());
            // Const.POLV is indexed by level minus one, so levels must start at 1.
            POName.text = DataList.POData[item.Key].Name + "(" + Const.POLV[DataList.POData[item.Key].level - 1] + ")";
            // The two text objects are renamed to the office key, because UpdatePOInfo looks up
            // POData through these names.
            Hp.name = Att.name = item.Key;
            // Base multiplier from a percentage: "50" becomes x1.5.
            Att.text = "x" + (float.Parse(DataList.POData[item.Key].addPro[0][1]) * 0.01f + 1);
            Hp.text = "x" + (float.Parse(DataList.POData[item.Key].addPro[1][1]) * 0.01f + 1);
            PoAtt.Add(Att);
            PoHP.Add(Hp);
            swText.text = DataList.POData[item.Key].swNum.ToString();
            // Reapplies the equipment bonus to every row built so far, including this one.
            UpdatePOInfo();
            //添加册封事件
            button.onClick.AddListener(() =>
            {
                if (POID != PO.name)
                {
                    POID = PO.name;
                }
                ZXUIManager.Instance.OpenPanel<POPHeroPO>(UIType.WINDOW);
            });
            bool isUnlocked = false;
            //判断每一个开放官职的状态
            foreach (KeyValuePair<string, string> i in Data.PO)
            {
                if (i.Key == item.Key)
                {
                    isUnlocked = true;
                    poOF.SetActive(false);
                    // A null value means the office is unlocked but has no hero assigned.
                    if (i.Value != null)
                    {
                        addBtn.gameObject.SetActive(false);
                        heroPOImage.SetActive(true);
                        image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", i.Value);
                    }
                    else
                    {
                        addBtn.gameObject.SetActive(true);
                        heroPOImage.SetActive(false);
                        addBtn.onClick.AddListener(() =>
                        {
                            if (POID != PO.name)
                            {
                                POID = PO.name;
                            }
                            ZXUIManager.Instance.OpenPanel<POPHeroPO>(UIType.WINDOW);
                        });
                    }
                    break;
                }

            }
            // A locked office spends reputation to unlock. Its button then switches to the
            // appointment handler. RemoveAllListeners stops the unlock code from running again on
            // later clicks.
            if (!isUnlocked)
            {
                btnName.text = "解锁";
                poOF.SetActive(true);
                heroPOImage.SetActive(false);
                addBtn.onClick.AddListener(() =>
                {
                    if (POID != PO.name)
                    {
                        POID = PO.name;
                    }
                    Log.E("解锁官职");
                    if (Goods.GetSW >= DataList.POData[POID].swNum)
                    {
                        Goods.SubSW(DataList.POData[POID].swNum);
                        UIManager.Ins.UpdateSW();
                        if (!Data.PO.ContainsKey(POID))
                        {
                            // Stored with no hero. The ContainsKey guard avoids a duplicate-key
                            // exception.
                            Data.PO.Add(POID, null);
                        }
                        btnName.text = "册封";

                        addBtn.onClick.RemoveAllListeners();
                        addBtn.onClick.AddListener(() =>
                        {
                            if (POID != PO.name)
                            {
                                POID = PO.name;
                            }
                            ZXUIManager.Instance.OpenPanel<POPHeroPO>(UIType.WINDOW);
                        });
                        ZXSaveManager.Instance.SaveAll();
                        UIManager.Ins.Hint("解锁成功");
                        poOF.SetActive(false);
                        UpdatePOItem();
                        QusetManager.Ins.UpdateCJInfo();
                        if (SanGuoStatistics.Ins != null)
                        {
                            SanGuoStatistics.Ins.OnEvent("解锁官职：" + DataList.POData[POID].level + "品官职");
                        }
                    }
                    else
                    {
                        UIManager.Ins.Hint("声望不足");
                    }
                });
            }
            else
            {
                //如果是已解锁的官职，添加一个点击事件:跳转弹窗界面
                addBtn.onClick.RemoveAllListeners();
                // Unlocked rows get exactly one handler, which opens the hero-appointment window
                // for this office.
                addBtn.onClick.AddListener(() =>
                {
                    if (POID != PO.name)
                    {
                        POID = PO.name;
                    }
                    ZXUIManager.Instance.OpenPanel<POPHeroPO>(UIType.WINDOW);
                });
            }
            POItem.Add(PO);
        }
        // Adds the count of the last level group, which the loop never closes.
        poNumber.Add(LvNumber);

        shop = transform.GetChild(2).GetChild(2).GetChild(1).GetChild(0).GetChild(2).GetComponent<Button>();
        shop.onClick.AddListener(() =>
        {
            // The flag is set before the shop opens.
            Variable.isSW = true;
            ZXUIManager.Instance.OpenPanel<UIShop>(UIType.WINDOW);
        });
    }

    /// <summary>
    /// Runs only when new equipment "17" is owned. factor = 1 + 0.01 × level, so level 20 gives
    /// 1.2. The value shown in PoAtt is the addPro[0] multiplier raised to the power factor. The
    /// value shown in PoHP is the addPro[1] multiplier times factor. For example, 1.5 × 1.2 gives
    /// "x1.80".
    /// </summary>
    private void UpdatePOInfo()
    {
        if (Goods.NewEquipContainsKey("17"))
        {
            double factor = 1 + 0.01 * Goods.GetNewEquip("17").lv;

            for (int i = 0; i < PoAtt.Count; i++)
            {
                double cP = Math.Pow((float.Parse(DataList.POData[PoHP[i].name].addPro[0][1]) * 0.01f + 1), factor);
                double cA = (float.Parse(DataList.POData[PoAtt[i].name].addPro[1][1]) * 0.01f + 1) * factor;

                string clA = string.Empty;
                // The format depends on size: two decimals below 10, one decimal below 100,
                // otherwise DoubleToE.
                if (cA < 10)
                {
                    clA = cA.ToString("f2");
                }
                else if (cA < 100 && cA >= 10)
                {
                    clA = cA.ToString("f1");
                }
                else
                {
                    clA = Tools.DoubleToE(cA);
                }
                PoAtt[i].text = "x" + Tools.DoubleToE(cP);
                PoHP[i].text = "x" + clA;
            }
        }
    }

    /// <summary>
    /// Decides how many office rows are visible. It walks Data.PO by level from 7 down and, while
    /// each group in poNumber is fully unlocked, moves poc to the next group. It then shows the
    /// first poNumber[0..poc] rows in total and hides the rest. It relies on Data.PO enumerating in
    /// the same level order as POData.
    /// </summary>
    private void UpdatePOItem()
    {
        int lvNum = 7;
        int count = 0;
        int poc = 0;
        foreach (KeyValuePair<string, string> i in Data.PO)
        {
            if (DataList.POData[i.Key].level == lvNum)
            {
                count++;
            }
            else
            {
                // A group that is not fully unlocked stops the walk, but poc still advances so
                // that the next group is revealed.
                if (poNumber[poc] == count)
                {
                    lvNum--;
                    count = 1;
                    poc++;
                }
                else
                {
                    poc++;
                    break;
                }
            }
        }
        int num = 0;

        for (int j = 0; j < poNumber.Count; j++)
        {
            num += poNumber[j];
            if (count == num && poc != j)
            {
                poc++;
            }
            else if (count == poNumber[0] && poc == 0)
            {
                poc = 1;
            }
        }
        // When Data.PO holds exactly 22 entries, one more group is revealed.
        if (Data.PO.Count == 22)
        {
            poc++;
        }

        // index is the cumulative row count of groups 0 to poc. For poNumber [2, 3] and poc 1 it
        // is 5, so rows 0–4 show.
        int index = poNumber[0];
        for (int i = 1; i <= poc; i++)
        {
            index += poNumber[i];
        }
        for (int k = 0; k < POItem.Count; k++)
        {
            if (k < index)
            {
                if (!POItem[k].activeSelf)
                {
                    POItem[k].SetActive(true);
                }
            }
            else
            {
                POItem[k].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Re-syncs every spawned office row with Data.PO, matching rows by GameObject name. An
    /// assigned hero hides the add button and shows the hero's portrait. A null value shows the add
    /// button instead. Rows not in Data.PO are left as they are.
    /// </summary>
    public void UpdataPO()
    {
        for (int i = 0; i < poContent.childCount; i++)
        {
            var item = poContent.GetChild(i).gameObject;
            foreach (KeyValuePair<string, string> j in Data.PO)
            {
                if (j.Key == item.name)
                {
                    if (j.Value != null)
                    {
                        item.transform.GetChild(4).gameObject.SetActive(false);
                        item.transform.GetChild(5).gameObject.SetActive(true);
                        item.transform.GetChild(5).GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", j.Value);
                    }
                    else
                    {
                        item.transform.GetChild(4).gameObject.SetActive(true);
                        item.transform.GetChild(5).gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }
    }

    #endregion
}
