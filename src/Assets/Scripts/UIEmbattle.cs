/*
 * Runs a line-up screen where up to six heroes go onto a two-by-three grid of slots. Heroes are
 * chosen from a scrolling hero list and dragged between slots. Awake caches the UI children and
 * builds one list entry per hero record, Start wires the grid and lays out the stored line-up, and
 * each later OnEnable rebuilds the slots from Data.place_hero. Edits live only in HZ and in the
 * slot transforms until Save copies them back to Data.place_hero and persists them. Every
 * placement change runs UpdateHeroInfo, which rebuilds the slot bonuses from Data.dicNewEquips,
 * refreshes each placed hero and redraws the total and per-slot readouts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MelneLix;

public class UIEmbattle : UIBase {
    /// <summary>
    /// Assigned in Start, not Awake, so it stays unset until this panel's first Start has run.
    /// </summary>
    public static UIEmbattle Ins;

    #region 
    /// <summary>
    /// Children 1, 2 and 3 of this panel's transform, looked up by index in Init.
    /// </summary>
    private Transform Info;
    private Transform Buttons;
    private Transform Embattle;

    private Text Att_Text;
    private Button return_btn;
    private Button save_btn;

    /// <summary>
    /// Set at the end of Start. OnEnable checks it because Unity calls OnEnable before Start on the
    /// first activation, when the grid arrays are still empty.
    /// </summary>
    private bool isInit;
    #endregion

    #region 
    private Transform content;
    private GameObject HeroItem;
    private Toggle have, all;
    /// <summary>
    /// Per-hero arrays, each DataList.HeroData.Count long and indexed by list position. The list
    /// entry at index i is named i.ToString(), and that string is used as the hero ID everywhere in
    /// this class.
    /// </summary>
    private GameObject[] heroItem;
    private GameObject[] heroState;
    private GameObject[] heroName;
    private Button[] heroBtn;
    private GameObject[] FSSL;
    private GameObject[] NullImage;
    /// <summary>
    /// Child 3 of each list entry, hidden on creation. It is public, and NonSerialized keeps Unity
    /// from serializing it.
    /// </summary>
    [NonSerialized]
    public GameObject[] HeroDian;
    #endregion
    #region 
    private ToggleGroup togs;
    /// <summary>
    /// pitchGo is the dragged hero's transform and pitchGoParent the slot it was picked from. A
    /// null pitchGo is what tells Update that no drag is in progress.
    /// </summary>
    private Transform pitchGoParent, pitchGo;
    /// <summary>
    /// All grids below are indexed [row, column] with 2 rows and 3 columns. In each ranksT slot,
    /// child 0 is its addPro marker and child 1, when present, is the hero object, so childCount
    /// &gt; 1 means the slot is occupied.
    /// </summary>
    private Transform[,] ranksT = new Transform[2, 3];
    public Ranks[,] ranksPlace = new Ranks[2, 3];
    /// <summary>
    /// _ranks is the slot under the pointer at pick or drop. quanT is written only when a drag ray
    /// hits a slot, so it keeps the last slot hit while the pointer is elsewhere; ShowQuan reads
    /// its name.
    /// </summary>
    private Transform _ranks, quanT;
    private Vector2 pos;
    private GameObject[,] addPro = new GameObject[2, 3];
    /// <summary>
    /// The HeroZhen of the hero in each slot, or null for an empty slot. This is the working layout
    /// that Save copies out. Drops keep these entries, each HeroZhen's Hang and Lie, and the slot
    /// transforms in step.
    /// </summary>
    public HeroZhen[,] HZ = new HeroZhen[2, 3];
    /// <summary>
    /// HeroZhen of the dragged hero. It is set in HW together with pitchGo and cleared on release.
    /// </summary>
    private HeroZhen hz;
    private GameObject[,] heroInfo = new GameObject[2, 3];
    private Image[,] heroInfoImage = new Image[2, 3];
    private Text[,] heroInfoAtt = new Text[2, 3];
    private Button[,] heroInfoBtn = new Button[2, 3];
    #endregion
    #region 
    /// <summary>
    /// All of these are reset to zero at the start of every SetAllAddPro run.
    /// </summary>
    public float zlAtt, qpAtt, hpAtt, qpHP, weiAtt, shuAtt, wuAtt, qunAtt, bAtt, gAtt, qAtt, equipAtt, equipHP, poAtt, heroAtt;
    private static UnityAction amm;
    private static Dictionary<string, int> amn;
    #endregion
    /// <summary>
    /// Looks up fixed children by index, so reordering the panel hierarchy breaks these lookups.
    /// Att_Text is child 1 of Info's child 0.
    /// </summary>
    private void Init()
    {
        Info = this.transform.GetChild(1);
        Buttons = this.transform.GetChild(2);
        Embattle = this.transform.GetChild(3);

        Att_Text = Info.GetChild(0).GetChild(1).GetComponent<Text>();

        return_btn = Buttons.GetChild(0).GetComponent<Button>();
        save_btn = Buttons.GetChild(1).GetComponent<Button>();
    }
    private void BtnInit()
    {
        // Closes the panel without writing HZ back, so unsaved placements are dropped; OnEnable
        // rebuilds the slots from Data.place_hero the next time the panel opens.
        return_btn.onClick.AddListener(() => {
            ZXUIManager.Instance.ClosePanel<UIEmbattle>(false);

            // This guidance step runs only while a POPGuidance instance exists and
            // Data.isGuidance[1] is still false.
            if(POPGuidance.Ins != null)
            {
                if(Data.isGuidance[1] == false)
                {
                    POPGuidance.Ins.C_21_4();
                }
            }
        });
        save_btn.onClick.AddListener(() => {
            Save();
        });
    }

    /// <summary>
    /// All lookups and list building happen here, before OnEnable and Start, so both can use the
    /// cached objects.
    /// </summary>
    private void Awake()
    {
        Init();
        BtnInit();

        HeroInit();
    }
    private void OnEnable()
    {
        // On reopening, this replaces whatever hero objects sit in the slots with the stored
        // line-up, refreshes the list, and hides the HeroDian marker of each stored hero.
        if (isInit)
        {
            SetHeroObj();
            UpdateHero();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (Data.place_hero[i, j] != null)
                    {
                        // int.Parse needs place_hero entries to be the numeric index strings used
                        // for list entries. For example, a stored "4" hides HeroDian[4].
                        HeroDian[int.Parse(Data.place_hero[i, j])].SetActive(false);
                    }
                }
            }
        }
    }

    private void Start()
    {
        Ins = this;

        // The grid lookups depend on Embattle, which Awake cached. SetHeroObj runs at the end of
        // ZhengInit, so the stored line-up is placed here.
        ZhengInit();

        UpdateHero();

        // Setting isOn can fire the toggle listeners. HeroTab(false) is then called directly so
        // the list starts filtered whatever those listeners did.
        have.isOn = true;
        all.isOn = false;
        HeroTab(false);

        isInit = true;
    }

    #region 
    /// <summary>
    /// Clones the template entry (the first child of content) once per hero record, for i from 0 to
    /// Count-1. On each clone, child 0 is the name block, 1 the state mark, 2 the FSSL icon, 3 the
    /// HeroDian marker and 4 NullImage.
    /// </summary>
    private void HeroInit()
    {
        content = Embattle.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        HeroItem = content.GetChild(0).gameObject;

        togs = Embattle.GetChild(0).GetChild(1).GetComponent<ToggleGroup>();
        have = togs.transform.GetChild(0).GetComponent<Toggle>();
        all = togs.transform.GetChild(1).GetComponent<Toggle>();
        // Each listener ignores isOn and calls HeroTab with its fixed argument whenever its toggle
        // changes, whether it turns on or off.
        have.onValueChanged.AddListener((bool isOn)=> HeroTab(false));
        all.onValueChanged.AddListener((bool isOn) => HeroTab(true));

        // Records are fetched by i.ToString(), so HeroData must hold the keys "0" through Count-1.
        heroItem = new GameObject[DataList.HeroData.Count];
        heroState = new GameObject[DataList.HeroData.Count];
        heroName = new GameObject[DataList.HeroData.Count];
        heroBtn = new Button[DataList.HeroData.Count];
        FSSL = new GameObject[DataList.HeroData.Count];
        NullImage = new GameObject[DataList.HeroData.Count];
        HeroDian = new GameObject[DataList.HeroData.Count];
        for (int i = 0; i < DataList.HeroData.Count; i++)
        {
            GameObject item = Instantiate(HeroItem, content);
            GameObject State = item.transform.GetChild(1).gameObject;
            GameObject Name = item.transform.GetChild(0).gameObject;
            // The list sprite is loaded by index string from the Hero textures. The FSSL sprite is
            // loaded by the record's FS value.
            item.GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", i.ToString());
            Button btn = item.GetComponent<Button>();
            FSSL[i] = item.transform.GetChild(2).gameObject;
            FSSL[i].GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/FSSL", DataList.HeroData[i.ToString()].FS);
            HeroDian[i] = item.transform.GetChild(3).gameObject;
            HeroDian[i].SetActive(false);
            Name.transform.GetChild(0).GetComponent<Text>().text = DataList.HeroData[i.ToString()].Name;
            // The click handler reads this name back and passes it to SetHero as the hero ID. The
            // lambda captures this iteration's item, so each button sends its own index.
            item.name = i.ToString();
            btn.onClick.AddListener(() => {
                SetHero(item.name);
            });
            heroItem[i] = item;
            heroState[i] = State;
            heroName[i] = Name;
            heroBtn[i] = btn;
            NullImage[i] = item.transform.GetChild(4).gameObject;
        }
        // The template is destroyed once cloning is done, so only the clones stay under content.
        Destroy(HeroItem);
    }
    private void HeroTab(bool isAll)
    {
        // With isAll true every entry is shown. Otherwise entry i stays visible only when Data.h
        // holds the string i.ToString(). The activeSelf checks skip redundant SetActive calls.
        if (isAll)
        {
            for (int i = 0; i < heroItem.Length; i++)
            {
                if (!heroItem[i].activeSelf)
                    heroItem[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < heroItem.Length; i++)
            {
                // Exists runs the lambda during this iteration, so it compares against the current
                // i.
                if (Data.h.Exists((string id) => {
                    return id == i.ToString();
                }))
                {
                    if (!heroItem[i].activeSelf)
                        heroItem[i].SetActive(true);
                }
                else
                {
                    if (heroItem[i].activeSelf)
                        heroItem[i].SetActive(false);
                }
            }
        }
    }
    public void UpdateHero()
    {
        // First pass: each entry's look follows whether Data.h holds its index string. If it does,
        // the name, FSSL icon and button are on and NullImage is off; if not, the reverse. Every
        // state mark is cleared.
        for (int i = 0; i < heroItem.Length; i++)
        {
            if (Data.h.Exists((string id) => {
                return id == i.ToString();
            })){
                // heroItem is switched on only together with the name block. The else branch never
                // hides heroItem, so only HeroTab hides entries.
                if (!heroName[i].activeSelf)
                {
                    heroItem[i].SetActive(true);
                    heroName[i].SetActive(true);
                    FSSL[i].SetActive(true);
                }
                if (heroBtn[i].enabled == false)
                    heroBtn[i].enabled = true;
                if (NullImage[i].activeSelf)
                    NullImage[i].SetActive(false);
            }
            else
            {
                if (heroName[i].activeSelf)
                {
                    heroName[i].SetActive(false);
                    FSSL[i].SetActive(false);
                }
                if (heroBtn[i].enabled == true)
                    heroBtn[i].enabled = false;
                if (!NullImage[i].activeSelf)
                    NullImage[i].SetActive(true);
            }
            if (heroState[i].activeSelf)
                heroState[i].SetActive(false);
        }
        // State marks come from the saved Data.place_hero, not from HZ, so unsaved moves in the
        // grid do not change the list.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if(Data.place_hero[i,j] != null)
                    heroState[int.Parse(Data.place_hero[i, j])].SetActive(true);
            }
        }
        // Walking down from the last index and moving each marked entry to the front leaves the
        // marked ones in ascending order at the top. For example, with 2 and 5 marked, 5 goes
        // first, then 2 is put before it.
        for(int i = heroItem.Length - 1; i >= 0; i--)
        {
            if (heroState[i].activeSelf)
                heroItem[i].transform.SetSiblingIndex(0);
        }
        // Moving each unmarked entry to the end in ascending order keeps the unmarked tail sorted
        // by index as well.
        for(int i = 0; i < heroItem.Length; i++)
        {
            if (!heroState[i].activeSelf)
                heroItem[i].transform.SetSiblingIndex(heroItem.Length - 1);
        }
    }
    private void SetHero(string heroID)
    {
        // Clicking a list entry toggles that hero. If a slot already holds it, the hero is
        // removed. Otherwise it goes into the first empty slot in row-major order
        // (0,0),(0,1),(0,2),(1,0),(1,1),(1,2). With all six slots full, only a hint is shown.
        if (POPGuidance.Ins != null)
        {
            if (Data.isGuidance[1] == false)
            {
                POPGuidance.Ins.C_21_2();
            }
        }

        // The hero's HeroDian marker is hidden on any click, whether the hero is being added or
        // removed.
        if (HeroDian[int.Parse(heroID)].activeSelf)
        {
            HeroDian[int.Parse(heroID)].SetActive(false);
        }

        for (int i = 0; i < 2; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                // Slots are matched by the hero object's name, which SetHero and SetHeroObj both
                // set to the ID.
                if(ranksT[i,j].childCount > 1 && ranksT[i,j].GetChild(1).name == heroID)
                {
                    // HZ is cleared and the HeroZhen is destroyed before the object goes to
                    // DespawnObj, and UpdateHeroInfo then recomputes without this hero.
                    HZ[i, j] = null;
                    Destroy(ranksT[i, j].GetChild(1).GetComponent<HeroZhen>());
                    ZXResourceManager.Instance.DespawnObj(ranksT[i, j].GetChild(1).gameObject);
                    UpdateHeroInfo();
                    return;
                }
            }
        }

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // A childCount of 1 means only the addPro marker is present, so the slot is empty.
                if (ranksT[i, j].childCount == 1)
                {
                    GameObject heroObj = ZXResourceManager.Instance.SpawnObj(heroID);
                    heroObj.name = heroID;
                    // 5 is the resting sorting order. HW raises a picked hero to 6 while it is
                    // dragged, and the release code sets it back to 5.
                    heroObj.GetComponent<Renderer>().sortingOrder = 5;
                    heroObj.transform.SetParent(ranksT[i, j]);
                    heroObj.transform.localPosition = Vector3.zero;
                    heroObj.transform.localScale = Vector3.one;
                    Spine.Unity.SkeletonAnimation ske = heroObj.GetComponent<Spine.Unity.SkeletonAnimation>();
                    // Loops the "yidong" animation on track 0 and clears flipX, as SetHeroObj also
                    // does.
                    ske.AnimationState.SetAnimation(0, "yidong", true);
                    ske.skeleton.flipX = false;
                    // HeroZhen gets the ID and its row and column, which drops later read back
                    // from Hang and Lie.
                    HZ[i, j] = heroObj.AddComponent<HeroZhen>();
                    HZ[i, j].SetHero(heroID, i, j);
                    UpdateHeroInfo();
                    return;
                }
            }
        }
        UIManager.Ins.Hint("上阵武将已满！");
    }
    #endregion
    private void ZhengInit()
    {
        // Finds the six info panels under Embattle child 1, child 2.
        for(int i = 0; i < heroInfo.GetLength(0); i++)
        {
            for(int j= 0; j < heroInfo.GetLength(1); j++)
            {
                if(i == 0)
                {
                    heroInfo[i, j] = Embattle.GetChild(1).GetChild(2).GetChild(j).gameObject;
                }
                else
                {
                    // Row 1 maps to child i*2+1+j = 3+j, giving children 3, 4 and 5, while row 0
                    // uses j directly. The six panels are therefore children 0 to 5 in row-major
                    // order.
                    heroInfo[i, j] = Embattle.GetChild(1).GetChild(2).GetChild(i * 2 + 1 + j).gameObject;
                }
                heroInfoImage[i, j] = heroInfo[i, j].transform.GetChild(0).GetComponent<Image>();
                heroInfoAtt[i, j] = heroInfo[i, j].transform.GetChild(1).GetComponent<Text>();
                heroInfoBtn[i, j] = heroInfo[i, j].transform.GetChild(2).GetComponent<Button>();
            }
        }

        for(int i = 0; i < 2; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                // Each slot is child j of row i under Embattle child 1, child 1. Its Ranks is
                // given its own row in Hang and its column in Lie, which the drop code reads back.
                ranksT[i, j] = Embattle.GetChild(1).GetChild(1).GetChild(i).GetChild(j);
                ranksPlace[i, j] = ranksT[i, j].GetComponent<Ranks>();
                ranksPlace[i, j].Hang = i;
                ranksPlace[i, j].Lie = j;
                addPro[i, j] = ranksT[i, j].GetChild(0).gameObject;
                // Every slot marker starts hidden and is shown only during a drag.
                addPro[i, j].SetActive(false);
            }
        }
        SetHeroObj();


    }
    private void SetHeroObj()
    {
        // For each slot, any hero already there is despawned, and a hero is spawned only when
        // Data.place_hero holds an ID for that cell. This makes the slots match the saved layout
        // exactly.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (ranksT[i, j].childCount > 1)
                {
                    HZ[i, j] = null;
                    Destroy(ranksT[i, j].GetChild(1).GetComponent<HeroZhen>());
                    ZXResourceManager.Instance.DespawnObj(ranksT[i, j].GetChild(1).gameObject);
                }

                if(Data.place_hero[i,j] != null)
                {
                    GameObject heroObj = ZXResourceManager.Instance.SpawnObj(Data.place_hero[i, j]);
                    heroObj.name = Data.place_hero[i, j];

                    Spine.Unity.SkeletonAnimation ske = heroObj.GetComponent<Spine.Unity.SkeletonAnimation>();
                    ske.AnimationState.SetAnimation(0, "yidong", true);
                    ske.skeleton.flipX = false;

                    heroObj.GetComponent<Renderer>().sortingOrder = 5;
                    heroObj.transform.SetParent(ranksT[i, j]);
                    heroObj.transform.localScale = Vector3.one;
                    heroObj.transform.localPosition = Vector3.zero;
                    HZ[i, j] = heroObj.AddComponent<HeroZhen>();
                    HZ[i, j].SetHero(Data.place_hero[i, j], i, j);
                }
            }
        }
        // Runs once after all six slots are rebuilt.
        UpdateHeroInfo();
    }
    private void Update()
    {
        // No drag yet: a press may start one through HW.
        if(pitchGo == null)
        {
            if(Input.GetMouseButtonDown(0))
            {
                if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
                {
                    // In the Windows editor or player, the UI check uses the mouse; elsewhere it
                    // passes the first touch's fingerId. In both cases, a press over a UI element
                    // does not start a drag.
                    if((Application.platform == RuntimePlatform.WindowsEditor) ||(Application.platform == RuntimePlatform.WindowsPlayer))
                    {
                        if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                        {
                            HW();
                        }
                    }
                    else
                    {
                        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        {
                            HW();
                        }
                    }
                }
            }
        }
        else
        {
            // Drag in progress: while the button is held, the hero follows the pointer and the
            // markers are refreshed every frame.
            if (Input.GetMouseButton(0))
            {
                // pos is a Vector2, so the z of ScreenToWorldPoint is dropped and the hero sits at
                // world z 0 while dragged.
                pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                pitchGo.transform.position = pos;


                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // Physics.Raycast only hits 3D colliders, so each slot needs a 3D collider and the
                // "Zheng" tag on the slot transform itself.
                if (Physics.Raycast(ray, out RaycastHit hit))
                {
                    if (hit.collider.CompareTag("Zheng"))
                    {
                        quanT = hit.collider.transform;
                    }
                }

                if(hz != null)
                    ShowQuan();
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // On release, a second raycast decides whether the hero lands on a slot.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit))
                {
                    if (hit.collider.CompareTag("Zheng"))
                    {
                        _ranks = hit.collider.transform;
                        Ranks ranks = _ranks.GetComponent<Ranks>();
                        HeroZhen hz = pitchGo.GetComponent<HeroZhen>();
                        HeroZhen pitchHz;
                        // Target slot is occupied, so the two heroes trade slots. Dropping on the
                        // hero's own slot also lands here: target and source are the same, every
                        // assignment writes back the same values, and the hero snaps back to local
                        // zero.
                        if (_ranks.childCount > 1)
                        {
                            // Holds the dragged hero's HZ entry before either cell is overwritten.
                            pitchHz = HZ[hz.Hang, hz.Lie];

                            Ranks pitchRanks = pitchGo.transform.parent.GetComponent<Ranks>();
                            HeroZhen targetHz = _ranks.GetChild(1).GetComponent<HeroZhen>();
                            targetHz.Hang = pitchRanks.Hang;
                            targetHz.Lie = pitchRanks.Lie;
                            hz.Hang = ranks.Hang;
                            hz.Lie = ranks.Lie;
                            // Example: dragging from (0,0) onto (1,2) puts the former (1,2) hero
                            // in HZ[0,0] with Hang 0, Lie 0, and the dragged hero in HZ[1,2] with
                            // Hang 1, Lie 2.
                            HZ[pitchRanks.Hang, pitchRanks.Lie] = targetHz;
                            HZ[ranks.Hang, ranks.Lie] = pitchHz;
                            Transform zhen = _ranks.GetChild(1);
                            zhen.SetParent(pitchGoParent);
                            zhen.localPosition = Vector2.zero;
                            pitchGo.SetParent(_ranks);
                            pitchGo.transform.localPosition = Vector2.zero;
                            UpdateHeroInfo();

                        }
                        else
                        {
                            // Target slot is empty, so the hero moves. The old cell is cleared
                            // before the new one is written, so HZ holds the hero in only one
                            // cell.
                            HeroZhen movedHz = HZ[hz.Hang, hz.Lie];
                            HZ[hz.Hang, hz.Lie] = null;
                            hz.Hang = ranks.Hang;
                            hz.Lie = ranks.Lie;
                            HZ[hz.Hang, hz.Lie] = movedHz;
                            pitchGo.transform.SetParent(_ranks.transform);
                            pitchGo.transform.localPosition = Vector2.zero;
                            UpdateHeroInfo();
                        }
                    }
                    else
                    {

                        // During the drag pitchGo is still parented to its original slot, so a
                        // local zero puts it back there.
                        pitchGo.transform.localPosition = Vector2.zero;
                    }
                }
                else
                {

                    pitchGo.transform.localPosition = Vector2.zero;
                }
                // Every release path restores the resting sorting order, hides all markers and
                // clears the drag state, so the next press can start a new drag.
                pitchGo.GetComponent<Renderer>().sortingOrder = 5;
                HideQuan();
                hz = null;
                _ranks = pitchGo = null;
                pitchGoParent = null;
            }
        }
    }
    private void HW()
    {
        // Starts a drag only when the ray hits a slot tagged "Zheng" that has a hero as child 1.
        // The hero is raised to sorting order 6 so it draws above the other heroes, and the
        // pick-time markers are shown.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.collider.CompareTag("Zheng"))
            {
                _ranks = hit.collider.transform;
                if (_ranks.transform.childCount > 1)
                {
                    pitchGo = _ranks.transform.GetChild(1);
                    pitchGo.GetComponent<Renderer>().sortingOrder = 6;
                    pitchGoParent = _ranks;
                    hz = pitchGo.GetComponent<HeroZhen>();
                    ShowQuanGuoJia();
                }
            }
        }
    }
    private void ShowQuan()
    {
        // Each true flag on the dragged hero adds its own fixed set of slot markers, and several
        // flags can apply together. The fixed sets never hide a marker. Only the zhen_BP, zhen_LC
        // and zhen_XL branches hide some, and HideQuan clears all on release.
        if(hz.zhen_123)
        {
            if (!addPro[0, 0].activeSelf)
                addPro[0, 0].SetActive(true);
            if (!addPro[0, 1].activeSelf)
                addPro[0, 1].SetActive(true);
            if (!addPro[0, 2].activeSelf)
                addPro[0, 2].SetActive(true);
        }
        if (hz.zhen_456)
        {
            if (!addPro[1, 0].activeSelf)
                addPro[1, 0].SetActive(true);
            if (!addPro[1, 1].activeSelf)
                addPro[1, 1].SetActive(true);
            if (!addPro[1, 2].activeSelf)
                addPro[1, 2].SetActive(true);
        }

        if (hz.zhen_14)
        {
            if (!addPro[0, 0].activeSelf)
                addPro[0, 0].SetActive(true);
            if (!addPro[1, 0].activeSelf)
                addPro[1, 0].SetActive(true);
        }
        if (hz.zhen_25)
        {
            if (!addPro[0, 1].activeSelf)
                addPro[0, 1].SetActive(true);
            if (!addPro[1, 1].activeSelf)
                addPro[1, 1].SetActive(true);
        }
        if (hz.zhen_36)
        {
            if (!addPro[0, 2].activeSelf)
                addPro[0, 2].SetActive(true);
            if (!addPro[1, 2].activeSelf)
                addPro[1, 2].SetActive(true);
        }

        if (hz.zhen_1436)
        {
            if (!addPro[0, 0].activeSelf)
                addPro[0, 0].SetActive(true);
            if (!addPro[1, 0].activeSelf)
                addPro[1, 0].SetActive(true);
            if (!addPro[0, 2].activeSelf)
                addPro[0, 2].SetActive(true);
            if (!addPro[1, 2].activeSelf)
                addPro[1, 2].SetActive(true);
        }

        if(hz.zhen_BP)
        {
            // Which row is meant is decided by whether the dragged hero is nearer to slot (0,0) or
            // to slot (1,0).
            if(Vector3.Magnitude(pitchGo.transform.position - ranksT[0, 0].position)
                < Vector3.Magnitude(pitchGo.transform.position - ranksT[1, 0].position))
            {
                if (!addPro[0, 0].activeSelf)
                    addPro[0, 0].SetActive(true);
                if (!addPro[0, 1].activeSelf)
                    addPro[0, 1].SetActive(true);
                if (!addPro[0, 2].activeSelf)
                    addPro[0, 2].SetActive(true);

                if (addPro[1, 0].activeSelf)
                    addPro[1, 0].SetActive(false);
                if (addPro[1, 1].activeSelf)
                    addPro[1, 1].SetActive(false);
                if (addPro[1, 2].activeSelf)
                    addPro[1, 2].SetActive(false);
            }
            else
            {
                if (addPro[0, 0].activeSelf)
                    addPro[0, 0].SetActive(false);
                if (addPro[0, 1].activeSelf)
                    addPro[0, 1].SetActive(false);
                if (addPro[0, 2].activeSelf)
                    addPro[0, 2].SetActive(false);

                if (!addPro[1, 0].activeSelf)
                    addPro[1, 0].SetActive(true);
                if (!addPro[1, 1].activeSelf)
                    addPro[1, 1].SetActive(true);
                if (!addPro[1, 2].activeSelf)
                    addPro[1, 2].SetActive(true);
            }
        }

        if(hz.zhen_LC)
        {
            if (Vector3.Magnitude(pitchGo.transform.position - ranksT[0, 0].position)
                < Vector3.Magnitude(pitchGo.transform.position - ranksT[1, 0].position))
            {
                if (addPro[1, 0].activeSelf)
                    addPro[1, 0].SetActive(false);
                if (addPro[1, 1].activeSelf)
                    addPro[1, 1].SetActive(false);
                if (addPro[1, 2].activeSelf)
                    addPro[1, 2].SetActive(false);
                // The switch reads the name of the last slot the pointer crossed. "0" or "2"
                // lights only column 1 of the near row, and "1" lights columns 0 and 2. Any other
                // name leaves that row as it is.
                if(quanT != null)
                {
                    switch (quanT.name)
                    {
                        case "0":
                            {
                                if (addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(false);
                                if (!addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(true);
                                if (addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(false);
                                break;
                            }
                        case "1":
                            {
                                if (!addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(true);
                                if (addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(false);
                                if (!addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(true);
                                break;
                            }
                        case "2":
                            {
                                if (addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(false);
                                if (!addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(true);
                                if (addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(false);
                                break;
                            }
                    }
                }

            }
            else
            {
                if (addPro[0, 0].activeSelf)
                    addPro[0, 0].SetActive(false);
                if (addPro[0, 1].activeSelf)
                    addPro[0, 1].SetActive(false);
                if (addPro[0, 2].activeSelf)
                    addPro[0, 2].SetActive(false);
                if(quanT != null)
                {
                    switch (quanT.name)
                    {
                        // Same pattern as the top-row case, applied to row 1 after row 0 is
                        // cleared.
                        case "0":
                            {
                                if (addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(false);
                                if (!addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(true);
                                if (addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(false);
                                break;
                            }
                        case "1":
                            {
                                if (!addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(true);
                                if (addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(false);
                                if (!addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(true);
                                break;
                            }
                        case "2":
                            {
                                if (addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(false);
                                if (!addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(true);
                                if (addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(false);
                                break;
                            }
                    }
                }

            }
        }

        if(hz.zhen_XL)
        {

            // All six markers are set on each matching name. For the top row, "0" lights (0,1) and
            // (1,0), "1" lights (0,0), (0,2) and (1,1), and "2" lights (0,1) and (1,2).
            if (Vector3.Magnitude(pitchGo.transform.position - ranksT[0, 0].position)
                < Vector3.Magnitude(pitchGo.transform.position - ranksT[1, 0].position))
            {
                if (quanT != null)
                {
                    switch (quanT.name)
                    {
                        case "0":
                            {
                                if(addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(false);
                                if (!addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(true);
                                if (addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(false);
                                if (!addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(true);
                                if (addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(false);
                                if (addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(false);
                                break;
                            }
                        case "1":
                            {
                                if (!addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(true);
                                if (addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(false);
                                if (!addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(true);
                                if (addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(false);
                                if (!addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(true);
                                if (addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(false);
                                break;
                            }
                        case "2":
                            {
                                if (addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(false);
                                if (!addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(true);
                                if (addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(false);
                                if (addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(false);
                                if (addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(false);
                                if (!addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(true);
                                break;
                            }
                    }
                }

            }
            else
            {
                // For the bottom row, "0" lights (0,0) and (1,1), "1" lights (0,1), (1,0) and
                // (1,2), and "2" lights (0,2) and (1,1).
                if (quanT != null)
                {
                    switch (quanT.name)
                    {
                        case "0":
                            {
                                if (!addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(true);
                                if (addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(false);
                                if (addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(false);
                                if (addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(false);
                                if (!addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(true);
                                if (addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(false);
                                break;
                            }
                        case "1":
                            {
                                if (addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(false);
                                if (!addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(true);
                                if (addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(false);
                                if (!addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(true);
                                if (addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(false);
                                if (!addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(true);
                                break;
                            }
                        case "2":
                            {
                                if (addPro[0, 0].activeSelf)
                                    addPro[0, 0].SetActive(false);
                                if (addPro[0, 1].activeSelf)
                                    addPro[0, 1].SetActive(false);
                                if (!addPro[0, 2].activeSelf)
                                    addPro[0, 2].SetActive(true);
                                if (addPro[1, 0].activeSelf)
                                    addPro[1, 0].SetActive(false);
                                if (!addPro[1, 1].activeSelf)
                                    addPro[1, 1].SetActive(true);
                                if (addPro[1, 2].activeSelf)
                                    addPro[1, 2].SetActive(false);
                                break;
                            }
                    }
                }

            }

        }
    }
    private void ShowQuanGuoJia()
    {
        // For the hero with ID "13", all six markers are lit when PlaceAtt_ALL(true) returns true.
        if(hz.h.ID == "13")
        {
            if (SkillManager_Zhen.Ins.PlaceAtt_ALL(true))
            {
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        if (!addPro[i, j].activeSelf)
                        {
                            addPro[i, j].SetActive(true);
                        }
                    }
                }
            }
        }

        // The label comes from the first true of zhen_shu, zhen_wu and zhen_wei. With none set,
        // the method returns and keeps any lighting from the step above.
        string FS = string.Empty;
        if (hz.zhen_shu) FS = "蜀";
        else if (hz.zhen_wu) FS = "吴";
        else if (hz.zhen_wei) FS = "魏";
        else return;
        for(int i = 0; i < 2; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                // Each slot's marker is on only if a hero there has the same FS label, so this
                // pass can switch off markers that the "13" step lit.
                if(HZ[i, j] != null)
                {
                    if(HZ[i,j].h.FS == FS)
                    {
                        if (!addPro[i, j].activeSelf)
                        {
                            addPro[i, j].SetActive(true);
                        }
                    }
                    else
                    {
                        if (addPro[i, j].activeSelf)
                        {
                            addPro[i, j].SetActive(false);
                        }
                    }
                }
                else
                {
                    if (addPro[i, j].activeSelf)
                    {
                        addPro[i, j].SetActive(false);
                    }
                }
            }
        }
    }
    private void HideQuan()
    {
        // Switches off all six markers after a drop.
        for(int i = 0; i < 2; i++) for(int j = 0; j < 3; j++) if (addPro[i, j].activeSelf) addPro[i, j].SetActive(false);
    }

    #region 
    private void SetAllAddPro()
    {
        // Rebuilds the per-slot bonuses from every entry in Data.dicNewEquips with type 0. Each
        // entry's ID picks a setter, and IDs outside 3 to 17 are ignored. The setters assign bonus
        // fields on the Ranks components and append a line "[Name]|ne<ID>|<info>|<value>" to each
        // affected slot's info list.
        zlAtt = qpAtt = hpAtt = qpHP = weiAtt = shuAtt = wuAtt = qunAtt = bAtt = gAtt = qAtt = equipAtt = equipHP = poAtt = heroAtt = 0;
        foreach (string key in Data.dicNewEquips.Keys)
        {
            NewEquip ne = Data.dicNewEquips[key];
            if (ne.type == 0)
            {
                switch (ne.ID)
                {
                    case "3":
                    case "4":
                    case "5":
                    case "6":
                        {
                            SetPlace(ne.ID, ne);
                            break;
                        }
                    case "7":
                    case "8":
                    case "9":
                    case "10":
                        {
                            SetWSWQ(ne.ID, ne);
                            break;
                        }
                    case "11":
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                for (int j = 0; j < 3; j++)
                                {
                                    // Example: at lv 0, Mathf.Exp(0) is 1, so every slot gets 1.5.
                                    // This value is not rounded.
                                    float add = 1.5f * Mathf.Exp(0.006f * ne.lv);
                                    ranksPlace[i, j].SQ_heroAttAll = add;
                                    string info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
                                    ranksPlace[i, j].info.Add(info);
                                }
                            }
                            break;
                        }
                    case "12":
                    case "13":
                    case "14":
                        {
                            SetProfAdd(ne.ID, ne);
                            break;
                        }
                    case "15":
                    case "16":
                    case "17":
                        {
                            SetEquipAdd(ne.ID, ne);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
    }
    private void SetPlace(string ID, NewEquip ne)
    {
        float add = 1f;
        string info = string.Empty;
        switch (ID)
        {
            case "3":
                {
                    // The value is rounded to two places before the outer multiply, so the result
                    // can have more decimals. At lv 100, exp(0.6) ≈ 1.8221 gives 3.626, which
                    // rounds to 3.63; 1.5 × 3.63 = 5.445. This case only sets the column-1 slots
                    // (0,1) and (1,1).
                    add = (float)(1.5 * Math.Round(1.99f * Mathf.Exp(0.006f * ne.lv), 2));
                    ranksPlace[0, 1].SQ_AttPercent1 = add;
                    ranksPlace[1, 1].SQ_AttPercent1 = add;
                    info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
                    ranksPlace[0, 1].info.Add(info);
                    ranksPlace[1, 1].info.Add(info);
                    break;
                }
            case "4":
                {
                    // The same rounded curve without the multiplier sets row 0. At lv 0 this gives
                    // 1.99.
                    add = (float)Math.Round(1.99f * Mathf.Exp(0.006f * ne.lv), 2);
                    ranksPlace[0, 0].SQ_AttPercent2 = add;
                    ranksPlace[0, 1].SQ_AttPercent2 = add;
                    ranksPlace[0, 2].SQ_AttPercent2 = add;
                    info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
                    ranksPlace[0, 0].info.Add(info);
                    ranksPlace[0, 1].info.Add(info);
                    ranksPlace[0, 2].info.Add(info);
                    break;
                }
            case "5":
                {
                    // The same value as the row 0 case, applied to row 1.
                    add = (float)Math.Round(1.99f * Mathf.Exp(0.006f * ne.lv), 2);
                    ranksPlace[1, 0].SQ_AttPercent2 = add;
                    ranksPlace[1, 1].SQ_AttPercent2 = add;
                    ranksPlace[1, 2].SQ_AttPercent2 = add;
                    info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
                    ranksPlace[1, 0].info.Add(info);
                    ranksPlace[1, 1].info.Add(info);
                    ranksPlace[1, 2].info.Add(info);
                    break;
                }
            case "6":
                {
                    // Linear in level and applied to row 0 only. For example, lv 5 gives 1.8 + 1.0
                    // = 2.8.
                    add = 1.8f + 0.2f * ne.lv;
                    ranksPlace[0, 0].heroHPMul = add;
                    ranksPlace[0, 1].heroHPMul = add;
                    ranksPlace[0, 2].heroHPMul = add;
                    info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
                    ranksPlace[0, 0].info.Add(info);
                    ranksPlace[0, 1].info.Add(info);
                    ranksPlace[0, 2].info.Add(info);
                    break;
                }
            default:
                break;
        }
    }
    private void SetWSWQ(string ID, NewEquip ne)
    {
        // The rounded curve times 1.2, so lv 0 gives 1.2 × 1.99 = 2.388. The ID picks which of the
        // four SQ_AttPercent fields all six slots receive, and every slot gets the same info line.
        float add = (float)(1.2f * Math.Round(1.99f * Mathf.Exp(0.006f * ne.lv), 2));
        string info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                switch (ID)
                {
                    case "7":
                        ranksPlace[i, j].SQ_AttPercent_Shu = add;
                        break;
                    case "8":
                        ranksPlace[i, j].SQ_AttPercent_Wei = add;
                        break;
                    case "9":
                        ranksPlace[i, j].SQ_AttPercent_Wu = add;
                        break;
                    case "10":
                        ranksPlace[i, j].SQ_AttPercent_Qun = add;
                        break;
                    default:
                        break;
                }
                ranksPlace[i, j].info.Add(info);
            }
        }
    }
    private void SetProfAdd(string ID, NewEquip ne)
    {
        // The rounded curve times 2, so lv 0 gives 3.98. The ID picks which profession field all
        // six slots receive.
        float add = (float)(2 * Math.Round(1.99f * Mathf.Exp(0.006f * ne.lv), 2));
        string info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                switch (ID)
                {
                    case "12":
                        ranksPlace[i, j].heroProfAtt_Q = add;
                        break;
                    case "13":
                        ranksPlace[i, j].heroProfAtt_B = add;
                        break;
                    case "14":
                        ranksPlace[i, j].heroProfAtt_G = add;
                        break;
                    default:
                        break;
                }
                ranksPlace[i, j].info.Add(info);
            }
        }
    }
    private void SetEquipAdd(string ID, NewEquip ne)
    {
        float add = 0;
        string info = string.Empty;
        for(int i = 0; i < 2; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                switch (ID)
                {
                    case "15":
                        // For example, lv 10 gives 1.99 + 0.10 = 2.09.
                        add = 1.990f + 0.010f * ne.lv;
                        ranksPlace[i, j].heroEquipAtt = add;
                        break;
                    case "16":
                        // For example, lv 10 gives 1 + 10 = 11.
                        add = 1.000f + 1.000f * ne.lv;
                        ranksPlace[i, j].heroEquipHP = add;
                        break;
                    case "17":
                        add = 1.990f + 0.010f * ne.lv;
                        ranksPlace[i, j].heroPOPro = add;
                        break;
                    default:
                        break;
                }
                // The info line uses the value from this iteration's case, so each slot gets the
                // same line for this equip.
                info = "[" + ne.Name + "]|ne" + ne.ID + "|" + ne.info + "|" + Tools.DoubleToE(add);
                ranksPlace[i, j].info.Add(info);
            }
        }
    }
    #endregion

    #region 
    
    private void UpdateHeroInfo()
    {
        // Close runs on every slot before SetAllAddPro, which appends info lines on each run. Keep
        // this order.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                ranksPlace[i, j].Close();
            }
        }

        SetAllAddPro();

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // The HZ entry and the hero child must both be present. Each hero gets
                // SetSkillAndEquip before any PlaceAtt_ALL or HeroUpData runs.
                if(HZ[i,j] != null && ranksT[i, j].childCount > 1)
                {
                    HZ[i, j].SetSkillAndEquip();
                }
            }
        }
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Looks for the hero with ID "13" in the grid. The break only leaves the column
                // loop, so each row with that hero triggers a call.
                if (HZ[i, j] != null && ranksT[i, j].childCount > 1 && HZ[i, j].h.ID == "13")
                {
                    SkillManager_Zhen.Ins.PlaceAtt_ALL(false);
                    break;
                }
            }
        }
        for (int i = 0; i < 2; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                // HeroUpData runs after the bonuses and the "13" step, then the readouts are drawn
                // from the updated values.
                if(HZ[i,j] != null && ranksT[i, j].childCount > 1)
                {
                    HZ[i, j].HeroUpData() ;
                }
            }
        }

        UpdateAttText();

        UpdateHeroAttInfo();
    }
    private void UpdateAttText()
    {
        // The total is the sum of MBATT over occupied slots, read from each slot's child 1 rather
        // than from HZ, and formatted by Tools.DoubleToAa.
        double att = 0f;
        for(int i = 0; i < 2; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                if(ranksT[i,j].childCount > 1)
                {
                    HeroZhen hz = ranksT[i, j].GetChild(1).GetComponent<HeroZhen>();
                    att += hz.MBATT;

                }
            }
        }
        Att_Text.text = Tools.DoubleToAa(att);
    }
    private void UpdateHeroAttInfo()
    {
        for(int i = 0; i <heroInfo.GetLength(0); i++)
        {
            for(int j = 0; j< heroInfo.GetLength(1); j++)
            {
                // Occupied slots show their panel with the hero's sprite and MBATT. Empty slots
                // hide theirs.
                if(HZ[i,j] != null && ranksT[i,j].childCount > 1)
                {
                    if (!heroInfo[i, j].activeSelf)
                        heroInfo[i, j].SetActive(true);

                    string ID = HZ[i, j].h.ID;
                    heroInfoImage[i, j].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", ID);
                    heroInfoAtt[i, j].text = Tools.DoubleToAa(HZ[i, j].MBATT);
                    
                    // Listeners are cleared first because this method runs on every change and
                    // would otherwise pile up one handler per refresh.
                    heroInfoBtn[i, j].onClick.RemoveAllListeners();
                    // ID and info are per-iteration locals, so each button's handler opens
                    // POPEmbattle with its own slot's hero ID and the info list read at this
                    // refresh.
                    List<string> info = ranksPlace[i,j].Info;
                    heroInfoBtn[i, j].onClick.AddListener(() =>
                    {
                        ZXUIManager.Instance.OpenPanel<POPEmbattle>(UIType.WINDOW);
                        POPEmbattle.Ins.SetInfo(info, ID);
                    });
                }
                else
                {
                    if (heroInfo[i, j].activeSelf)
                        heroInfo[i, j].SetActive(false);
                }
            }
        }
    }
    #endregion

    private void Save()
    {
        // A line-up with no heroes is refused with a hint, and nothing is written.
        int heroCount = 0;
        // foreach over the 2×3 array visits all six cells.
        foreach (HeroZhen z in HZ)
            if (z != null) heroCount++;
        if(heroCount == 0)
        {
            UIManager.Ins.Hint("至少要有一个武将参战");
            return;
        }
        for(int i = 0; i < 2;++i)
            for(int j = 0; j < 3;++j)
            {
                // Each Data.place_hero cell gets the slot's hero ID, or null for an empty slot, so
                // the saved layout matches HZ cell for cell.
                if (HZ[i, j] != null)
                {
                    Data.place_hero[i, j] = HZ[i, j].h.ID;
                }
                else
                {
                    Data.place_hero[i, j] = null;
                }

                // Every Variable.rowHero cell is set to null, whether the slot is occupied or not.
                Variable.rowHero[i, j] = null;
            }

        // CombatManager.Ins.EnableInit runs only when a UICombat instance exists and is active.
        // UpdateHero runs whenever UICombat.Ins is set, so the list state marks follow the newly
        // saved layout.
        if(UICombat.Ins != null)
        {
            if(UICombat.Ins.gameObject.activeSelf)
            {
                CombatManager.Ins.EnableInit();
            }
            UpdateHero();
        }
        UIManager.Ins.Hint("保存成功");
        // Writes all save data after Data.place_hero has been updated above.
        ZXSaveManager.Instance.SaveAll();


        // This guidance step advances only while POPGuidance exists and Data.isGuidance[1] is
        // false.
        if (POPGuidance.Ins != null)
        {
            if (Data.isGuidance[1] == false)
            {
                POPGuidance.Ins.C_21_3();
            }

        }
    }
}
