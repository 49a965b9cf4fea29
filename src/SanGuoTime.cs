/*
 * Keeps the game's daily clock and its timed counters. Coroutines fetch the current time as text
 * from Const.TimeURL and compare it with the saved logout time to get the seconds spent away.
 * WeeHours turns the fetched time into TimeS, the seconds left until the next midnight; when TimeS
 * runs out, ClearData resets the daily values. Each frame, Update counts down the autosave, ad
 * cooldowns, JBPTime, the x2 speed buff, the time-limited quest and the lottery wait, all on
 * unscaled time. Going to the background records when the player left, and coming back fetches the
 * time again and applies the gap.
 */
using System;
using System.Collections;
using System.Net.NetworkInformation;
using MelneLix;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 三国时间管理器
/// </summary>
public class SanGuoTime : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; ClearData and Update reach this component through it.
    /// </summary>
    public static SanGuoTime Ins;
    /// <summary>
    /// Stays false until WeeHours has computed TimeS, so Update does not treat the default TimeS of
    /// 0 as midnight and wipe daily data on the first frames.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Set when the app goes to the background and cleared on return, so IHTTime only runs after a
    /// recorded pause.
    /// </summary>
    bool isPause;
    /// <summary>
    /// Local clock ticks taken at the moment of pausing; IHTTime turns them into LogoutTime.
    /// </summary>
    long logoutTime;
    /// <summary>
    /// Seconds until the next autosave; 300 is five minutes.
    /// </summary>
    float saveAllCD = 300;
    /// <summary>
    /// 今日结束时间戳
    /// </summary>
    public float TimeS { get; set; }
    /// <summary>
    /// Awake runs before any Start, so Ins is already set when other components' Start methods use
    /// it.
    /// </summary>
    void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        // The first time fetch fills RolloutTime, which WeeHours and the offline calculations
        // depend on.
        StartCoroutine(IGetTime());
        // The date fetches only run once occupyNumber is at least 2 or the player has been reborn.
        if(Data.occupyNumber>=2|| Data.rebirthNumber > 0)
        {
            GetDate();
            GetTodayDate();
        }
    }

    void Update()
    {
        //定时保存
        if (saveAllCD <= 0)
        {
            // The 's' format gives "yyyy-MM-ddTHH:mm:ss". Replacing T with a space produces the
            // "date time" shape that WeeHours splits on ' ' and '-'.
            Data.LogoutTime = System.DateTime.Now.GetDateTimeFormats('s')[0].ToString().Replace("T", " ");
            Singleton<ZXSaveManager>.Instance.SaveAll();
            Log.Time("定时保存");

            // Any overshoot below zero is dropped, so saves happen roughly every 300 unscaled
            // seconds.
            saveAllCD = 300;
        }
        else
        {
            // Unscaled time keeps timers at real speed while ITimeX2 has raised Time.timeScale.
            saveAllCD -= Time.unscaledDeltaTime;
        }

        // Both ad cooldowns only tick while positive, so they can end slightly below zero on their
        // last frame.
        if(Data.AD_SW_CD> 0)
        {
            Data.AD_SW_CD -= Time.unscaledDeltaTime;
        }
        if (Data.AD_MP_CD > 0)
        {
            Data.AD_MP_CD -= Time.unscaledDeltaTime;
        }

        if (isInit)
        {
            if (TimeS <= 0)
            {
                // At midnight, daily data is reset and the shop figure refreshed. TimeS restarts
                // at 86400 (24 × 3600), and today's date is fetched again so the sign-in streak is
                // re-evaluated. Everything is then saved.
                ClearData();
                //刷新聚宝盆数动态字体
                if (UIShop.Ins != null) UIShop.Ins.UpdateJBImage(Tools.DoubleToAa(1000d * Tools.Fn(Data.OpenBox)));
                TimeS = 86400;
                Ins.GetTodayDate();
                Singleton<ZXSaveManager>.Instance.SaveAll();
            }
            else
            {
                TimeS -= Time.unscaledDeltaTime;
            }
        }
        //聚宝盆倒计时
        if (Variable.JBPTime > 0)
        {
            // JBPTime counts down on real time while it is positive.
            Variable.JBPTime -= Time.unscaledDeltaTime;
        }
        else if (Variable.JBPTime == 0 && Variable.dayDiff >= 0 &&Variable.dayDiff<6)//享收一周聚宝盆
        {
            // This runs only when JBPTime is exactly 0 and dayDiff is 0 to 5. A timer that has
            // ticked below zero does not take this branch.
            Tools.JBPInit();
        }

        // The x2 buff, quest and lottery timers run every frame after the daily checks.
        ITimeX2();

        UpdateTimeLimitQuseTimeTxt();
        LotteryTimeCD();
    }
   
    /// <summary>
    /// The request is awaited, then the result is judged by device reachability. With no network,
    /// RolloutTime is cleared, isNet is set false and the fetch retries. On success it stores the
    /// time, computes midnight, refreshes UI and applies the seconds spent offline.
    /// </summary>
    IEnumerator IGetTime()
    {
        WWW www = new WWW(Const.TimeURL);
        // Yielding the WWW suspends the coroutine until the request completes; the loop re-checks
        // isDone.
        while (!www.isDone)
        {
            yield return www;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            Variable.RolloutTime = string.Empty; Variable.isNet = false;

            Log.Time("打开游戏的时间(联网失败)：" + Variable.RolloutTime+"|重新获取");

            // The retry starts a new coroutine. dayDiff is then set to 8, outside the 0 to 5 range
            // Update uses to call JBPInit.
            StartCoroutine(IGetTime());
            //重新获取时间则是新的一天
            Variable.dayDiff = 8;
        }
        else
        {
            Variable.RolloutTime = www.text;
            Log.Time("打开游戏的时间(联网成功)：" +Variable.RolloutTime);
            Variable.isNet = true;
            // WeeHours reads RolloutTime, so it must run after RolloutTime has been assigned.
            WeeHours();
            if (UIHome.Ins != null) UIHome.Ins.UpdateBtn();
            if (Data.occupyNumber >= 2||Data.rebirthNumber> 0)
            {
                Tools.JBPInit();
            }
            if (Data.GuidanceID >= 7 && Data.isGuidance[1])
            {
                // The offline panel opens only once GuidanceID has reached 7 and isGuidance[1] is
                // set.
                Singleton<ZXUIManager>.Instance.OpenPanel<POPOffLine>(UIType.WINDOW);
            }
            //离线收益判定
            TimeSpan ts = Tools.Delta_T(Data.LogoutTime, Variable.RolloutTime);
            // The TimeSpan is flattened to whole seconds, dropping milliseconds. For example, 1
            // day 2 h 3 min 4 s gives 86400 + 7200 + 180 + 4 = 93784.
            float deltaTime = ts.Days * 86400 + ts.Hours * 3600 + ts.Minutes * 60 + ts.Seconds;

            // Time spent offline is taken off the ad cooldowns, so they keep running while the
            // game is closed.
            if (Data.AD_SW_CD > 0)
            {
                Data.AD_SW_CD -= deltaTime;
            }
            if (Data.AD_MP_CD > 0)
            {
                Data.AD_MP_CD -= deltaTime;
            }

            //限时buff 秒数相加
            Data.AddTime_x2_time -= deltaTime;

            //设置限时任务
            if (Data.timeLimitQusetData != null && Data.timeLimitQusetData != string.Empty)
            {
                // Only called when a quest start time is stored, because SetTimeLimitQuseTime
                // measures elapsed time from it.
                SetTimeLimitQuseTime();
            }

            //重新获取抽奖倒计时
            SetLotteeryCD();
        }
    }

    /// <summary>
    /// 凌晨时间戳
    /// </summary>
    public void WeeHours()
    {
        // WeeHours proceeds only when both the logout time and the rollout time are non-empty and
        // non-null. It may reset daily data, then sets TimeS to the seconds until the next
        // midnight and marks the clock as ready.
        try
        {
            if (Data.LogoutTime != string.Empty && Variable.RolloutTime != string.Empty)
            {
                if (Data.LogoutTime != null && Variable.RolloutTime != null)
                {
                    // Both strings are split at the space into date and time, and the date is
                    // split at '-' into year, month and day.
                    string[] dataTime = Data.LogoutTime.Split(' ');
                    string[] dataDay = dataTime[0].Split('-');

                    string[] rolloutTime = Variable.RolloutTime.Split(' ');
                    string[] rolloutDay = rolloutTime[0].Split('-');

                    // A new day is detected when any date field of the logout time is smaller than
                    // the matching field of the rollout time. For example, logout 31/1 and rollout
                    // 1/2: 31 < 1 is false, but 1 < 2 is true, so data is reset.
                    if (int.Parse(dataDay[2]) < int.Parse(rolloutDay[2]) ||int.Parse(dataDay[1]) < int.Parse(rolloutDay[1]) ||int.Parse(dataDay[0]) < int.Parse(rolloutDay[0]))
                    {
                        ClearData();
                        //刷新聚宝盆数动态字体
                        if (UIShop.Ins != null) UIShop.Ins.UpdateJBImage(Tools.DoubleToAa(1000d * Tools.Fn(Data.OpenBox)));
                    }

                    // Tomorrow's date is built by adding one to the day and rolling it over by
                    // hand.
                    int year = int.Parse(rolloutDay[0]);
                    int month = int.Parse(rolloutDay[1]);
                    int day = int.Parse(rolloutDay[2]) + 1;
                    // In 31-day months, day 32 becomes the 1st of the next month. December 31
                    // becomes January 1 of the next year.
                    if (month == 1 || month == 3 || month == 5 || month == 7 || month == 8 || month == 10 || month == 12)
                    {
                        if (day == 32)
                        {
                            day = 1;
                            if(month != 12)
                            {
                                month = int.Parse(rolloutDay[1]) + 1;
                            }
                            else
                            {
                                month = 1;
                                year = int.Parse(rolloutDay[0]) + 1;
                            }
                        }
                    }
                    else if (month == 2 && day == (DateTime.IsLeapYear(year) ? 30 : 29))
                    {
                        day = 1;
                        month = int.Parse(rolloutDay[1]) + 1;
                    }
                    else if (day == 31)
                    {
                        // The remaining 30-day months roll over when the day reaches 31.
                        day = 1;
                        month = int.Parse(rolloutDay[1]) + 1;
                    }

                    // Tomorrow at 0:0:0, with fields written unpadded.
                    string tomTim = year + "-" + month + "-" + day + " " + "0:0:0";

                    TimeSpan ts = Tools.Delta_T(Variable.RolloutTime, tomTim);
                    // TimeS is the gap from login to midnight. A login at 22:30:00 gives 1 h 30
                    // min, which is 5400 seconds.
                    TimeS = ts.Days * 86400 + ts.Hours * 3600 + ts.Minutes * 60 + ts.Seconds;
                    Singleton<ZXSaveManager>.Instance.SaveAll();

                    Log.Time("登入时间：" + Variable.RolloutTime + "|次日凌晨：" + tomTim + "|到凌晨的时间：" + TimeS + "s");

                    // Set only after TimeS holds a real value, which enables the countdown in
                    // Update.
                    isInit = true;
                }
            }
        }
        catch (Exception erro)
        {
            // The error is logged and then rethrown, so the failure still ends the running
            // coroutine.
            Debug.LogError("最初的错误：" + erro);
            throw;
        }
    }

    /// <summary>
    /// Daily reset, called from Update at midnight and from WeeHours when a new day is found. It
    /// sets OpenBox back to 1, zeroes the ad counters and cooldowns, clears the lottery counters
    /// and awards, restarts the lottery wait, hides the home red dots and clears the quest manager.
    /// </summary>
    void ClearData()
    {
        Data.OpenBox = 1;
        Data.ShowADSW = Data.ShowADMP = 0;
        Data.AD_MP_CD = Data.AD_SW_CD = 0;

        //金币鹅卵石和粮草补充次数还原
        Data.lotteryAddNumber = Data.lotteryNumber = 0;
        Data.lotteryAwardList.Clear();
        // This runs after the counters are zeroed, so with lotteryNumber 0 the first entry of
        // LotteryTimeInfo is used whenever lotteryTime is not positive.
        Ins.SetLotteeryCD();

        if (UIHome.Ins) UIHome.Ins.dian_ZXCJ.SetActive(false);
        //第二个主线结束次日UI主界面会显示主线红点预计作废
        QusetManager.Ins.Claer();
        if (UIHome.Ins) UIHome.Ins.dian_RW.SetActive(false);
    }
    /// <summary>
    /// 暂停
    /// </summary>
    /// <param name="pause"></param>
    void OnApplicationPause(bool pause)
    {
        // LotteryTimeCD reads this to halt the lottery countdown while the app is in the
        // background.
        Variable.isPause = pause;

        if (pause)//后台
        {
            // Network time is requested at the moment of leaving, and local ticks are recorded
            // alongside it.
            StartCoroutine(GetData());
            logoutTime = DateTime.Now.Ticks;
            isPause = true;
            //记录暂停时间
            Singleton<ZXSaveManager>.Instance.SaveAll();
        }
        else//前台
        {
            // Only a pause recorded in this session triggers the resume work.
            if (isPause)
            {
                StartCoroutine(IHTTime());
                isPause = false;
            }
        }
    }
    /// <summary>
    /// Filled by GetData. It is empty while the request is pending, null on a request error, and
    /// holds the response text on success.
    /// </summary>
    string data = string.Empty;
    IEnumerator GetData()
    {
        data = string.Empty;
        WWW www = new WWW(Const.TimeURL);
        yield return www;

        if (www.error != null)
        {
            data = null;
        }
        else
        {
            data = www.text;
            Debug.Log("切后台时间：" + data);
        }
    }
    /// <summary>
    /// Runs on returning from the background. It retries while offline, closes an open offline
    /// panel, stores the new time and rebuilds LogoutTime. It then measures the time away and
    /// applies it to the panels, JBPInit, buffs, cooldowns, the quest and the lottery.
    /// </summary>
    IEnumerator IHTTime()
    {
        WWW www = new WWW(Const.TimeURL);
        while (!www.isDone)
        {
            yield return www;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            StartCoroutine(IHTTime());
            Log.Time("(后台放回时间)联网失败，重新获取中...");
        }
        else
        {
            data = null;
            if (POPOffLine.Ins != null && POPOffLine.Ins.gameObject.activeSelf)
            {
                Singleton<ZXUIManager>.Instance.ClosePanel<POPOffLine>(false);
            }

            Variable.RolloutTime = www.text;
            if (data != string.Empty && data != null)
            {
                Data.LogoutTime = data.Replace("\n", string.Empty);
                data = null;
            }
            else
            {
                // LogoutTime is rebuilt from the ticks recorded on pause, or from now if none were
                // recorded, in "yyyy-MM-dd HH:mm:ss" form.
                try
                {
                    if (logoutTime == 0)
                    {
                        logoutTime = DateTime.Now.Ticks;
                    }
                    string[] logout = Variable.RolloutTime.Split(' ');
                    //设置离线收益关闭函数记忆用的时间
                    Data.LogoutTime = new DateTime(logoutTime).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception erro)
                {
                    Log.E("后台返回时间字符截取错误：" + erro);
                    // If that fails, the current local time is used in the same form before
                    // rethrowing.
                    Data.LogoutTime = System.DateTime.Now.GetDateTimeFormats('s')[0].ToString().Replace("T", " ");
                    throw;
                }
            }

            TimeSpan ts = Tools.Delta_T(Data.LogoutTime, Variable.RolloutTime);
            // Seconds away, flattened the same way as in IGetTime.
            Variable.delta_t = ts.Days * 86400 + ts.Hours * 3600 + ts.Minutes * 60 + ts.Seconds;

            //离线超过指定时间打开离开面板并刷新时间戳
            if (Data.GuidanceID >= 7 && !Variable.isSDKPause && Data.isGuidance[1])
            {
                if (Variable.delta_t >= 10)
                {
                    // TimeS is recomputed from the new time, and daily data is reset if the day
                    // changed while away.
                    WeeHours();
                    Singleton<ZXUIManager>.Instance.OpenPanel<POPOffLine>(UIType.WINDOW);
                }
            }
            else
            {
                Variable.isSDKPause = false;
            }

            // On resume, only occupyNumber is checked here; rebirth is not.
            if (Data.occupyNumber >= 2) Tools.JBPInit();

            if (BuffManager.Ins != null) BuffManager.Ins.OLBuff();
            
            Log.Time("(后台放回时间)联网成功：" + Variable.RolloutTime);

            //广告排行榜倒计时
            if (Data.AD_SW_CD > 0) { Data.AD_SW_CD -= Variable.delta_t; }
            // Only positive ad cooldowns are reduced by the time spent away.
            if (Data.AD_MP_CD > 0) { Data.AD_MP_CD -= Variable.delta_t; }

            //限时buff 秒数相加
            Data.AddTime_x2_time -= Variable.delta_t;

            //设置限时任务
            SetTimeLimitQuseTime();

            //后台次数重新计算
            if (Data.lotteryNumber < Const.LotteryAwardInfo.Length && Variable.lotteryTime <= 0 && Data.lotteryAddNumber == 0)
            {
                // The time away is added only under the same conditions SetLotteeryCD uses to
                // start a wait. For example, lotteryTime 0 and 600 seconds away gives 600.
                Variable.lotteryTime += Variable.delta_t;
            }
        }
    }
    /// <summary>
    /// 获取（历史）开始时间
    /// </summary>
    public void GetDate()
    {
        // The date is fetched only when none is stored, so the first recorded date is kept.
        if (Data.Date == string.Empty || Data.Date == null)
        {
            Log.Time("聚宝盆开启日期获取中...");
            StartCoroutine(IGetDate());
        }
    }
    IEnumerator IGetDate()
    {
        WWW www = new WWW(Const.TimeURL);
        while (!www.isDone)
        {
            yield return www;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Data.Date = string.Empty;
            Log.Time("聚宝盆开启日期（联网失败，重新获取中...）");
            StartCoroutine(IGetDate());
        }
        else
        {
            // Only the date part before the space is kept.
            Data.Date = www.text.Split(' ')[0];

            Log.Time("聚宝盆开启日期（联网成功）：" + Data.Date);
            // With the home UI present, a dayDiff of -1 triggers JBPInit, and the buttons are
            // refreshed while home is hidden.
            if (UIHome.Ins != null)
            {
                //降级刷新限时聚宝盆
                if (Variable.dayDiff == -1) Tools.JBPInit();
                if (!UIHome.Ins.gameObject.activeSelf) UIHome.Ins.UpdateBtn();
            }
        }
    }

    /// <summary>
    /// 占领城池时间（区分类型：离开2min）
    /// </summary>
    public void SiegeTime()
    {
        // The local clock is stored in the same "date time" form as LogoutTime, then the
        // statistics level starts.
        Data.SiegeTime = System.DateTime.Now.GetDateTimeFormats('s')[0].ToString().Replace("T", " ");
        if (SanGuoStatistics.Ins !=null)
        {
            SanGuoStatistics.Ins.StartLevel();
        }
    }

    /// <summary>
    /// 设置签到日期
    /// </summary>
    public void SetSignInDate()
    {
        StartCoroutine(ISetSignInDate());
    }
    /// <summary>
    /// Stores the full network time text as the sign-in date and saves; it retries while there is
    /// no network.
    /// </summary>
    IEnumerator ISetSignInDate()
    {
        WWW www = new WWW(Const.TimeURL);
        while (!www.isDone)
        {
            yield return www;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Data.signInDate = string.Empty;
            Log.Time("签到日期（联网失败，重新获取中...）");
            StartCoroutine(ISetSignInDate());
        }
        else
        {
            Data.signInDate = www.text;

            Log.Time("签到日期（联网成功）：" + Data.signInDate);
            Singleton<ZXSaveManager>.Instance.SaveAll();
        }
    }	

    /// <summary>
    /// 获取今日日期
    /// </summary>
    public void GetTodayDate()
    {
        StartCoroutine(IGetTodayDate());
    }
    /// <summary>
    /// Stores today's network time, refreshes the home buttons, then updates the sign-in streak
    /// from the gap since the last sign-in.
    /// </summary>
    IEnumerator IGetTodayDate()
    {
        WWW www = new WWW(Const.TimeURL);
        while (!www.isDone)
        {
            yield return www;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Variable.todayDate = string.Empty;

            Log.Time("今日日期(联网失败)：重新获取");

            StartCoroutine(IGetTodayDate());

            if (UIHome.Ins != null) UIHome.Ins.UpdateBtn();
        }
        else
        {
            Variable.todayDate = www.text;
            Log.Time("今日日期(联网成功)：" + Variable.todayDate);
            if (UIHome.Ins != null) UIHome.Ins.UpdateBtn();

            // With no sign-in recorded, this early default gives a gap of two or more days, so the
            // streak resets.
            string signInDate = "1970-1-1 0:0:0";
            if (Data.signInDate != null && Data.signInDate != string.Empty)
            {
                // The sign-in time is cut back to its midnight, so Days counts from the start of
                // that day. For example, a sign-in yesterday at 23:00 and now 08:00 gives 1 day 8
                // h, so Days is 1.
                signInDate = Data.signInDate.Split(' ')[0] + " " + "0:0:0";
            }
            TimeSpan ts = Tools.Delta_T(signInDate, Variable.todayDate);
            // A gap of two or more days resets the streak to 0 and marks today as not signed in.
            if (ts.Days >= 2)
            {
                Data.signInDayNumber = 0;
                Data.isTodayIsOn = false;
            }
            else
            {
                // A streak of 14 or more drops back to 7. A one-day gap only re-opens today's
                // sign-in.
                if (Data.signInDayNumber >= 14)
                {
                    Data.signInDayNumber = 7;
                }

                if (ts.Days >= 1)
                {
                    Data.isTodayIsOn = false;
                }
            }
        }
    }

    /// <summary>
    /// While isAddTime is set, AddTime_x2_time counts down on unscaled time. When it runs out,
    /// timeScale returns to 1 and the flag clears. The last Buff slot on home is hidden whenever
    /// the buff is inactive.
    /// </summary>
    void ITimeX2()
    {
        if (NewEquipManager.isAddTime)
        {
            if (Data.AddTime_x2_time > 0)
            {
                Data.AddTime_x2_time -= Time.unscaledDeltaTime;
            }
            else
            {
                //更改倍速（回到正常）
                Time.timeScale = 1;
                NewEquipManager.isAddTime = false;
            }
            SetBuffImage();
        }
        else
        {
            if (UIHome.Ins != null && UIHome.Ins.Buff != null && UIHome.Ins.Buff[UIHome.Ins.Buff.Length - 1].activeSelf)
            {
                UIHome.Ins.Buff[UIHome.Ins.Buff.Length - 1].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Mirrors the x2 buff on the home and combat screens using the last slot of Buff and buffTime.
    /// Objects are only toggled when their active state differs.
    /// </summary>
    void SetBuffImage()
    {
        //主界面
        if (UIHome.Ins != null && UIHome.Ins.Buff != null)
        {
            if (Data.AddTime_x2_time > 0)
            {
                if (!UIHome.Ins.Buff[UIHome.Ins.Buff.Length - 1].activeSelf)
                {
                    UIHome.Ins.Buff[UIHome.Ins.Buff.Length - 1].SetActive(true);
                }
                UIHome.Ins.buffTime[UIHome.Ins.buffTime.Length - 1].text = Tools.CDText(Data.AddTime_x2_time);
            }
            else
            {
                if (UIHome.Ins.Buff[UIHome.Ins.Buff.Length - 1].activeSelf)
                {
                    UIHome.Ins.Buff[UIHome.Ins.Buff.Length - 1].SetActive(false);
                }
            }
        }
        //战斗界面
        if (UICombat.Ins != null)
        {
            if (Data.AddTime_x2_time > 0)
            {
                if (!UICombat.Ins.Buff[UICombat.Ins.Buff.Length - 1].activeSelf)
                {
                    UICombat.Ins.Buff[UICombat.Ins.Buff.Length - 1].SetActive(true);
                }
                UICombat.Ins.buffTime[UICombat.Ins.buffTime.Length - 1].text = Tools.CDText(Data.AddTime_x2_time);
            }
            else
            {
                if (UICombat.Ins.Buff[UICombat.Ins.Buff.Length - 1].activeSelf)
                {
                    UICombat.Ins.Buff[UICombat.Ins.Buff.Length - 1].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 城市秒数-key城市 value秒数-float城市（秒
    /// </summary>
    int[] timeLimit;
    /// <summary>
    /// Built once: the first '|' field of each Const.TimeLimitQusetInfo entry is parsed as hours in
    /// the invariant culture and converted to whole seconds. For example, "1.5|…" gives 5400. The
    /// last element is the quest's total length.
    /// </summary>
    int[] GetTimeLimit
    {
        get
        {
            if (timeLimit == null)
            {
                timeLimit = new int[Const.TimeLimitQusetInfo.Length];
                for (int i = 0; i < timeLimit.Length; i++)
                {
                    timeLimit[i] = (int)(float.Parse(Const.TimeLimitQusetInfo[i].Split('|')[0], System.Globalization.CultureInfo.InvariantCulture)*3600);
                }             
            }
            return timeLimit;
        }
    }
    int[] timeLimitCityNumber;
    /// <summary>
    /// Built once: the second '|' field plus one. For example, "…|4" gives 5, which is compared
    /// against the player's city count.
    /// </summary>
    int[] GetTimeLimitCityNumber
    {
        get
        {
            if (timeLimitCityNumber == null)
            {
                timeLimitCityNumber = new int[Const.TimeLimitQusetInfo.Length];
                for (int i = 0; i < timeLimitCityNumber.Length; i++)
                {
                    timeLimitCityNumber[i] = int.Parse(Const.TimeLimitQusetInfo[i].Split('|')[1])+1;
                }
            }
            return timeLimitCityNumber;
        }
    }

    /// <summary>
    /// 设置限定时间领奖之日期
    /// </summary>
    public void SetTimeLimitQusetData()
    {
        StartCoroutine(ISetTimeLimitQusetData());
    }
    /// <summary>
    /// Stores the network time as the quest start and saves. SetTimeLimitQuseTime(true) then starts
    /// the countdown at full length.
    /// </summary>
    IEnumerator ISetTimeLimitQusetData()
    {
        WWW www = new WWW(Const.TimeURL);
        while (!www.isDone)
        {
            yield return www;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Data.timeLimitQusetData = string.Empty;
            Log.Time("限时任务（联网失败，重新获取中...）");
            StartCoroutine(ISetTimeLimitQusetData());
        }
        else
        {
            Data.timeLimitQusetData = www.text;

            Log.Time("限时任务（联网成功）：" + Data.timeLimitQusetData);
            Singleton<ZXSaveManager>.Instance.SaveAll();
            SetTimeLimitQuseTime(true);
        }
    }

    /// <summary>
    /// 设置倒计时秒数
    /// </summary>
    public void SetTimeLimitQuseTime(bool isOne=false)
    {
        // Without quest states there is nothing to time.
        if (Data.arrTimeLimitQusetState == null)
        {
            return;
        }

        // A last state of 2 closes the quest, with the remaining time set to -1.
        if (Data.arrTimeLimitQusetState[Data.arrTimeLimitQusetState.Length - 1] == 2)
        {
            Variable.timeLimitQusetNumberS = -1;
            Variable.isTimeLimitOpen = false;
            return;
        }

        // The negative of the seconds elapsed since the quest start. With isOne, the start is now,
        // so it stays 0.
        int number = 0;
        //在开始新领取
        if (!isOne)
        {
            TimeSpan ts = Tools.Delta_T(Data.timeLimitQusetData, Variable.RolloutTime);
            number -= ts.Days * 86400 + ts.Hours * 3600 + ts.Minutes * 60 + ts.Seconds;
        }
        
        // Remaining time is the last limit plus number. For example, 7200 − 1800 = 5400, which
        // opens the quest. A value of zero or less leaves isTimeLimitOpen unchanged.
        Variable.timeLimitQusetNumberS= number+GetTimeLimit[GetTimeLimit.Length - 1];
        if (Variable.timeLimitQusetNumberS > 0)
        {
            Variable.isTimeLimitOpen = true;
        }

        if (UIHome.Ins != null && Data.GuidanceID>0)
        {
            UIHome.Ins.UpdateBtn();
        }
    }
    /// <summary>
    /// 更新秒数
    /// 最后一个城市t时间
    /// 每经过一个城市就是对应倒计时
    /// </summary>
    void UpdateTimeLimitQuseTimeTxt()
    {
        // Runs only with network time and quest states present.
        if (Variable.isNet && Data.arrTimeLimitQusetState != null)
        {
            if (Variable.isTimeLimitOpen)
            {
                // After expiry, the quest stays open while any state equals 1; only when none does
                // is it closed and the texts switched.
                if (Variable.timeLimitQusetNumberS <= 0)
                {
                    //判断限时任务是否全部领取
                    for (int i = 0; i < Data.arrTimeLimitQusetState.Length; i++)
                    {
                        if (Data.arrTimeLimitQusetState[i] == 1)
                        {
                            return;
                        }
                    }
                    Variable.isTimeLimitOpen = false;
                    //隐藏UIMain隐藏
                    if(UIHome.Ins!=null) UIHome.Ins.UpdateBtn();
                    //更改按钮文本-限时任务结束领取奖励
                    if(UIHome.Ins!= null) UIHome.Ins.TimeLimitCD("领取奖励");
                    if(UITimeLimitQuset.Ins!=null) UITimeLimitQuset.Ins.TimeLimitCD("任务结束");
                }
                else
                {
                    Variable.timeLimitQusetNumberS -= Time.unscaledDeltaTime;
                    //当前任务
                    if (UIHome.Ins != null)
                    {
                        // The elapsed time is the last limit minus the remaining time, and the
                        // first stage whose limit exceeds it and whose city number is above the
                        // player's count is shown. For example, limits [3600, 7200] with 5000 left
                        // give 2200 elapsed, so stage 0 shows 1400. Rebirthed players are compared
                        // using rebirthMaxOccupyNumber.
                        for (int i = 0; i < GetTimeLimit.Length; i++)
                        {
                            if (GetTimeLimit[GetTimeLimit.Length - 1] < GetTimeLimit[i] + Variable.timeLimitQusetNumberS)
                            {
                                if (Data.rebirthNumber > 0)
                                {
                                    if (Data.rebirthMaxOccupyNumber < GetTimeLimitCityNumber[i])
                                    {
                                        UIHome.Ins.TimeLimitCD(Tools.TimeStr(GetTimeLimit[i] - (GetTimeLimit[GetTimeLimit.Length - 1] - Variable.timeLimitQusetNumberS)));
                                        break;
                                    }
                                }
                                else if (Data.occupyNumber < GetTimeLimitCityNumber[i])
                                {
                                    UIHome.Ins.TimeLimitCD(Tools.TimeStr(GetTimeLimit[i] - (GetTimeLimit[GetTimeLimit.Length - 1] - Variable.timeLimitQusetNumberS)));
                                    break;
                                }
                            }
                        }
                    }

                    if (UITimeLimitQuset.Ins != null)
                    {
                        // The quest panel shows the elapsed seconds since the start.
                        UITimeLimitQuset.Ins.TimeLimitCD(Tools.TimeStr(GetTimeLimit[GetTimeLimit.Length - 1] - Variable.timeLimitQusetNumberS));
                    }
                    //刷新文字
                    QusetManager.Ins.UpdateTimeLimitQusetInfo();
                }
            }
        }
    }

    /// <summary>
    /// 设置抽奖之倒计时
    /// </summary>
    public void SetLotteeryCD()
    {
        //未完成 且 在线倒计时完成
        if (Data.lotteryNumber < Const.LotteryAwardInfo.Length && Variable.lotteryTime <= 0 && Data.lotteryAddNumber == 0)
        {
            // LotteryTimeInfo values are minutes. They are indexed by draws already taken, so each
            // draw has its own wait.
            Variable.lotteryTime = Const.LotteryTimeInfo[Data.lotteryNumber] * 60;//秒              
        }
        else if (UIHome.Ins != null)
        {
            UIHome.Ins.UpdateBtn();

            // A lotteryAddNumber of 1 means the wait finished; the home screen shows the draw as
            // ready with its red dot.
            if (Data.lotteryAddNumber == 1)//情况一特殊：离线时看完广告
            {
                UIHome.Ins.LotteryCD("可抽奖");
                UIHome.Ins.dian_ZXCJ.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 更新倒计时
    /// </summary>
    public void LotteryTimeCD()
    {
        //未完成
        if (Data.lotteryAwardList.Count != Const.LotteryAwardInfo.Length)
        {
            // The countdown runs until the award list has as many entries as LotteryAwardInfo. It
            // requires at least 3 cities or a rebirth, network time, a positive wait, and an
            // unpaused app.
            if (Data.occupyNumber >= 3||Data.rebirthNumber>0)
            {
                if (Variable.isNet && Variable.lotteryTime > 0 && !Variable.isPause)
                {
                    Variable.lotteryTime -= Time.unscaledDeltaTime;

                    //主界面
                    if(UIHome.Ins)UIHome.Ins.LotteryCD(Tools.CDText(Variable.lotteryTime));
                    //抽奖界面
                    if(POPLottery.Ins)POPLottery.Ins.UpdateTextTime(Tools.CDText(Variable.lotteryTime));

                    // On reaching zero, lotteryAddNumber becomes 1, so this block and
                    // SetLotteeryCD's restart stop firing. The ready state is shown and saved
                    // once.
                    if (Variable.lotteryTime <= 0)
                    {
                        //情况二
                        Data.lotteryAddNumber = 1;
                        if (UIHome.Ins) UIHome.Ins.LotteryCD("可抽奖");
                        if (UIHome.Ins) UIHome.Ins.dian_ZXCJ.SetActive(true);
                        //抽奖界面
                        if (POPLottery.Ins) POPLottery.Ins.UpdateTextTime("可抽奖");

                        Singleton<ZXSaveManager>.Instance.SaveAll();
                    }
                }
            }
        }
    }
}
