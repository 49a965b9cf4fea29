/*
 * Builds and runs the daily sign-in popup: Init clones one template row per QianDaoData entry,
 * UpdateItems restyles those rows from Data.signInDayNumber and Data.isTodayIsOn, and SignIn
 * advances the count, grants that day's reward and refreshes the rows. Each entry is a
 * colon-separated string: the first field is an underscore-joined type and goods key, the second
 * an amount, and the third a goods name for the icon. The row at list index i shows entry i+1. The
 * sign button acts only once the opening animation has fully faded in the info group.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;
using DG.Tweening;

public class POPQianDao : PopUpBase
{
    /// <summary>
    /// Assigned in Start rather than Awake, so OnEnable can tell the first activation, when it is
    /// still null, from later ones.
    /// </summary>
    public static POPQianDao Ins;

    Transform UIBG, Info;
    GameObject itemObj;
    Transform content;
    Text descText;
    Button btn;
    Image btnImg;

    /// <summary>
    /// Parallel lists filled in day order by Init; index i holds the row for day i+1, matching the
    /// loop in UpdateItems.
    /// </summary>
    List<Text> dayTextArr = new List<Text>();
    List<Text> numberTextArr = new List<Text>();
    List<GameObject> isOnObjArr = new List<GameObject>();

    Slider leftBG, rigthBG;
    CanvasGroup infoG;

    void Init()
    {
        UIBG = transform.GetChild(0);
        Info = transform.GetChild(1);

        descText = Info.GetChild(1).GetComponent<Text>();
        content = Info.GetChild(2);
        // The first child of content is a template row; it is cloned once per day and then
        // destroyed, so only the clones remain under content.
        itemObj = Info.GetChild(2).GetChild(0).gameObject;
        btn = Info.GetChild(3).GetComponent<Button>();
        btn.onClick.AddListener(SignIn);
        btnImg = btn.GetComponent<Image>();

        //创建签到界面
        for (int i = 1; i <= DataList.QianDaoData.Count; i++)
        {
            // Entries are read by keys 1 through Count; the third colon field plus "X" is turned
            // into a goods ID for the icon.
            string goodsName = DataList.QianDaoData[i].Split(':')[2] + "X";
            GameObject item = Instantiate(itemObj, content);
            item.name = i.ToString();

            Image img = item.transform.GetChild(0).GetComponent<Image>();
            img.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Img", Const.GoodsID(goodsName));

            Text dayText = item.transform.GetChild(1).GetComponent<Text>();
            Text numberText = item.transform.GetChild(2).GetComponent<Text>();
            GameObject isOn = item.transform.GetChild(3).gameObject;
            dayText.text = "第" + i + "天";
            // UpdateItems fills in the amounts; rows whose amount field is "1" keep this empty
            // text.
            numberText.text = string.Empty;
            dayTextArr.Add(dayText);
            numberTextArr.Add(numberText);
            isOnObjArr.Add(isOn);
        }
        Destroy(itemObj);
        // Runs during Awake, before Start, so the rows already show the current state when OpenUI
        // first plays.
        UpdateItems();

        Info.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate
        {
            ZXUIManager.Instance.ClosePanel<POPQianDao>();
        });
    }
    void Awake()
    {
        // Init must run first, because UIAnimInit reads the UIBG and Info transforms that Init
        // assigns.
        Init();
        UIAnimInit();
    }
    void OnEnable()
    {
        // On the first activation OnEnable runs before Start sets Ins, so only later re-openings
        // refresh and replay here; Start handles the first opening.
        if (Ins != null)
        {
            UpdateItems();
            OpenUI();
        }
    }
    void Start()
    {
        Ins = this;

        OpenUI();
    }



    void UpdateItems()
    {
        //签到项目更新
        for (int i = 0; i < DataList.QianDaoData.Count; i++)
        {
            //签到栏高亮
            if (Data.signInDayNumber == i)
                dayTextArr[i].color = Color.white;
            else
                dayTextArr[i].color = new Color(30f / 255, 71 / 255f, 91 / 255f);
            //签到描述信息
            if (Data.signInDayNumber >= i + 1)
                isOnObjArr[i].SetActive(true);
            else
                isOnObjArr[i].SetActive(false);

            // This text is chosen once at least 7 days are claimed; it comes out the same on every
            // pass of the loop.
            if (Data.signInDayNumber >= 7)
                descText.text = "当你完成一整个周期时，每日奖励会从第8天开始！";
            else
                descText.text = "每日回到游戏中都可获取奖励！如果你错过了1天，奖励将重置从第一天开始！";

            //奖池的数量信息
            string num = DataList.QianDaoData[i + 1].Split(':')[1];
            // An amount of "0" means the value is computed; only the JG and QH types are computed
            // here, and other types leave the text unchanged.
            if (num == "0")
            {
                string info = DataList.QianDaoData[i + 1].Split(':')[0];
                string[] arrs = info.Split('_');
                switch (arrs[0])
                {
                    case "JG":
                    case "QH":
                        double addNum = 0;
                        // Key "1" gives enemy-based merit: 10000 × Tools.GetEnemyJG(), raised to
                        // at least 10,000,000 × times.
                        if (arrs[1] == "1")//领敌方军功
                        {
                            int times = 1;
                            // i is zero-based, so 11 is day 12; SignIn checks the same day as
                            // signInDayNumber == 12 after incrementing, so the multiplier tables
                            // in both methods must stay in step.
                            if (i == 11)//12天
                            {
                                times = 3;
                            }
                            addNum = 10000 * Tools.GetEnemyJG();
                            addNum = Math.Max(addNum, 10000000 * times);
                        }
                        else
                        {
                            int times = 1;
                            if (i == 5)//6天
                            {
                                times = 5;
                            }
                            else if (i == 10)//11天
                            {
                                times = 10;
                            }
                            else if (i == 13)//14天
                            {
                                times = 15;
                            }

                            int nJG = 0;
                            // After a rebirth, while fewer cities are held than in the best run,
                            // progress is measured from that best run: its city levels plus
                            // rebirthMaxlevel. Otherwise it is the current cities plus the current
                            // level.
                            if (Data.rebirthNumber > 0 && Data.occupyNumber < Data.rebirthMaxOccupyNumber)
                            {
                                for (int j = 0; j < Data.rebirthMaxOccupyNumber; j++)
                                {
                                    nJG += DataList.City[j].levelNum;
                                }
                                nJG += Data.rebirthMaxlevel;
                            }
                            else
                            {
                                for (int j = 0; j < Data.occupyNumber; j++)
                                {
                                    nJG += DataList.City[j].levelNum;
                                }
                                nJG += Data.nowLevelOnNumber;

                            }
                            // The level count has a floor of 36. Example: two cleared cities of 10
                            // levels plus level 5 gives 25, which is raised to 36.
                            nJG = Mathf.Max(nJG, 36);

                            // Looks up QiHunData by total level and scales the result by times and
                            // equipment value "2"; a missing key leaves addNum at 0, so the 1000 ×
                            // times floor applies.
                            if (DataList.QiHunData.ContainsKey(nJG))
                            {
                                addNum = times * DataList.QiHunData[nJG] * NewEquipManager.GetValue("2");
                            }
                            addNum = Math.Max(addNum, 1000 * times);
                        }
                        numberTextArr[i].text = Tools.DoubleToAa(addNum);
                        break;
                    default:
                        break;
                }

            }
            else if (num != "1")
            {
                // Any amount other than "0" or "1" is parsed as an integer and shown abbreviated.
                numberTextArr[i].text = Tools.DoubleToAa(int.Parse(num));
            }
        }

        //今日签到状态
        if (Data.isTodayIsOn)
        {
            // With the Button component disabled it stops receiving clicks, and the "off" sprite
            // shows that today is claimed.
            btn.enabled = false;
            btnImg.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "off");
        }
        else
        {
            btn.enabled = true;
            btnImg.sprite = ZXResourceManager.Instance.LoadAsset<Sprite>("assetbundles/Textures/Button", "on");
        }
    }
    void SignIn()
    {
        // Ignores clicks until ITextAnim has brought the info alpha to exactly 1.
        if (infoG.alpha == 1)
        {
            // The date is recorded first; the counter is incremented before UpdateItems so the row
            // just claimed shows as checked and the next row is highlighted.
            SanGuoTime.Ins.SetSignInDate();
            btn.enabled = false;
            Data.signInDayNumber++;
            Data.isTodayIsOn = true;
            UpdateItems();

            // signInDayNumber is now the 1-based day just claimed; it is capped at Count, so
            // claims past the last day keep granting the last entry. Example: with Count 14, day
            // 20 reads entry 14.
            string currentInfo = DataList.QianDaoData[Mathf.Min(DataList.QianDaoData.Count, Data.signInDayNumber)];
            string currentNumber = currentInfo.Split(':')[1];
            string[] arrs = currentInfo.Split(':')[0].Split('_');

            switch (arrs[0])
            {
                case "JB":
                case "JG":
                case "SW":
                case "QH":
                    #region//金币、军功、商城、七魂次数
                    double addNum = 0;
                    // A nonzero amount is a fixed grant of that integer; "0" is computed the same
                    // way as in UpdateItems.
                    if (currentNumber != "0")//固定数量
                    {
                        addNum += int.Parse(currentNumber);
                     }
                    else  //军功、七魂数量
                    {
                        if (arrs[1] == "1")//领敌方军功
                        {
                            int times = 1;
                            if (Data.signInDayNumber == 12)//12天
                            {
                                times = 3;
                            }
                            addNum = 10000 * Tools.GetEnemyJG();
                            addNum = Math.Max(addNum, 10000000 * times);
                        }
                        else
                        {
                            int times = 1;
                            if (Data.signInDayNumber == 6)//6天
                            {
                                times = 5;
                            }
                            else if (Data.signInDayNumber == 11)//11天
                            {
                                times = 10;
                            }
                            else if (Data.signInDayNumber == 14)//14天
                            {
                                times = 15;
                            }

                            int nJG = 0;
                            if (Data.rebirthNumber > 0 && Data.occupyNumber < Data.rebirthMaxOccupyNumber)
                            {
                                for (int i = 0; i < Data.rebirthMaxOccupyNumber; i++)
                                {
                                    nJG += DataList.City[i].levelNum;
                                }
                                nJG += Data.rebirthMaxlevel;
                            }
                            else
                            {
                                for (int i = 0; i < Data.occupyNumber; i++)
                                {
                                    nJG += DataList.City[i].levelNum;
                                }
                                nJG += Data.nowLevelOnNumber;

                            }
                            nJG = Mathf.Max(nJG, 36);

                            if (DataList.QiHunData.ContainsKey(nJG))
                            {
                                addNum = times * DataList.QiHunData[nJG]* NewEquipManager.GetValue("2");
                            }
                            addNum = Math.Max(addNum, 1000 * times);
                        }
                    }                    
                    // arrs[1] is both the goods key credited here and the switch between
                    // enemy-based and level-based computation above.
                    Data.Goods[arrs[1]] += addNum;

                    //动画播放
                    ZXUIManager.Instance.OpenPanel<POPAward>(UIType.WINDOW);
                    int grade = Tools.GetGoodsGrade(arrs[1]);
                    // The award text takes the form key|grade|abbreviated amount, as passed to
                    // POPAward.ShowAward.
                    string str = arrs[1] + "|" + grade + "|" + Tools.DoubleToAa(addNum);
                    POPAward.Ins.ShowAward(str);
                    #endregion
                    break;
                case "BoxSW":
                case "BoxZB":
                case "BoxCL":
                    ZXUIManager.Instance.OpenPanel<POPAward>(UIType.WINDOW);
                    // Box types hand their key to POPAward.Play instead of crediting Goods here.
                    POPAward.Ins.Play("2", arrs[1], false);
                    break;
                default:
                    break;
            }

            SanGuoStatistics.Ins.OnEvent("签到：第" + Data.signInDayNumber + "天");
        }
    }

    #region UIManager
    void OpenUI()
    {
        // Resets the opening state with both sliders at 0.55 and the info group hidden; IUIAnim
        // then fills the sliders.
        infoG.alpha = 0;
        leftBG.value = rigthBG.value = 0.55f;
        StartCoroutine(IUIAnim(leftBG, rigthBG));
    }

    void UIAnimInit()
    {
        leftBG = UIBG.GetChild(0).GetComponent<Slider>();
        rigthBG = UIBG.GetChild(1).GetComponent<Slider>();

        infoG = Info.GetComponent<CanvasGroup>();
    }
    IEnumerator IUIAnim(Slider s1, Slider s2)
    {
        // Steps 0.025 every 0.01 s of unscaled time, so starting from 0.55 it takes about 18 steps
        // to reach 1. Each step starts a new coroutine instead of looping.
        yield return new WaitForSecondsRealtime(0.01f);
        s1.value += 0.025f;
        s2.value += 0.025f;
        // Once either slider reaches 1, the info group starts to fade in.
        if (s1.value != 1 && s2.value != 1)
        {
            StartCoroutine(IUIAnim(s1, s2));
        }
        else
        {
            StartCoroutine(ITextAnim());
        }
    }
    IEnumerator ITextAnim()
    {
        yield return new WaitForSecondsRealtime(0.01f);
        // Ten steps of 0.1 bring alpha to 1, which lets SignIn act.
        infoG.alpha += 0.1f;
        if (infoG.alpha != 1)
        {
            StartCoroutine(ITextAnim());
        }
    }
    #endregion
}
