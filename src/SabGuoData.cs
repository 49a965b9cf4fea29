/*
 * Holds the saved player state in serializable fields. OnSave copies each saved value from the
 * static Data store and assigns collections and arrays directly, so this object and Data share
 * those instances. SetDefault fills the state of a brand-new player, and OnLoad does nothing.
 * Several fields come from differently named Data members, e.g. e from dicEquip and maxlevel from
 * rebirthMaxlevel.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class SabGuoData : IStorableData
{
    //保存的数据
    public string UserName;
    public int desNewEquipNumber;
    /// <summary>
    /// Maps item ID to count, with counts stored as double.
    /// </summary>
    public Dictionary<string,double> Goods = new Dictionary<string, double>();   // ID / 数量
    public int occupyNumber;                                                   // 进度
    /// <summary>
    /// 目前Hero数量
    /// </summary>
    public List<string> h = new List<string>();                               //英雄
    public Dictionary<string, int> HeroLv = new Dictionary<string, int>();      // 目前英雄等级
    public Dictionary<string, EquipClass> e = new Dictionary<string, EquipClass>();            // 装备
    public Dictionary<string, NewEquip> dicDesNewEquip = new Dictionary<string, NewEquip>();            // 装备
    public Dictionary<string, string> PO = new Dictionary<string, string>();   // 官职
    public SortedList<string, float> HeroSkillCD = new SortedList<string, float>();   // 英雄技能CD
    /// <summary>
    /// Two rows of three hero IDs; an empty slot is null, and SetDefault puts hero "0" at row 0,
    /// column 1.
    /// </summary>
    public string[,] place_hero = new string[2, 3];                             //放置英雄
    public string timeLimitQusetData;
    public int[] arrTimeLimitQusetState;

    public int lotteryNumber;
    public List<int> lotteryAwardList = new List<int>();
    public int lotteryAddNumber;

    public bool isPaySpikAD;
    public int signInDayNumber;
    public bool todayIsOn;
    public string signInDate;
    public int maxOccupyNumber;
    /// <summary>
    /// 已激活的新装备
    /// </summary>
    public Dictionary<string,NewEquip> newEquips = new Dictionary<string,NewEquip>();
    /// <summary>
    /// 最高到达的关卡数
    /// </summary>
    public int maxlevel;
    public int rebirthNumber;
    /// <summary>
    /// 付费获取的新装备数量
    /// </summary>
    public int PayNewEquipNumber;

    /// <summary>
    /// 通关次数
    /// </summary>
    public int RandomEventNumber;
    public float AddTime_x2_time;
    public List<Quset> qusetDate = new List<Quset>();//任务类
    public bool[] isLBPay = new bool[3]; //礼包类
    public bool isPayAutomatAtt;
    public bool isPayAutomatSkill;
    public bool isAutomatSkill;
    public bool isAutomatAtt;

    public bool[] isOne = new bool[26];   //弹框类
    public bool[] dayIsOn = new bool[7];
    public int[] daySW = new int[7];
    /// <summary>
    /// HY_Award is not created here, so it stays null until OnSave copies Data.HY_Award into it.
    /// </summary>
    public bool[] HY_Award;

    public Dictionary<int, int> cityLv = new Dictionary<int, int>();
    public int MapID;

    public float[] buffCD = new float[2];
    public float AD_SW_CD;
    public float AD_MP_CD;
    public int ShowADSW;
    public int ShowADMP;

    public string Date;
    public int GuidanceID;
    public bool[] isGuidance;
    public int OpenBox;
    public bool BGM_IsOn;
    public bool Source_IsOn;
    //v2.2.8数据

    /// <summary>
    /// 当前关卡Id（章节）.4-1
    /// </summary>
    public int nowLevel;
    /// <summary>
    /// 当前关卡轮数.4-*
    /// </summary>
    public int nowLevelOnRound;
    /// <summary>
    /// 当前关卡关数.*-1
    /// </summary>
    public int nowLevelOnNumber;
    public bool nextLvIsOn;
    public bool isSiege;
    public string SiegeTime;

    /// <summary>
    /// 退出登录时间
    /// </summary>
    public string LogoutTime;

    public SabGuoData() { }

    public void OnLoad()
    {
    }

    //讲数据从storableDataA迁移到SabGuoData
    public void OnSave()
    {
        UserName = Data.UserName;
        Goods = Data.Goods;
        occupyNumber = Data.occupyNumber;
        h = Data.h;
        HeroLv = Data.HeroLv;
        e = Data.dicEquip;
        HeroSkillCD = Data.HeroSkillCD;
        place_hero = Data.place_hero;
        LogoutTime = Data.LogoutTime;
        nowLevelOnNumber = Data.nowLevelOnNumber;
        nextLvIsOn = Data.nextLvIsOn;
        nowLevelOnRound = Data.nowLevelOnRound;
        nowLevel = Data.nowLevel;
        PO = Data.PO;
        isSiege = Data.isSiege;
        SiegeTime = Data.SiegeTime;
        cityLv = Data.cityLv;
        GuidanceID = Data.GuidanceID;
        isLBPay = Data.isLBPay;
        buffCD = Data.buffCD;
        isGuidance = Data.isGuidance;
        OpenBox = Data.OpenBox;
        BGM_IsOn = Data.BGM_IsOn;
        Source_IsOn = Data.Source_IsOn;
        isOne = Data.isOne;
        Date = Data.Date;
        dayIsOn = Data.dayIsOn;
        daySW = Data.daySW;
        AD_SW_CD = Data.AD_SW_CD;
        ShowADSW = Data.ShowADSW;
        ShowADMP = Data.ShowADMP;
        AD_MP_CD = Data.AD_MP_CD;
        qusetDate = Data.qusetData;
        HY_Award = Data.HY_Award;
        MapID = Data.MapID;
        signInDate = Data.signInDate;
        signInDayNumber = Data.signInDayNumber;
        todayIsOn = Data.isTodayIsOn;
        maxOccupyNumber = Data.rebirthMaxOccupyNumber;
        newEquips = Data.dicNewEquips;
        rebirthNumber = Data.rebirthNumber;
        maxlevel = Data.rebirthMaxlevel;
        PayNewEquipNumber = Data.payNewEquipNumber;
        AddTime_x2_time = Data.AddTime_x2_time;
        RandomEventNumber = Data.RandomEventNumber;
        isPayAutomatAtt = Data.isPayAutomatAtt;
        isPayAutomatSkill= Data.isPayAutomatSkill;
        isAutomatSkill = Data.isAutomatSkill;
        isAutomatAtt = Data.isAutomatAtt;
        dicDesNewEquip = Data.dicDesNewEquips;
        desNewEquipNumber = Data.desNewEquipNumber;
        timeLimitQusetData = Data.timeLimitQusetData;
        lotteryNumber = Data.lotteryNumber;
        lotteryAwardList = Data.lotteryAwardList;
        lotteryAddNumber = Data.lotteryAddNumber;
        isPaySpikAD = Data.isPaySpikAD;
    }


    public void SetDefault()
    {
        // The name is the current date as yyyyMMdd, followed by upper, lower, upper and lower case
        // letters and a digit, e.g. a suffix AbCd7, 13 characters in all. The int Random.Range
        // excludes its maximum, so 'Z' + 1 and 'z' + 1 make Z and z reachable and Range(0, 10)
        // gives 0 to 9.
        UserName = System.DateTime.Now.ToString("yyyyMMdd") + (char)UnityEngine.Random.Range('A', 'Z' + 1) +
            (char)UnityEngine.Random.Range('a', 'z' + 1) + (char)UnityEngine.Random.Range('A', 'Z' + 1) + 
            (char)UnityEngine.Random.Range('a', 'z' + 1) + UnityEngine.Random.Range(0, 10);
        // One state per entry of Const.TimeLimitQusetInfo, all 0.
        arrTimeLimitQusetState = new int[Const.TimeLimitQusetInfo.Length];
        for (int i = 0; i < arrTimeLimitQusetState.Length; i++)
        {
            arrTimeLimitQusetState[i] = 0;
        }
        for (int k=0;k< isOne.Length;k++)
        {
            isOne[k]=false;

        }
        for(int k=0;k<dayIsOn.Length;k++)
        {
            dayIsOn[k] = false;
        }
        Date = string.Empty;
        // The array is replaced with 26 new false flags; only isOne[0] is set true at the end.
        isOne = new bool[26];
        BGM_IsOn = Source_IsOn = true;
        for(int k=0;k<isLBPay.Length;k++)
        {
            isLBPay[k] = false;

        }
        OpenBox = 1;
        // -2 marks a new player; Main shows UIGuidance for this value.
        GuidanceID = -2;
        // Six false guidance flags make Main create POPGuidance on start.
        isGuidance = new bool[6];
        // Dictionary.Add throws on an existing key, so SetDefault only works when Goods, HeroLv
        // and cityLv are still empty, as on a newly constructed object. Item 4 starts at 5, every
        // other item at 0.
        Goods.Add("1", 0);
        Goods.Add("2", 0);
        Goods.Add("3", 0);                      // ID / 数量 
        Goods.Add("4", 5);
        Goods.Add("5", 0);
        Goods.Add("1001", 0);
        Goods.Add("1002", 0);
        Goods.Add("1003", 0);                      // ID / 数量 
        Goods.Add("1004", 0);
        Goods.Add("1011", 0);
        Goods.Add("1012", 0);
        Goods.Add("1013", 0);                      // ID / 数量 
        Goods.Add("1014", 0);
        occupyNumber = 0;
        maxOccupyNumber = -1;
        // The starting hero is ID "0" at level 1.
        h.Add("0");
        HeroLv.Add("0", 1);
        occupyNumber = 0;
        place_hero[0, 1] = "0";
        // The chained assignment sets chapter, round and stage all to 1.
        nowLevel = nowLevelOnRound = nowLevelOnNumber = 1;
        nextLvIsOn = false;
        isSiege = true;

        // Cities 1 to 41 inclusive, 41 entries, each at level 1.
        for(int i=1;i<=41;i++)
        {
            cityLv.Add(i, 1);
        }

        isOne[0] = true;
        // The statistics event is recorded each time defaults are built.
        SanGuoStatistics.Ins.OnEventAndSave("00开始游戏");// 00开始游戏
    }

}
