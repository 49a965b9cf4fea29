/*
 * Keeps the player's saved progress in static fields that the rest of the game reads and writes
 * directly. Init copies each field from Singleton<ZXSaveManager>.Instance.SGdata. NewInit must run
 * after it, because it dereferences dicEquip, Goods, cityLv, buffCD, isGuidance, h and HeroLv and
 * throws if any of them is null. NewInit brings older saved shapes up to the current one: it fills
 * missing keys, resizes arrays to fixed lengths while keeping existing values, sets defaults and
 * clamps counts against the DataList tables. The arrays it rebuilds are assigned to Data's fields
 * and are not written back to SGdata here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelneLix;

public class Data
{
    public static string UserName;

    //新装备在拥有数量
    public static int desNewEquipNumber;
    public static string timeLimitQusetData;
    public static int[] arrTimeLimitQusetState;
    public static int lotteryNumber;
    public static int lotteryAddNumber;
    public static bool isPaySpikAD;
    public static int signInDayNumber;
    public static string signInDate;
    public static bool isTodayIsOn;
    public static int rebirthMaxOccupyNumber;

    //历史最高时间等级
    public static int rebirthMaxlevel;

    //历史最高杀敌数
    public static int rebirthNumber;

    //新装备在新获得数量
    public static int payNewEquipNumber;

    //双倍时间
    public static float AddTime_x2_time;

    public static int RandomEventNumber;

    /// <summary>
    /// 是否已解锁自动点击敌军（购买）
    /// </summary>
    public static bool isPayAutomatAtt;

    /// <summary>
    /// 是否已解锁自动释放武将技能（购买）
    /// </summary>
    public static bool isPayAutomatSkill;

    public static bool isAutomatSkill;
    public static bool isAutomatAtt;

    public static bool[] HY_Award;
    public static int MapID;
    public static string Date;
    public static bool[] dayIsOn;
    public static int[] daySW;
    public static float AD_SW_CD;
    public static float AD_MP_CD;
    public static int ShowADSW;
    public static int ShowADMP;
    public static bool[] isOne;
    public static int GuidanceID;
    public static bool[] isGuidance;
    public static int OpenBox;
    public static int occupyNumber;
    public static bool isSiege;
    public static string SiegeTime;
    public static int nowLevel;
    public static int nowLevelOnNumber;
    public static int nowLevelOnRound;
    public static bool nextLvIsOn;
    public static int AllKills;

    /// <summary>
    /// 0,金币加成，1,元宝加成。2,攻击加成，3,生命加成
    /// </summary>
    public static float[] buffCD;

    public static string LogoutTime;
    public static bool BGM_IsOn;
    public static bool Source_IsOn;

    /// <summary>
    /// These initializers only matter before Init runs, because Init reassigns every collection
    /// field here from SGdata.
    /// </summary>
    public static Dictionary<string, NewEquip> dicDesNewEquips =
                         new Dictionary<string, NewEquip>();

    public static List<int> lotteryAwardList = new List<int>();

    public static Dictionary<string, NewEquip> dicNewEquips =
                          new Dictionary<string, NewEquip>();

    public static List<Quset> qusetData = new List<Quset>();//任务
    public static bool[] isLBPay = new bool[3];

    /// <summary>
    /// 物品信息,string物品id，double物品数量
    /// </summary>
    public static Dictionary<string, double> Goods = new Dictionary<string, double>();

    /// <summary>
    /// 城市信息,int 城市id，int 城市等级
    /// </summary>
    public static Dictionary<int, int> cityLv = new Dictionary<int, int>();

    public static Dictionary<string, string> PO = new Dictionary<string, string>();

    /// <summary>
    /// 武将信息，string 武将id
    /// </summary>
    public static List<string> h = new List<string>();

    /// <summary>
    /// 武将等级，string 武将id，int 武将等级
    /// </summary>
    public static Dictionary<string, int> HeroLv = new Dictionary<string, int>();

    /// <summary>
    /// 装备信息，string 武将id，EquipClass 武将装备信息
    /// </summary>
    public static Dictionary<string, EquipClass> dicEquip = new Dictionary<string, EquipClass>();

    public static SortedList<string, float> HeroSkillCD = new SortedList<string, float>();
    //0上排，1下排
    public static string[,] place_hero = new string[2, 3];

    /// <summary>
    /// 先获取数据
    /// </summary>
    public static void Init()
    {
        // Each line takes one saved value. A few pairs differ in name, such as qusetDate into
        // qusetData, todayIsOn into isTodayIsOn, maxOccupyNumber into rebirthMaxOccupyNumber and
        // maxlevel into rebirthMaxlevel.
        UserName = Singleton<ZXSaveManager>.Instance.SGdata.UserName;
        Goods = Singleton<ZXSaveManager>.Instance.SGdata.Goods;
        occupyNumber = Singleton<ZXSaveManager>.Instance.SGdata.occupyNumber;
        h = Singleton<ZXSaveManager>.Instance.SGdata.h;
        HeroLv = Singleton<ZXSaveManager>.Instance.SGdata.HeroLv;
        dicEquip = Singleton<ZXSaveManager>.Instance.SGdata.e;
        HeroSkillCD = Singleton<ZXSaveManager>.Instance.SGdata.HeroSkillCD;
        place_hero = Singleton<ZXSaveManager>.Instance.SGdata.place_hero;
        nowLevel = Singleton<ZXSaveManager>.Instance.SGdata.nowLevel;
        nowLevelOnNumber = Singleton<ZXSaveManager>.Instance.SGdata.nowLevelOnNumber;
        nextLvIsOn = Singleton<ZXSaveManager>.Instance.SGdata.nextLvIsOn;
        nowLevelOnRound = Singleton<ZXSaveManager>.Instance.SGdata.nowLevelOnRound;
        PO = Singleton<ZXSaveManager>.Instance.SGdata.PO;
        isSiege = Singleton<ZXSaveManager>.Instance.SGdata.isSiege;
        SiegeTime = Singleton<ZXSaveManager>.Instance.SGdata.SiegeTime;
        cityLv = Singleton<ZXSaveManager>.Instance.SGdata.cityLv;
        LogoutTime = Singleton<ZXSaveManager>.Instance.SGdata.LogoutTime;
        GuidanceID = Singleton<ZXSaveManager>.Instance.SGdata.GuidanceID;
        isLBPay = Singleton<ZXSaveManager>.Instance.SGdata.isLBPay;
        buffCD = Singleton<ZXSaveManager>.Instance.SGdata.buffCD;
        isGuidance = Singleton<ZXSaveManager>.Instance.SGdata.isGuidance;
        OpenBox = Singleton<ZXSaveManager>.Instance.SGdata.OpenBox;
        BGM_IsOn = Singleton<ZXSaveManager>.Instance.SGdata.BGM_IsOn;
        Source_IsOn = Singleton<ZXSaveManager>.Instance.SGdata.Source_IsOn;
        isOne = Singleton<ZXSaveManager>.Instance.SGdata.isOne;
        Date = Singleton<ZXSaveManager>.Instance.SGdata.Date;
        dayIsOn = Singleton<ZXSaveManager>.Instance.SGdata.dayIsOn;
        daySW = Singleton<ZXSaveManager>.Instance.SGdata.daySW;
        AD_SW_CD = Singleton<ZXSaveManager>.Instance.SGdata.AD_SW_CD;
        AD_MP_CD = Singleton<ZXSaveManager>.Instance.SGdata.AD_MP_CD;
        ShowADSW = Singleton<ZXSaveManager>.Instance.SGdata.ShowADSW;
        ShowADMP = Singleton<ZXSaveManager>.Instance.SGdata.ShowADMP;
        qusetData = Singleton<ZXSaveManager>.Instance.SGdata.qusetDate;
        HY_Award = Singleton<ZXSaveManager>.Instance.SGdata.HY_Award;
        MapID = Singleton<ZXSaveManager>.Instance.SGdata.MapID;
        signInDate = Singleton<ZXSaveManager>.Instance.SGdata.signInDate;
        signInDayNumber = Singleton<ZXSaveManager>.Instance.SGdata.signInDayNumber;
        isTodayIsOn = Singleton<ZXSaveManager>.Instance.SGdata.todayIsOn;
        rebirthMaxOccupyNumber = Singleton<ZXSaveManager>.Instance.SGdata.maxOccupyNumber;
        dicNewEquips = Singleton<ZXSaveManager>.Instance.SGdata.newEquips;
        rebirthNumber = Singleton<ZXSaveManager>.Instance.SGdata.rebirthNumber;
        rebirthMaxlevel = Singleton<ZXSaveManager>.Instance.SGdata.maxlevel;
        payNewEquipNumber = Singleton<ZXSaveManager>.Instance.SGdata.PayNewEquipNumber;
        AddTime_x2_time = Singleton<ZXSaveManager>.Instance.SGdata.AddTime_x2_time;
        RandomEventNumber = Singleton<ZXSaveManager>.Instance.SGdata.RandomEventNumber;
        isPayAutomatAtt = Singleton<ZXSaveManager>.Instance.SGdata.isPayAutomatAtt;
        isPayAutomatSkill = Singleton<ZXSaveManager>.Instance.SGdata.isPayAutomatSkill;
        isAutomatSkill = Singleton<ZXSaveManager>.Instance.SGdata.isAutomatSkill;
        isAutomatAtt = Singleton<ZXSaveManager>.Instance.SGdata.isAutomatAtt;
        dicDesNewEquips = Singleton<ZXSaveManager>.Instance.SGdata.dicDesNewEquip;
        desNewEquipNumber = Singleton<ZXSaveManager>.Instance.SGdata.desNewEquipNumber;
        timeLimitQusetData = Singleton<ZXSaveManager>.Instance.SGdata.timeLimitQusetData;
        arrTimeLimitQusetState = Singleton<ZXSaveManager>.Instance.SGdata.arrTimeLimitQusetState;
        lotteryNumber = Singleton<ZXSaveManager>.Instance.SGdata.lotteryNumber;
        lotteryAwardList = Singleton<ZXSaveManager>.Instance.SGdata.lotteryAwardList;
        lotteryAddNumber = Singleton<ZXSaveManager>.Instance.SGdata.lotteryAddNumber;
        isPaySpikAD = Singleton<ZXSaveManager>.Instance.SGdata.isPaySpikAD;
    }

    /// <summary>
    /// 数据信息转换
    /// </summary>
    public static void NewInit()
    {
        // Every hero key in dicEquip that Goods lacks is added with a count of 1. Keys that are
        // already present keep their count.
        foreach (string key in dicEquip.Keys)
        {
            if (!Goods.ContainsKey(key))
            {
                Goods.Add(key, 1f);
            }
        }
        // A null or empty name is replaced by the current date as yyyyMMdd, then four random
        // letters (upper, lower, upper, lower) and one digit, 13 characters in all.
        // UnityEngine.Random.Range with int arguments excludes its upper bound, so 65–90 give
        // 'A'–'Z', 97–122 give 'a'–'z' and 0–9 give one digit. The left operand is a string, so
        // each char and the final int are appended as text, not summed.
        if (UserName == string.Empty || UserName == null)
        {
            UserName = System.DateTime.Now.ToString("yyyyMMdd") +
                       (char)Random.Range(65, 91) + (char)Random.Range(97, 123) +
                       (char)Random.Range(65, 91) + (char)Random.Range(97, 123) + Random.Range(0, 10);
        }
        QusetManager.Ins.Init();
        // cityLv must hold keys 0 through DataList.City.Count, one more than the city count; with
        // 10 cities that is keys 0–10, 11 entries. Missing keys get level 1 and existing levels
        // stay. If the count differs only because of extra keys, the loop adds nothing.
        if (cityLv.Count != DataList.City.Count + 1)
        {
            for (int i = 0; i <= DataList.City.Count; i++)
            {
                if (!cityLv.ContainsKey(i))
                {
                    cityLv.Add(i, 1);
                }
            }
        }
        // Together with the block at 501, this reshapes buffCD to two entries. A length other than
        // 2 or 4 is first padded with zeros to 4, and the next block keeps old slots 1 and 2. So
        // [g, y, a, l] becomes [y, a], [a, b, c] becomes [b, c], and [a] becomes [0, 0].
        if (buffCD.Length != 4 && buffCD.Length != 2)
        {
            float[] oldBuffCD = buffCD;
            buffCD = new float[4];
            for (int i = 0; i < oldBuffCD.Length; i++)
            {
                buffCD[i] = oldBuffCD[i];
            }
        }
        // Unlike the buffCD and isGuidance blocks, this one also accepts a null array and rebuilds
        // it as 26 false flags. A longer old array is cut to its first 26.
        if (isOne == null || isOne.Length != 26)
        {
            bool[] oldIsOne = isOne;
            isOne = new bool[26];
            for (int i = 0; oldIsOne != null && i < oldIsOne.Length && i < isOne.Length; i++)
            {
                isOne[i] = oldIsOne[i];
            }
        }
        // Makes sure item "5" exists, starting at 0, so indexing Goods["5"] cannot throw
        // KeyNotFoundException.
        if (!Goods.ContainsKey("5"))
        {
            Goods.Add("5", 0);
        }
        // A stored 0 becomes -1, so a real 0 and an unset value end up the same. The clamp at 518
        // keeps -1, because it is below any city count.
        if (rebirthMaxOccupyNumber == 0)
        {
            rebirthMaxOccupyNumber = -1;
        }
        if (buffCD.Length == 4)
        {
            float[] oldBuffCD = buffCD;
            buffCD = new float[2];
            buffCD[0] = oldBuffCD[1];
            buffCD[1] = oldBuffCD[2];
        }
        // Pads isGuidance to six flags; the added flags are false.
        if (isGuidance.Length != 6)
        {
            bool[] oldIsGuidance = isGuidance;
            isGuidance = new bool[6];
            for (int i = 0; i < oldIsGuidance.Length; i++)
            {
                isGuidance[i] = oldIsGuidance[i];
            }
        }
        // Counts saved against a larger city table are lowered to the current DataList.City.Count.
        occupyNumber = Mathf.Min(occupyNumber, DataList.City.Count);
        rebirthMaxOccupyNumber = Mathf.Min(rebirthMaxOccupyNumber,
                                                           DataList.City.Count);
        // maxNum is the total of levelNum over all cities, and rebirthMaxlevel is capped one above
        // it. With cities of 10, 12 and 8 levels, the cap is 31.
        int maxNum = 0;
        for (int i = 0; i < DataList.City.Count; i++)
        {
            maxNum += DataList.City[i].levelNum;
        }
        rebirthMaxlevel = Mathf.Min(rebirthMaxlevel, maxNum + 1);
        // Each owned hero's level is capped at DataList.LvData.Count. A hero in h with no HeroLv
        // entry makes the read throw KeyNotFoundException, and a duplicate id in h is simply
        // clamped twice.
        for (int i = 0; i < h.Count; i++)
        {
            HeroLv[h[i]] = Mathf.Min(HeroLv[h[i]], DataList.LvData.Count);
        }
    }
}
