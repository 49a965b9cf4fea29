/*
 * Daily prize-wheel popup. Awake builds one dial slot per Const.LotteryAwardInfo entry, each
 * turned 45 degrees further than the last. Play runs only while some slot is still unwon,
 * Variable.lotteryTime has reached zero and Data.lotteryAddNumber is 1; it picks a slot with
 * GetAwardIndex and spins the dial with DOTween so that it stops on that slot. PlayEnd blinks the
 * pointer, grants the prize, records the slot, clears the draw flag, starts the cooldown and
 * saves. Update and ShouAnim drive the blinking button and the first-time hand hint while a draw
 * is ready.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MelneLix;
using UnityEngine;
using UnityEngine.UI;

public class POPLottery : UIBase
{
    public static POPLottery Ins;
    private GameObject dial;
    private GameObject ponter;
    private List<Text> txt_awNumList;
    private CanvasGroup img_btnBG;      //开始抽奖按钮背景
    private GameObject go_shou;
    /// <summary>
    /// This is 1 once the player has drawn, persisted in PlayerPrefs; 0 means the hand hint is
    /// still due.
    /// </summary>
    private int isShouShow;
    private Text txt_lotteryNumberSY;   //剩余数量文本
    private Text txt_lotteryNumberJL;   //奖励次数
    private Text txt_lotteryTime;       //抽奖时间
    private Text txt_lotteryTimeInfo;   //信息
    /// <summary>
    /// True from the start of a spin until the prize is granted; it blocks closing, a second Play
    /// and the button blink.
    /// </summary>
    private bool isPlay = false;
    /// <summary>
    /// Zero-based slot of the current draw, set in Play and read by PlayEnd and GetAward.
    /// </summary>
    private int awIndex;//奖励索引

    private Ease mode;//缓存方式
    /// <summary>
    /// Keeps the hand ping-pong running; Play clears it so the loop stops after its current move.
    /// </summary>
    private bool isMove_0 = false;
    /// <summary>
    /// Direction flag for the button blink: 0 while fading in, 1 while fading out.
    /// </summary>
    private float btnImageA;
    void Awake()
    {
        txt_awNumList = new List<Text>();
        Transform content = transform.Find("Contents");

        //大转盘
        dial = content.Find("Img_Dial").gameObject;
        Transform item = null;
        GameObject goodsItem = dial.transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < Const.LotteryAwardInfo.Length; i++)
        {
            // The first '|' field is the goods ID; the shown amount comes from
            // Tools.GetLottertAwardNumber by slot index.
            string[] _strArr = Const.LotteryAwardInfo[i].Split('|');
            item = Instantiate(goodsItem, dial.transform.GetChild(0)).transform;
            // Slot i is turned -45*i degrees about z, so neighbouring slots sit 45 degrees apart.
            item.rotation = Quaternion.Euler(Vector3.back * 45 * i);
            item.Find("Img_GoodsImg").GetComponent<Image>().sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(_strArr[0] + "X"));
            Text text = item.Find("Txt_Number").GetComponent<Text>();
            text.text = string.Format("x{0}", Tools.DoubleToAa(Tools.GetLottertAwardNumber(i)));

            txt_awNumList.Add(text);
        }

        // The template is removed after cloning so it does not show as an extra slot.
        Destroy(goodsItem);

        //指针
        ponter = content.Find("Ponter").gameObject;
        ponter.SetActive(false);

        //剩余抽奖
        txt_lotteryNumberSY = content.Find("Txt_LotteryNumberSY").GetComponent<Text>();
        txt_lotteryNumberJL = content.Find("Txt_LotteryNumberJL").GetComponent<Text>();
        txt_lotteryTime = content.Find("Txt_Time").GetComponent<Text>();
        txt_lotteryTimeInfo = txt_lotteryTime.transform.GetChild(0).GetComponent<Text>();

        //Play 按钮
        content.Find("Btn_Play").GetComponent<Button>().onClick.AddListener(Play);
        img_btnBG = content.Find("Btn_Play").Find("Img_btnBG").GetComponent<CanvasGroup>();
        img_btnBG.alpha = 0;
        go_shou = content.Find("Btn_Play").Find("Img_shou").gameObject;
        go_shou.SetActive(false);

        //关闭
        content.Find("Btn_ClosePanel").GetComponent<Button>().onClick.AddListener(() =>
         {
             // Closing is ignored while a spin is in progress.
             if (!isPlay)
             {
                 ZXUIManager.Instance.ClosePanel<POPLottery>(false);
             }
         });
    }

    //设置奖励图标数量信息
    private void SetAwardItemInfo()
    {
        for (int i = 0; i < txt_awNumList.Count; i++)
        {
            // Amounts are recomputed from the slot index on each reopen, since Awake set them only
            // once.
            txt_awNumList[i].text = string.Format("x{0}", Tools.DoubleToAa(Tools.GetLottertAwardNumber(i)));
        }
    }

    private void OnEnable()
    {
        if (SanGuoStatistics.Ins)
            SanGuoStatistics.Ins.OnEvent("UI:抽奖");
        // Ins is still null on the first enable because Start has not run yet, and Awake has
        // already filled the amounts.
        if (Ins)
            SetAwardItemInfo();
    }

    //开始
    private void Start()
    {
        Ins = this;
        // GetInt returns 0 for a missing key, so a new player counts as never having drawn.
        isShouShow = PlayerPrefs.GetInt("isShouShow");
        if (Data.lotteryAddNumber == 1)
        {
            UpdateTextTime("可抽奖");
        }
        else
        {
            UpdateTextTime();
        }

        // A returning player never sees the hint; ShouAnim checks isShouShow first, so the
        // destroyed object is not touched later.
        if (isShouShow == 1)
        {
            Destroy(go_shou);
        }
        else//表示没有玩过
        {
            ShouAnim();
        }
    }

    //刷新抽奖时间文本
    public void UpdateTextTime(string cdStr = "")
    {
        // GetAwardIndex skips slots already won, so once the list holds as many entries as there
        // are slots, no draw is left.
        if (Data.lotteryAwardList.Count == Const.LotteryAwardInfo.Length)
        {
            txt_lotteryNumberJL.text = "抽奖结束，明日请早";
            txt_lotteryTime.text = "00:00";
            txt_lotteryNumberSY.text = "抽0次";
        }
        else
        {
            txt_lotteryNumberJL.text = "奖励抽奖次数1次";
            txt_lotteryTime.text = cdStr;
            txt_lotteryNumberSY.text = string.Format("抽{0}次", Data.lotteryAddNumber);
        }

        // '可抽奖' sets the info line to '左边'; any other text except '再玩', including the default
        // empty one, sets it to '再玩'.
        if (cdStr == "可抽奖")
        {
            txt_lotteryTimeInfo.text = "左边";
        }
        else if (cdStr != "再玩")
        {
            txt_lotteryTimeInfo.text = "再玩";
        }

        // Runs on every refresh so the hand hint can start as soon as a draw becomes ready.
        ShouAnim();
    }

    //抽奖
    private void Play()
    {
        if (Data.lotteryAwardList.Count != Const.LotteryAwardInfo.Length)
        {
            if (Variable.lotteryTime <= 0 && Data.lotteryAddNumber == 1)
            {
                if (!isPlay)
                {
                    // The first draw ends the hint for good: the flag is persisted and the
                    // ping-pong loop is told to stop.
                    if (isShouShow == 0)
                    {
                        isShouShow = 1;
                        PlayerPrefs.SetInt("isShouShow", isShouShow);
                        isMove_0 = false;
                        go_shou.SetActive(false);
                    }
                    if (UIHome.Ins)
                    {
                        UIHome.Ins.dian_ZXCJ.SetActive(false);
                    }

                    awIndex = GetAwardIndex();//设置本次抽出的奖励
                    Log.L("奖励" + awIndex + "：" + Const.LotteryAwardInfo[awIndex]);

                    // Ending at -3600 + 45*awIndex makes ten full backward turns and cancels slot
                    // awIndex's own -45*awIndex turn; e.g. awIndex 3 ends at -3465, that is 135
                    // degrees, and slot 3 sits at -135 + 135 = 0.
                    int addRotate = 45 * awIndex;
                    // The button blink is reset here, and Update leaves it alone while isPlay is
                    // true.
                    img_btnBG.alpha = 0;
                    //大转盘转动后，调用中奖反应
                    dial.transform.DORotate(Vector3.forward * (-3600 + addRotate), 8, RotateMode.FastBeyond360).SetEase(mode).SetUpdate(true)
                        .onComplete = PlayEnd;

                    ponter.SetActive(false);
                    isPlay = true;
                }
            }
            else
            {
                UIManager.Ins.Hint("时间未到");
            }
        }
        else
        {
            UIManager.Ins.Hint("抽奖结束，明日请早");
        }
    }

    //Play后
    private void PlayEnd()
    {
        ponter.SetActive(true);
        // Each step tweens the scale to one over a fixed time and uses its completion to show or
        // hide the pointer, giving an on-off-on-off blink before the prize.
        Tween tw = ponter.transform.DOScale(Vector3.one, 0.2f);
        tw.SetUpdate(true);
        tw.onComplete = () =>
        {
            ponter.SetActive(false);
            Tween _tw = ponter.transform.DOScale(Vector3.one, 0.2f);
            _tw.SetUpdate(true);
            _tw.onComplete = () =>
            {
                ponter.SetActive(true);
                tw = ponter.transform.DOScale(Vector3.one, 0.2f);
                tw.onComplete = () =>
                {
                    ponter.SetActive(false);
                    _tw = ponter.transform.DOScale(Vector3.one, 0.2f);
                    _tw.SetUpdate(false);
                    ponter.transform.DOScale(Vector3.one, 0.1f).onComplete = () =>
                    {
                        // After the prize, the slot is recorded so GetAwardIndex will not offer it
                        // again, the draw counter moves to the next row of
                        // Const.LotteryAwardIndex, and lotteryAddNumber 0 disables Play, the blink
                        // and the hint until it is set back to 1.
                        GetAward();
                        isPlay = false;
                        Data.lotteryAwardList.Add(awIndex);
                        Data.lotteryNumber++;
                        Data.lotteryAddNumber = 0;
                        UpdateTextTime();
                        SanGuoTime.Ins.SetLotteeryCD();

                        if (UIHome.Ins)
                        {
                            UIHome.Ins.UpdateBtn();
                        }
                        if (SanGuoStatistics.Ins)
                            SanGuoStatistics.Ins.OnEvent("每日抽奖次数：" + Data.lotteryAwardList.Count);
                        ZXSaveManager.Instance.SaveAll();
                    };
                };
            };
        };
    }

    //获取奖励索引
    private int GetAwardIndex()
    {
        // Each draw number has its own 1-based candidate slots; already-won ones are dropped and
        // one of the rest is chosen uniformly. E.g. candidates {2,5,7} with zero-based slot 4 won
        // leave {1,6}, and Random.Range(0, 2) returns 0 or 1.
        int[] arr = Const.LotteryAwardIndex[Data.lotteryNumber];
        List<int> list = new List<int>();
        for (int i = 0; i < arr.Length; i++)
        {
            if (!Data.lotteryAwardList.Exists(x => x == arr[i] - 1))
            {
                list.Add(arr[i] - 1);
            }
        }

        // If every candidate has been won, the list is empty and indexing it throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    //获取奖励
    private void GetAward()
    {
        ZXUIManager.Instance.OpenPanel<POPAward>(UIType.WINDOW);
        string[] _strArr = Const.LotteryAwardInfo[awIndex].Split('|');
        // Goods ID '11' is not added to Goods; POPAward plays its own sequence with fixed
        // arguments instead.
        if (_strArr[0] != "11")
        {
            int grade = Tools.GetGoodsGrade(_strArr[0]);
            double number = Tools.GetLottertAwardNumber(awIndex);
            // The popup gets 'id|grade|amount' with the amount formatted by Tools.DoubleToAa,
            // while Goods receives the raw number.
            string awStr = string.Format("{0}|{1}|{2}", _strArr[0], grade, Tools.DoubleToAa(number));

            Goods.AddGoods(_strArr[0], number);
            POPAward.Ins.ShowAward(awStr);
        }
        else
        {
            POPAward.Ins.Play("2", "1", false);
        }
    }

    //关闭界面
    public void ClosePanel()
    {
        // Public form of the close button's guard; a close during a spin is only logged.
        if (!isPlay)
        {
            ZXUIManager.Instance.ClosePanel<POPLottery>(false);
        }
        else
        {
            Log.W("抽奖中 禁止退出！！！");
        }
    }

    private void OnGUI()
    {
    }

    //手指提示动画
    private void ShouAnim()
    {
        // Starts the hint only for a first-time player with a draw ready, and only once, since
        // isMove_0 stays true while the loop runs.
        if (isShouShow == 0 && !isMove_0 && Data.lotteryAddNumber == 1)
        {
            isMove_0 = true;
            go_shou.SetActive(true);
            // The hand moves between points 1 and 2 world units above the button.
            Move_A_0(new Vector2(img_btnBG.transform.position.x, img_btnBG.transform.position.y + 1), new Vector2(img_btnBG.transform.position.x, img_btnBG.transform.position.y + 2));//移动到指定位置
        }
    }

    /// <summary>
    /// 两个方法组成移动的循环
    /// </summary>
    private void Move_A_0(Vector2 A, Vector2 B)
    {
        // Each leg's completion starts the other leg (0.6 s to A, 0.7 s to B) until isMove_0 is
        // false; SetUpdate(true) makes it independent of Time.timeScale.
        go_shou.transform.DOMove(A, 0.6f).SetUpdate(true).onComplete = () =>
            {
                if (isMove_0)
                    Move_B_0(A, B);
            }; //移动到指定位置
    }

    private void Move_B_0(Vector2 A, Vector2 B)
    {
        go_shou.transform.DOMove(B, 0.7f).SetUpdate(true).onComplete = () =>
            {
                if (isMove_0)
                    Move_A_0(A, B);
            }; //移动到指定位置
    }

    private void Update()
    {
        // The background fades in at 0.7 per second (about 1.4 s) and out at 1 per second, only
        // while a draw is ready and the dial is still.
        if (Data.lotteryAddNumber == 1 && !isPlay)
        {
            //开始抽奖按钮闪烁
            if (btnImageA == 0)
            {
                // The clamp lets alpha land exactly on 1 or 0, so the equality checks can flip the
                // direction.
                img_btnBG.alpha = Mathf.Min(img_btnBG.alpha + Time.unscaledDeltaTime * 0.7f, 1);
                if (img_btnBG.alpha == 1)
                {
                    btnImageA = 1;
                }
            }
            else if (btnImageA == 1)
            {
                img_btnBG.alpha = Mathf.Max(img_btnBG.alpha - Time.unscaledDeltaTime * 1, 0);
                if (img_btnBG.alpha == 0)
                {
                    btnImageA = 0;
                }
            }
        }
    }
}
