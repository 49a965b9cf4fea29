/*
 * Builds and runs an equipment panel with three tabs. The first tab raises the QHLv of each of the
 * selected hero's four items. The second raises their SXLv. The third turns five units of one
 * goods ID into one unit of the next ID. Awake resolves every widget by child index through Init,
 * BtnInit and NewInit, then OnEnable and Start refresh from Data and pick the tab from
 * Variable.UIEquipItem. A hero toggle sets togHeroID and calls UpdateQH and UpdateSX, which fill
 * reused rows through EquipItem_QH and EquipItem_SX; their rebound buttons spend Data.Goods,
 * change Data.dicEquip, save and refresh. All three tabs share the selection fields, the anim
 * array and three overlay CanvasGroups whose end is flagged by isAnimPlayEnd.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelneLix;
using UnityEngine.UI;

public class UIEquip : UIBase
{
    /// <summary>
    /// Assigned in Awake, so it always points at the most recently awoken instance of this panel.
    /// </summary>
    public static UIEquip Ins;

    /// <summary>
    /// Returns the same array the panel uses, so callers read and set the live tab toggles rather
    /// than copies.
    /// </summary>
    public Toggle[] togs
    {
        get { return Togs; }
    }

    /// <summary>
    /// Fetches the ScrollRect of the first info page on every access; the guidance branch of the QH
    /// button re-enables it through this property.
    /// </summary>
    public ScrollRect Equip_QH_info
    {
        get { return info[0].GetComponent<ScrollRect>(); }
    }

    #region 整体
    /// <summary>
    /// Cached children at fixed indices 1 and 3 of the panel; any reordering of the prefab
    /// hierarchy breaks every lookup made from them.
    /// </summary>
    private Transform Info, Tog, TogInfo;
    /// <summary>
    /// Badge objects taken from child 1 of tab toggles 1 and 0; both start hidden and are switched
    /// on by OnEnable or elsewhere.
    /// </summary>
    [System.NonSerialized]
    public GameObject SX_Dian, QH_Dian;
    private GameObject BS_HC_BG, HeroTogs, BSTogs;
    [System.NonSerialized]
    public Text JB_UIEquip;
    private Button return_btn, BZ_btn;
    private Text lvNum_text;
    private int AddLv;
    private Transform heroContent;
    private GameObject heroImage;
    /// <summary>
    /// Name of the selected hero toggle, which is also its DataList.HeroData key; null or empty
    /// means no hero, and UpdateSX then hides all rows.
    /// </summary>
    private string togHeroID;
    private Transform bsContent;
    private GameObject BSImage;
    /// <summary>
    /// Goods ID of the selected entry on the merge tab, one of 1001 to 1004 or 1011 to 1013;
    /// UpdateBS falls back to 1001 when it is empty.
    /// </summary>
    private string BSID;
    private Slider sliderNum;
    private Image btnBG;
    private Image nowGrade, nowBS, nextGrade, nextBS;
    private Text nowNum, nextNum, compoundJB;
    private Button compoundBtn;
    private Text info_text;
    private CanvasGroup QH_G, SJ_G, HC_G;
    [System.NonSerialized]
    public AudioSource source;
    private RectTransform qhContent, sxContent;
    /// <summary>
    /// Set at the end of Start, so the refresh block in OnEnable is skipped on the first enable,
    /// which runs before Start; OnDisable also checks it.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// While true, Update clears one visible overlay per frame; each animation method sets it false
    /// at start and true when its tween chain ends.
    /// </summary>
    private bool isAnimPlayEnd;
    /// <summary>
    /// Units consumed per unit produced on the merge tab; the slider maximum is floor(count / 5),
    /// so 23 units allow 4 merges.
    /// </summary>
    private const int compoundNumber = 5;
    /// <summary>
    /// Tab pages indexed like Togs: 0 for the QH list, 1 for the SX list, 2 for the merge page.
    /// </summary>
    private GameObject[] info = new GameObject[3];
    private Toggle[] Togs = new Toggle[3];
    private Text[] togName = new Text[3];
    /// <summary>
    /// Label color for unselected tabs; the selected tab label is set to white in Init and
    /// ShowInfo.
    /// </summary>
    private Color togNameColor = new Color(0.11764706f, 0.28235295f, 0.35686275f);
    /// <summary>
    /// One badge per hero clone, added in HeroData key order; OnEnable and the hero toggle index it
    /// with int.Parse of the hero ID, so list position is used as if it equals the numeric ID.
    /// </summary>
    private List<GameObject> dian = new List<GameObject>();
    /// <summary>
    /// Count texts for goods 1011 to 1013; each Text object is renamed to its goods ID so OnEnable
    /// can read Data.Goods by that name.
    /// </summary>
    private Text[] BS_SJ_number = new Text[3];
    /// <summary>
    /// Count texts for goods 1001 to 1004, renamed to their goods IDs in the same way as
    /// BS_SJ_number.
    /// </summary>
    private Text[] BS_QH_number = new Text[4];
    /// <summary>
    /// Level-badge CanvasGroup for each of the four QH rows, fetched the first time UpdateQH fills
    /// a slot and reused afterwards.
    /// </summary>
    private CanvasGroup[] anim = new CanvasGroup[4];
    /// <summary>
    /// Indexed by SXLv in EquipItem_SX when a next tier exists, so only SXLv 0 to 2 are read from
    /// it.
    /// </summary>
    private string[] PZ_Name = new string[] { "蓝装", "紫装", "橙装" };
    /// <summary>
    /// Gold per produced unit on the merge tab: three merges cost 3000. EquipItem_QH and
    /// EquipItem_SX declare a local jb that hides this field.
    /// </summary>
    private int jb = 1000;

    /// <summary>
    /// Resolves every widget by child index, clones one entry per hero and seven stone entries from
    /// templates, and wires their listeners; it must run before BtnInit, which uses Togs and the
    /// buttons found here.
    /// </summary>
    private void Init()
    {
        // Panel children by index: 1 holds the gold text, 2 the return and BZ buttons, 3 the tab
        // area, 4 the three overlays; 5 and 6 are used by NewInit.
        Info = transform.GetChild(1);
        Tog = transform.GetChild(3);
        TogInfo = Tog.GetChild(1);
        source = GetComponent< AudioSource>();
        source.Stop();
        // Info pages are children 2 to 4 of TogInfo, so page i maps to child i + 2; all start
        // hidden until Awake turns page 0 on.
        for (int i = 0; i < info.Length; i++)
        {
            info[i] = Tog.GetChild(1).GetChild(i + 2).gameObject;
            info[i].SetActive(false);
        }
        BS_HC_BG = TogInfo.GetChild(0).GetChild(1).gameObject;
        HeroTogs = TogInfo.GetChild(1).GetChild(0).gameObject;
        BSTogs = TogInfo.GetChild(1).GetChild(1).gameObject;

        BS_HC_BG.SetActive(false);
        HeroTogs.SetActive(true);
        BSTogs.SetActive(false);

        JB_UIEquip = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        return_btn = transform.GetChild(2).GetChild(0).GetComponent<Button>();
        BZ_btn = transform.GetChild(2).GetChild(1).GetComponent<Button>();

        // Every tab label first gets the unselected color; tab 0 is then set white to match the
        // toggle Awake turns on.
        for (int i = 0; i < Togs.Length; i++)
        {
            Togs[i] = Tog.GetChild(0).GetChild(i).GetComponent<Toggle>();
            togName[i] = Togs[i].transform.GetChild(0).GetChild(0).GetComponent<Text>();
            togName[i].color = togNameColor;
        }
        togName[0].color = Color.white;

        SX_Dian = Togs[1].transform.GetChild(1).gameObject;
        SX_Dian.SetActive(false);
        QH_Dian = Togs[0].transform.GetChild(1).gameObject;
        QH_Dian.SetActive(false);

        // QHS and SXS both hold four entries, so the length of QHS bounds both arrays.
        for (int i = 0; i < QHS.Length; i++)
        {
            QHS[i] = info[0].transform.GetChild(1).GetChild(i).GetChild(1).GetComponent<Text>();
            SXS[i] = info[1].transform.GetChild(1).GetChild(i).GetChild(1).GetComponent<Text>();
        }

        // Content under the hero scroll view; its first child is a template that is cloned for
        // each hero and then destroyed.
        heroContent = transform.GetChild(3).GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0);
        heroImage = heroContent.GetChild(0).gameObject;
        // Each clone is named by its HeroData key, and that name links the toggle listener,
        // UpdateTog and the dian badge lookup.
        foreach (string key in DataList.HeroData.Keys)
        {
            GameObject go = Instantiate(heroImage, heroContent);
            go.name = key;
            go.GetComponent<Image>().sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", key);
            Text tex = go.transform.GetChild(1).GetChild(0).GetComponent<Text>();
            string heroName = DataList.HeroData[key].Name;
            GameObject Dian = go.transform.GetChild(2).gameObject;
            Dian.SetActive(false);
            dian.Add(Dian);
            tex.text = heroName;
            // Only names of exactly two characters get line spacing 2; every other length keeps
            // the template spacing.
            if (heroName.Length == 2)
            {
                tex.lineSpacing = 2;
            }
            Toggle tog = go.GetComponent<Toggle>();
            // The listener ignores isOn and acts only when the toggle's name differs from
            // togHeroID, so re-selecting the current hero does nothing. A change refreshes both
            // lists and clears this hero's badge if Variable.EquipDian_HeroID points at it.
            tog.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (togHeroID != go.name)
                {
                    togHeroID = go.name;
                    UpdateQH();
                    UpdateSX();
                    if (Variable.EquipDian_HeroID == go.name)
                    {
                        dian[int.Parse(Variable.EquipDian_HeroID)].SetActive(false);
                        Variable.EquipDian_HeroID = string.Empty;
                    }
                }
            });
            // Toggle raises onValueChanged only when the value changes; setting false first makes
            // the later true for hero "0" a real change, so hero "0" is selected while Init runs.
            tog.isOn = false;
            if (go.name == "0")
            {
                tog.isOn = true;
            }
            // Clones start hidden; UpdateTog later shows only heroes listed in Data.h.
            go.SetActive(false);
        }
        // The template is destroyed after cloning so it is never shown as a hero.
        Destroy(heroImage);

        // Merge-page widgets: current and next grade frame, item icon and count, the description,
        // the gold cost text, the merge button and the amount slider.
        nowGrade = info[2].transform.GetChild(0).GetChild(0).GetComponent<Image>();
        nowBS = info[2].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
        nowNum = info[2].transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>();
        nextGrade = info[2].transform.GetChild(1).GetChild(0).GetComponent<Image>();
        nextBS = info[2].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>();
        nextNum = info[2].transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>();
        info_text = info[2].transform.GetChild(2).GetComponent<Text>();
        compoundJB = info[2].transform.GetChild(3).GetComponent<Text>();
        compoundBtn = info[2].transform.GetChild(4).GetComponent<Button>();
        btnBG = compoundBtn.GetComponent<Image>();
        sliderNum = info[2].transform.GetChild(5).GetComponent<Slider>();
        // Any slider move recomputes the remaining count, the output count and the gold cost
        // through UpdateNUmber.
        sliderNum.onValueChanged.AddListener(delegate (float value)
       {
           UpdateNUmber();
       });
        // Content of the stone list; its first child is the template cloned for the seven stone
        // entries below.
        bsContent = transform.GetChild(3).GetChild(1).GetChild(1).GetChild(1).GetChild(0).GetChild(0);
        BSImage = bsContent.GetChild(0).gameObject;
        compoundBtn.onClick.AddListener(delegate ()
       {
           Compound();
       });

        info_text.text = "说明：五个低级强化石合成一个高级强化石";
        // First series: IDs 1001 to 1004 with grade frames 0 to 3; each entry's count text is
        // stored in BS_QH_number.
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Instantiate(BSImage, bsContent);
            go.name = (1001 + i).ToString();
            go.transform.GetChild(0).GetComponent<Image>().sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", i.ToString());
            // Icons come from Const.GoodsID with a "D" suffix on the goods ID; the QH and SX rows
            // use an "X" suffix for their cost icons.
            go.transform.GetChild(1).GetComponent<Image>().sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(go.name + "D"));
            BS_QH_number[i] = go.transform.GetChild(2).GetComponent<Text>();
            BS_QH_number[i].name = go.name;
            // Data.Goods is indexed directly, so each of these IDs must already exist as a key.
            BS_QH_number[i].text = Data.Goods[go.name].ToString();
            Toggle tog = go.GetComponent<Toggle>();
            tog.isOn = false;
            // Selecting another entry stores its ID in BSID, rebuilds the merge page and restores
            // the first-series description text.
            tog.onValueChanged.AddListener(delegate (bool isOn)
           {
               if (BSID != go.name)
               {
                   BSID = go.name;
                   UpdateBS();
                   info_text.text = "说明：五个低级强化石合成一个高级强化石";
               }
           });
        }
        // Second series: IDs 1011 to 1013 with grade frames 1 to 3; selection sets the
        // second-series description text instead.
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Instantiate(BSImage, bsContent);
            go.name = (1011 + i).ToString();
            go.transform.GetChild(0).GetComponent<Image>().sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", (i + 1).ToString());
            go.transform.GetChild(1).GetComponent<Image>().sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(go.name + "D"));
            BS_SJ_number[i] = go.transform.GetChild(2).GetComponent<Text>();
            BS_SJ_number[i].text = Data.Goods[go.name].ToString();
            BS_SJ_number[i].name = go.name;
            Toggle tog = go.GetComponent<Toggle>();
            tog.isOn = false;
            tog.onValueChanged.AddListener(delegate (bool isOn)
           {
               if (BSID != go.name)
               {
                   BSID = go.name;
                   UpdateBS();
                   info_text.text = "说明：五个低级进阶石合成一个高级进阶石";
               }
           });
        }
        Destroy(BSImage);

        // The three overlays for QH, SX and merge results start invisible; QHAnim, SXAnim and
        // HCAnim raise one at a time.
        QH_G = transform.GetChild(4).GetChild(0).GetComponent<CanvasGroup>();
        SJ_G = transform.GetChild(4).GetChild(1).GetComponent<CanvasGroup>();
        HC_G = transform.GetChild(4).GetChild(2).GetComponent<CanvasGroup>();
        QH_G.alpha = SJ_G.alpha = HC_G.alpha = 0;

        // Scroll contents of the two equipment lists, kept so OnDisable can move them back to the
        // top.
        qhContent = info[0].transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
        sxContent = info[1].transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
    }

    /// <summary>
    /// Wires the return button, the BZ button and the three tabs; it runs after Init, which fills
    /// Togs and finds the buttons.
    /// </summary>
    private void BtnInit()
    {
        // Closes this panel. When a combat panel exists and the home panel is hidden or moved off
        // the origin, it also hides the combat mask. At guidance step 7 it closes the guidance
        // popup as well.
        return_btn.onClick.AddListener(delegate ()
            {
                ZXUIManager.Instance.ClosePanel<UIEquip>(false);
                if (UICombat.Ins)
                {
                    if (!UIHome.Ins.gameObject.activeSelf || UIHome.Ins.transform.position != Vector3.zero)
                    {
                        if (UICombat.Ins.mask.activeSelf)
                        {
                            UICombat.Ins.mask.SetActive(false);
                        }
                    }
                }
                if (Data.GuidanceID == 7 && POPGuidance.Ins != null)
                {
                    POPGuidance.Ins.CloseG(false);
                }

            });
        // PopInfoID is set before the popup opens so POPInfo reads "EquipInfo" when it loads.
        BZ_btn.onClick.AddListener(delegate ()
            {
                 Variable.PopInfoID = "EquipInfo";
                 ZXUIManager.Instance.OpenPanel<POPInfo>(UIType.WINDOW);
            });
        // Tabs are renamed "0" to "2" because ShowInfo checks the name "1"; ShowInfo runs on every
        // value change, both off and on.
        for (int i = 0; i < Togs.Length; i++)
        {
            Togs[i].name = i.ToString();
            Togs[i].onValueChanged.AddListener(delegate (bool isOn)
              {
                  ShowInfo();
              });
        }
    }

    /// <summary>
    /// Shows every hero entry whose name appears in Data.h. It never hides an entry, so heroes that
    /// are shown stay visible until the panel is rebuilt.
    /// </summary>
    public void UpdateTog()
    {
        for (int i = 0; i < Data.h.Count; i++)
        {
            for (int j = 0; j < heroContent.childCount; j++)
            {
                if (heroContent.GetChild(j).name == Data.h[i])
                {
                    heroContent.GetChild(j).gameObject.SetActive(true);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Order matters: Init resolves widgets, BtnInit and NewInit attach listeners to them, and only
    /// then is tab 0 switched on with its page shown.
    /// </summary>
    private void Awake()
    {
        Ins = this;
        Init();
        BtnInit();
        NewInit();
        Togs[0].isOn = true;
        info[0].SetActive(true);
    }
    /// <summary>
    /// Runs on every open: resets the sub-tabs, restores the hero badge, hides overlays and badges,
    /// refreshes all three pages, then selects the tab requested through Variable.UIEquipItem.
    /// </summary>
    private void OnEnable()
    {
        NewEnable();

        // The badge is restored only when the stored ID is non-empty and its parsed value is below
        // the badge count; int.Parse expects a numeric hero ID.
        if (dian != null && Variable.EquipDian_HeroID != string.Empty && Variable.EquipDian_HeroID != null && dian.Count > int.Parse(Variable.EquipDian_HeroID))
        {
            dian[int.Parse(Variable.EquipDian_HeroID)].SetActive(true);
        }
        // Overlays and row badges are reset to invisible so an animation cut short by closing the
        // panel does not reappear.
        QH_G.alpha = SJ_G.alpha = HC_G.alpha = 0;

        for (int i = 0; i < anim.Length; i++)
        {
            if (anim[i] != null)
            {
                anim[i].alpha = 0;
            }
        }
        UpdateTog();
        UpdateQH();
        UpdateSX();
        UpdateBS();

        // Skipped on the first enable, because isInit only becomes true in Start; later opens
        // refresh the shared counters and all seven stone counts from Data.Goods.
        if (isInit)
        {
            UIManager.Ins.UpdateBS();
            for (int i = 0; i < BS_SJ_number.Length; i++)
            {
                BS_SJ_number[i].text = Data.Goods[BS_SJ_number[i].name].ToString();
            }
            for (int i = 0; i < BS_QH_number.Length; i++)
            {
                BS_QH_number[i].text = Data.Goods[BS_QH_number[i].name].ToString();
            }
            UIManager.Ins.EquipDian();
        }
        source.Stop();
        // During guidance step 7, holding more than 10 of goods 1011 shows the badge on tab 1.
        if (Data.GuidanceID == 7 && Data.Goods["1011"] > 10)
        {
            SX_Dian.SetActive(true);
        }
        // Values other than 0, 1 and 2 leave the toggles as they are.
        if (Variable.UIEquipItem == 0)
        {
            Togs[0].isOn = true;
            Togs[1].isOn = false;
            Togs[2].isOn = false;
        }
        else if (Variable.UIEquipItem == 1)
        {
            Togs[0].isOn = false;
            Togs[1].isOn = true;
            Togs[2].isOn = false;
        }
        else if (Variable.UIEquipItem == 2)
        {
            Togs[0].isOn = false;
            Togs[1].isOn = false;
            Togs[2].isOn = true;
        }
        // The request is used once; the next open defaults to tab 0 unless something sets the
        // value again.
        Variable.UIEquipItem = 0;
        ShowInfo();
    } private void OnDisable()
    {
        // SetPositionAndRotation works in world space, so the contents are moved to world y 0 with
        // their x and z kept, and their rotation is reset.
        if (isInit)
        {
            qhContent.SetPositionAndRotation(new Vector3(qhContent.position.x, 0, qhContent.position.z), Quaternion.identity);
            sxContent.SetPositionAndRotation(new Vector3(sxContent.position.x, 0, sxContent.position.z), Quaternion.identity);
        }
    }


    /// <summary>
    /// Runs once, after the first OnEnable: refreshes the shared counters, loads the QH clip, marks
    /// the panel as initialised and re-applies any tab request and hero badge.
    /// </summary>
    private void Start()
    {
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateBS();
        UIManager.Ins.EquipDian();
        source.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "QH");
        source.loop = false;
        isInit = true;
        // OnEnable has already set UIEquipItem to 0, so this branch runs only if the value was set
        // again between the first enable and Start.
        if (Variable.UIEquipItem != 0)
        {
            if (Variable.UIEquipItem == 1)
            {
                Togs[0].isOn = false;
                Togs[1].isOn = true;
                Togs[2].isOn = false;
            }
            else if (Variable.UIEquipItem == 2)
            {
                Togs[0].isOn = false;
                Togs[1].isOn = false;
                Togs[2].isOn = true;
            }
            Variable.UIEquipItem = 0;
            ShowInfo();
        }
        if (dian != null && Variable.EquipDian_HeroID != string.Empty && Variable.EquipDian_HeroID != null && dian.Count > int.Parse(Variable.EquipDian_HeroID))
        {
            dian[int.Parse(Variable.EquipDian_HeroID)].SetActive(true);
        }
    }

    /// <summary>
    /// Shows the page of each tab that is on and hides the others, recoloring labels to match. The
    /// merge tab swaps the hero list for the stone list and refreshes its page.
    /// </summary>
    private void ShowInfo()
    {
        for (int i = 0; i < Togs.Length; i++)
        {
            if (Togs[i].isOn)
            {
                info[i].SetActive(true);
                if (i != 2)
                {
                    HeroTogs.SetActive(true);
                    BSTogs.SetActive(false);
                    BS_HC_BG.SetActive(false);
                }
                else
                {
                    UpdateBS();
                    UpdateNUmber();
                    HeroTogs.SetActive(false);
                    BSTogs.SetActive(true);
                    BS_HC_BG.SetActive(true);
                }
                // On tab "1", while guidance flag 0 is false, holding any of goods 1011 to 1014
                // hides the tab badge and advances the guidance popup.
                if (Togs[i].name == "1" && !Data.isGuidance[0])
                {
                    if (Data.Goods["1011"] > 0 || Data.Goods["1012"] > 0 || Data.Goods["1013"] > 0 || Data.Goods["1014"] > 0)
                    {
                        if (SX_Dian.activeSelf)
                        {
                            SX_Dian.SetActive(false);
                        }
                        if (POPGuidance.Ins != null)
                        {
                            POPGuidance.Ins.G_10();
                        }
                    }
                }
                togName[i].color = Color.white;
            }
            else
            {
                info[i].SetActive(false);
                togName[i].color = togNameColor;
            }
        }
    }

    /// <summary>
    /// Keeps only the page of the active tab visible. Because of the else-if chain, at most one
    /// other page is hidden per frame.
    /// </summary>
    private void Update()
    {
        if (Togs[0].isOn)
        {
            if (info[1].activeSelf)
            {
                info[1].SetActive(false);
            }
            else if (info[2].activeSelf)
            {
                info[2].SetActive(false);
            }
        }
        else if (Togs[1].isOn)
        {
            if (info[0].activeSelf)
            {
                info[0].SetActive(false);
            }
            else if (info[2].activeSelf)
            {
                info[2].SetActive(false);
            }
        }
        else if (Togs[2].isOn)
        {
            if (info[0].activeSelf)
            {
                info[0].SetActive(false);
            }
            else if (info[1].activeSelf)
            {
                info[1].SetActive(false);
            }
        }
        // After an animation ends, one overlay with nonzero alpha is set to 0 each frame, so it
        // disappears the frame after the tween chain finishes instead of waiting for IFade's
        // fade-out.
        if (isAnimPlayEnd)
        {
            if (QH_G.alpha != 0)
            {
                QH_G.alpha = 0;
            }
            else if (SJ_G.alpha != 0)
            {
                SJ_G.alpha = 0;
            }
            else if (HC_G.alpha != 0)
            {
                HC_G.alpha = 0;
            }
        }
    }
    /// <summary>
    /// 更新筹低边上已佩戴装备的Info
    /// </summary>
    private void UpdateQH()
    {
        // Without a hero, the list is hidden only when the content has rows, and the method
        // returns; otherwise the code continues to the slot loop.
        if (togHeroID == null || togHeroID == string.Empty)
        {
            if (info[0].transform.GetChild(0).GetChild(0).childCount > 0)
            {
                info[0].transform.GetChild(0).gameObject.SetActive(false);
                return;
            }
        }
        // tempIndex always equals i, so slot i shows entry i of the hero's equipID list.
        int tempIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            GameObject go = info[0].transform.GetChild(0).GetChild(0).GetChild(tempIndex).gameObject;
            // A slot is filled only when the player owns that item, meaning Data.dicEquip has its
            // ID; otherwise it is renamed "null" and its placeholder child 2 is shown.
            if (Data.dicEquip.ContainsKey(DataList.HeroData[togHeroID].equipID[i]))
            {
                // The badge CanvasGroup is cached per slot on first use; later refreshes reuse it
                // even when the slot holds a different item.
                if (anim[i] == null)
                {
                    anim[i] = go.transform.GetChild(1).GetChild(0).GetChild(2).GetChild(0).GetComponent<CanvasGroup>();
                    anim[i].alpha = 0;
                }
                // The row is renamed to the equipment ID before EquipItem_QH runs, because that
                // method and its button listener use go.name as the Data.dicEquip key.
                go.name = DataList.HeroData[togHeroID].equipID[i];
                EquipItem_QH(go, anim[i]);
                if (!go.transform.GetChild(1).gameObject.activeSelf)
                {
                    go.transform.GetChild(1).gameObject.SetActive(true);
                    go.transform.GetChild(2).gameObject.SetActive(false);
                }
            }
            else
            {
                go.name = "null";
                if (!go.transform.GetChild(2).gameObject.activeSelf)
                {
                    go.transform.GetChild(1).gameObject.SetActive(false);
                    go.transform.GetChild(2).gameObject.SetActive(true);
                }
            }
            tempIndex++;
        }
    }
    [System.NonSerialized]
    public Text[] QHS = new Text[4];
    /// <summary>
    /// 筹低边装备的初始化函数
    /// </summary>
    private void EquipItem_QH(GameObject go, CanvasGroup anim)
    {
        // Fills one QH row from Data.dicEquip and DataList.EquipData for the ID stored in the row
        // name, then rebinds its button.
        Image bg = go.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>();
        Image icon = go.transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Image>();
        Text nameText = go.transform.GetChild(1).GetChild(1).GetComponent<Text>();

        Text lvText = go.transform.GetChild(1).GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>();
        Text infoText = go.transform.GetChild(1).GetChild(2).GetComponent<Text>();
        Text nextValueText = go.transform.GetChild(1).GetChild(3).GetChild(0).GetComponent<Text>();

        // The frame sprite is chosen by SXLv, so the row frame changes when the item's SXLv rises.
        bg.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", Data.dicEquip[go.name].SXLv.ToString());
        icon.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(go.name));

        // At QHLv 0 the level badge is hidden; otherwise it shows "+" followed by the level, for
        // example "+3".
        if (Data.dicEquip[go.name].QHLv == 0)
        {
            nameText.text = Data.dicEquip[go.name].Name;
            if (lvText.transform.parent.gameObject.activeSelf)
            {
                lvText.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!lvText.transform.parent.gameObject.activeSelf)
            {
                lvText.transform.parent.gameObject.SetActive(true);
            }
            lvText.text = ("+" + Data.dicEquip[go.name].QHLv);
            nameText.text = Data.dicEquip[go.name].Name;
        }
        // Current value is QHPro[QHLv] + Pro[SXLv]. Items whose ID divided by 100 is 1 raise it to
        // the power 1 + 0.01 × level of new item "15"; items whose ID divided by 100 is 2 multiply
        // it by 1 + 0.01 × level of "16". For example, 200 at level 10 gives about 340 in the
        // first case and 220 in the second.
        if (Data.dicEquip[go.name].QHLv < DataList.EquipData[go.name].QHPro.Count)
        {
            float value = DataList.EquipData[go.name].QHPro[Data.dicEquip[go.name].QHLv] + DataList.EquipData[go.name].Pro[Data.dicEquip[go.name].SXLv];
            switch (int.Parse(Data.dicEquip[go.name].ID) / 100)
            {
                case 1:
                    if (Goods.NewEquipContainsKey("15"))
                    {
                        value = Mathf.Pow(value, 1 + 0.01f * Goods.GetNewEquip("15").lv);
                    }
                    break;
                case 2:
                    if (Goods.NewEquipContainsKey("16"))
                    {
                        value = value * (1 + 0.01f * Goods.GetNewEquip("16").lv);
                    }
                    break;
            }
            // The description template is picked by the ID's first digit minus one, so "203" uses
            // entry 1, and "XXX" in it is replaced by the formatted value.
            infoText.text = Const.equipInfoArr[int.Parse(go.name[0].ToString()) - 1].Replace("XXX", Tools.DoubleToE(value));
        }
        // The next-level value is shown only when QHLv + 1 is still inside QHPro. Items in neither
        // ID group get a "%" suffix there, but the current-value text above gets none.
        if (Data.dicEquip[go.name].QHLv + 1 < DataList.EquipData[go.name].QHPro.Count)
        {
            string unitStr = string.Empty;
            float value = DataList.EquipData[go.name].QHPro[Data.dicEquip[go.name].QHLv + 1] + DataList.EquipData[go.name].Pro[Data.dicEquip[go.name].SXLv];
            switch (int.Parse(Data.dicEquip[go.name].ID) / 100)
            {
                case 1:
                    if (Goods.NewEquipContainsKey("15"))
                    {
                        value = Mathf.Pow(value, 1 + 0.01f * Goods.GetNewEquip("15").lv);
                    }
                    break;
                case 2:
                    if (Goods.NewEquipContainsKey("16"))
                    {
                        value = value * (1 + 0.01f * Goods.GetNewEquip("16").lv);
                    }
                    break;
                default:
                    unitStr = "%";
                    break;
            }
            nextValueText.text = Tools.DoubleToE(value) + unitStr;
        }
        else
        {
            nextValueText.text = string.Empty;
        }

        Text jbText = go.transform.GetChild(1).GetChild(3).GetChild(1).GetComponent<Text>();
        Text bsText = go.transform.GetChild(1).GetChild(3).GetChild(2).GetComponent<Text>();
        Image jbBS = go.transform.GetChild(1).GetChild(3).GetChild(3).GetComponent<Image>();
        GameObject maxText = go.transform.GetChild(1).GetChild(5).gameObject;
        Button equipLvUp = go.transform.GetChild(1).GetChild(4).GetComponent<Button>();

        // The QHLv cap is (SXLv + 1) × 5: 5 at SXLv 0 and 20 at SXLv 3. The cost comes from
        // QHInfo[QHLv]: entry [0][1] is the gold amount, and entries [1][0] and [1][1] are the
        // material ID and amount.
        int jb = 0, bs = 0; int maxLv = 0; string bsID = string.Empty;
        maxLv = ((Data.dicEquip[go.name].SXLv + 1) * 5);
        if (maxLv > Data.dicEquip[go.name].QHLv)
        {
            jb = int.Parse(Data.dicEquip[go.name].QHInfo[Data.dicEquip[go.name].QHLv][0][1]);
            bs = int.Parse(Data.dicEquip[go.name].QHInfo[Data.dicEquip[go.name].QHLv][1][1]);
            jbText.text = Tools.DoubleToAa(jb);
            bsText.text = bs.ToString();
            bsID = Data.dicEquip[go.name].QHInfo[Data.dicEquip[go.name].QHLv][1][0];
            jbBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(bsID + "X"));
            maxText.gameObject.SetActive(false);
            jbText.transform.parent.gameObject.SetActive(true);
            equipLvUp.gameObject.SetActive(true);
        }
        else if (Data.dicEquip[go.name].SXLv < 3)
        {
            jb = int.Parse(Data.dicEquip[go.name].QHInfo[Data.dicEquip[go.name].QHLv][0][1]);
            bs = int.Parse(Data.dicEquip[go.name].QHInfo[Data.dicEquip[go.name].QHLv][1][1]);
            jbText.text = Tools.DoubleToAa(jb);
            bsText.text = bs.ToString();
            bsID = Data.dicEquip[go.name].QHInfo[Data.dicEquip[go.name].QHLv][1][0];
            jbBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(bsID + "X"));
            maxText.gameObject.SetActive(false);
            jbText.transform.parent.gameObject.SetActive(true);
            equipLvUp.gameObject.SetActive(true);
        }
        else
        {
            Log.L(" 装备已经升至最高级");
            maxText.gameObject.SetActive(true);
            jbText.transform.parent.gameObject.SetActive(false);
            equipLvUp.gameObject.SetActive(false);
        }
        // Rows are refilled on every refresh, so old listeners are removed first; otherwise one
        // click would run every earlier binding.
        equipLvUp.onClick.RemoveAllListeners();
        equipLvUp.onClick.AddListener(delegate ()
           {
               // During guidance step 6, the click raises QHLv by one without checking or spending
               // resources and without saving. It then restores time scale, closes guidance and
               // starts its next step.
               if (Data.GuidanceID == 6)
               {
                   Data.dicEquip[go.name].QHLv += 1;
                   UpdateSX();
                   UpdateQH();
                   Time.timeScale = 1;
                   POPGuidance.Ins.CloseG(true);
                   Equip_QH_info.enabled = true;
                   POPGuidance.Ins.G_5_93();
                   if (source.clip.name != "QH")
                   {
                       source.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "QH");
                   }
                   if (Data.Source_IsOn)
                   {
                       source.Play();
                   }
                   else
                   {
                       source.Stop();
                   }
                   QHAnim(go.name, anim);
                   QusetManager.Ins.Completed(0);
                   HeroContrler.Ins.UpdateHero();
                   UIManager.Ins.EquipDian();
               }
               else
               {
                   // The closure uses the jb, bs, bsID and maxLv captured when the row was filled;
                   // UpdateQH rebinds the row after each success, so the next click sees the new
                   // level's cost.
                   if (maxLv > Data.dicEquip[go.name].QHLv)
                   {
                       // Gold is read from Data.Goods["2"] and the material from Data.Goods[bsID];
                       // both must cover the cost before anything is spent.
                       if (Data.Goods["2"] >= jb && Data.Goods[bsID] >= bs)
                       {
                           if (SanGuoStatistics.Ins != null)
                           {
                               SanGuoStatistics.Ins.OnEvent("装备页面：点击强化");
                           }
                           Goods.SubJB(jb);
                           Data.Goods[bsID] -= bs;
                           Data.dicEquip[go.name].QHLv += 1;
                           // Clamps QHLv to the cap for the current SXLv, so the level never
                           // passes (SXLv + 1) × 5.
                           Data.dicEquip[go.name].QHLv = Mathf.Min(Data.dicEquip[go.name].QHLv, (Data.dicEquip[go.name].SXLv + 1) * 5);
                           QusetManager.Ins.Completed(0);
                           if (source.clip.name != "QH")
                           {
                               source.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "QH");
                           }
                           if (Data.Source_IsOn)
                           {
                               source.Play();
                           }
                           else
                           {
                               source.Stop();
                           }
                           QHAnim(go.name, anim);
                           UIManager.Ins.UpdateBS();
                           UIManager.Ins.UpdateJB();
                           UpdateSX();
                           UpdateQH();
                           ZXSaveManager.Instance.SaveAll();
                           HeroContrler.Ins.UpdateHero();
                           UIManager.Ins.EquipDian();
                       }
                       else
                       {
                           UIManager.Ins.Hint("金币或材料不足");
                       }
                       // After the click, the button is hidden once QHLv has reached the cap for
                       // the current SXLv, including after a shortage hint.
                       if (Data.dicEquip[go.name].QHLv >= ((Data.dicEquip[go.name].SXLv + 1) * 5))
                       {
                           equipLvUp.gameObject.SetActive(false);
                       }
                       else
                       {
                           equipLvUp.gameObject.SetActive(true);
                       }
                   }
                   else if (Data.dicEquip[go.name].SXLv < 3)
                   {
                       UIManager.Ins.Hint("请先提升装备品质");
                   }
                   else
                   {
                       UIManager.Ins.Hint("装备已经升至最高级");
                       equipLvUp.gameObject.SetActive(false);
                   }
               }
           });
    }

    /// <summary>
    /// Plays the QH overlay and the row's level badge; a call made while the overlay is still
    /// visible is ignored.
    /// </summary>
    private void QHAnim(string ID, CanvasGroup anim)
    {
        // A nonzero alpha means a previous QH animation is still showing, so a second one is not
        // stacked on top.
        if (QH_G.alpha != 0)
        {
            return;
        }
        isAnimPlayEnd = false;
        // At QHLv 0 the badge's parent was hidden by EquipItem_QH, so it is shown again before the
        // badge fades in.
        if (Data.dicEquip[ID].QHLv == 0)
        {
            anim.transform.parent.gameObject.SetActive(true);
        }
        anim.alpha = 1;
        QH_G.alpha = 1;
        SJ_G.alpha = 0;
        HC_G.alpha = 0;
        // The overlay starts at world y -0.5 and moves to 0.2 in 0.3 s, then to 0 in 0.2 s.
        // Meanwhile IFade raises alpha by 0.1 every 0.05 s and the badge scales from 0.6 to 1 over
        // 0.5 s.
        QH_G.transform.position = Vector3.down * 0.5f;
        anim.transform.localScale = Vector3.one * 0.6f;
        anim.transform.DOScale(Vector3.one, 0.5f);
        StartCoroutine(IFade(QH_G, 0.5f, true));
        QH_G.transform.DOMove(Vector3.up * 0.2f, 0.3f).onComplete = delegate ()
        {
            QH_G.transform.DOMove(Vector3.zero, 0.2f).onComplete = delegate ()
            {
                // The fade-out coroutine starts only while the panel is active; the badge is
                // hidden and the end flag set in either case.
                if (gameObject.activeSelf)
                {
                    StartCoroutine(IFade(QH_G, 1f, false));
                }
                anim.alpha = 0;
                isAnimPlayEnd = true;
            };
        };
    }
    [System.NonSerialized]
    public Text[] SXS = new Text[4];
    /// <summary>
    /// 更新升阶低边装备的Info
    /// </summary>
    private void UpdateSX()
    {
        // Without a hero, every SX row is hidden and the method returns before any lookup in
        // HeroData.
        if (togHeroID == null || togHeroID == string.Empty)
        {
            for (int i = 0; i < info[1].transform.GetChild(0).GetChild(0).childCount; i++)
            {
                info[1].transform.GetChild(0).GetChild(0).GetChild(i).gameObject.SetActive(false);
            }
            return;
        }
        // Slots map to equipID entries as in UpdateQH. Unowned slots keep their previous name here
        // and only switch to the placeholder child.
        int tempIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            GameObject go = info[1].transform.GetChild(0).GetChild(0).GetChild(tempIndex).gameObject;
            if (Data.dicEquip.ContainsKey(DataList.HeroData[togHeroID].equipID[i]))
            {
                go.name = DataList.HeroData[togHeroID].equipID[i];
                EquipItem_SX(go);
                if (!go.transform.GetChild(1).gameObject.activeSelf)
                {
                    go.transform.GetChild(1).gameObject.SetActive(true);
                    go.transform.GetChild(2).gameObject.SetActive(false);
                }
            }
            else if (!go.transform.GetChild(2).gameObject.activeSelf)
            {
                go.transform.GetChild(1).gameObject.SetActive(false);
                go.transform.GetChild(2).gameObject.SetActive(true);
            }
            tempIndex++;
        }
    }

    /// <summary>
    /// Fills one SX row: the stat at the current and next SXLv, the new QHLv cap, and the cost from
    /// SXInfo[SXLv], then rebinds the row's button.
    /// </summary>
    private void EquipItem_SX(GameObject go)
    {
        Image curBG = go.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>();
        Image curJBBG = go.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>();
        Image nextJBBG = go.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(1).GetComponent<Image>();
        Image icon = go.transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Image>();
        Image curJBIcon = go.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
        Image nextJBIcon = go.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>();

        Text nameText = go.transform.GetChild(1).GetChild(1).GetComponent<Text>();
        Text lvText = go.transform.GetChild(1).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
        Text infoText = go.transform.GetChild(1).GetChild(2).GetComponent<Text>();
        Text jbText = go.transform.GetChild(1).GetChild(3).GetChild(1).GetComponent<Text>();
        Text bsText = go.transform.GetChild(1).GetChild(3).GetChild(2).GetComponent<Text>();
        Image jbBS = go.transform.GetChild(1).GetChild(3).GetChild(3).GetComponent<Image>();
        Button equipLvUp = go.transform.GetChild(1).GetChild(3).GetChild(4).GetComponent<Button>();
        GameObject maxText = go.transform.GetChild(1).GetChild(4).gameObject;
        Text curJBText = go.transform.GetChild(1).GetChild(3).GetChild(5).GetChild(0).GetComponent<Text>();
        Text nextJBText = go.transform.GetChild(1).GetChild(3).GetChild(5).GetChild(1).GetComponent<Text>();

        curBG.sprite = curJBBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", Data.dicEquip[go.name].SXLv.ToString());
        int jb = 0, bs = 0;
        string unitStr = string.Empty;
        // Uses Pro[SXLv] alone with the same bonus rules as the QH rows, then rounds; items whose
        // ID divided by 100 is neither 1 nor 2 get "%".
        float value = DataList.EquipData[go.name].Pro[Data.dicEquip[go.name].SXLv];
        switch (int.Parse(Data.dicEquip[go.name].ID) / 100)
        {
            case 1:
                if (Goods.NewEquipContainsKey("15"))
                {
                    value = Mathf.Pow(value, 1 + 0.01f * Goods.GetNewEquip("15").lv);
                }
                break;
            case 2:
                if (Goods.NewEquipContainsKey("16"))
                {
                    value = value * (1 + 0.01f * Goods.GetNewEquip("16").lv);
                }
                break;
            default:
                unitStr = "%";
                break;
        }
        value = Mathf.Round(value);
        curJBText.text = ("+" + Tools.DoubleToE(value)) + unitStr;
        // A next tier exists while SXLv is below the number of SXInfo entries; that entry holds
        // the gold ID and amount at [0] and the material ID and amount at [1].
        if (Data.dicEquip[go.name].SXLv < Data.dicEquip[go.name].SXInfo.Count)
        {
            nextJBBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", (Data.dicEquip[go.name].SXLv + 1).ToString());
            nextJBText.transform.parent.gameObject.SetActive(true);
            maxText.SetActive(false);
            jb = int.Parse(Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][0][1]);
            bs = int.Parse(Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][1][1]);
            jbBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][1][0] + "X"));
            // The description names the tier from PZ_Name[SXLv] and the new QHLv cap (SXLv + 2) ×
            // 5; at SXLv 1 that is 15.
            infoText.text = string.Format("装备品质提升为{0}\n强化等级上限突破至{1}", PZ_Name[Data.dicEquip[go.name].SXLv], (Data.dicEquip[go.name].SXLv + 2) * 5);

            string nextUnitStr = string.Empty;
            value = DataList.EquipData[go.name].Pro[Data.dicEquip[go.name].SXLv + 1];
            switch (int.Parse(Data.dicEquip[go.name].ID) / 100)
            {
                case 1:
                    if (Goods.NewEquipContainsKey("15"))
                    {
                        value = Mathf.Pow(value, 1 + 0.01f * Goods.GetNewEquip("15").lv);
                    }
                    break;
                case 2:
                    if (Goods.NewEquipContainsKey("16"))
                    {
                        value = value * (1 + 0.01f * Goods.GetNewEquip("16").lv);
                    }
                    break;
                default:
                    nextUnitStr = "%";
                    break;
            }
            value = Mathf.Round(value);
            nextJBText.text = ("+" + Tools.DoubleToE(value)) + nextUnitStr;
        }
        else
        {
            // With no next tier, jb and bs stay 0, so the cost texts below show 0 next to the max
            // marker.
            nextJBText.transform.parent.gameObject.SetActive(false);
            maxText.SetActive(true);
            infoText.text = string.Format("装备品质已最高\n强化等级上限为{0}", (Data.dicEquip[go.name].SXLv + 1) * 5);
        }
        nextJBIcon.sprite = curJBIcon.sprite = icon.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(go.name));
        if (Data.dicEquip[go.name].QHLv == 0)
        {
            if (lvText.transform.parent.gameObject.activeSelf)
            {
                lvText.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            lvText.text = ("+" + Data.dicEquip[go.name].QHLv);
            if (!lvText.transform.parent.gameObject.activeSelf)
            {
                lvText.transform.parent.gameObject.SetActive(true);
            }
        }
        nameText.text = Data.dicEquip[go.name].Name;

        jbText.text = Tools.DoubleToAa(jb);
        bsText.text = bs.ToString();

        // Listeners are cleared before binding for the same reason as in EquipItem_QH; jb and bs
        // are captured values, while the goods IDs are read again from SXInfo at click time.
        equipLvUp.onClick.RemoveAllListeners();
        equipLvUp.onClick.AddListener(delegate ()
         {
             // The click checks again that a next tier exists, because the row may still show an
             // older state.
             if (Data.dicEquip[go.name].SXLv < Data.dicEquip[go.name].SXInfo.Count)
             {
                 if (Data.Goods[Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][0][0]] >= jb && Data.Goods[Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][1][0]] >= bs)
                 {
                     if (SanGuoStatistics.Ins != null)
                     {
                         SanGuoStatistics.Ins.OnEvent("装备页面：点击进阶");
                     }
                     // The clip is swapped to "SX" only when it differs; it plays only while
                     // Data.Source_IsOn is true.
                     if (source.clip.name != "SX")
                     {
                         source.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "SX");
                     }
                     if (Data.Source_IsOn)
                     {
                         source.Play();
                     }
                     else
                     {
                         source.Stop();
                     }
                     // The animation starts before the goods are spent and SXLv is raised.
                     SXAnim();
                     Data.Goods[Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][0][0]] -= jb;
                     Data.Goods[Data.dicEquip[go.name].SXInfo[Data.dicEquip[go.name].SXLv][1][0]] -= bs;
                     Data.dicEquip[go.name].SXLv += 1;
                     // Clamps SXLv to the number of SXInfo entries, so the tier never passes the
                     // last defined step.
                     Data.dicEquip[go.name].SXLv = Mathf.Min(Data.dicEquip[go.name].SXLv, Data.dicEquip[go.name].SXInfo.Count);
                     UIManager.Ins.UpdateBS();
                     UIManager.Ins.UpdateJB();
                     UpdateSX();
                     UpdateQH();
                     ZXSaveManager.Instance.SaveAll();
                     QusetManager.Ins.Completed(3);
                     HeroContrler.Ins.UpdateHero();
                     UIManager.Ins.EquipDian();
                 }
                 else
                 {
                     UIManager.Ins.Hint("金币或材料不足");
                 }
             }
         });
    }
    /// <summary>
    /// Shows the SX overlay with the same rise and fade as QHAnim but without a row badge; a call
    /// made while it is visible is ignored.
    /// </summary>
    private void SXAnim()
    {
        if (SJ_G.alpha != 0)
        {
            return;
        }
        isAnimPlayEnd = false;
        QH_G.alpha = 0;
        SJ_G.alpha = 1;
        HC_G.alpha = 0;
        SJ_G.transform.position = Vector3.down * 0.5f;
        StartCoroutine(IFade(SJ_G, 0.5f, true));
        SJ_G.transform.DOMove(Vector3.up * 0.2f, 0.3f).onComplete = delegate ()
        {
            SJ_G.transform.DOMove(Vector3.zero, 0.2f).onComplete = delegate ()
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(IFade(SJ_G, 1f, false));
                }
                isAnimPlayEnd = true;
            };
        };
    }
    /// <summary>
    /// 已合成的物品数超过5个时更新显示数量
    /// </summary>
    private void UpdateBS()
    {
        // Rebuilds the merge page for BSID; with no selection it picks 1001 and switches that
        // entry's toggle on.
        if (BSID == null || BSID == string.Empty)
        {
            BSID = "1001";
            for (int i = 0; i < bsContent.transform.childCount; i++)
            {
                if (bsContent.transform.GetChild(i).name == BSID)
                {
                    bsContent.transform.GetChild(i).GetComponent<Toggle>().isOn = true;
                    break;
                }
            }
        }
        // The value is reset to 0 each time, so any earlier slider choice is discarded.
        sliderNum.minValue = 0;
        sliderNum.value = 0;
        // The maximum is floor(count / 5) merges: 23 units give 4 and 4 units give 0.
        double count = Data.Goods[BSID];
        if (count >= compoundNumber)
        {
            sliderNum.maxValue = (int)System.Math.Floor(count / compoundNumber);
        }
        else
        {
            sliderNum.maxValue = 0;
        }
        nowNum.text = count.ToString();
        nextNum.text = "0";
        compoundJB.text = "0";
        // A '0' as the second-to-last digit marks the 100x series, whose frames are offset by one:
        // 1002 shows frame 1 now and frame 2 next. Its last item, 1004, has no next item.
        if (BSID[BSID.Length - 2] == '0')
        {
            nowGrade.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", (int.Parse(BSID[BSID.Length - 1].ToString()) - 1).ToString());
            nowBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(BSID + "D"));
            if (BSID[BSID.Length - 1] != '4')
            {
                nextGrade.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", BSID[BSID.Length - 1].ToString());
                nextBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID((int.Parse(BSID) + 1) + "D"));
                nextNum.text = "0";
                nextBS.gameObject.SetActive(true);
                nextNum.gameObject.SetActive(true);
            }
            else
            {
                nextBS.gameObject.SetActive(false);
                nextNum.gameObject.SetActive(false);
                nextGrade.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", "null");
                sliderNum.maxValue = 0;
                // With no next item the merge button is disabled, its background switched to "off"
                // and the slider held at 0.
                compoundBtn.enabled = false;
                btnBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
            }
        }
        else
        {
            // The 101x series uses its last digit as the frame directly: 1011 shows frame 1 now
            // and frame 2 next. 1013 has no next item.
            nowGrade.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", (int.Parse(BSID[BSID.Length - 1].ToString()).ToString()));
            nowBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(BSID + "D"));
            if (BSID[BSID.Length - 1] != '3')
            {
                nextGrade.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", ((int.Parse(BSID[BSID.Length - 1].ToString()) + 1)).ToString());
                nextBS.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID((int.Parse(BSID) + 1) + "D"));
                nextNum.text = "0";
                // Only this branch shows the per-merge gold cost before the slider moves; the 100x
                // branch leaves the cost text at "0".
                compoundJB.text = Tools.DoubleToAa(jb);
                nextBS.gameObject.SetActive(true);
                nextNum.gameObject.SetActive(true);
            }
            else
            {
                nextBS.gameObject.SetActive(false);
                nextNum.gameObject.SetActive(false);
                nextGrade.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Grade", "null");
                sliderNum.maxValue = 0;
                compoundBtn.enabled = false;
                btnBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
            }
        }
    }
    /// <summary>
    /// Updates the count text of the selected entry and of the entry right after it in bsContent,
    /// which is assumed to hold goods ID BSID + 1.
    /// </summary>
    private void UpdateBSItem()
    {
        for (int i = 0; i < bsContent.transform.childCount; i++)
        {
            if (bsContent.transform.GetChild(i).name == BSID)
            {
                bsContent.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = Data.Goods[BSID].ToString();
                bsContent.transform.GetChild(i + 1).GetChild(2).GetComponent<Text>().text = Data.Goods[(int.Parse(BSID) + 1).ToString()].ToString();
                return;
            }
        }
    }

    /// <summary>
    /// For n merges it shows count − 5n remaining, n produced and n × jb gold. With 23 units and n
    /// = 4 that is 3 remaining, 4 produced and 4000 gold.
    /// </summary>
    private void UpdateNUmber()
    {
        if (sliderNum.value > 0)
        {
            if (!compoundBtn.enabled)
            {
                compoundBtn.enabled = true;
                btnBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
            }
            nowNum.text = (Data.Goods[BSID] - (sliderNum.value * compoundNumber)).ToString();
            nextNum.text = sliderNum.value.ToString();
            compoundJB.text = Tools.DoubleToAa(jb * sliderNum.value);
            // Gold is compared with Data.Goods["2"]; if it is short, the cost turns red and the
            // button is disabled.
            if (jb * sliderNum.value > Data.Goods["2"])
            {
                compoundJB.color = Color.red;
                btnBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
                compoundBtn.enabled = false;
            }
            else
            {
                compoundBtn.enabled = true;
                compoundJB.color = Color.black;
                btnBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
            }
        }
        else
        {
            // At zero merges the button is disabled and the texts show the full count and no cost.
            compoundBtn.enabled = false;
            nowNum.text = Data.Goods[BSID].ToString();
            compoundJB.text = nextNum.text = "0";
            compoundJB.color = Color.black;
            btnBG.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
        }
    }
    /// <summary>
    /// 合成函数
    /// </summary>
    private void Compound()
    {
        // Requires at least five units and gold from Goods.GetJB covering n × jb; if either check
        // fails, nothing changes.
        if (Data.Goods[BSID] >= compoundNumber && Goods.GetJB >= (jb * sliderNum.value))
        {
            if (SanGuoStatistics.Ins != null)
            {
                SanGuoStatistics.Ins.OnEvent("装备页面：点击合成");
            }
            Data.Goods[BSID] = Data.Goods[BSID] - ((int)sliderNum.value * compoundNumber);
            // The produced goods ID is the numeric BSID plus one, for example 1011 to 1012.
            Data.Goods[(int.Parse(BSID) + 1).ToString()] = Data.Goods[(int.Parse(BSID) + 1).ToString()] + (int)sliderNum.value;
            Goods.SubJB((int)sliderNum.value * jb);
            QusetManager.Ins.Completed(4);
            HCAnim();
            UpdateBSItem();
            UpdateBS();
            UIManager.Ins.UpdateJB();
            UIManager.Ins.UpdateBS();
            ZXSaveManager.Instance.SaveAll();
        }
    }

    /// <summary>
    /// Refreshes all seven stone counts by building the keys "1001" to "1004" and "1011" to "1013"
    /// from digits.
    /// </summary>
    public void UpdateBSNumber()
    {
        for (int i = 0; i < 4; i++)
        {
            BS_QH_number[i].text = Data.Goods["100" + (i + 1)].ToString();
        }
        for (int i = 0; i < 3; i++)
        {
            BS_SJ_number[i].text = Data.Goods["101" + (i + 1)].ToString();
        }
    }

    /// <summary>
    /// Shows the merge overlay with the same rise and fade as the other two; the end flag is set
    /// only while the panel is active.
    /// </summary>
    private void HCAnim()
    {
        if (HC_G.alpha != 0)
        {
            return;
        }
        isAnimPlayEnd = false;
        QH_G.alpha = 0;
        SJ_G.alpha = 0;
        HC_G.alpha = 1;
        HC_G.transform.position = Vector3.down * 0.5f;
        StartCoroutine(IFade(HC_G, 0.5f, true));
        HC_G.transform.DOMove(Vector3.up * 0.2f, 0.3f).onComplete = delegate ()
        {
            HC_G.transform.DOMove(Vector3.zero, 0.2f).onComplete = delegate ()
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(IFade(HC_G, 1f, false));
                    isAnimPlayEnd = true;
                }
            };
        };
    }

    /// <summary>
    /// Moves alpha by 0.1 per step and waits time × 0.1 s in realtime, so time scale does not
    /// affect it; for time 0.5 that is 10 steps of 0.05 s. It restarts itself as a new coroutine
    /// until alpha reaches the target or the panel goes inactive.
    /// </summary>
    private IEnumerator IFade(CanvasGroup cg, float time, bool fadeIn)
    {
        if (fadeIn)
        {
            // Mathf.Min caps the fade-in at exactly 1, which lets the stop check below end the
            // chain.
            cg.alpha = Mathf.Min((cg.alpha += 0.1f), 1);
        }
        else
        {
            cg.alpha = Mathf.Min((cg.alpha -= 0.1f), 1);
        }
        yield return new WaitForSecondsRealtime(time * 0.1f);
        if (cg.alpha != (fadeIn ? 1 : 0) && gameObject.activeSelf)
        {
            StartCoroutine(IFade(cg, time, fadeIn));
        }
    }


    #region 新手战 加的按钮
    /// <summary>
    /// Two sub-tabs under child 6 swap between the group UI1 and the single object UI2.
    /// </summary>
    Toggle[] UITab = new Toggle[2];
    List<GameObject> UI1 = new List<GameObject>();
    GameObject UI2;
    /// <summary>
    /// UI1 collects five objects shown with sub-tab 0. The return button under child 2 is not in
    /// it, so it stays visible on both sub-tabs.
    /// </summary>
    private void NewInit()
    {
        UITab[0] = transform.GetChild(6).GetChild(0).GetComponent<Toggle>();
        UITab[1] = transform.GetChild(6).GetChild(1).GetComponent<Toggle>();
        UITab[0].isOn = true;
        UITab[1].isOn = false;
        // Both toggles call OnUITab on any change, so switching one tab fires it twice; only the
        // final isOn state decides the result.
        UITab[0].onValueChanged.AddListener(delegate (bool isOn)
        {
            OnUITab();
        });
        UITab[1].onValueChanged.AddListener(delegate (bool isOn)
        {
            OnUITab();
        });

        UI2 = transform.GetChild(5).gameObject;
        UI1.Add(transform.GetChild(0).GetChild(0).gameObject);
        UI1.Add(transform.GetChild(1).gameObject);
        UI1.Add(transform.GetChild(2).GetChild(1).gameObject);
        UI1.Add(transform.GetChild(3).gameObject);
        UI1.Add(transform.GetChild(4).gameObject);
        UI2.SetActive(false);
    }
    /// <summary>
    /// Each open returns to sub-tab 0 and applies it, whatever was chosen last time.
    /// </summary>
    private void NewEnable()
    {
        UITab[0].isOn = true;
        UITab[1].isOn = false;
        OnUITab();
    }

    /// <summary>
    /// Sub-tab 0 shows every UI1 object and hides UI2; otherwise the reverse. SetActive is called
    /// only on objects whose state differs.
    /// </summary>
    private void OnUITab()
    {
        if (UITab[0].isOn)
        {
            for (int i = 0; i < UI1.Count; i++)
            {
                if (!UI1[i].activeSelf)
                    UI1[i].SetActive(true);
            }
            if (UI2.activeSelf)
                UI2.SetActive(false);
        }
        else
        {
            for (int i = 0; i < UI1.Count; i++)
            {
                if (UI1[i].activeSelf)
                    UI1[i].SetActive(false);
            }
            if (!UI2.activeSelf)
                UI2.SetActive(true);
        }
    }
    #endregion

}
