/*
 * Runs a three-tab shop panel: tab 0 sells the tiered LvBu package and three hero cards, tab 1
 * sells JB and SW reward boxes, and tab 2 lists SW top-up items and an ad-reward button. Awake
 * resolves every widget by child index through Init, wires tab switching in BtnInit, and publishes
 * the instance. OnEnable then picks the tab, and ShowInfo keeps pages and labels in step with the
 * toggles. Purchases go through SanGuoSDK, and the results come back through the public LbPayBtn
 * and PaySW methods. Those methods update the Data flags and Goods balances and call ZXSaveManager
 * to persist them. Update polls the ad cooldown and the purchase flags every frame to keep the tab
 * 2 widgets current.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

/// <summary>
/// 商店
/// </summary>
public class UIShop : UIBase
{
    /// <summary>
    /// Set in Awake only after Init and BtnInit finish, so code that reaches the panel through it
    /// sees fully wired widgets.
    /// </summary>
    public static UIShop Ins;

    private Transform Info;     //商店内容父物体
    private Transform Tog;      //商店菜单父物体

    /// <summary>
    /// Filled only by Init from the Info rows; NonSerialized keeps Unity from serializing them even
    /// though they are public.
    /// </summary>
    [NonSerialized]
    public Text JB_UIShop;      //金币文本
    [NonSerialized]
    public Text SW_UIShop;      //声望文本
    [NonSerialized]
    public Text JG_UIShop;      //军工文本

    /// <summary>
    /// Every lookup is by child index, so the prefab layout must match exactly: child 1 holds the
    /// three currency rows and child 3 holds the toggles (its child 0) and the pages (its child 1).
    /// Init fills the tab arrays first because the three item builders at the end read info[0..2].
    /// </summary>
    private void Init()
    {
        Info = transform.GetChild(1);
        Tog = transform.GetChild(3);
        for (int i = 0; i < info.Length; i++)
        {
            // Pages sit at indexes 1..3 under the page parent, so child 0 there is skipped. Each
            // page starts hidden until ShowInfo turns on the selected one.
            info[i] = Tog.GetChild(1).GetChild(i + 1).gameObject;
            info[i].SetActive(false);
        }

        JB_UIShop = Info.GetChild(0).GetChild(1).GetComponent<Text>();
        SW_UIShop = Info.GetChild(1).GetChild(1).GetComponent<Text>();
        JG_UIShop = Info.GetChild(2).GetChild(1).GetComponent<Text>();

        for (int i = 0; i < Togs.Length; i++)
        {
            Togs[i] = Tog.GetChild(0).GetChild(i).GetComponent<Toggle>();
            togName[i] = Togs[i].transform.GetChild(0).GetChild(0).GetComponent<Text>();
            // Every label starts in the inactive color, and label 0 is then made white to match
            // Togs[0] being switched on in Awake.
            togName[i].color = togNameColor;
        }
        togName[0].color = Color.white;
        LBItemInit();
        BXItemInit();
        SWItemInit();
    }

    /// <summary>
    /// Must run after Init, because it reads the Togs array that Init fills.
    /// </summary>
    private void BtnInit()
    {
        transform.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>   //返回按钮
        {
            MelneLix.Singleton<ZXUIManager>.Instance.ClosePanel<UIShop>();

            // The combat mask is hidden only when a combat panel exists and the home panel is
            // either inactive or moved away from the origin.
            if ((!UIHome.Ins.gameObject.activeSelf || UIHome.Ins.transform.position != Vector3.zero) && UICombat.Ins)
            {
                if (UICombat.Ins.mask.activeSelf)
                {
                    UICombat.Ins.mask.SetActive(false);     //去除遮挡ui点不了
                }
            }
        });

        for (int i = 0; i < Togs.Length; i++)
        {
            Togs[i].name = i.ToString();
            // The bool is ignored and ShowInfo re-reads every toggle. It therefore runs for both
            // the toggle turning off and the one turning on, and the outcome is the same either
            // way.
            Togs[i].onValueChanged.AddListener((bool change) => //切换菜单
            {
                ShowInfo();
            });
        }
    }

    private void Awake()
    {
        // Init then BtnInit: the listeners need the toggles, and the isOn change below needs those
        // listeners already attached.
        Init();
        BtnInit();

        Ins = this;

        // Setting isOn fires the BtnInit listener, which already shows info[0]. The next line
        // forces that page on regardless.
        Togs[0].isOn = true;
        info[0].SetActive(true);
    }

    private void OnEnable()
    {
        // The statistics singleton may be absent, so the event is only sent when it exists.
        if(SanGuoStatistics.Ins!=null)
        {
            SanGuoStatistics.Ins.OnEvent("UI：商店");
        }
        // Variable.isBox and Variable.isSW are one-shot requests to open on the box tab or the SW
        // tab. Each is cleared once used, so the next plain open falls back to tab 0. If both are
        // set, isBox wins and isSW stays set for a later open.
        if (Variable.isBox)
        {
            Togs[0].isOn = false;
            Togs[1].isOn = true;
            Togs[2].isOn = false;
            Variable.isBox = false;
        }
        else if (Variable.isSW)
        {
            Togs[0].isOn = false;
            Togs[1].isOn = false;
            Togs[2].isOn = true;
            Variable.isSW = false;
        }
        else
        {
            Togs[0].isOn = true;
            Togs[1].isOn = false;
            Togs[2].isOn = false;
        }
        // Called directly as well, because when no toggle changes value no listener fires and the
        // pages would keep a stale state.
        ShowInfo();
    }

    /// <summary>
    /// Start runs once after Awake and the first OnEnable, so the animation and button references
    /// found by Init are already set here.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < heroAnim.Length; i++)
        {
            heroAnim[i].AnimationState.SetAnimation(0, "yidong", true);         //武将礼包动画播放
        }
        // The LvBu loop animation starts only when the first-tier view and its animation object
        // are both active.
        if (lbTog[0].activeSelf && lbAnim.gameObject.activeSelf)
        {
            lbAnim.AnimationState.SetAnimation(0, "yidong", true);              //吕布礼包播放
        }

        // Refreshes the three currency texts once when the panel first starts.
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateSW();
        UIManager.Ins.UpdateJG();
        Destroy(transform.GetChild(0).GetChild(1).gameObject);
        transform.GetChild(2).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>      //恢复购买
        {
            Debug.Log("恢复购买");
            // Asks the SDK to restore earlier store purchases.
            SanGuoSDK.Ins.TransactionRestired();
        }
    );
        Destroy(transform.GetChild(2).GetChild(1).gameObject);
    }

    /// <summary>
    /// 刷新当前显示的商店内容
    /// </summary>
    private void ShowInfo()
    {
        // Matches each page and label to its toggle by index. For example, with Togs[1] on,
        // info[1] shows with a white label and pages 0 and 2 hide with togNameColor. If no toggle
        // is on, every page is hidden.
        for (int i = 0; i < Togs.Length; i++)
        {
            if (Togs[i].isOn)       //打开情况下
            {
                info[i].SetActive(true);
                togName[i].color = Color.white;
            }
            else                    //关闭情况下
            {
                info[i].SetActive(false);
                togName[i].color = togNameColor;
            }
        }
    }

    #region 礼包购买部分
    /// <summary>
    /// Builds tab 0. Both builders walk info[0], so Init must have filled it first.
    /// </summary>
    private void LBItemInit()
    {
        LvBu();         //门客礼包
        HeroLB();       //武将礼包
    }

    #region 礼包界面
    /// <summary>
    /// The three arrays are index-aligned: the toggle, label and page of tab i share index i.
    /// </summary>
    GameObject[] info = new GameObject[3];          //按钮菜单物体
    Toggle[] Togs = new Toggle[3];                  //礼包购买Toggle
    Text[] togName = new Text[3];                   //按钮名称
    /// <summary>
    /// Label color for inactive tabs, applied in Init and ShowInfo.
    /// </summary>
    Color togNameColor = new Color(0.11764706f, 0.28235295f, 0.35686275f);
    #endregion

    #region 吕布礼包
    /// <summary>
    /// LBID is looked up in the owned-hero list Data.h. LBEquipID must be a key in Data.dicEquip
    /// before the third tier opens.
    /// </summary>
    private const string LBID = "17";               //吕布ID
    private const string LBEquipID = "103";         //吕布装备ID
    Spine.Unity.SkeletonGraphic lbAnim;             //吕布礼包动画
    Button lbPayBtn;                                //吕布购买按钮
    GameObject lbIsPay;                             //吕布已购买物体
    /// <summary>
    /// The three tier views are children 1..3 of the package card, and the code keeps exactly one
    /// of them active.
    /// </summary>
    GameObject[] lbTog = new GameObject[3];         //吕布购买物体

    /// <summary>
    /// Finds the package widgets, picks the view that matches saved progress, and wires the pay
    /// button to the next unpaid tier.
    /// </summary>
    private void LvBu()
    {
        lbAnim = info[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(3).GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>();
        lbPayBtn = info[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(4).GetComponent<Button>();
        lbIsPay = info[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(5).gameObject;
        lbIsPay.SetActive(false);

        for (int i = 0; i < lbTog.Length; i++)
        {
            lbTog[i] = info[0].transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1 + i).gameObject;
            lbTog[i].SetActive(false);
        }

        // Tier 0 is unpaid and the hero is not owned: show the first view. The next branches
        // require the hero owned, tier 0 paid and tier 1 unpaid for view 1, and tiers 0 and 1
        // paid, tier 2 unpaid and equipment LBEquipID held for view 2.
        if (!Data.isLBPay[0] && !Data.h.Exists(ID => ID == LBID) )
        {
            lbTog[0].SetActive(true);
            lbTog[1].SetActive(false);
            lbTog[2].SetActive(false);
        }
        else if (Data.isLBPay[0] && !Data.isLBPay[1] && Data.h.Exists(ID => ID == LBID))
        {
            lbTog[0].SetActive(false);
            lbTog[1].SetActive(true);
            lbTog[2].SetActive(false);
        }
        else if (Data.isLBPay[0] && Data.isLBPay[1] && !Data.isLBPay[2] && Data.h.Exists(ID => ID == LBID) && Data.dicEquip.ContainsKey(LBEquipID))
        {
            lbTog[0].SetActive(false);
            lbTog[1].SetActive(false);
            lbTog[2].SetActive(true);
        }
        else
        {
            lbTog[0].SetActive(true);
            lbTog[1].SetActive(false);
            lbTog[2].SetActive(false);


            lbPayBtn.gameObject.SetActive(false);
            lbIsPay.SetActive(true);
        }
        lbPayBtn.onClick.AddListener(() =>
        {
            // Blocks repeat clicks for 0.5 s. The scale tween to Vector3.one serves only as a
            // timer, and its onComplete re-enables the Button component.
            lbPayBtn.enabled = false;
            lbPayBtn.transform.DOScale(Vector3.one, 0.5f).onComplete = () =>    //动画方法
            {
                lbPayBtn.enabled = true;
            };

            // The charge is chosen by the first unpaid flag: 6, then 30, then 98, all under the
            // same product id. Once every flag is set, a click charges nothing.
            if (!Data.isLBPay[0])       //第一档
            {
                SanGuoSDK.Ins.OnPay(6, "绝世战神-飞将吕布", "三国第一猛将，你值得拥有", "SanGuo_LB");
            }
            else if (!Data.isLBPay[1])      //第二档
            {
                SanGuoSDK.Ins.OnPay(30, "绝世战神-飞将吕布", "三国第一猛将，你值得拥有", "SanGuo_LB");
            }
            else if (!Data.isLBPay[2])      //第三档
            {
                SanGuoSDK.Ins.OnPay(98, "绝世战神-飞将吕布", "三国第一猛将，你值得拥有", "SanGuo_LB");
            }
        });
    }

    /// <summary>
    /// Completion callback for the LvBu package. It re-tests the same conditions as LvBu instead of
    /// trusting which tier was charged, so a call that matches no branch changes nothing.
    /// </summary>
    public void LbPayBtn()      //礼包购买完成
    {
        if (!Data.isLBPay[0] && !Data.h.Exists(ID => ID == LBID))
        {
            #region 解锁第一档
            if (SanGuoStatistics.Ins != null)
            {
                SanGuoStatistics.Ins.OnEvent("充值：吕布礼包1——吕布");
                SanGuoStatistics.Ins.OnChargeRequest("吕布礼包1——吕布", 6);
            }
            Data.isLBPay[0] = true;
            HeroContrler.Ins.AddHero(LBID);
            Log.E("够买吕布");
            UIManager.Ins.Hint("解锁武将：" + DataList.HeroData[LBID].Name);

            lbTog[0].SetActive(false);
            lbTog[1].SetActive(true);
            lbTog[2].SetActive(false);
            #endregion
        }
        else if (Data.isLBPay[0] && !Data.isLBPay[1] && Data.h.Exists(ID => ID == LBID))
        {
            #region 解锁第二档
            if (SanGuoStatistics.Ins != null)
            {
                SanGuoStatistics.Ins.OnEvent("充值：吕布礼包2——吕布装备");
                SanGuoStatistics.Ins.OnChargeRequest("吕布礼包2——吕布装备", 18);
            }
            Data.isLBPay[1] = true;
            // Grants the first four entries of the hero's equipID list, one each, so that list
            // needs at least four entries.
            for (int i = 0; i < 4; i++)
            {
                Goods.AddEquip(DataList.HeroData[LBID].equipID[i], 1);              //获得吕布所有装备
            }
            Log.E("够买吕布全部装备");

            lbTog[0].SetActive(false);
            lbTog[1].SetActive(false);
            lbTog[2].SetActive(true);
            #endregion
        }
        else if (Data.isLBPay[0] && Data.isLBPay[1] && !Data.isLBPay[2] && Data.h.Exists(ID => ID == LBID) && Data.dicEquip.ContainsKey(LBEquipID))
        {
            #region 解锁第三档
            if (SanGuoStatistics.Ins != null)
            {
                SanGuoStatistics.Ins.OnEvent("充值：吕布礼包3——装备材料包");
                SanGuoStatistics.Ins.OnChargeRequest("吕布礼包3——装备材料包", 98);
            }
            Log.E("紫色升阶石x60、橙色升阶石x60、蓝色强化石头x30、紫色强化石x30、金币x7000000");
            //强化石
            Data.Goods["1002"] += 30;                                           //获得蓝色强化石x30
            Data.Goods["1003"] += 30;                                           //获得紫色强化石x30
            //升阶石
            Data.Goods["1012"] += 60;                                           //获得紫色升阶石x60
            Data.Goods["1013"] += 60;                                           //获得橙色升阶石x60
            Goods.AddJB(7000000);                                               //获得金币x7000000
            UIManager.Ins.UpdateBS();
            UIManager.Ins.UpdateJB();
            Data.isLBPay[2] = true;

            Log.E("保存：吕布礼包-3");
            // Saves right after the final-tier grant and flag; the first two branches do not call
            // SaveAll here.
            Singleton<ZXSaveManager>.Instance.SaveAll();

            // Same end layout as the else branch in LvBu: first view, pay button hidden, bought
            // marker shown.
            lbTog[0].SetActive(true);
            lbTog[1].SetActive(false);
            lbTog[2].SetActive(false);

            lbPayBtn.gameObject.SetActive(false);
            lbIsPay.SetActive(true);

            // Restarts the looping animation on the first view, which has just become visible
            // again.
            if (lbAnim != null)
            {
                lbAnim.AnimationState.SetAnimation(0, "yidong", true);
            }
            #endregion
        }
    }
    #endregion

    #region 武将礼包
    #region 武将礼包界面
    /// <summary>
    /// Index i maps to hero card 1 + i in the tab 0 content, so the order here fixes which card
    /// sells which hero.
    /// </summary>
    private string[] LBHeroID = new string[3] { "15", "14", "16" };          //第一档黄巾军 第二档域外之王 第三档叛军之主
    Spine.Unity.SkeletonGraphic[] heroAnim;
    Button[] heroPay_sw;
    GameObject[] isPay_hero;
    #endregion

    #region 武将礼包调用
    /// <summary>
    /// heroPaySWNum is the SW price of each hero card. swNumber is the SW price of one SW box, used
    /// in BXItemInit.
    /// </summary>
    private const int heroPaySWNum = 900;              //900声望一个
    private const int swNumber = 300;                  //声望宝箱一次花费300声望

    /// <summary>
    /// Arrays are sized from LBHeroID. An owned hero shows its bought marker. An unowned hero gets
    /// a pay button listener once, here, and after a purchase that button is hidden rather than
    /// unbound.
    /// </summary>
    private void HeroLB()
    {
        heroAnim = new Spine.Unity.SkeletonGraphic[LBHeroID.Length];
        heroPay_sw = new Button[LBHeroID.Length];
        isPay_hero = new GameObject[LBHeroID.Length];
        for (int i = 0; i < LBHeroID.Length; i++)
        {
            heroAnim[i] = info[0].transform.GetChild(0).GetChild(0).GetChild(1 + i).GetChild(3).GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>();
            heroPay_sw[i] = info[0].transform.GetChild(0).GetChild(0).GetChild(1 + i).GetChild(6).GetComponent<Button>();
            isPay_hero[i] = info[0].transform.GetChild(0).GetChild(0).GetChild(1 + i).GetChild(7).gameObject;
            if (Data.h.Exists(ID => ID == LBHeroID[i]))
            {
                heroPay_sw[i].gameObject.SetActive(false);
                isPay_hero[i].SetActive(true);
            }
            else
            {
                heroPay_sw[i].gameObject.SetActive(true);
                isPay_hero[i].SetActive(false); int j = i;
                // For example, card 1 keeps j = 1 and always calls PayHero(1), which sells
                // LBHeroID[1].
                heroPay_sw[i].onClick.AddListener(() => { PayHero(j); });         //这里当j值改变的时候 委托事件也会改变 而不是一次之后解绑再绑 所以需要每次都创建一个新的变量
            }
        }
    }
    /// <summary>
    /// 付费购买武将
    /// </summary>
    /// <param name="index"></param>
    private void PayHero(int index)
    {
        // Needs at least 900 SW. With 1000, the hero is added, 900 is deducted leaving 100, and
        // the card switches to its bought marker. Below 900 only a hint is shown.
        if (Goods.GetSW >= heroPaySWNum)
        {
            SanGuoStatistics.Ins.OnEvent("购买：" + DataList.HeroData[LBHeroID[index]].Name);
            UIManager.Ins.Hint("解锁武将：" + DataList.HeroData[LBHeroID[index]].Name);
            Goods.SubSW(heroPaySWNum);
            HeroContrler.Ins.AddHero(LBHeroID[index]);

            heroPay_sw[index].gameObject.SetActive(false);
            isPay_hero[index].SetActive(true);
            UIManager.Ins.UpdateSW();
        }
        else
        {
            UIManager.Ins.Hint("声望不足");
        }
    }
    #endregion
    #endregion
    #endregion

    #region 宝箱购买部分
    #region 宝箱界面控件
    private Button jbBox;                   //金币宝箱
    private Button swBox;                   //声望宝箱
    private Button JB_BZ;                   //金币宝箱备注
    private Button SW_BZ;                   //声望宝箱备注

    #region 杀戮模式
    private Transform swContent;            //声望宝箱列表父物体
    private GameObject swGo;                //声望宝箱克隆模板
    /// <summary>
    /// Rows follow the rows of Const.swInfo_1. Columns are digit image slots, filled most
    /// significant first: five for the SW amount and three each for the price and the original
    /// price.
    /// </summary>
    private Image[,] swNumberText;          //声望数量
    private Image[,] swRmbText;             //声望价格
    private Image[,] yuanJia;               //声望原价
    private Button[] swPay;                 //声望支付
    #endregion

    #region 广告商店
    private Button swAD;                    //声望按钮（广告版）
    private Image swADImage;                //声望按钮图片（广告版）
    private GameObject ADInfo;              //声望提示（广告版）
    private Text ADTime;                    //声望倒计时（广告版）
    #endregion

    #region 备注弹窗
    /// <summary>
    /// These stay null unless SWItemInit finds a row whose swInfo_4 label matches. Update hides
    /// them once the matching feature is bought.
    /// </summary>
    private GameObject AttObj;          //自动点击敌军
    private GameObject SkillObj;        //自动释放武将技能、自动释放战法
    private GameObject AttBZ;          //自动点击敌军
    private GameObject SkillBZ;        //自动释放武将技能、自动释放战法
    private GameObject SpikADObj;          //免广告
    private GameObject SpikADBZ;        //免广告
    #endregion

    #region 自定义物体
    /// <summary>
    /// Two alternative captions on the ad item. Update swaps to the Spik one after ad skipping is
    /// bought.
    /// </summary>
    private GameObject SWADItem_TextImg;
    private GameObject SWADItem_TextImg_Spik;
    #endregion
    #endregion
    #region 金币宝箱界面文本数字
    /// <summary>
    /// The 1000 start value is overwritten in BXItemInit, and the price is recomputed from
    /// Data.OpenBox before each use.
    /// </summary>
    private double jbNumber = 1000;     //金币宝箱价格
    /// <summary>
    /// Six image slots for the JB box price characters; UpdateJBImage fills them.
    /// </summary>
    private Image[] JBtext = new Image[6];
    #endregion

    private void BXItemInit()
    {
        Transform trans = info[1].transform.GetChild(0).GetChild(0);
        jbBox = trans.GetChild(0).GetChild(5).GetComponent<Button>();
        swBox = trans.GetChild(1).GetChild(5).GetComponent<Button>();
        JB_BZ = trans.GetChild(0).GetChild(6).GetComponent<Button>();
        SW_BZ = trans.GetChild(1).GetChild(6).GetComponent<Button>();

        // Each note button passes its own GameObject name as PopInfoID, so those object names act
        // as the keys POPInfo receives.
        JB_BZ.onClick.AddListener(() =>
        {
            Variable.PopInfoID = JB_BZ.name;
            MelneLix.Singleton<ZXUIManager>.Instance.OpenPanel<POPInfo>();
        });
        SW_BZ.onClick.AddListener(() =>
        {
            Variable.PopInfoID = SW_BZ.name;
            MelneLix.Singleton<ZXUIManager>.Instance.OpenPanel<POPInfo>();
        });

        // The price slots are children 1..6 of child 4 on the JB box card.
        for (int i = 0; i < 6; i++)
        {
            JBtext[i] = trans.GetChild(0).GetChild(4).GetChild(i + 1).GetComponent<Image>();
        }

        // Price = 1000 × Tools.Fn(Data.OpenBox), and OpenBox rises by one per JB box bought below.
        // If Fn returned 2, the price would be 2000.
        jbNumber = 1000 * Tools.Fn(Data.OpenBox);
        UpdateJBImage(Tools.DoubleToAa(jbNumber));

        jbBox.onClick.AddListener(() => //点击金币宝箱运行的方法
        {
            // Recomputed on each click so the check uses the price for the current OpenBox value.
            jbNumber = 1000 * Tools.Fn(Data.OpenBox);
            // The balance under key "2" is compared with the price, and Goods.SubJB deducts it.
            if (Data.Goods["2"] >= jbNumber)
            {
                if (SanGuoStatistics.Ins != null)
                {
                    SanGuoStatistics.Ins.OnEvent("购买：金币宝箱");
                }
                // The reward popup opens before the deduction; both happen only after the balance
                // check passes.
                JB_Box_Open();
                Goods.SubJB(jbNumber);
                UIManager.Ins.UpdateJB();           //在下方

                // Increment, save, then recompute and redraw, so the display already shows the
                // next box's price.
                Data.OpenBox++;
                Singleton<ZXSaveManager>.Instance.SaveAll();
                jbNumber = 1000 * Tools.Fn(Data.OpenBox);
                UpdateJBImage(Tools.DoubleToAa(jbNumber));

                // Only this button is disabled, but Itime re-enables both. The coroutine is
                // started by name, so the string must match the method name.
                jbBox.enabled = false;
                StartCoroutine("Itime");
            }
            else
            {
                UIManager.Ins.Hint("金币不足");
            }
        });
        swBox.onClick.AddListener(() => //点击声望宝箱运行的方法
        {
            // The balance under key "3" must cover the 300 SW box price. This price does not
            // change, so nothing is redrawn.
            if (Data.Goods["3"] >= swNumber)
            {
                if (SanGuoStatistics.Ins != null)
                {
                    SanGuoStatistics.Ins.OnEvent("购买：声望宝箱");
                }
                SW_Box_Open();
                
                Goods.SubSW(swNumber);
                UIManager.Ins.UpdateSW();           //在下方
                Singleton<ZXSaveManager>.Instance.SaveAll();

                swBox.enabled = false;
                StartCoroutine("Itime");
            }
            else
            {
                UIManager.Ins.Hint("声望不足");
            }
        });
    }

    /// <summary>
    /// 金币宝箱
    /// </summary>
    private void JB_Box_Open()
    {
        // POPAward.Ins is read right after OpenPanel, so the opened panel must have set its
        // instance by then. The two Play arguments are swapped in SW_Box_Open, and each box
        // reports its own quest id.
        MelneLix.Singleton<ZXUIManager>.Instance.OpenPanel<POPAward>();
        POPAward.Ins.Play("1", "2", false);
        QusetManager.Ins.Completed(5);   //金币宝箱任务
    }
    /// <summary>
    /// 声望宝箱
    /// </summary>
    private void SW_Box_Open()
    {
        MelneLix.Singleton<ZXUIManager>.Instance.OpenPanel<POPAward>();
        POPAward.Ins.Play("2", "1", false);
        QusetManager.Ins.Completed(6);   //声望宝箱任务
    }

    private IEnumerator Itime()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the 0.5 s lock holds even while the
        // game is paused.
        yield return new WaitForSecondsRealtime(0.5f);
        swBox.enabled = true;
        jbBox.enabled = true;
    }

    /// <summary>
    /// Draws a price string with one sprite per character. Up to six characters are shown; unused
    /// slots are hidden and any characters past six are dropped. For example, "12.5" uses slots
    /// 0..3 and hides slots 4 and 5.
    /// </summary>
    public void UpdateJBImage(string jbStr)
    {
        for (int i = 0; i < JBtext.Length; i++)
        {
            if (i < jbStr.Length)
            {
                string str = jbStr[i].ToString();
                // A new Regex is built for each character; on a one-character string it matches
                // only a decimal digit.
                Regex reg = new Regex("^[0-9]+$");
                if (reg.Match(str).Success)
                {
                    JBtext[i].sprite = Variable.NumImage_JBBox[int.Parse(jbStr[i].ToString())];
                }
                else if (jbStr[i] == '.')
                {
                    JBtext[i].sprite = Resources.Load<Sprite>("assetbundles/Textures/number_1");
                }
                else
                {
                    // Any character that is neither a digit nor '.' indexes NumImage_JBBox_0 with
                    // CharToNum minus one, so CharToNum must return at least 1 for those
                    // characters.
                    JBtext[i].sprite = Variable.NumImage_JBBox_0[Tools.CharToNum(jbStr[i]) - 1];
                }
                JBtext[i].gameObject.SetActive(true);
            }
            else
            {
                JBtext[i].gameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        // ADTime is set in SWItemInit during Awake, so this block runs every frame after that.
        if (ADTime != null)
        {
            if (Data.AD_SW_CD > 0)
            {
                // ADInfo.activeSelf works as the state flag: widgets are toggled and the button
                // sprite is reloaded only on a change between cooldown and ready. The countdown
                // text itself is refreshed every frame while AD_SW_CD > 0.
                if (ADInfo.activeSelf)                                                                                   //未启用动画状态
                {
                    ADInfo.SetActive(false);                                                                                //播放情况下关闭提示文本
                    ADTime.gameObject.SetActive(true);                                                                   //播放情况下该事件运行
                    swADImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
                }
                ADTime.text = Tools.CDText(Data.AD_SW_CD);                                                               //倒计时运行
            }
            else
            {
                if (!ADInfo.activeSelf)                                                                                  //未启用动画状态
                {
                    ADInfo.SetActive(true);                                                                                 //播放情况下开启提示文本
                    ADTime.gameObject.SetActive(false);                                                                  //播放情况下该事件不运行
                    swADImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
                }
            }
        }

        // Each purchased feature hides its badge and note objects. The activeSelf checks skip
        // redundant SetActive calls. These fields must have been found by SWItemInit for any flag
        // that is true.
        if(Data.isPayAutomatAtt)
        {
            if(AttObj.activeSelf)
            {
                AttObj.SetActive(false);
            }
            if(AttBZ.activeSelf)
            {
                AttBZ.SetActive(false);
            }
        }
        if(Data.isPayAutomatSkill)
        {
            if (SkillObj.activeSelf)
            {
                SkillObj.SetActive(false);
            }
            if (SkillBZ.activeSelf)
            {
                SkillBZ.SetActive(false);
            }
        }
        if(Data.isPaySpikAD)
        {
            if (SpikADObj.activeSelf)
            {
                SpikADObj.SetActive(false);
            }
            if (SpikADBZ.activeSelf)
            {
                SpikADBZ.SetActive(false);
            }
            // Once ad skipping is bought, the ad item's caption switches to the Spik version.
            if(SWADItem_TextImg.activeSelf)
            {
                SWADItem_TextImg.SetActive(false);
            }
            if(!SWADItem_TextImg_Spik.activeSelf)
            {
                SWADItem_TextImg_Spik.SetActive(true);
            }
        }
    }

    private void SWItemInit()
    {
        // In the SW content, child 0 is the clone template and child 1 is the ad item; clones are
        // appended after them.
        swContent = info[2].transform.GetChild(0).GetChild(0);

        #region 广告商店
        swAD = swContent.GetChild(1).GetChild(3).GetComponent<Button>();
        swADImage = swContent.GetChild(1).GetChild(3).GetComponent<Image>();
        ADInfo = swAD.transform.GetChild(0).gameObject;
        ADTime = swAD.transform.GetChild(1).GetComponent<Text>();
        // Same two states as Update, applied once at build time so the first frame is already
        // correct.
        if (Data.AD_SW_CD > 0)
        {
            ADInfo.SetActive(false);                                                                                //播放情况下关闭提示文本
            ADTime.gameObject.SetActive(true);                                                                      //播放情况下该事件运行
            swADImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
        }
        else
        {
            ADTime.gameObject.SetActive(false);                                                                     //播放情况下该事件不运行
            ADInfo.SetActive(true);                                                                                 //播放情况下开启提示文本
            swADImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
        }

        swContent.GetChild(1).GetChild(4).gameObject.SetActive(false);

        // The reward label uses fixed digit sprites rather than drawing ADSWNumber. When the value
        // is 50, only the second image is shown, with sprite 5. Otherwise the two images get
        // sprites 1 and 0.
        if (Const.ADSWNumber == 50)
        {
            swContent.GetChild(1).GetChild(1).GetChild(1).GetComponent<Image>().sprite = Variable.NumImage_SW[5];
            swContent.GetChild(1).GetChild(1).GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            swContent.GetChild(1).GetChild(1).GetChild(1).GetComponent<Image>().sprite = Variable.NumImage_SW[0];
            swContent.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite = Variable.NumImage_SW[1];
        }
         
        SWADItem_TextImg = swContent.GetChild(1).GetChild(2).GetChild(0).gameObject;
        SWADItem_TextImg_Spik = swContent.GetChild(1).GetChild(2).GetChild(1).gameObject;
        SWADItem_TextImg_Spik.SetActive(false);
        swAD.onClick.AddListener(() =>
        {
            // In the Windows editor a click only logs an error and runs no ad logic.
            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                Debug.LogError("正式包，禁止测试！");
            }
            else
            {
                // The ad can run only while the daily count is below Const.ADMaxNumber and the
                // cooldown has reached zero. If ad skipping is bought, SpikAD grants the reward
                // with no ad.
                if (Data.ShowADSW < Const.ADMaxNumber && Data.AD_SW_CD <= 0)
                {
                   if(Data.isPaySpikAD)                                     
                   {
                        SpikAD();                                           //付费后跳过广告
                   }
                   else
                   {
                        // Variable.AD is set to 2 before the ad is shown; SpikAD sets it to -1
                        // instead.
                        Variable.AD = 2;
                        SanGuoSDK.Ins.ShowAD();                             //免费看广告
                    }
                }
                else if (Data.ShowADSW >= Const.ADMaxNumber)
                {
                    UIManager.Ins.Hint("今日已达上限");
                }
                else
                {
                    UIManager.Ins.Hint("暂不可用");
                }
            }
        });
        #endregion

        #region 声望充值内容
        #region 按钮初始化
        // Each row of Const.swInfo_1 becomes one clone. Column 0 holds the SW amount and column 1
        // the price, both shown as digit images.
        swNumberText = new Image[Const.swInfo_1.GetLength(0), 5];
        swRmbText = new Image[Const.swInfo_1.GetLength(0), 3];
        yuanJia = new Image[Const.swInfo_1.GetLength(0), 3];
        swPay = new Button[Const.swInfo_1.GetLength(0)];
        #endregion

        #region 克隆
        swGo = swContent.GetChild(0).gameObject;
        for (int i = 0; i < Const.swInfo_1.GetLength(0); i++)
        {
            // Clones are appended after the existing children, so the ad item keeps index 1 while
            // the clones are built.
            GameObject go = Instantiate(swGo, swContent);
            // The row index is stored in the name, and the pay listener parses it back.
            go.name = i.ToString();
            for (int j = 0; j < swNumberText.GetLength(1); j++)
            {
                swNumberText[i, j] = go.transform.GetChild(1).GetChild(j).GetComponent<Image>();
            }
            for (int j = 0; j < swRmbText.GetLength(1); j++)
            {
                swRmbText[i, j] = go.transform.GetChild(2).GetChild(j + 2).GetComponent<Image>();
                yuanJia[i, j] = go.transform.GetChild(5).GetChild(0).GetChild(j + 1).GetComponent<Image>();
            }
            swPay[i] = go.transform.GetChild(3).GetComponent<Button>();

            // An empty swInfo_2 entry hides the clone's child 4 badge; any other text is written
            // into it.
            if (Const.swInfo_2[i] == string.Empty)         //首次购买时则不显示
            {
                go.transform.GetChild(4).gameObject.SetActive(false);
            }
            else                                            //反则显示第几次购买
            {
                go.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = Const.swInfo_2[i];
            }
            if (Const.swInfo_4[i] == string.Empty)         //不为指定文本则不显示
            {
                go.transform.GetChild(6).gameObject.SetActive(false);
                go.transform.GetChild(7).gameObject.SetActive(false);
            }
            else                                            //反则显示图片
            {
                go.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = Const.swInfo_4[i];
                // The exact label text decides which feature's badge and note objects are stored
                // for Update. Each note opens POPInfo with its own fixed key.
                if(Const.swInfo_4[i]== "解锁自动点击敌军")
                {
                    AttObj = go.transform.GetChild(6).gameObject;
                    AttBZ = go.transform.GetChild(7).gameObject;
                    AttBZ.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Variable.PopInfoID = "SWInfo1";
                        Singleton<ZXUIManager>.Instance.OpenPanel<POPInfo>();
                    });
                }
                else if(Const.swInfo_4[i] == "解锁自动释放武将技能")
                {
                    SkillObj = go.transform.GetChild(6).gameObject;
                    SkillBZ = go.transform.GetChild(7).gameObject;
                    SkillBZ.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Variable.PopInfoID = "SWInfo2";
                        Singleton<ZXUIManager>.Instance.OpenPanel<POPInfo>();
                    });
                }
                else if(Const.swInfo_4[i] == "解锁自动跳过广告")
                {
                    SpikADObj = go.transform.GetChild(6).gameObject;
                    SpikADBZ = go.transform.GetChild(7).gameObject;
                    SpikADBZ.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Variable.PopInfoID = "SWInfo3";
                        Singleton<ZXUIManager>.Instance.OpenPanel<POPInfo>();
                    });
                }
            }

            // Picks how many of the five slots to use from the amount. For 2000, the fourth branch
            // hides slot 0 and sets slots 1..4 to 2, 0, 0, 0. Amounts of 100000 or more match no
            // branch and keep the template sprites.
            if (Const.swInfo_1[i, 0] < 10)
            {
                swNumberText[i, 0].gameObject.SetActive(false);
                swNumberText[i, 1].gameObject.SetActive(false);
                swNumberText[i, 2].gameObject.SetActive(false);
                swNumberText[i, 3].gameObject.SetActive(false);
                swNumberText[i, 4].sprite = Variable.NumImage_SW[Const.swInfo_1[i, 0]];
            }
            else if (Const.swInfo_1[i, 0] < 100)
            {
                swNumberText[i, 0].gameObject.SetActive(false);
                swNumberText[i, 1].gameObject.SetActive(false);
                swNumberText[i, 2].gameObject.SetActive(false);
                swNumberText[i, 3].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 10) % 10];
                swNumberText[i, 4].sprite = Variable.NumImage_SW[Const.swInfo_1[i, 0] % 10];
            }
            else if (Const.swInfo_1[i, 0] < 1000)
            {
                swNumberText[i, 0].gameObject.SetActive(false);
                swNumberText[i, 1].gameObject.SetActive(false);
                swNumberText[i, 2].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 100) % 10];
                swNumberText[i, 3].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 10) % 10];
                swNumberText[i, 4].sprite = Variable.NumImage_SW[Const.swInfo_1[i, 0] % 10];
            }
            else if (Const.swInfo_1[i, 0] < 10000)
            {
                swNumberText[i, 0].gameObject.SetActive(false);
                swNumberText[i, 1].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 1000) % 10];
                swNumberText[i, 2].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 100) % 10];
                swNumberText[i, 3].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 10) % 10];
                swNumberText[i, 4].sprite = Variable.NumImage_SW[Const.swInfo_1[i, 0] % 10];
            }
            else if (Const.swInfo_1[i, 0] < 100000)
            {
                swNumberText[i, 0].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 10000) % 10];
                swNumberText[i, 1].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 1000) % 10];
                swNumberText[i, 2].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 100) % 10];
                swNumberText[i, 3].sprite = Variable.NumImage_SW[(Const.swInfo_1[i, 0] / 10) % 10];
                swNumberText[i, 4].sprite = Variable.NumImage_SW[Const.swInfo_1[i, 0] % 10];
            }

            // The price uses at most three slots. For 30, slot 0 is hidden, slot 1 gets 3 and slot
            // 2 gets 0.
            if (Const.swInfo_1[i, 1] < 10)
            {
                swRmbText[i, 0].gameObject.SetActive(false);
                swRmbText[i, 1].gameObject.SetActive(false);
                swRmbText[i, 2].sprite = Variable.NumImage_RMB[Const.swInfo_1[i, 1]];
            }
            else if (Const.swInfo_1[i, 1] < 100)
            {
                swRmbText[i, 0].gameObject.SetActive(false);
                swRmbText[i, 1].sprite = Variable.NumImage_RMB[(Const.swInfo_1[i, 1] / 10) % 10];
                swRmbText[i, 2].sprite = Variable.NumImage_RMB[Const.swInfo_1[i, 1] % 10];
            }
            else if (Const.swInfo_1[i, 1] < 1000)
            {
                swRmbText[i, 0].sprite = Variable.NumImage_RMB[(Const.swInfo_1[i, 1] / 100) % 10];
                swRmbText[i, 1].sprite = Variable.NumImage_RMB[(Const.swInfo_1[i, 1] / 10) % 10];
                swRmbText[i, 2].sprite = Variable.NumImage_RMB[Const.swInfo_1[i, 1] % 10];
            }

            // A zero original price hides the whole group two levels above the digit images. The
            // digit code below still runs, on hidden images.
            if (Const.swInfo_3[i] == 0)
            {
                yuanJia[i, 0].transform.parent.parent.gameObject.SetActive(false);
            }
            if (Const.swInfo_3[i] < 10) //10以下
            {
                yuanJia[i, 0].gameObject.SetActive(false);
                yuanJia[i, 1].gameObject.SetActive(false);
                yuanJia[i, 2].sprite = Variable.NumberImage_YuanJia[Const.swInfo_3[i]];
            }
            else if (Const.swInfo_3[i] < 100)   //10以上、100以下
            {
                yuanJia[i, 0].gameObject.SetActive(false);
                yuanJia[i, 1].sprite = Variable.NumberImage_YuanJia[(Const.swInfo_3[i] / 10) % 10];
                yuanJia[i, 2].sprite = Variable.NumberImage_YuanJia[Const.swInfo_3[i] % 10];
            }
            else if (Const.swInfo_3[i] < 1000)   //100以上、1000以下
            {
                yuanJia[i, 0].sprite = Variable.NumberImage_YuanJia[(Const.swInfo_3[i] / 100) % 10];
                yuanJia[i, 1].sprite = Variable.NumberImage_YuanJia[(Const.swInfo_3[i] / 10) % 10];
                yuanJia[i, 2].sprite = Variable.NumberImage_YuanJia[Const.swInfo_3[i] % 10];
            }

            // go is declared inside the loop, so each listener keeps its own clone and row. The
            // product id is built from the amount, for example "sanguo_sw_2000" for a 2000 row.
            swPay[i].onClick.AddListener(() =>
            {
                Log.E("购买声望");
                SanGuoSDK.Ins.OnPay(Const.swInfo_1[int.Parse(go.name), 1], Const.swInfo_1[int.Parse(go.name), 0] + "声望", "游戏货币", "sanguo_sw_" + Const.swInfo_1[int.Parse(go.name), 0]);
            });
        }
        // Destroy takes effect at the end of the frame, after every clone has been made from the
        // template; the clones are separate objects and remain.
        Destroy(swGo);
        #endregion
        #endregion
    }
    /// <summary>
    /// Grants the ad reward directly. It still counts toward the daily cap and sets AD_SW_CD to
    /// 3600, which Update then counts down.
    /// </summary>
    private void SpikAD()
    {
        Goods.AddSW(Const.ADSWNumber);
        UIManager.Ins.Hint($"{Const.ADSWNumber}声望");
        Variable.AD = -1;
        Data.ShowADSW++;
        Data.AD_SW_CD = 3600;
    }

    /// <summary>
    /// Callback after an SW purchase. sID is the SW amount as a decimal string, and int.Parse
    /// throws on anything else.
    /// </summary>
    public void PaySW(string sID)
    {
        UIManager.Ins.Hint("购买成功：声望+" + sID);
        Goods.AddSW(int.Parse(sID));

        if (SanGuoStatistics.Ins != null)
        {
            SanGuoStatistics.Ins.OnEvent("充值：" + sID + "声望");
        }
        // Finds the row with this amount to report its price. If no row matches, j stays 0 and row
        // 0's price is reported.
        int j = 0;
        for (int i = 0; i < Const.swInfo_1.GetLength(0); i++)
        {
            if (Const.swInfo_1[i,0] == int.Parse(sID))
            {
                j = i;
                break;
            }
        }
        if (SanGuoStatistics.Ins != null)
        {
            SanGuoStatistics.Ins.OnChargeRequest(sID + "声望", Const.swInfo_1[j, 1]);
        }

        // Feature unlocks are keyed by the amount string. Each sets both the purchased flag and
        // the matching enabled flag.
        if (sID=="2000")       //5元自动点击敌军
        {
            Data.isPayAutomatAtt = true;
            Data.isAutomatAtt = true;
        }
        else if (sID == "8800")     //30元自动释放武将技能
        {
            Data.isPayAutomatSkill = true;
            Data.isAutomatSkill = true;
            // Refreshes an open combat panel so the newly bought feature applies at once.
            if (UICombat.Ins!=null)
            {
                UICombat.Ins.ASInit();
            }
        }
        else if(sID=="5000")        //18元跳过广告
        {
            // SetTestObj runs only on the first ad-skip purchase, because the flag is tested
            // before it is set.
            if(!Data.isPaySpikAD)
            {
                if(POPOffLine.Ins)
                {
                    POPOffLine.Ins.SetTestObj();
                }
            }
            Data.isPaySpikAD = true;
        }
        // A single save after the currency grant and any feature flags, so all of them are
        // persisted together.
        Singleton<ZXSaveManager>.Instance.SaveAll();
    }
    #endregion
}
