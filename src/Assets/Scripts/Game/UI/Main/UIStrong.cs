/*
 * Builds a five-tab "get stronger" panel: each toggle shows its matching page, and the buttons on
 * those pages set shared Variable flags before opening other panels through ZXUIManager or
 * starting combat. Awake finds every child by fixed sibling index, so the prefab hierarchy must
 * keep that order. Start and each later OnEnable call UpdateInfo. It rates equipment enhancement,
 * equipment advancement, formation filling and hero levelling from the Data tables. Each rating
 * picks a sprite named 0, 1 or 2, and each row's two icons get that name with the suffixes _2 and
 * _1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using MelneLix;
public class UIStrong : UIBase
{
    public static UIStrong Ins;
    /// <summary>
    /// Tab pages, where index i matches Togs[i] and togName[i]; all three arrays have length 5 and
    /// are filled in Init.
    /// </summary>
    private GameObject[] itemInfo = new GameObject[5];
    private Transform Info;
    private Transform Tog;
    private Toggle[] Togs = new Toggle[5];
    private Text[] togName = new Text[5];
    /// <summary>
    /// Colour for unselected tab labels; the selected label is white.
    /// </summary>
    private Color togNameColor = new Color(30.0f / 255.0f, 72.0f / 255.0f, 91.0f / 255.0f);
    public Text Att_UIEquip;
    private Button return_btn;
    private Button combar_1;
    private Button equipQH, equipSX;
    private Button combar_2;
    private Button newEquipSQ;
    private Button combar_3;
    private Button openShop_1;
    private Button combar_4;
    private Button openShop_2;
    private Button openInfoCity;
    private Button quset;
    private Button openShop_3;
    /// <summary>
    /// Set after Start's first refresh. On the first enable OnEnable runs before Start, so without
    /// this flag UpdateInfo would run twice.
    /// </summary>
    private bool isInit = false;
    private void Init()
    {
        // Children are read by sibling index: 1 holds the attack text, 2 the return button, and 3
        // holds the toggles (child 0) and the pages (child 1, whose own child 0 is skipped by the
        // i + 1 offset).
        Info = transform.GetChild(1);
        Tog = transform.GetChild(3);
        for (int i = 0; i < itemInfo.Length; i++)
        {
            itemInfo[i] = Tog.GetChild(1).GetChild(i + 1).gameObject;
        }
        Att_UIEquip = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        return_btn = transform.GetChild(2).GetChild(0).GetComponent<Button>();
        for (int i = 0; i < Togs.Length; i++)
        {
            Togs[i] = Tog.GetChild(0).GetChild(i).GetComponent<Toggle>();
            togName[i] = Togs[i].transform.GetChild(0).GetChild(0).GetComponent<Text>();
            togName[i].color = togNameColor;
        }
        // Tab 0 starts selected, so its label starts white to match.
        togName[0].color = Color.white;
        // SteBtn and InitImage look inside itemInfo, so they must run after the page loop above.
        SteBtn();
        InitImage();
    }
    private void BtnInit()
    {
        return_btn.onClick.AddListener(() =>
        {
            ZXUIManager.Instance.ClosePanel<UIStrong>();
        });
        for (int i = 0; i < Togs.Length; i++)
        {
            Togs[i].name = i.ToString();
            // The value b is ignored; ShowInfo rescans every toggle, so pages and labels follow
            // whichever toggles are on after any change.
            Togs[i].onValueChanged.AddListener((b) =>
            {
                ShowInfo();
            });
        }
    }
    void Awake()
    {
        Ins = this;
        Init();
        BtnInit();
        // Page 0 is also activated directly, so it does not depend on the toggle's change event
        // firing.
        Togs[0].isOn = true;
        itemInfo[0].SetActive(true);
    }

    void OnEnable()
    {
        // The statistics event is sent on every enable, but only when the statistics singleton
        // exists.
        if (SanGuoStatistics.Ins != null)
        {
            SanGuoStatistics.Ins.OnEvent("UI：我要变强");
        }
        if (isInit)
        {
            UpdateInfo();
        }
    }

    // Use this for initialization
    void Start()
    {
        UpdateInfo();
        isInit = true;
    }
    /// <summary>
    /// Shows the page of each toggle that is on and hides the rest, recolouring the labels the same
    /// way.
    /// </summary>
    private void ShowInfo()
    {
        for (int i = 0; i < Togs.Length; i++)
        {
            if (Togs[i].isOn)
            {
                itemInfo[i].SetActive(true);
                togName[i].color = Color.white;
            }
            else
            {
                itemInfo[i].SetActive(false);
                togName[i].color = togNameColor;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While one of tabs 0 to 3 is on, this hides at most one other active page among pages 0
        // to 3 per frame, checking them in index order. Page 4, and the case where tab 4 is on,
        // are not handled here.
        if (Togs[0].isOn)
        {
            if (itemInfo[1].activeSelf == true)
            {
                itemInfo[1].SetActive(false);
            }
            else if (itemInfo[2].activeSelf == true)
            {
                itemInfo[2].SetActive(false);
            }
            else if (itemInfo[3].activeSelf == true)
            {
                itemInfo[3].SetActive(false);
            }
        }
        else if (Togs[1].isOn)
        {
            if (itemInfo[0].activeSelf == true)
            {
                itemInfo[0].SetActive(false);
            }
            else if (itemInfo[2].activeSelf == true)
            {
                itemInfo[2].SetActive(false);
            }
            else if (itemInfo[3].activeSelf == true)
            {
                itemInfo[3].SetActive(false);
            }
        }
        else if (Togs[2].isOn)
        {
            if (itemInfo[0].activeSelf == true)
            {
                itemInfo[0].SetActive(false);
            }
            else if (itemInfo[1].activeSelf == true)
            {
                itemInfo[1].SetActive(false);
            }
            else if (itemInfo[3].activeSelf == true)
            {
                itemInfo[3].SetActive(false);
            }
        }
        else if (Togs[3].isOn)
        {
            if (itemInfo[0].activeSelf == true)
            {
                itemInfo[0].SetActive(false);
            }
            else if (itemInfo[1].activeSelf == true)
            {
                itemInfo[1].SetActive(false);
            }
            else if (itemInfo[2].activeSelf == true)
            {
                itemInfo[2].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Each row keeps its button at a fixed child index: child 3 in page 0's rows, child 1 in the
    /// rows of pages 1 to 4.
    /// </summary>
    private void SteBtn()
    {
        combar_1 = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(3).GetComponent<Button>();
        equipQH = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(3).GetComponent<Button>();
        equipSX = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(2).GetChild(3).GetComponent<Button>();
        combar_2 = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(3).GetChild(3).GetComponent<Button>();
        newEquipSQ = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(4).GetChild(3).GetComponent<Button>();

        combar_1.onClick.AddListener(OpenCombar);
        // Both branches set UIEquipItem to 0 and open UIEquip. They differ only in whether the
        // value is set before or after OpenPanel, which depends on whether UIEquip already exists.
        equipQH.onClick.AddListener(() =>
        {
            if (UIEquip.Ins != null)
            {
                Variable.UIEquipItem = 0;
                ZXUIManager.Instance.OpenPanel<UIEquip>();
            }
            else
            {
                ZXUIManager.Instance.OpenPanel<UIEquip>();
                Variable.UIEquipItem = 0;
            }
        });
        // Same as equipQH, but selects item 1.
        equipSX.onClick.AddListener(() =>
        {
            if (UIEquip.Ins != null)
            {
                Variable.UIEquipItem = 1;
                ZXUIManager.Instance.OpenPanel<UIEquip>();

            }
            else
            {
                ZXUIManager.Instance.OpenPanel<UIEquip>();
                Variable.UIEquipItem = 1;
            }
        });
        combar_2.onClick.AddListener(OpenCombar);
        newEquipSQ.onClick.AddListener(() =>
        {
            // Opens the new-equipment info view only after at least one rebirth; otherwise it
            // shows a hint.
            if (Data.rebirthNumber > 0)
            {
                Variable.uiType = EnumType.UIInfoType.UINewEquip;
                ZXUIManager.Instance.OpenPanel<UIInfo>();
            }
            else
            {
                UIManager.Ins.Hint("您未转生过");
            }
        });
        combar_3 = itemInfo[1].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Button>();
        openShop_1 = itemInfo[1].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>();
        combar_3.onClick.AddListener(OpenCombar);
        // The three shop buttons differ only in their flags. This one clears isBox and isSW,
        // openShop_2 sets isBox and leaves isSW as it was, and openShop_3 clears isBox and sets
        // isSW.
        openShop_1.onClick.AddListener(() =>
        {
            Variable.isBox = false;
            Variable.isSW = false;
            ZXUIManager.Instance.OpenPanel<UIShop>();
        });

        combar_4 = itemInfo[2].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Button>();
        openShop_2 = itemInfo[2].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>();
        combar_4.onClick.AddListener(OpenCombar);
        openShop_2.onClick.AddListener(() =>
        {
            Variable.isBox = true;
            ZXUIManager.Instance.OpenPanel<UIShop>();
        });

        openInfoCity = itemInfo[3].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Button>();
        openInfoCity.onClick.AddListener(() =>
        {
            Variable.uiType = EnumType.UIInfoType.UIConstruction;
            ZXUIManager.Instance.OpenPanel<UIInfo>();
        });

        quset = itemInfo[4].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Button>();
        openShop_3 = itemInfo[4].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Button>();
        quset.onClick.AddListener(() =>
        {
            ZXUIManager.Instance.OpenPanel<UIQuest>();
        });
        openShop_3.onClick.AddListener(() =>
        {
            Variable.isBox = false;
            Variable.isSW = true;
            ZXUIManager.Instance.OpenPanel<UIShop>();
        });
    }

    /// <summary>
    /// Starts combat only while occupyNumber is below the city count; otherwise it shows a hint.
    /// The work runs as UIYun's first callback, after the clouds finish closing, and no second
    /// callback is passed.
    /// </summary>
    void OpenCombar()
    {
        if (Data.occupyNumber < DataList.City.Count)
        {
            UIYun.Ins.Play(() =>
            {
                Variable.IsCombat = true;
                if (UICombat.Ins == null)
                {
                    // The combat panel is created once from the asset bundle under the Canvas
                    // object; after that it is reused through Show.
                    Instantiate(ZXResourceManager.Instance.LoadAsset<GameObject>( "assetbundles/prefab/ui", "UICombat"), GameObject.Find("Canvas").transform);
                }
                else
                {
                    UICombat.Ins.Show();
                }
                ZXUIManager.Instance.ClosePanel<UIStrong>();
                if (UIHome.Ins != null)
                    UIHome.Ins.Hide();
            }, null);
        }
        else
        {
            UIManager.Ins.Hint("已攻占所有城池，等待更新");
        }
    }
    //图片材质
    private Image[] wjsj;
    /// <summary>
    /// Each array holds one row's two icons: index 0 gets the sprite suffix _2 and index 1 the
    /// suffix _1.
    /// </summary>
    private Image[] zbqh;
    private Image[] zbjj;
    private Image[] cfgz;
    private void InitImage()
    {
        wjsj = new Image[2];
        zbqh = new Image[2];
        zbjj = new Image[2];
        cfgz = new Image[2];
        wjsj[0] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>();
        wjsj[1] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>();
        zbqh[0] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>();
        zbqh[1] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<Image>();
        zbjj[0] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>();
        zbjj[1] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(2).GetChild(2).GetComponent<Image>();
        cfgz[0] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>();
        cfgz[1] = itemInfo[0].transform.GetChild(0).GetChild(0).GetChild(3).GetChild(2).GetComponent<Image>();
    }
    private void UpdateInfo()
    {
        //更新攻擊
        if (UICombat.Ins != null)
        {
            UICombat.Ins.UpdateAttAll();
        }
        else
        {
            // With no combat panel the attack text is reset to 0; otherwise the combat panel's
            // UpdateAttAll is called instead.
            Att_UIEquip.text = "0";
        }
        // EID.Count is the number of owned equipment entries and is the denominator for both
        // equipment ratings.
        List<string> EID = new List<string>();
        foreach (var item in Data.dicEquip)
        {
            EID.Add(item.Key);
        }

        //更新装备强化
        int equipQH_Number = 0;
        int equipSX_Number = 0;
        // Scans the four equipment slots of each hero in Data.h; a slot id not present in dicEquip
        // is skipped.
        for (int j = 0; j < Data.h.Count; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Data.dicEquip.ContainsKey(DataList.HeroData[Data.h[j]].equipID[i]))
                {
                    EquipClass data = Data.dicEquip[DataList.HeroData[Data.h[j]].equipID[i]];
                    //强化上限
                    int SX_QH = (data.SXLv + 1) * 5;
                    if (SX_QH == data.QHLv)
                    {
                        equipQH_Number++;
                    }
                    if (data.SXLv == 3)
                    {
                        equipSX_Number++;
                    }
                }
            }
        }
        string imgName = "";
        // Rating: 2 when every item counts, 1 when at least half count, otherwise 0. With 8 items,
        // 8 gives 2, 4 to 7 give 1 and 0 to 3 give 0. With no equipment at all, 0 equals 0 and the
        // rating is 2.
        if (equipQH_Number == EID.Count)
        {
            imgName = "2";
        }
        else if (equipQH_Number >= EID.Count * 0.5)
        {
            imgName = "1";
        }
        else
        {
            imgName = "0";
        }
        zbqh[0].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_2");
        zbqh[1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_1");
        if (equipSX_Number == EID.Count)
        {
            imgName = "2";
        }
        else if (equipSX_Number >= EID.Count * 0.5)
        {
            imgName = "1";
        }
        else
        {
            imgName = "0";
        }
        zbjj[0].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_2");
        zbjj[1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_1");
        //更新阵法
        List<string> HID = new List<string>();
        // HID lists the hero ids stored as the values of Data.PO.
        foreach (var item in Data.PO)
        {
            HID.Add(item.Value);//当前拥有英雄
        }
        int PW = 0;
        // Counts the slots in the 2×3 placement grid that hold a hero listed in HID. 6 means the
        // grid is full and gives rating 2, 3 to 5 give 1, and fewer give 0.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                Debug.LogWarning(Data.place_hero[i, j]);
                if (Data.place_hero[i, j] != null)
                    if (HID.Exists(ID => ID == Data.place_hero[i, j]))
                    {
                        PW += 1;
                    }
            }
        }
        Debug.LogWarning(PW);
        if (PW == 6)
        {
            imgName = "2";
        }
        else if (PW >= 3)
        {
            imgName = "1";
        }
        else
        {
            imgName = "0";
        }
        cfgz[0].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_2");
        cfgz[1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_1");
        //更新武将升级
        UpdateWJSJ();
    }

    //更新武将升级
    public void UpdateWJSJ()
    {
        // Starts at 0 and changes only when a hero runs out of money. A later hero in grid order
        // overwrites an earlier hero's result.
        string imgName = "0";
        double num = 0;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Data.place_hero[i, j] != null)
                {
                    int total = 0;
                    num = 0;
                    // Sums the cost of successive levels from the hero's current level, each being
                    // column 2 of an LvData row times the hero's money factor, and counts how many
                    // levels the held amount Goods["1"] covers.
                    for (int k = 0; k < DataList.LvData.Count - Data.HeroLv[Data.place_hero[i, j]] - 1; k++)
                    {
                        num += DataList.LvData[Data.HeroLv[Data.place_hero[i, j]] + k - 1][2] * DataList.HeroData[Data.place_hero[i, j]].money;
                        total++;
                        // When the running cost first exceeds the held amount, the last level is
                        // removed from the count. With 350 held and 100 per level, total reaches 4
                        // at 400, drops back to 3, and gives rating 1; 10 or more affordable
                        // levels give rating 2. If every level in the loop is affordable, this
                        // hero leaves imgName unchanged.
                        if (num > Data.Goods["1"])
                        {
                            total--;
                            if (total >= 10)
                            {
                                imgName = "2";
                            }
                            else
                            {
                                imgName = "1";
                            }
                            break;
                        }
                    }
                }
            }
        }
        wjsj[0].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_2");
        wjsj[1].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/UIStrong", imgName + "_1");
    }
}
