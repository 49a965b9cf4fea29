/*
 * Builds and drives a two-tab quest panel: tab 0 lists type "0" quest rows whose claimed points
 * fill HY_Slider and unlock two SW chests at 80 and 100, and tab 1 lists type "1" achievement rows
 * grouped by numOrID into unlock chains. Awake finds every widget by child index and clones one
 * row per quest from a template. Start sums the slider and sets the dian badge, and OnEnable
 * re-syncs everything on later openings. Each row's GameObject name holds its data index, which
 * the refresh methods parse back. Claims change Data.qusetData or Data.HY_Award, save through
 * ZXSaveManager and re-sort rows by state.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MelneLix;

public class UIQuest : UIBase {

    /// <summary>
    /// Assigned in Start, not Awake, so it is null until the panel's first Start has run.
    /// </summary>
    public static UIQuest Ins;
    /// <summary>
    /// Found purely by child order under this transform; reordering the prefab hierarchy breaks
    /// every lookup in Init and RWInit.
    /// </summary>
    Transform Info, Tog, TogInfo;
    Button return_btn;

    /// <summary>
    /// Parallel arrays: index 0 is the tab whose panel holds HY_Slider and the quest rows, and
    /// index 1 is the achievement tab. ShowInfo relies on one index meaning the same tab in all
    /// three arrays.
    /// </summary>
    Toggle[] Togs = new Toggle[2];
    Text[] togName = new Text[2];
    GameObject[] info = new GameObject[2];
    /// <summary>
    /// Label colour for an unselected tab; the selected tab's label is white.
    /// </summary>
    Color togNameColor = new Color(30f / 255f, 72f / 255f, 91f / 255f);

    [System.NonSerialized]
    public Text JG_UIQuset, SW_UIQuset;
    [System.NonSerialized]
    public GameObject dian;

    /// <summary>
    /// Unity runs Awake and OnEnable before Start on the first activation. This flag stays false
    /// until Start, so OnEnable does not refresh before Start has built the slider totals and set
    /// Ins.
    /// </summary>
    bool isInif;
    /// <summary>
    /// Caches the tab widgets, then builds the achievement rows through CJInit, which needs info[1]
    /// set first. CJInit ends in UpdateCJItem, so QusetManager.Ins and MiningCityManager.Ins must
    /// already exist when Awake runs.
    /// </summary>
    void Init() {
        Info = transform.GetChild(1);
        Tog = transform.GetChild(3);
        TogInfo = Tog.GetChild(1);
        return_btn = transform.GetChild(2).GetChild(0).GetComponent<Button>();
        JG_UIQuset = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        SW_UIQuset = Info.GetChild(1).GetChild(1).GetComponent<Text>();
        for (int i = 0; i < Togs.Length; i++) {
            Togs[i] = Tog.GetChild(0).GetChild(i).GetComponent<Toggle>();
            togName[i] = Togs[i].transform.GetChild(0).GetChild(0).GetComponent<Text>();
            togName[i].color = togNameColor;
        }
        // Tab 0 is the default tab, matching OnEnable forcing Togs[0] on.
        togName[0].color = Color.white;
        info[0] = TogInfo.GetChild(0).gameObject;
        info[1] = TogInfo.GetChild(1).gameObject;
        CJInit();
        // The badge on tab 1 starts hidden; Start and CJ_Award turn it on when an achievement is
        // in state 1.
        dian = Togs[1].transform.GetChild(1).gameObject;
        dian.SetActive(false);
    }
    /// <summary>
    /// The return button closes this panel through ZXUIManager. When combat UI is showing instead
    /// of home, it also hides UICombat's mask.
    /// </summary>
    public void BtnInit() {
        return_btn.onClick.AddListener(delegate {
            MelneLix.Singleton<ZXUIManager>.Instance.ClosePanel<UIQuest>();
            if ((UICombat.Ins && !UIHome.Ins.gameObject.activeSelf) || UIHome.Ins.transform.position != Vector3.zero) {
                if (UICombat.Ins.mask.activeSelf) { UICombat.Ins.mask.SetActive(false); }
            }
        });
        for (int i = 0; i < Togs.Length; i++) {
            // Each toggle is renamed to its index.
            Togs[i].name = i.ToString();
            // Any toggle change, on or off, re-applies ShowInfo to both tabs, so the view always
            // follows the current isOn flags.
            Togs[i].onValueChanged.AddListener(delegate (bool isOn) {
                ShowInfo();
            });
        }
    }

    /// <summary>
    /// Shows a tab's panel with a white label exactly when its toggle is on; otherwise hides the
    /// panel and uses togNameColor.
    /// </summary>
    void ShowInfo() {
        for (int i = 0; i < Togs.Length; i++) {
            if (Togs[i].isOn) {
                info[i].SetActive(true);
                togName[i].color = Color.white;
            } else {
                info[i].SetActive(false);
                togName[i].color = togNameColor;
            }
        }
    }

    /// <summary>
    /// Order matters: Init fills info[], which CJInit and RWInit read, and BtnInit needs the
    /// toggles and return button found by Init.
    /// </summary>
    private void Awake() {
        isInif = false;
        Init();
        BtnInit();
        RWInit();
    }

    /// <summary>
    /// Later activations reset to tab 0 and refresh achievement visibility, SW and JG text, every
    /// quest row and the row order.
    /// </summary>
    private void OnEnable() {
        if (isInif) {
            Togs[0].isOn = true;
            Togs[1].isOn = false;
            ShowInfo();
            UpdateCJItem();
            UIManager.Ins.UpdateSW();
            UIManager.Ins.UpdateJG();
            // rwArr keys are DataList.QusetData indexes, so indexing 0..Count-1 requires the type
            // "0" quests to occupy the first Count entries of that list.
            for (int i = 0; i < rwArr.Count; i++) {
                UpdateRWItem(rwArr[i]);
            }
            UpdateItem();
        }
    }

    private void OnDisable() {
        // Every close saves quest progress, including any state UpdateRWItem forced to 2.
        Singleton<ZXSaveManager>.Instance.SaveAll();
    }


    // Start is called before the first frame update
    void Start() {
        // First-run setup: marks the panel ready for OnEnable, publishes Ins and rebuilds
        // HY_Slider by summing saved quest data.
        isInif = true;
        Ins = this;
        ShowInfo();
        // Zeroing maxValue first also clamps value to 0. Inside the loop, each maxValue increase
        // comes before its UpdateSlider call, so the Slider's clamp does not cut the sum.
        HY_Slider.maxValue = HY_Slider.value = 0;
        for (int i = 0; i < Data.qusetData.Count; i++) {
            if (Data.qusetData[i].type == "0") {
                // Repeatable quests count award[1] per completion, up to numOrID. Example:
                // award[1] "10" with numOrID 3 adds 30 to maxValue. State 2 adds the full 30,
                // state 0 with accomplishNum 2 adds 20, and state 1 adds the stored hy instead.
                if (Data.qusetData[i].objective == "rw_3" || Data.qusetData[i].objective == "rw_2" || Data.qusetData[i].objective == "rw_5") {
                    HY_Slider.maxValue += (float.Parse(Data.qusetData[i].award[1]) * Data.qusetData[i].numOrID);
                    if (Data.qusetData[i].state == 2) {
                        UpdateSlider(float.Parse(Data.qusetData[i].award[1]) * Data.qusetData[i].numOrID);
                    } else if (Data.qusetData[i].state == 0) {
                        UpdateSlider(float.Parse(Data.qusetData[i].award[1]) * Data.qusetData[i].accomplishNum);
                    } else {
                        UpdateSlider(Data.qusetData[i].hy);
                    }
                } else {
                    // One-off quests add award[1] once to the maximum and count toward the value
                    // only once claimed (state 2).
                    HY_Slider.maxValue += float.Parse(Data.qusetData[i].award[1]);
                    if (Data.qusetData[i].state == 2) {
                        UpdateSlider(float.Parse(Data.qusetData[i].award[1]));
                    }
                }
            } else {
                // Any type "1" achievement waiting to be claimed lights the dian badge.
                if (Data.qusetData[i].type == "1") {
                    if (Data.qusetData[i].state == 1) {
                        dian.SetActive(true);
                    }
                }
            }
        }
        HY_Text.text = HY_Slider.value.ToString();
        // A chest already claimed in Data.HY_Award gets the claimed label and sprite instead of
        // the unclaimed look.
        if (HY_Slider.value >= 80 && Data.HY_Award[0]) {
            imageInfo[0].gameObject.SetActive(true);
            textInfo[0].text = "已领取";
            imageInfo[0].sprite = MelneLix.Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Quset", "btn_off");
        }
        if (HY_Slider.value >= 100 && Data.HY_Award[1]) {
            imageInfo[1].gameObject.SetActive(true);
            textInfo[1].text = "已领取";
            imageInfo[1].sprite = MelneLix.Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Quset", "btn_off");
        }
        UIManager.Ins.UpdateSW();
        UIManager.Ins.UpdateJG();
        UpdateItem();
    }

    #region ----活跃----
    /// <summary>
    /// Quest rows keyed by their DataList.QusetData index; each row's name holds the same index as
    /// a string.
    /// </summary>
    Dictionary<int, GameObject> rwArr = new Dictionary<int, GameObject>();
    Transform rwContent;
    GameObject rwItem;
    Slider HY_Slider;
    Text HY_Text;
    Button SW30, SW120;
    CanvasGroup[] BG = new CanvasGroup[2];
    Image[] imageInfo = new Image[2];
    Text[] textInfo = new Text[2];
    /// <summary>
    /// Fade direction per chest, used by Update: 0 fades the BG alpha up, 1 fades it down.
    /// </summary>
    float[] imageInfoA = new float[2];
    float[] textInfoX = new float[2];
    //晃动
    Vector3 a_1, b_1, a_2, b_2;


    /// <summary>
    /// Finds the slider, the parts of both chests (image, label, button, glow CanvasGroup) and the
    /// marker points, then clones the template row once per type "0" quest. Glows start transparent
    /// and chest images start hidden until UpdateSlider crosses a threshold.
    /// </summary>
    void RWInit() {
        HY_Slider = info[0].transform.GetChild(0).GetChild(1).GetComponent<Slider>();
        HY_Text = HY_Slider.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>();

        imageInfo[0] = info[0].transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Image>();
        textInfo[0] = imageInfo[0].transform.GetChild(0).GetComponent<Text>();
        SW30 = info[0].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Button>();
        BG[0] = SW30.transform.GetChild(0).GetComponent<CanvasGroup>();
        textInfoX[0] = textInfo[0].transform.parent.localPosition.x;
        imageInfo[1] = info[0].transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Image>();
        textInfo[1] = imageInfo[1].transform.GetChild(0).GetComponent<Text>();
        SW120 = info[0].transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Button>();
        textInfoX[1] = textInfo[1].transform.parent.localPosition.x;

        // World positions of two marker children per chest; Update uses the distance between each
        // pair as the PingPong range for the label slide.
        a_1 = info[0].transform.GetChild(0).GetChild(2).GetChild(3).position;
        b_1 = info[0].transform.GetChild(0).GetChild(2).GetChild(4).position;
        a_2 = info[0].transform.GetChild(0).GetChild(3).GetChild(3).position;
        b_2 = info[0].transform.GetChild(0).GetChild(3).GetChild(4).position;

        BG[1] = SW120.transform.GetChild(0).GetComponent<CanvasGroup>();
        BG[1].alpha = BG[0].alpha = 0;
        imageInfo[0].gameObject.SetActive(false);
        imageInfo[1].gameObject.SetActive(false);

        rwContent = info[0].transform.GetChild(1).GetChild(0);
        rwItem = rwContent.GetChild(0).gameObject;
        // Data.qusetData[i] (saved progress) and DataList.QusetData[i] (definition) are paired by
        // index, so both lists must be in the same order.
        for (int i = 0; i < DataList.QusetData.Count; i++) {
            if (DataList.QusetData[i].type == "0") {
                GameObject _go = Instantiate(rwItem, rwContent);
                _go.name = i.ToString();
                Quset _Q_Data = Data.qusetData[i];
                Quset _Q_Info = DataList.QusetData[i];
                var image_ = _go.transform.GetChild(1).GetChild(0).GetComponent<Image>();
                image_.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Quset", _Q_Info.newID);
                var name_ = _go.transform.GetChild(2).GetComponent<Text>();
                name_.text = _Q_Info.Name;
                var reward_ = _go.transform.GetChild(4).GetComponent<Text>();
                // rw_3 and rw_5 rewards are shown per completion; rw_2 also repeats in Btn but
                // uses the plain text.
                if (_Q_Info.objective == "rw_3" || _Q_Info.objective == "rw_5") {
                    reward_.text = "任务奖励：" + _Q_Info.award[1] + "活跃/次";
                } else {
                    reward_.text = "任务奖励：" + _Q_Info.award[1] + "活跃";
                }
                var btn_ = _go.transform.GetChild(5).GetComponent<Button>();
                // _go, _Q_Data and _Q_Info are declared inside the loop body, so each listener
                // captures its own row.
                btn_.onClick.AddListener(delegate {
                    Log.L(_Q_Info.Name);
                    Btn(_Q_Data, _Q_Info, _go);
                });
                UpdateRWItem(_go);
                rwArr.Add(i, _go);
            }
        }
        // The template row is destroyed once all clones exist, so rwContent holds only quest rows.
        Destroy(rwItem);
        // Chest 0 needs 80 on the slider and grants 30 SW; chest 1 needs 100 and grants 120.
        SW30.onClick.AddListener(delegate {
            HY_Award(0, 80, 30);
        });
        SW120.onClick.AddListener(delegate {
            HY_Award(1, 100, 120);
        });
    }

    /// <summary>
    /// Grants SW_number once per chest: below the threshold nothing happens, and once
    /// Data.HY_Award[i] is set later clicks do nothing. On success the glow is cleared, the label
    /// and sprite switch to the claimed look, POPAward shows the reward and progress is saved.
    /// Setting the flag also stops Update's animation for that chest.
    /// </summary>
    void HY_Award(int i, int HY_number, int SW_number) {
        if (HY_number <= HY_Slider.value && !Data.HY_Award[i]) {
            Goods.AddSW(SW_number);
            Data.HY_Award[i] = true;
            BG[i].alpha = 0;
            textInfo[i].text = "已领取";
            imageInfo[i].sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Quset", "btn_off");
            Singleton<ZXUIManager>.Instance.OpenPanel<POPAward>();
            POPAward.Ins.ShowAward("3|3|" + SW_number);
            if (SanGuoStatistics.Ins != null) {
                SanGuoStatistics.Ins.OnEvent("活跃宝箱：" + SW_number + "声望");
            }
            Singleton<ZXSaveManager>.Instance.SaveAll();
        }
    }

    /// <summary>
    /// Handles a quest row click by state: 0 opens the task's screen via OpenUI, 1 claims points, 2
    /// only shows a hint. Every path ends by refreshing QusetManager's badge and re-sorting rows.
    /// </summary>
    void Btn(Quset Q_Data, Quset Q_Info, GameObject go) {
        if (Q_Info.objective == "rw_3" || Q_Info.objective == "rw_2" || Q_Info.objective == "rw_5") {
            if (Q_Data.state == 0) {
                OpenUI(Q_Data);
            } else if (Q_Data.state == 2) {
                UIManager.Ins.Hint("任务已完成！");
            } else {
                // Claims every completion gathered since the last claim, counting at least one.
                // Example: award[1] "5" with awardNum 3 gives 15; awardNum 0 still gives 5.
                int num = int.Parse(Q_Info.award[1]) * Mathf.Max(Q_Data.awardNum, 1);
                UpdateSlider(num);
                UIManager.Ins.Hint("活跃+" + num);
                // hy keeps the points already claimed, so Start and Claer can rebuild the slider
                // for a quest left in state 1.
                Q_Data.hy += num;
                Q_Data.awardNum = 0;
                // The quest returns to state 0 until accomplishNum reaches numOrID, then finishes
                // at state 2.
                if (Q_Data.accomplishNum < Q_Info.numOrID) {
                    Q_Data.state = 0;
                } else {
                    Q_Data.state = 2;
                    if (SanGuoStatistics.Ins != null) {
                        SanGuoStatistics.Ins.OnEvent("每日任务：" + Q_Info.Name);
                    }
                }
                UpdateRWItem(go);
                Singleton<ZXSaveManager>.Instance.SaveAll();
            }
        } else {
            // One-off quests complete when accomplishNum reaches Q_Data.accomplish; the award
            // comes from Q_Data, not Q_Info.
            if (Q_Data.accomplish <= Q_Data.accomplishNum) {
                if (Q_Data.state != 2) {
                    Q_Data.state = 2;
                    UpdateSlider(int.Parse(Q_Data.award[1]));
                    UIManager.Ins.Hint("活跃+" + int.Parse(Q_Data.award[1]));
                    UpdateRWItem(go);
                    Singleton<ZXSaveManager>.Instance.SaveAll();
                    if (SanGuoStatistics.Ins != null) {
                        SanGuoStatistics.Ins.OnEvent("每日任务：" + Q_Info.Name);
                    }
                    Singleton<ZXSaveManager>.Instance.SaveAll();
                } else {
                    UIManager.Ins.Hint("任务已完成！");
                }
            } else {
                OpenUI(Q_Data);
            }
        }
        QusetManager.Ins.Dian();
        UpdateRWItem0();
    }
    /// <summary>
    /// Routes a quest objective to the screen where it is done: rw_0 to rw_2 open UIEquip with
    /// Variable.UIEquipItem set to 0, 1 or 2; rw_3 and rw_4 start combat; rw_5 and rw_6 open
    /// UIShop. Other objectives do nothing.
    /// </summary>
    private void OpenUI(Quset q) {
        switch (q.objective) {
            case "rw_0":
                // When UIEquip already exists, the item index is set before OpenPanel; otherwise
                // it is set right after OpenPanel creates the panel.
                if (UIEquip.Ins != null) {
                    Variable.UIEquipItem = 0;
                    Singleton<ZXUIManager>.Instance.OpenPanel<UIEquip>();
                } else {
                    Singleton<ZXUIManager>.Instance.OpenPanel<UIEquip>();
                    Variable.UIEquipItem = 0;
                }
                break;
            case "rw_1":
                if (UIEquip.Ins != null) {
                    Variable.UIEquipItem = 1;
                    Singleton<ZXUIManager>.Instance.OpenPanel<UIEquip>();
                } else {
                    Singleton<ZXUIManager>.Instance.OpenPanel<UIEquip>();
                    Variable.UIEquipItem = 1;
                }
                break;
            case "rw_2":
                if (UIEquip.Ins != null) {
                    Variable.UIEquipItem = 2;
                    Singleton<ZXUIManager>.Instance.OpenPanel<UIEquip>();
                } else {
                    Singleton<ZXUIManager>.Instance.OpenPanel<UIEquip>();
                    Variable.UIEquipItem = 2;
                }
                break;
            case "rw_3":
            case "rw_4":
                // The combat switch runs in UIYun's Play callback. It reuses UICombat if present
                // or instantiates it under the object named Canvas, then closes this panel and
                // hides home.
                UIYun.Ins.Play(delegate {
                    Variable.IsCombat = true;
                    if (UICombat.Ins) {
                        UICombat.Ins.Show();
                    } else {
                        Instantiate(Singleton<ZXResourceManager>.Instance.LoadAsset<GameObject>("assetbundles/prefab/ui", "UICombat"), GameObject.Find("Canvas").transform);
                    }
                    MelneLix.Singleton<ZXUIManager>.Instance.ClosePanel<UIQuest>();
                    if (UIHome.Ins != null) {
                        UIHome.Ins.Hide();
                    }
                }, null);
                break;
            case "rw_5":
                // Both flags are set before UIShop opens.
                Variable.isBox = true; Variable.isSW = false;
                Singleton<ZXUIManager>.Instance.OpenPanel<UIShop>();
                break;
            case "rw_6":
                Variable.isBox = true; Variable.isSW = false;
                Singleton<ZXUIManager>.Instance.OpenPanel<UIShop>();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Refreshes one row using the index in its name: the progress text, a forced state 2 once
    /// reachNum meets numOrID, and the button label and sprite for states 0, 1 and 2. Any other
    /// state leaves the button unchanged.
    /// </summary>
    void UpdateRWItem(GameObject go) {
        var _Q_Data = Data.qusetData[int.Parse(go.name)];
        var _Q_Info = DataList.QusetData[int.Parse(go.name)];
        var num_ = go.transform.GetChild(3).GetComponent<Text>();
		// Quest 0_4 measures progress against accomplish instead of numOrID. Example: info "X",
		// accomplishNum 2 and numOrID 5 show X(2/5).
		if (_Q_Info.newID== "0_4") {
            num_.text = string.Format("{0}({1}/{2})", _Q_Info.info, _Q_Data.accomplishNum, _Q_Info.accomplish);
        } else {
            num_.text = string.Format("{0}({1}/{2})", _Q_Info.info, _Q_Data.accomplishNum, _Q_Info.numOrID);
        }
        // This writes back into saved data, so a view refresh can complete a quest.
        if (_Q_Data.reachNum >= _Q_Info.numOrID) {
            _Q_Data.state = 2;
        }
        var img_ = go.transform.GetChild(5).GetComponent<Image>();
        var btnText_ = go.transform.GetChild(5).transform.GetChild(0).GetComponent<Text>();
        if (_Q_Data.state == 0) {
            btnText_.text = "前往";
            // The sprite is loaded only when the current one has a different name, which avoids a
            // reload on every refresh.
            if (img_.sprite.name != "on") {
                img_.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
            }
        } else if (_Q_Data.state == 1) {
            btnText_.text = "领取";
            if (img_.sprite.name != "on_lv") {
                img_.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on_lv");
            }
        } else if (_Q_Data.state == 2) {
            btnText_.text = "完成";
            if (img_.sprite.name != "off") {
                img_.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
            }
        }
    }

    /// <summary>
    /// Adds num to the slider, which clamps at maxValue, and reveals a chest image when the value
    /// reaches 80 or 100 and that chest is unclaimed; it never hides them.
    /// </summary>
    void UpdateSlider(float num) {
        HY_Slider.value += num;
        HY_Text.text = HY_Slider.value.ToString();
        if (HY_Slider.value >= 80 && !Data.HY_Award[0]) {
            imageInfo[0].gameObject.SetActive(true);

        }
        if (HY_Slider.value >= 100 && !Data.HY_Award[1]) {
            imageInfo[1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Animates each unclaimed, visible chest: the glow alpha rises at 0.7 per second to 1, falls
    /// at 1 per second to 0, and repeats, taking about 1.43 s up and 1 s down. Fades use unscaled
    /// time so they run when timeScale is 0; the label slide uses Time.time and follows timeScale.
    /// </summary>
    void Update() {
        if (!Data.HY_Award[0] && imageInfo[0].gameObject.activeSelf) {
            if (imageInfoA[0] == 0) {
                BG[0].alpha = Mathf.Min(BG[0].alpha + Time.unscaledDeltaTime * 0.7f, 1);
                // Exact comparison works because Mathf.Min and Mathf.Max return exactly 1 and 0 at
                // the limits.
                if (BG[0].alpha == 1) { imageInfoA[0] = 1; }
            } else if (imageInfoA[0] == 1) {
                BG[0].alpha = Mathf.Max(BG[0].alpha - Time.unscaledDeltaTime * 1f, 0);
                if (BG[0].alpha == 0) { imageInfoA[0] = 0; }
            }
            // The label's x ping-pongs between -150 and -150 plus the marker distance, at a speed
            // of a_1.x times 1.1; y is kept.
            textInfo[0].transform.parent.localPosition = new Vector2(-150 + Mathf.PingPong(a_1.x * 1.1f * Time.time, Vector2.Distance(a_1, b_1)), textInfo[0].transform.parent.localPosition.y);
        }
        if (!Data.HY_Award[1] && imageInfo[1].gameObject.activeSelf) {
            if (imageInfoA[1] == 0) {
                BG[1].alpha = Mathf.Min(BG[1].alpha + Time.unscaledDeltaTime * 0.7f, 1);
                if (BG[1].alpha == 1) { imageInfoA[1] = 1; }
            } else if (imageInfoA[1] == 1) {
                BG[1].alpha = Mathf.Max(BG[1].alpha - Time.unscaledDeltaTime * 1f, 0);
                if (BG[1].alpha == 0) { imageInfoA[1] = 0; }
            }
            // Chest 1 uses base 140 and a speed factor of 0.08 on a_2.x.
            textInfo[1].transform.parent.localPosition = new Vector2(140 + Mathf.PingPong(a_2.x * 0.08f * Time.time, Vector2.Distance(a_2, b_2)), textInfo[1].transform.parent.localPosition.y);
        }
    }

    /// <summary>
    /// Rebuilds the slider value from quest data by the same rules as Start but keeps the existing
    /// maxValue. It then resets both chests to the unclaimed label and btn_on sprite, hides them
    /// and refreshes every row. Data.HY_Award is not touched here.
    /// </summary>
    public void Claer() {
        HY_Slider.value = 0;
        for (int i = 0; i < Data.qusetData.Count; i++) {
            if (Data.qusetData[i].type == "0") {
                if (Data.qusetData[i].objective == "rw_3" || Data.qusetData[i].objective == "rw_2" || Data.qusetData[i].objective == "rw_5") {
                    if (Data.qusetData[i].state == 2) {
                        UpdateSlider(float.Parse(Data.qusetData[i].award[1]) * Data.qusetData[i].numOrID);
                    } else if (Data.qusetData[i].state == 0) {
                        UpdateSlider(float.Parse(Data.qusetData[i].award[1]) * Data.qusetData[i].accomplishNum);
                    } else {
                        UpdateSlider(Data.qusetData[i].hy);
                    }
                } else {
                    if (Data.qusetData[i].state == 2) {
                        UpdateSlider(float.Parse(Data.qusetData[i].award[1]));
                    }
                }
            }
        }
        HY_Text.text = HY_Slider.value.ToString();
        for (int i = 0; i < textInfo.Length; i++) {
            textInfo[i].text = "点击领取";
            imageInfo[i].sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Quset", "btn_on");
            imageInfo[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < rwArr.Count; i++) {
            UpdateRWItem(rwArr[i]);
        }
    }
    #endregion
    #region ----成就----
    /// <summary>
    /// Achievement rows grouped by their definition's numOrID. Within a group, rows keep
    /// Data.qusetData order, which UpdateCJItem treats as the unlock chain.
    /// </summary>
    Dictionary<int, List<GameObject>> cjArr = new Dictionary<int, List<GameObject>>();
    Transform cjContent;
    GameObject cjItem;
    /// <summary>
    /// Clones one achievement row per type "1" entry of Data.qusetData and finds its definition in
    /// DataList.QusetData by ID. If no ID matches, Q_Info stays a new empty Quset.
    /// </summary>
    void CJInit() {
        cjContent = info[1].transform.GetChild(0).GetChild(0);
        cjItem = cjContent.GetChild(0).gameObject;
        for (int i = 0; i < Data.qusetData.Count; i++) {
            if (Data.qusetData[i].type == "1") {
                GameObject _go = Instantiate(cjItem, cjContent);
                _go.name = i.ToString();
                Quset Q_Data = Data.qusetData[i];
                Quset Q_Info = new Quset();
                for (int x = 0; x < DataList.QusetData.Count; x++) {
                    if (DataList.QusetData[x].ID == Data.qusetData[i].ID) {
                        Q_Info = DataList.QusetData[x];
                        break;
                    }
                }
                var image_ = _go.transform.GetChild(1).GetChild(0).GetComponent<Image>();
                image_.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/CJ", Q_Info.newID);
                var name_ = _go.transform.GetChild(2).GetComponent<Text>();
                name_.text = Q_Info.Name;
                var exline_ = _go.transform.GetChild(3).GetComponent<Text>();
                exline_.text = Q_Info.info;
                // award[0] "1" shows an amount in child 4/1; any other kind shows a percentage
                // line in child 4/0. The unused slot is hidden.
                if (Q_Info.award[0] != "1") {
                    var award_ = _go.transform.GetChild(4).GetChild(0).GetComponent<Text>();
                    _go.transform.GetChild(4).GetChild(1).gameObject.SetActive(false);
                    award_.gameObject.SetActive(true);
                    award_.text = "成就奖励：军功额外增加" + Q_Info.award[1] + "%";
                } else {
                    _go.transform.GetChild(4).GetChild(0).gameObject.SetActive(false);
                    var award_ = _go.transform.GetChild(4).GetChild(1).GetComponent<Text>();
                    award_.gameObject.SetActive(true);
                    award_.text = "x" + Q_Info.award[1];
                }
                // Only unclaimed rows get a claim listener, on the child 5/1 button that SetCJItem
                // shows for state 1; the listener disables the button after one claim.
                if (Q_Data.state != 2) {
                    var btn_ = _go.transform.GetChild(5).GetChild(1).GetComponent<Button>();
                    btn_.onClick.AddListener(delegate {
                        Log.L("领取奖励");
                        CJ_Award(int.Parse(_go.name));
                        SetCJItem(_go);
                        btn_.enabled = false;
                    });
                } else {
                    SetCJItem(_go);
                }
                if (cjArr.ContainsKey(Q_Info.numOrID)) {
                    cjArr[Q_Info.numOrID].Add(_go);
                } else {
                    var _arr = new List<GameObject>();
                    _arr.Add(_go);
                    cjArr.Add(Q_Info.numOrID, _arr);
                }
            }
        }
        // The template is destroyed after cloning; UpdateCJItem then sets row visibility and which
        // state child each row shows.
        Destroy(cjItem);
        UpdateCJItem();
    }

    /// <summary>
    /// Applies achievement i's reward from Data.qusetData: kind "1" adds award[1] SW, kind "2" sets
    /// Variable.AddJGPro to 1 plus award[1] percent, and other kinds give nothing. It then marks
    /// the achievement claimed, saves, and updates both badges and the row order.
    /// </summary>
    void CJ_Award(int i) {
        switch (Data.qusetData[i].award[0]) {
            case "1":
                Goods.AddSW(int.Parse(Data.qusetData[i].award[1]));
                UIManager.Ins.Hint("获得" + Data.qusetData[i].award[1] + "声望");
                break;
            case "2":
                // Assigns rather than adds. Example: award[1] "20" sets 1.2, replacing any earlier
                // value.
                Variable.AddJGPro = 1 + int.Parse(Data.qusetData[i].award[1]) * 0.01f;
                UIManager.Ins.Hint("军功额外增加" + Data.qusetData[i].award[1] + "%");
                break;
            default:
                break;
        }
        Data.qusetData[i].state = 2;
        if (SanGuoStatistics.Ins != null) {
            SanGuoStatistics.Ins.OnEvent("解锁成就：" + DataList.QusetData[i].Name);
        }

        Singleton<ZXSaveManager>.Instance.SaveAll();
        QusetManager.Ins.Dian();
        // The badge ends visible only if some type "1" achievement is still in state 1: the first
        // one found shows it and stops the loop, and any other type "1" entry hides it.
        for (int i1 = 0; i1 < Data.qusetData.Count; i1++) {
            if (Data.qusetData[i1].type == "1") {
                if (Data.qusetData[i1].state == 1) {
                    dian.SetActive(true);
                    break;
                } else {
                    dian.SetActive(false);
                }
            }
        }
        UpdateCJItem0();
    }

    /// <summary>
    /// Activates exactly the child of slot 5 whose index equals the saved state (0, 1 or 2) and
    /// hides the rest; a state with no matching child hides all.
    /// </summary>
    void SetCJItem(GameObject _go) {
        GameObject go = _go;
        Quset Q_Data = Data.qusetData[int.Parse(go.name)];
        GameObject[] obj_ = new GameObject[go.transform.GetChild(5).childCount];
        for (int i1 = 0; i1 < go.transform.GetChild(5).childCount; i1++) {
            obj_[i1] = go.transform.GetChild(5).GetChild(i1).gameObject;
            if (Q_Data.state == i1) {
                obj_[i1].SetActive(true);
            } else {
                obj_[i1].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Requires cjArr keys 0 to 4. In each group the first row is always shown, and row i is shown
    /// when row i-1's accomplish target is met by that group's counter; only the predecessor is
    /// checked. Example for group 2: targets 5 then 10 with Data.h.Count 7 show the second row and
    /// hide the third.
    /// </summary>
    void UpdateCJItem() {
        cjArr[0][0].SetActive(true);
        for (int i = 1; i < cjArr[0].Count; i++) {
            // Group 0 counts Data.occupyNumber; a predecessor no longer in state 0 also unlocks
            // the next row.
            if (Data.qusetData[int.Parse(cjArr[0][i - 1].name)].accomplish <= Data.occupyNumber || Data.qusetData[int.Parse(cjArr[0][i - 1].name)].state != 0) {
                cjArr[0][i].SetActive(true);
            } else {
                cjArr[0][i].SetActive(false);
            }
        }
        cjArr[1][0].SetActive(true);
        for (int i = 1; i < cjArr[1].Count; i++) {
            // Group 1 uses the predecessor's accomplish as a key into QusetManager's dataPO and
            // compares that entry with POLV_Num at the same key; a missing key hides the row.
            if (QusetManager.Ins.dataPO.ContainsKey(Data.qusetData[int.Parse(cjArr[1][i - 1].name)].accomplish)) {
                if (QusetManager.Ins.dataPO[Data.qusetData[int.Parse(cjArr[1][i - 1].name)].accomplish] >= QusetManager.Ins.POLV_Num[Data.qusetData[int.Parse(cjArr[1][i - 1].name)].accomplish]) {
                    cjArr[1][i].SetActive(true);
                } else {
                    cjArr[1][i].SetActive(false);
                }
            } else {
                cjArr[1][i].SetActive(false);
            }
        }
        cjArr[2][0].SetActive(true);
        for (int i = 1; i < cjArr[2].Count; i++) {
            if (Data.qusetData[int.Parse(cjArr[2][i - 1].name)].accomplish <= Data.h.Count) {
                cjArr[2][i].SetActive(true);
            } else {
                cjArr[2][i].SetActive(false);
            }
        }
        cjArr[3][0].SetActive(true);
        for (int i = 1; i < cjArr[3].Count; i++) {
            // Group 3 counts MiningCityManager.Ins.AllJB, with the same state override as group 0.
            if (Data.qusetData[int.Parse(cjArr[3][i - 1].name)].accomplish <= MiningCityManager.Ins.AllJB || Data.qusetData[int.Parse(cjArr[3][i - 1].name)].state != 0) {
                cjArr[3][i].SetActive(true);
            } else {
                cjArr[3][i].SetActive(false);
            }
        }
        cjArr[4][0].SetActive(true);
        for (int i = 1; i < cjArr[4].Count; i++) {
            // Group 4 counts the entries of both equip dictionaries together.
            if(Data.qusetData[int.Parse(cjArr[4][i - 1].name)].accomplish <= Data.dicNewEquips.Count + Data.dicDesNewEquips.Count) {
                cjArr[4][i].SetActive(true);
            } else {
                cjArr[4][i].SetActive(false);
            }

        }
        // After visibility is set, every row's state child is refreshed.
        foreach (var item in cjArr) {
            for (int i = 0; i < cjArr[item.Key].Count; i++) {
                SetCJItem(cjArr[item.Key][i]);
            }
        }
    }

    void UpdateItem() {
        UpdateRWItem0();
        UpdateCJItem0();
    }

    /// <summary>
    /// Moves state 1 rows to the top and state 2 rows to the bottom, leaving state 0 rows in place.
    /// Rows are processed in key order, so of two state 1 rows A then B, B ends above A.
    /// </summary>
    void UpdateRWItem0() {
        for (int i = 0; i < rwArr.Count; i++) {
            if (Data.qusetData[int.Parse(rwArr[i].name)].state == 1) {
                rwArr[i].transform.SetSiblingIndex(0);
            } else if (Data.qusetData[int.Parse(rwArr[i].name)].state == 2) {
                rwArr[i].transform.SetSiblingIndex(rwContent.childCount - 1);
            }
        }
    }

    /// <summary>
    /// Applies the same sorting to achievements across all groups, since every group shares
    /// cjContent.
    /// </summary>
    void UpdateCJItem0() {
        foreach (int id in cjArr.Keys) {
            for (int i = 0; i < cjArr[id].Count; i++) {
                if (Data.qusetData[int.Parse(cjArr[id][i].name)].state == 2) {
                    cjArr[id][i].transform.SetSiblingIndex(cjContent.childCount - 1);
                } else if (Data.qusetData[int.Parse(cjArr[id][i].name)].state == 1) {
                    cjArr[id][i].transform.SetSiblingIndex(0);
                }
            }
        }
    }
    #endregion
}
