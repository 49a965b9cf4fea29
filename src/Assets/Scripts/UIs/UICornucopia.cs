/*
 * Runs a seven-day event panel where the player spends reputation once per day to shake an
 * animated bowl for a random reputation reward. Awake caches children by fixed index paths and
 * wires the buttons, and Start and OnEnable refresh the seven-day strip through UpdateInfo. A paid
 * click calls Play, which rolls and saves the reward and starts the "yaodong" animation. OnEnd
 * then pops up the reward text, and ITime1 and IFadeAnim fade it out and fly reward particles to
 * the reputation counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using MelneLix;

public class UICornucopia : UIBase
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static UICornucopia Ins;

    //私有属性
    //界面
    private Transform Buttons;//按钮组
    private Transform Cornucopia;//聚宝盆

    //声望
    [System.NonSerialized]
    public Text SW_UICornucopia;
    /// <summary>
    /// Same transform as SW_Obj's parent, where the flying reward copies end up.
    /// </summary>
    private Transform SW_EndPos;//声望最终位置

    private Button shop;//活动声望补充

    //按钮组
    private Button return_btn;//返回
    private Button BZ_Btn;//帮助
    private Button btn;//拿走声望按键
    private Image btn_image;//按键图片
    //聚宝盆
    private Text title;//标题
    private Text time_text;//时间
    private SkeletonGraphic animS;//动画骨骼
    private CanvasGroup animG;//图片透明度

    private Text jianLi_SW;//奖励的声望数量

    private GameObject SW_Obj;//动画飘动的声望物体
    /// <summary>
    /// Starts as a child of animG. OnEnd lifts it out so the fade leaves it visible, and UIInit
    /// puts it back.
    /// </summary>
    private Transform sw;//图片

    //活动信息
    private GameObject[] DayBG = new GameObject[6];//底图
    private Image[] Day_I = new Image[7];//每天进度表图片
    private Text[] Day_T = new Text[7];//天数文本框

    //消耗获得信息
    private Text daySW_Info;//每日最终奖励文本显示框
    private Text xiaoHao_SW1;//介绍界面消耗
    private Text xiaoHao_SW2;//左上角可选消耗
    private Text MaxSW;//最高可得声望

    /// <summary>
    /// Rolled in Play and written into Data.daySW for the current day.
    /// </summary>
    private int SW_Number;//本次摇晃得到的声望值
    /// <summary>
    /// Day index cached at the last refresh; OnEnable compares it with Variable.dayDiff to detect a
    /// day change while the panel was hidden.
    /// </summary>
    private int day;//天数值

    [System.NonSerialized]
    public List<GameObject> swArr=new List<GameObject>();

    #region 初始化

    void Awake()
    {
        Init();

        BtnInit();

        Ins = this;

        day = Variable.dayDiff;
    }

    void Init()
    {
        // Every lookup uses a fixed child index, so reordering the prefab hierarchy breaks these
        // references.
        SW_UICornucopia = transform.GetChild(3).GetChild(0).GetChild(1).GetComponent<Text>();
        daySW_Info = transform.GetChild(3).GetChild(1).GetComponent<Text>();
        SW_Obj = transform.GetChild(3).GetChild(0).GetChild(0).GetChild(0).gameObject;
        SW_EndPos=transform.GetChild(3).GetChild(0).GetChild(0);
        shop = transform.GetChild(3).GetChild(0).GetChild(2).GetComponent<Button>();
        Buttons = transform.GetChild(1);
        return_btn = Buttons.GetChild(0).GetComponent<Button>();
        BZ_Btn = Buttons.GetChild(1).GetComponent<Button>();
        btn = Buttons.GetChild(2).GetComponent<Button>();
        btn_image = btn.GetComponent<Image>();
        Cornucopia = transform.GetChild(2);
        title = Cornucopia.GetChild(0).GetComponent<Text>();
        time_text = Cornucopia.GetChild(1).GetComponent<Text>();
        animS = Cornucopia.GetChild(2).GetComponent<SkeletonGraphic>();
        animG = animS.transform.GetChild(0).GetChild(0).GetComponent<CanvasGroup>();
        jianLi_SW = animG.transform.GetChild(0).GetComponent<Text>();
        sw = animS.transform.GetChild(0).GetChild(0).GetChild(1);
        for (int i = 0; i < 6; i++)
        {
            DayBG[i] = Cornucopia.GetChild(3).GetChild(i).gameObject;
        }
        for (int i = 0; i < 7; i++)
        {
            Day_I[i] = Cornucopia.GetChild(4).GetChild(i).GetComponent<Image>();
            Day_T[i] = Day_I[i].transform.GetChild(0).GetComponent<Text>();
            // Labels are 1-based: index 0 shows day 1.
            Day_T[i].text = "第" + (i + 1) + "天";
        }
        xiaoHao_SW1 = Cornucopia.GetChild(5).GetChild(0).GetComponent<Text>();
        xiaoHao_SW2= Cornucopia.GetChild(5).GetChild(1).GetComponent<Text>();
        MaxSW= Cornucopia.GetChild(5).GetChild(2).GetComponent<Text>();
    }

    void BtnInit()
    {
        //活动声望补充
        shop.onClick.AddListener(() => {
            Variable.isSW = true;
            ZXUIManager.Instance.OpenPanel<UIShop>(UIType.WINDOW);
        });
        //返回关闭按键
        return_btn.onClick.AddListener(() => {
            ZXUIManager.Instance.ClosePanel<UICornucopia>(false);
        });
        //帮助按键
        BZ_Btn.onClick.AddListener(() => {
            Variable.PopInfoID = BZ_Btn.name;
            ZXUIManager.Instance.OpenPanel<POPInfo>(UIType.WINDOW);
        });

        //播放动画获得声望的按键
        btn.onClick.AddListener(() => {
            // The cost table is indexed by the 0-based day, so this check and the charge below
            // always use the same entry.
            if (Goods.GetSW >= Const.JBP_TouRu[Variable.dayDiff])
            {//声望数量足够
                Goods.SubSW(Const.JBP_TouRu[Variable.dayDiff]);
                UIManager.Ins.UpdateSW();
                Play();

                if (SanGuoStatistics.Ins != null)
                {
                    // The event name uses the 1-based day number, matching the on-screen labels.
                    SanGuoStatistics.Ins.OnEvent("聚宝盆：第" + (Variable.dayDiff+1) + "天");
                }
            }
            else
            {
                //提示声望不足
                UIManager.Ins.Hint("声望不足");
            }
        });
    }

    void OnEnable()
    {
        // On the first enable this runs after Awake has just cached the day, so the first refresh
        // comes from Start instead.
        if (day != Variable.dayDiff)
        {
            UIInit();
            day = Variable.dayDiff;
            UIManager.Ins.UpdateSW();
        }
    }

    void Start()
    {
        UIInit();
        // OnEnd drives the reveal that follows the shake, so this subscription must exist before
        // Play is first used.
        animS.AnimationState.End += OnEnd;
        JBPInit();
        UIManager.Ins.UpdateSW();
    }

    void JBPInit()
    {
        if (Variable.dayDiff < 7)//只要天数还比7小，就可以继续玩
        {
            UpdateInfo();
        }
    }

    void Update()
    {
        // A negative remaining time switches the label to the ended text.
        if (Variable.JBPTime >= 0)
        {
            time_text.text = Tools.TimeText(Variable.JBPTime);
        }
        else
        {
            time_text.text = "已结束";
        }
    }

    public void UIInit()
    {
        daySW_Info.gameObject.SetActive(false);
        animS.AnimationState.SetAnimation(0, "jingzhi", true);
        animG.alpha = 1;
        animG.gameObject.SetActive(false);
        // Undoes the reparenting done in OnEnd so the reward icon scales and fades with animG
        // again.
        sw.transform.SetParent(animG.transform);//重置声望位置
        sw.gameObject.SetActive(true);
        UpdateInfo();//更新信息
    }
    /// <summary>
    /// 更新文字信息
    /// </summary>
    void UpdateInfo()
    {
        // Past the last day, the index is clamped to 7. The loop below then has no "today"
        // iteration, so the past-day branch for index 6 decides which controls are shown.
        if (Variable.dayDiff > 6)
        {
            Variable.dayDiff = 7;
            title.text = "活动结束";
            time_text.text = "已结束";
            xiaoHao_SW1.text = "消耗18000";
            xiaoHao_SW2.text = "18000";
            MaxSW.text = "26888";
        }
        //从今天开始读取数组信息，今天的图片要变
        for (int i = 0; i < 7; i++)
        {
            // Each past day sets the same shared controls, so the last one processed wins unless
            // today's branch overrides them.
            if (i < Variable.dayDiff)
            {//以往天数
                if (Data.dayIsOn[i] == true)
                {//读取Data数组储存的数据，投入声望的，投入图片，并显示领取的声望
                    Day_I[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Cornucopia", Day.on.ToString());
                    daySW_Info.gameObject.SetActive(true);
                    btn.gameObject.SetActive(false);
                    xiaoHao_SW2.gameObject.SetActive(false);
                }
                else
                {//没投入声望的，投入图片，不显示领取的声望
                    Day_I[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Cornucopia", Day.off.ToString());
                    daySW_Info.gameObject.SetActive(false);
                    btn.gameObject.SetActive(true);
                    xiaoHao_SW2.gameObject.SetActive(true);
                }
                // Shows the stored reward for the current day index, not for day i.
                daySW_Info.text = Data.daySW[Variable.dayDiff].ToString();//以往领取的声望
            }
            else if (i == Variable.dayDiff)
            {//今日的
                // Today's branch runs after all past days, so its control states are the ones left
                // visible.
                daySW_Info.text = Data.daySW[Variable.dayDiff].ToString();

                if (Data.dayIsOn[i] == true)
                {//投入了声望
                    Day_I[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Cornucopia", Day.on.ToString());
                    btn_image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", Btn.off.ToString());
                    btn.enabled = false;
                    title.text = "明日活动";
                    daySW_Info.gameObject.SetActive(true);
                    btn.gameObject.SetActive(false);
                    xiaoHao_SW2.gameObject.SetActive(false);
                    // After paying, the cost labels already show tomorrow's cost and maximum; on
                    // the last day (index 6) the panel switches to the ended state instead.
                    if (Variable.dayDiff < 6)
                    {
                        xiaoHao_SW1.text = "消耗" + Const.JBP_TouRu[Variable.dayDiff + 1];
                        xiaoHao_SW2.text = Const.JBP_TouRu[Variable.dayDiff + 1].ToString();
                        MaxSW.text = Const.JBP_ChangChu[Variable.dayDiff + 1, 1].ToString();
                    }
                    else
                    {
                        if (Variable.dayDiff == -1)
                        {
                            Variable.JBPTime = 60 * 60 * 24 * 7;//一周
                        }
                        else
                        {
                            Variable.JBPTime = 0;
                            title.text = "活动结束";
                            time_text.text = "已结束";
                            xiaoHao_SW1.text = "消耗18000";
                            xiaoHao_SW2.text = "18000";
                            MaxSW.text = "26888";
                        }
                    }
                }
                else
                {//没投入声望
                    // Not yet paid today: the button is enabled and shows today's cost, with
                    // column 1 of the yield table as the maximum reward.
                    btn_image.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on_lv");
                    btn.enabled = true;
                    title.text = "今日活动";
                    xiaoHao_SW1.text = "消耗" + Const.JBP_TouRu[Variable.dayDiff];
                    xiaoHao_SW2.text = Const.JBP_TouRu[Variable.dayDiff].ToString();
                    MaxSW.text = Const.JBP_ChangChu[Variable.dayDiff, 1].ToString();
                    daySW_Info.gameObject.SetActive(false);
                    btn.gameObject.SetActive(true);
                    xiaoHao_SW2.gameObject.SetActive(true);
                }
                if (Variable.dayDiff == 7)
                {
                    Day_I[i].sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Cornucopia", Day.off.ToString());
                }
            }
        }
        for (int i = 0; i < 6; i++)
        {//记录活动天数历史信息
            // DayBG[i] is shown for each index below dayDiff; for example, dayDiff 3 shows DayBG
            // 0, 1 and 2.
            if ((Variable.dayDiff - 1) >= i)
            {
                DayBG[i].SetActive(true);
            }
            else
            {
                DayBG[i].SetActive(false);
            }
        }
    }

    #endregion
    
    /// <summary>
    /// 播放动画
    /// </summary>
    void Play()
    {
        // Both buttons stay disabled until ITime1 runs, which blocks a second charge or closing
        // the panel mid-animation.
        return_btn.enabled = false;
        btn.enabled = false;

        animS.Skeleton.SetSlotsToSetupPose();
        animS.AnimationState.SetAnimation(0, "yaodong", false);

        // Picks a tier from 0–99: values below 60 give tier 0 (60%), 60–94 give tier 1 (35%), and
        // 95–99 give tier 2 (5%).
        int ra = UnityEngine.Random.Range(0, 100);//摇一个0到100的随机数

        if (ra < 60) { ra = 0; }
        else if (ra < 95) { ra = 1; }
        else { ra = 2; }

        switch (ra)
        {
            case 0:
                // Tier 0 caps the roll near the midpoint. For example, with min 100 and max 200,
                // the float range 100–151 truncates to about 100–150.
                SW_Number = (int)UnityEngine.Random.Range(Const.JBP_ChangChu[Variable.dayDiff, 0], 0.5f * (Const.JBP_ChangChu[Variable.dayDiff, 0] + Const.JBP_ChangChu[Variable.dayDiff, 1]) + 1);
                break;
            case 1:
                // Tier 1 caps near two-thirds: 0.33 × (100 + 400) + 1 = 166, giving about 100–165.
                SW_Number = (int)UnityEngine.Random.Range(Const.JBP_ChangChu[Variable.dayDiff, 0], 0.33f * (Const.JBP_ChangChu[Variable.dayDiff, 0] + 2 * Const.JBP_ChangChu[Variable.dayDiff, 1]) + 1);
                break;
            case 2:
                // The integer Range excludes its upper bound, so the +1 makes the full range
                // 100–200 possible.
                SW_Number = UnityEngine.Random.Range(Const.JBP_ChangChu[Variable.dayDiff, 0], Const.JBP_ChangChu[Variable.dayDiff, 1] + 1);
                break;
            default:
                break;
        }
        // The reward and the paid flag are saved before the animation plays, so closing the game
        // mid-animation keeps the result.
        Data.daySW[Variable.dayDiff] = SW_Number;
        jianLi_SW.text = SW_Number.ToString();
        animG.gameObject.SetActive(true);
        // Kept at zero scale until OnEnd tweens it up to full size.
        animG.transform.localScale = Vector3.zero;
        Goods.AddSW(SW_Number);
        Data.dayIsOn[Variable.dayDiff] = true;
        ZXSaveManager.Instance.SaveAll();

        // The paid flag was set just above, so the home screen's marker is hidden here.
        if (UIHome.Ins != null)
        {
            if (Data.dayIsOn[Variable.dayDiff] == false)
            {
                UIHome.Ins.JBP_dian.SetActive(true);
            }
            else
            {
                UIHome.Ins.JBP_dian.SetActive(false);
            }
        }
    }

    void OnEnd(Spine.TrackEntry t)
    {
        // The shake finishing triggers the end animation and the reward pop-up; when "jiesu"
        // finishes, the idle loop resumes.
        if (t.animation.name == "yaodong")
        {
            animS.AnimationState.SetAnimation(0, "jiesu", false);

            // If the panel was closed during the tween, the refresh and particle sequence are
            // skipped, but the icon is still detached.
            animG.transform.DOScale(Vector3.one, 0.5f).onComplete = delegate
            {
                if (this.gameObject.activeSelf)
                {
                    UpdateInfo();
                    //需要隔5-10个物体，每个飘到图片的右上方，然后消失
                    StartCoroutine(ITime1());
                }
                // Moves the icon three levels up, to the skeleton object, so it is no longer under
                // animG's CanvasGroup and stays visible while the group fades.
                sw.transform.SetParent(sw.transform.parent.parent.parent);//取消动画控制
            };
        }
        else if (t.animation.name == "jiesu")
        {
            animS.AnimationState.SetAnimation(0, "jingzhi", true);
        }
    }

    IEnumerator ITime1()
    {
        // Realtime waits ignore Time.timeScale.
        yield return new WaitForSecondsRealtime(1f);
        StartCoroutine(IFadeAnim(animG, 0.2f));
        return_btn.enabled = true;
        btn.enabled = true;
    }

    /// <summary>
    /// 让图片不断消失
    /// </summary>
    /// <param name="cg"></param>
    /// <param name="time">间隔时间</param>
    /// <returns></returns>
    IEnumerator IFadeAnim(CanvasGroup cg, float time)
    {
        // Each step lowers alpha by 0.1 and waits time × 0.1 seconds. With time 0.2, ten steps of
        // 0.02 s fade out in about 0.2 s.
        cg.alpha -= 0.1f;
        cg.alpha = Mathf.Min(cg.alpha, 1);

        yield return new WaitForSecondsRealtime(time*0.1f);
        if (cg.alpha == 0)
        {
            swArr.Clear();
            //生声望，声望飘向声望处
            int swCount = UnityEngine.Random.Range(5, 10);
            for (int i = 0; i < swCount; i++)
            {//声望动画
                // Spawned at the icon's origin, then reparented while keeping its world position.
                GameObject temp = Instantiate(SW_Obj, sw.transform);
                temp.name = i.ToString();
                temp.SetActive(true);
                temp.transform.localPosition = Vector3.zero;
                temp.transform.SetParent(sw.transform.parent);
                temp.transform.localScale = Vector3.one * 0.8f;
                // First scatters each copy to a random world offset of −1 to 2 on each axis around
                // the icon.
                temp.transform.DOMove(new Vector2(sw.transform.position.x + UnityEngine.Random.Range(-1f, 2f), sw.transform.position.y + UnityEngine.Random.Range(-1f, 2f)), 0.3f).onComplete = delegate  {
                    // Reparenting keeps world scale, so the next tween restores the 0.8 local
                    // scale under the new parent.
                    temp.transform.SetParent(SW_Obj.transform.parent);
                    temp.transform.DOScale(Vector3.one * 0.8f, 0.3f).onComplete = delegate
                    {
                        // Moving to local zero brings the copy onto the counter's position.
                        temp.transform.DOLocalMove(Vector2.zero, UnityEngine.Random.Range(0.5f, 1f)).onComplete = delegate
                        {
                            // The particle's name is its index, so the list keeps its length and
                            // arrivals only null out slots.
                            Destroy(swArr[int.Parse(temp.name)]);
                            swArr[int.Parse(temp.name)] = null;
                            // Both branches break, so only index 0 is examined; once the first
                            // particle has arrived, each later arrival refreshes the counter.
                            for (int j = 0; j < swArr.Count; j++)
                            {
                                if (swArr[j] == null)
                                {//声望已到达，刷新声望
                                    UIManager.Ins.UpdateSW();
                                    Log.L("聚宝盆声望刷新，刷新了几遍");
                                    break;
                                }
                                break;
                            }
                        };
                    };
                };
                swArr.Add(temp);
            }

            // Hides the original icon so only the flying copies remain; UIInit shows it again.
            sw.gameObject.SetActive(false);
        }
        else
        {
            // The fade continues only while the panel is active, so closing it stops the chain
            // before any particles spawn.
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(IFadeAnim(cg, time));
            }
        }
    }
}
