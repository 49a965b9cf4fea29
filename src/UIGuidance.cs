/*
 * Runs a scripted opening battle tutorial inside one scene object, and caches every child it needs
 * by fixed child index in Awake, so the hierarchy order must not change. Start sets idle loops,
 * wires the skill and close buttons and lays out the scrolling background; Update scrolls it,
 * walks the enemy group in and opens the first dialog. Each dialog animates in, types its line,
 * and on close runs a stored callback that unlocks one skill button with a bouncing hand and
 * pulsing ring. Public flags set elsewhere move the script on to the boss attack, the heroes' hit
 * reaction and finally closing back to the home panel.
 */
using UnityEngine;
using System.Collections;
using MelneLix;
using DG.Tweening;
using UnityEngine.UI;
using System;
using Spine.Unity;
using Spine;
using UnityEngine.EventSystems;

public class UIGuidance : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so it stays null for code that runs before this object's
    /// Start.
    /// </summary>
    public static UIGuidance Ins;

    private Skill_15 liuBeiSkill;
    private Skill_14 bossS;

    private Transform enemyT;

    /// <summary>
    /// Slot i holds the button for hero i; a button stays disabled with its mask shown until a
    /// dialog callback unlocks it.
    /// </summary>
    private UnityEngine.UI.Button[] skill = new UnityEngine.UI.Button[3];
    /// <summary>
    /// NonSerialized keeps the inspector from replacing this public array with a serialized one.
    /// </summary>
    [NonSerialized]
    public GameObject[] skillMask = new GameObject[3];

    private SkeletonAnimation[] hero = new SkeletonAnimation[3];
    private SkeletonAnimation[] heroSJ = new SkeletonAnimation[3];
    private GameObject[] heroD = new GameObject[3];

    private SkeletonAnimation[] dao = new SkeletonAnimation[3];
    private SkeletonAnimation[] daoSJ = new SkeletonAnimation[3];
    private GameObject[] daoD = new GameObject[3];

    /// <summary>
    /// Entries 0 to 2 are the heroes' skill labels and entry 3 is the last enemy's, matching the
    /// values skillIndex takes.
    /// </summary>
    private CanvasGroup[] skillName = new CanvasGroup[4];

    private SkeletonAnimation[] enemy = new SkeletonAnimation[5];

    private Transform Map;
    private Transform Map0, Map1, Map2;
    private Transform[] Map_0 = new Transform[2];
    private Transform[] Map_1 = new Transform[2];
    private Transform[] Map_2 = new Transform[2];
    /// <summary>
    /// Width of one background tile, measured from Map_0[0] and used for all three layers.
    /// </summary>
    private float w;
    /// <summary>
    /// Parallax speeds in world units per second; with a 20-unit tile, layer 0 needs 100 seconds to
    /// wrap once.
    /// </summary>
    private const float map_0_speed = 0.2f;
    private const float map_1_speed = 0.5f;
    private const float map_2_speed = 0.7f;

    private Transform UIAnim;
    private Transform info;
    private Image image;
    private Text txt;
    private Transform tiShi, shou, quan;
    private Transform[] Apos = new Transform[3];
    private Transform[] A = new Transform[3];
    private Transform[] B = new Transform[3];
    private Slider leftImage;
    private Slider rigthImage;
    private CanvasGroup infoG;
    private Button closeBtn;

    [NonSerialized]
    public bool IsOverL, IsOverG, IsOverZ, IsOverBoss;
    /// <summary>
    /// isMove_N and isScale_N keep the hand bounce and ring pulse loops for step N going; clearing
    /// one stops its loop once the current tween ends.
    /// </summary>
    private bool isOver,isSpeak1, isMove_UI,isMove_0,isScale0, isMove_1, isScale1, isMove_2, isScale2;
    /// <summary>
    /// -1 until a skill is used; 0 to 2 select a hero and 3 selects the last enemy.
    /// </summary>
    private int skillIndex = -1;
    /// <summary>
    /// Seconds of unscaled time Update counts down after isOver before calling Close.
    /// </summary>
    private float time = 0.5f;

    /// <summary>
    /// Callback for the open dialog, run once by the close button and then cleared.
    /// </summary>
    private Action action;


    private void Init()
    {
        IsOverL = IsOverG = IsOverZ = IsOverBoss = isOver = false;

        Map = transform.GetChild(1).GetChild(0);
        Map0 = Map.GetChild(0);
        Map1 = Map.GetChild(1);
        Map2 = Map.GetChild(2);
        Map_0[0] = Map0.GetChild(0);
        Map_0[1] = Map0.GetChild(1);
        Map_1[0] = Map1.GetChild(0);
        Map_1[1] = Map1.GetChild(1);
        Map_2[0] = Map2.GetChild(0);
        Map_2[1] = Map2.GetChild(1);

        for (int i = 0; i < hero.Length; i++)
        {
            // Each hero slot i is expected to hold the skeleton at child 0, the downed object at
            // child 1 and the skill label at child 2.
            hero[i] = transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<SkeletonAnimation>();
            heroSJ[i] = hero[i].transform.GetChild(0).GetComponent<SkeletonAnimation>();
            heroD[i] = transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(i).GetChild(1).gameObject;
            heroD[i].gameObject.SetActive(false);

            dao[i] = transform.GetChild(1).GetChild(1).GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<SkeletonAnimation>();
            daoSJ[i] = dao[i].transform.GetChild(0).GetComponent<SkeletonAnimation>();
            daoD[i] = transform.GetChild(1).GetChild(1).GetChild(0).GetChild(1).GetChild(i).GetChild(1).gameObject;
            daoD[i].gameObject.SetActive(false);

            // Clearing the names leaves the hit-effect skeletons idle until Update plays Shouji03
            // on them.
            daoSJ[i].AnimationName = heroSJ[i].AnimationName = null;

            // Draw order comes from the world y position through Tools.LayerNum, so it is fixed
            // once here and not updated if units move.
            hero[i].GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(hero[i].transform.position.y);
            dao[i].GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(dao[i].transform.position.y);

            skill[i] = transform.GetChild(2).GetChild(i).GetComponent<UnityEngine.UI.Button>();
            skillMask[i] = skill[i].transform.GetChild(0).gameObject;
            skillMask[i].SetActive(true);
            skill[i].enabled = false;

            // Every hero shares OnEndAnim, which picks the unit to reset from skillIndex, not from
            // the skeleton that raised the event.
            hero[i].state.End += OnEndAnim;

            skillName[i] = transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<CanvasGroup>();
            skillName[i].alpha = 0f;
        }

        // Only hero 0 reports the end of its hit reaction, and that alone ends the sequence.
        hero[0].state.End += OnEndsAnim;

        enemyT = transform.GetChild(1).GetChild(2);
        for (int i = 0; i < enemy.Length; i++)
        {
            enemy[i] = enemyT.GetChild(i).GetComponent<SkeletonAnimation>();
            enemy[i].GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(enemy[i].transform.position.y);
        }
        // The last enemy carries its own skill label and is the one that attacks in SpeakEnd.
        skillName[3] = enemy[enemy.Length - 1].transform.GetChild(1).GetComponent<CanvasGroup>();
        skillName[3].alpha = 0f;
        enemy[enemy.Length - 1].state.End += OnEndAnim;

        liuBeiSkill = transform.GetChild(1).GetChild(3).GetChild(0).GetComponent<Skill_15>();
        liuBeiSkill.GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(liuBeiSkill.transform.position.y);
        bossS = transform.GetChild(1).GetChild(3).GetChild(1).GetComponent<Skill_14>();

        quan = transform.GetChild(3).GetChild(1).GetChild(3);
        shou = transform.GetChild(3).GetChild(1).GetChild(4);

        quan.gameObject.SetActive(false);
        shou.gameObject.SetActive(false);

        UIAnim = transform.GetChild(3).GetChild(0);
        UIAnim.gameObject.SetActive(false);
        leftImage = UIAnim.GetChild(0).GetComponent<Slider>();
        rigthImage = UIAnim.GetChild(1).GetComponent<Slider>();
        info = UIAnim.GetChild(3);
        infoG = info.GetComponent<CanvasGroup>();
        infoG.alpha = 0f;
        image = info.GetChild(0).GetComponent<Image>();
        txt = info.GetChild(1).GetComponent<Text>();
        closeBtn = info.GetChild(2).GetComponent<Button>();
        tiShi = info.GetChild(3);
        closeBtn.enabled = false;
        for (int i = 0; i < 3; i++)
        {
            Apos[i] = transform.GetChild(3).GetChild(1).GetChild(i);
            A[i] = Apos[i].GetChild(0);
            B[i] = Apos[i].GetChild(1);
        }
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        // A clip set on the AudioSource is kept; the battle music is loaded from the bundle only
        // when none is set.
        if (audioSource.clip == null)
        {
            audioSource.clip = Singleton<ZXResourceManager>.Instance.LoadAsset<AudioClip>("assetbundles/Music", "CombatBGM");
        }
    }
    private void OnEndAnim(TrackEntry t)
    {
        // A one-shot attack returns its unit to the looping walk animation; other animation ends
        // are ignored.
        if (t.animation.name == "gongji")
        {
            if (skillIndex == 0)
            {
                hero[0].state.SetAnimation(0, "yidong", true);
            }
            else if (skillIndex == 1)
            {
                hero[1].state.SetAnimation(0, "yidong", true);
            }
            else if (skillIndex == 2)
            {
                hero[2].state.SetAnimation(0, "yidong", true);
            }
            else if (skillIndex == 3)
            {
                enemy[enemy.Length - 1].state.SetAnimation(0, "yidong", true);
            }
        }
    }
    private void SetEvent()
    {
        for (int i = 0; i < hero.Length; i++)
        {
            hero[i].state.SetAnimation(0, "yidong", true);
            dao[i].state.SetAnimation(0, "yidong", true);
            // A per-iteration copy is needed because the lambda would otherwise capture the loop
            // variable and see its final value of 3.
            var index = i;
            skill[i].onClick.AddListener(() =>
            {
                // After the skill fires, the button is locked and masked again and the tutorial
                // hints and all pointer loops are stopped.
                Skill(index);
                skill[index].enabled = false;
                skillMask[index].SetActive(true);
                UIAnim.gameObject.SetActive(false);
                quan.gameObject.SetActive(false);
                shou.gameObject.SetActive(false);
                isMove_0 = isScale0 = isMove_1 = isScale1 = isMove_2 = isScale2 = false;
            });
        }

        // All enemies but the last use the yidong_1 walk; the last one uses yidong like the
        // heroes.
        for (int i = 0; i < enemy.Length - 1; i++)
        {
            enemy[i].state.SetAnimation(0, "yidong_1", true);
        }
        enemy[enemy.Length - 1].state.SetAnimation(0, "yidong", true);
    }
    private void Skill(int i)
    {
        switch (i)
        {
            case 0:
                skillIndex = 0;
                break;
            case 1:
                liuBeiSkill.GPlay();
                // The statistics event is sent only the first time, guarded by Data.isOne[1], and
                // only when the statistics object exists.
                if (SanGuoStatistics.Ins != null&& !Data.isOne[1])
                {
                    Data.isOne[1] = true;
                    SanGuoStatistics.Ins.OnEventAndSave("01" + "起始刘备技能");
                }
                skillIndex = 1;
                break;
            case 2:
                skillIndex = 2;

                break;
            // Case 3 leaves skillIndex as it was, so the next lines act on the hero chosen before.
            case 3:
                break;
            default:
                break;
        }
        // The attack plays once; when it ends, OnEndAnim switches the same hero back to its walk
        // loop.
        hero[skillIndex].AnimationState.SetAnimation(0, "gongji", false);
        SkiilNameAnim(skillIndex, 1.5f, 2);
    }
    private void Awake()
    {
        Init();
    }

    void Start()
    {
        SetEvent();
        // The second tile of each layer is placed one tile width to the right, so the pair covers
        // two widths.
        w = Map_0[0].GetComponent<SpriteRenderer>().bounds.size.x;
        Ins = this;
        // Removes a leftover loading background if it is the first child of the Canvas.
        if (GameObject.FindGameObjectWithTag("Canvas").transform.GetChild(0).name == "UILoadingBG")
            Destroy(GameObject.FindGameObjectWithTag("Canvas").transform.GetChild(0).gameObject);
        Map_0[1].position = Vector3.right * w;
        Map_1[1].position = Vector3.right * w;
        Map_2[1].position = Vector3.right * w;

        closeBtn.onClick.AddListener(() =>
        {
            shou.rotation = Quaternion.identity;
            // The hand was parented under UIAnim when the text finished; this moves it to UIAnim's
            // parent before the dialog is hidden.
            shou.transform.SetParent(shou.transform.parent.parent);
            UIAnim.gameObject.SetActive(false);
            closeBtn.enabled = false;
            // Stops the dialog hand loop once its current tween ends.
            isMove_UI = false;
            if (action != null)
            {
                action();
                action = null;
            }
        });
        if (UIHome.Ins != null)
        {
            UIHome.Ins.Hide();
            Log.E("主页面隐藏");
        }
    }
    void Update()
    {
        // A non-zero z resets the whole local position, x and y included, to zero.
        if (Map.localPosition.z != 0) Map.localPosition = Vector3.zero;

        Map0.Translate(Vector3.left * map_0_speed * Time.deltaTime);
        Map1.Translate(Vector3.left * map_1_speed * Time.deltaTime);
        Map2.Translate(Vector3.left * map_2_speed * Time.deltaTime);

        // Once a layer has moved one tile width left, its second tile sits where the first began,
        // so snapping back to zero hides the wrap.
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

        // The enemy group walks left at 3 units per second until its local x reaches zero, then
        // the first dialog opens once.
        if (enemyT.localPosition.x > 0)
            enemyT.Translate(Vector3.left * 3 * Time.deltaTime);
        else if (isSpeak1 == false)
        {
            Speak1();
            isSpeak1 = true;
        }

        // IsOverL is set elsewhere; it opens the boss dialog and hides the four ordinary enemies,
        // once per setting.
        if (IsOverL)
        {
            SpeakEnd();
            enemy[0].gameObject.SetActive(false);
            enemy[1].gameObject.SetActive(false);
            enemy[2].gameObject.SetActive(false);
            enemy[3].gameObject.SetActive(false);

            IsOverL = false;
        }
        // Every hero and dao plays its one-shot hit reaction and its effect child plays Shouji03;
        // hero 0 finishing this leads to OnEndsAnim.
        if (IsOverBoss)
        {
            for (int i = 0; i < hero.Length; i++)
            {
                hero[i].state.SetAnimation(0, "shouji", false);
                dao[i].state.SetAnimation(0, "shouji", false);

                heroSJ[i].state.SetAnimation(0, "Shouji03", false);
                daoSJ[i].state.SetAnimation(0, "Shouji03", false);
            }
            IsOverBoss = false;
        }
        if (isOver)
        {
            // The delay uses unscaled time, so it still runs out if the game's time scale is zero.
            if (time <= 0)
            {
                Close();
            }
            else
            {
                time -= Time.unscaledDeltaTime;
            }
        }
    }
    private void Speak1()
    {
        image.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", "15");
        UIAnimPlay("逆贼董卓，速速退兵把小皇帝归还汉室！", () =>
        {
            // Runs when the dialog closes: unlocks skill button 1 only, points the hand at A[0]
            // and starts only the step 0 loops.
            quan.gameObject.SetActive(true);
            shou.gameObject.SetActive(true);
            shou.position = A[0].position;
            quan.position = Apos[0].position;
            skill[1].enabled = true;
            skillMask[1].SetActive(false);
            isMove_0 = isScale0 = true;
            isMove_1 = isScale1 = isMove_2 = isScale2 = false;
            // The hand bounces between one unit above A[0] and A[0] itself.
            Move_A_0(new Vector2(A[0].position.x, A[0].position.y + 1), A[0].position);
            Scale_A0();
        });

    }
    private void Speak2()
    {
        image.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", "6");
        // On close this unlocks skill button 2 and starts only the step 1 pointer loops around
        // A[1].
        UIAnimPlay("吾之大刀已经饥渴难耐啦！", () =>
        {
            quan.gameObject.SetActive(true);
            shou.gameObject.SetActive(true);
            shou.position = A[1].position;
            quan.position = Apos[1].position;
            skill[2].enabled = true;
            skillMask[2].SetActive(false);
            isMove_1 = isScale1 = true;
            isMove_0 = isScale0 = isMove_2 = isScale2 = false;
            Move_A_1(new Vector2(A[1].position.x, A[1].position.y + 1), A[1].position);
            Scale_A1();
        });
    }
    private void Speak3()
    {
        image.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", "3");
        // On close this unlocks skill button 0 and starts only the step 2 pointer loops around
        // A[2].
        UIAnimPlay("大哥、二哥，说那么多干啥子，直接开搞！", () =>
        {
            quan.gameObject.SetActive(true);
            shou.gameObject.SetActive(true);
            shou.position = A[2].position;
            quan.position = Apos[2].position;
            skill[0].enabled = true;
            skillMask[0].SetActive(false);
            isMove_2 = isScale2 = true;
            isMove_0 = isScale0 = isMove_1 = isScale1 = false;
            Move_A_2(new Vector2(A[2].position.x, A[2].position.y + 1), A[2].position);
            Scale_A2();
        });

    }

    private void SpeakEnd()
    {
        image.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Hero", "-1");
        UIAnimPlay("真是狂妄，随汉室江山成为过去式吧！", () =>
        {
            // On close the last enemy attacks with no button press; skillIndex 3 makes OnEndAnim
            // return that enemy to its walk loop.
            skillIndex = 3;
            enemy[enemy.Length - 1].state.SetAnimation(0, "gongji", false);
            shou.gameObject.SetActive(false);
            bossS.GPlay();
            SkiilNameAnim(skillIndex, 2.5f, 3);
        });
    }
    private void Close()
    {
        isMove_0 = isScale0 = isMove_1 = isScale1 = isMove_2 = isScale2 = false;
        // The first callback opens the home panel and destroys this object; the second calls the
        // next guidance step.
        UIYun.Ins.Play(() =>
        {
            Singleton<ZXUIManager>.Instance.OpenPanel<UIHome>(UIType.WINDOW);
            Destroy(gameObject);
        },
        () =>
        {
            POPGuidance.Ins.G_1_0();
        });
        Data.GuidanceID = -1;
    }
    private void OnEndsAnim(TrackEntry t)
    {
        // Swaps every hero and dao skeleton for its downed object, then starts the countdown to
        // Close.
        if (t.Animation.Name == "shouji")
        {
            for (int i = 0; i < hero.Length; i++)
            {
                hero[i].gameObject.SetActive(false);
                dao[i].gameObject.SetActive(false);
                heroD[i].SetActive(true);
                daoD[i].SetActive(true);
            }
            isOver = true;
        }
    }
    private void UIAnimPlay(string str, Action _action)
    {
        // The close button is shown but not clickable until ITextAnim finishes typing, so the
        // callback cannot run early.
        closeBtn.enabled = false;
        closeBtn.gameObject.SetActive(true);
        isMove_UI = true;
        action = _action;
        UIAnim.gameObject.SetActive(true);
        // Both sliders start at 0.535 and IUIAnim opens them from there.
        leftImage.value = rigthImage.value = 0.535f;
        txt.text = string.Empty;
        infoG.alpha = 0;
        // Each step waits 0.01 s of real time and adds 0.01 to both sliders, so reaching 1 from
        // 0.535 takes at least 47 steps.
        StartCoroutine(IUIAnim(leftImage, rigthImage, str));
    }
    private IEnumerator IUIAnim(Slider s1, Slider s2, string str)
    {
        yield return new WaitForSecondsRealtime(0.01f);
        s1.value += 0.01f;
        s2.value += 0.01f;
        // Each step starts a new coroutine instead of looping, and the text phase begins once
        // either slider reads exactly 1.
        if (s1.value != 1 && s2.value != 1)
        {
            StartCoroutine(IUIAnim(s1, s2, str));
        }
        else
        {
            StartCoroutine(ITextAnim(str));
        }
    }
    private IEnumerator ITextAnim(string str)
    {
        yield return new WaitForSecondsRealtime(0.01f);
        // The panel fades in by 0.1 per step, about ten steps from zero, and typing starts when
        // alpha reads exactly 1.
        infoG.alpha += 0.1f;
        if (infoG.alpha != 1)
        {
            StartCoroutine(ITextAnim(str));
        }
        else
        {
            // Typing time grows with length at 15 characters per second, so a 15-character line
            // types in 1 second.
            float time = str.Length / 15f;
            txt.DOText(str, time).SetEase(Ease.Linear).onComplete = delegate ()
              {
                  shou.gameObject.SetActive(true);
                  shou.transform.SetParent(UIAnim);
                  shou.transform.position = new Vector2(tiShi.position.x, tiShi.position.y - 1);
                  // The hand is turned 180 degrees on x for the dialog and bounces between one and
                  // two units below the hint marker.
                  shou.Rotate(Vector3.right * 180);
                  Move_A_UI(new Vector2(tiShi.position.x, tiShi.position.y - 2), new Vector2(tiShi.position.x, tiShi.position.y - 1));
                  closeBtn.enabled = true;
              };
        }
    }

    /// <summary>
    /// Each ping-pong pair takes 0.6 s to reach A and 0.7 s to reach B, restarting only while its
    /// flag is set; the three numbered pairs differ only in the flag they check.
    /// </summary>
    private void Move_A_UI(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(A, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isMove_UI)
            {
                Move_B_UI(A, B);
            }
        };
        // Unscaled update keeps these tweens running while the game's time scale is zero.
        tween.SetUpdate(true);
    }
    private void Move_B_UI(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(B, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isMove_UI)
            {
                Move_A_UI(A, B);
            }
        };
        tween.SetUpdate(true);
    }

    private void Move_A_0(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(A, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isMove_0)
            {
                Move_B_0(A, B);
            }
        };
        tween.SetUpdate(true);
    }
    private void Move_B_0(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(B, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isMove_0)
            {
                Move_A_0(A, B);
            }
        };
        tween.SetUpdate(true);
    }


    private void Move_A_1(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(A, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isMove_1)
            {
                Move_B_1(A, B);
            }
        };
        tween.SetUpdate(true);
    }
    private void Move_B_1(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(B, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isMove_1)
            {
                Move_A_1(A, B);
            }
        };
        tween.SetUpdate(true);
    }

    private void Move_A_2(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(A, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isMove_2)
            {
                Move_B_2(A, B);
            }
        };
        tween.SetUpdate(true);
    }
    private void Move_B_2(Vector2 A, Vector2 B)
    {
        Tween tween = shou.DOMove(B, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isMove_2)
            {
                Move_A_2(A, B);
            }
        };
        tween.SetUpdate(true);
    }
    /// <summary>
    /// The ring alternates between scale 1 in 0.6 s and scale 1.2 in 0.7 s while isScale0 holds;
    /// the two later pairs repeat this for steps 1 and 2.
    /// </summary>
    private void Scale_A0()
    {
        Tween tween = quan.DOScale(Vector3.one, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isScale0)
            {
                Scale_B_0();
            }
        };
        tween.SetUpdate(true);
    }
    private void Scale_B_0()
    {
        Tween tween = quan.DOScale(Vector3.one * 1.2f, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isScale0)
            {
                Scale_A0();
            }
        };
        tween.SetUpdate(true);
    }

    private void Scale_A1()
    {
        Tween tween = quan.DOScale(Vector3.one, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isScale1)
            {
                Scale_B_1();
            }
        };
        tween.SetUpdate(true);
    }
    private void Scale_B_1()
    {
        Tween tween = quan.DOScale(Vector3.one * 1.2f, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isScale1)
            {
                Scale_A1();
            }
        };
        tween.SetUpdate(true);
    }

    private void Scale_A2()
    {
        Tween tween = quan.DOScale(Vector3.one, 0.6f);
        tween.onComplete = delegate ()
        {
            if (isScale2)
            {
                Scale_B_2();
            }
        };
        tween.SetUpdate(true);
    }
    private void Scale_B_2()
    {
        Tween tween = quan.DOScale(Vector3.one * 1.2f, 0.7f);
        tween.onComplete = delegate ()
        {
            if (isScale2)
            {
                Scale_A2();
            }
        };
        tween.SetUpdate(true);
    }

    /// <summary>
    /// The label is placed at startY and moved up to endY in 0.3 s, then ITime fades it out.
    /// </summary>
    private void SkiilNameAnim(int i, float startY, float endY)
    {
        skillName[i].transform.localPosition = Vector2.up * startY;
        // IFade adds its first 0.1 at once, then alpha is set to 1 here, so the fade-in ends after
        // its first wait.
        StartCoroutine(IFade(skillName[i], 0.1f, true));
        skillName[i].alpha = 1;
        skillName[i].transform.DOLocalMove(Vector2.up * endY, 0.3f).onComplete = delegate ()
        {
            StartCoroutine(ITime(i));
        };
    }
    /// <summary>
    /// Each step changes alpha by 0.1 and waits a tenth of time, so with time 0.5 a full fade takes
    /// ten 0.05 s steps; it repeats until alpha reads exactly 1 or 0.
    /// </summary>
    private IEnumerator IFade(CanvasGroup cg, float time, bool fadeIn)
    {
        if (fadeIn)
        {
            cg.alpha = Mathf.Min(cg.alpha += 0.1f, 1);
        }
        else
        {
            cg.alpha = Mathf.Min(cg.alpha -= 0.1f, 1);
        }
        yield return new WaitForSecondsRealtime(time * 0.1f);
        if (cg.alpha != 1 && cg.alpha != 0)
        {
            StartCoroutine(IFade(cg, time, fadeIn));
        }
    }
    private IEnumerator ITime(int i)
    {
        // The label stays fully visible for 0.5 s of real time after its rise before fading out.
        yield return new WaitForSecondsRealtime(0.5f);
        StartCoroutine(IFade(skillName[i], 0.5f, false));
    }
}
