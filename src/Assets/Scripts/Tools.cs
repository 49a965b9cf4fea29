/*
 * Static helpers for the game code. They turn very large currency values and countdowns into short
 * text, and parse "year-month-day hour:minute:second" strings into time spans. They also derive a
 * draw layer and a scale from a Y position and compute a Fibonacci term. The rest total the levels
 * of captured cities from the Data, DataList and Variable state, then pick enemy merit values and
 * lottery reward amounts from that total. GetEnemyJG keeps its last result in the static enemy_jg.
 * JBPInit writes Variable fields and toggles UIHome buttons, so Data.Date and Variable.RolloutTime
 * must be set before it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 工具类
/// </summary>
public static class Tools
{
    /// <summary>
    /// Unit suffixes for days, hours, minutes and seconds, in the same order as the values array in
    /// TimeText(float, bool).
    /// </summary>
    private static string[] dateStr = { "天", "时", "分", "秒" };
    /// <summary>
    /// 获取军功
    /// </summary>
    private static double enemy_jg = 0f;

    /// <summary>
    /// 城池注意事项
    /// 数字后 正式服 编辑器下
    /// </summary>
    private static int maxCityNum = 0;
    /// <summary>
    /// 关卡数注意事项
    /// 数字后 正式服 编辑器下
    /// </summary>
    private static int maxLevelNumN = 0;
    /// <summary>
    /// 关卡数注意事项
    /// 数字后 正式服 编辑器下
    /// </summary>
    private static int maxLevelNumR = 0;

    private static Dictionary<string, int> m_GradeToId;

    /// <summary>
    /// 根据字母返回数字
    /// </summary>
    /// <param name="letter"></param>
    /// <returns></returns>
    public static int CharToNum(char letter)
    {
        // Subtracts 96 from the character code, so lowercase 'a' (97) gives 1 and 'z' gives 26;
        // any other character falls outside 1..26 with no check.
        return Convert.ToInt32(letter) - 96;
    }

    #region 金币数量表达
    /// <summary>
    /// AA
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public static string DoubleToAa(this double _value)//金币游戏内的表示方法
    {
        //无限大的问题
        if (_value >  double.MaxValue)
            _value = double.MaxValue;
        // The digit count of the rounded integer text sets the magnitude: exponent is the power of
        // ten and thousands counts whole groups of three digits. Values below 1000 have thousands
        // 0 and come back as plain integer text.
        string _valuestr = _value.ToString("f0");

        int exponent = _valuestr.Length - 1;
        int thousands = exponent / 3;
        if (thousands > 0)
        {
            // Scales the value into the chosen unit. Example: 1234567 has 7 digits, so exponent is
            // 6, thousands is 2 and scaled is 1.234567.
            double scaled = _value / System.Math.Pow(10f, (thousands * 3));
            string str = scaled.ToString("f0");
            int wholeDigits = str.Length;
            // One whole digit keeps two decimals with trailing zeros trimmed: 1.234567 gives
            // "1.23", 1.5 gives "1.5" and 1.0 gives "1".
            if (wholeDigits == 1)
            {
                _valuestr = scaled.ToString("f2");
                int lastDigit = int.Parse(_valuestr[_valuestr.Length - 1].ToString());
                int secondLastDigit = int.Parse(_valuestr[_valuestr.Length - 2].ToString());
                if (lastDigit == 0)
                {
                    if (secondLastDigit == 0)
                        _valuestr = scaled.ToString("f0");
                    else
                        _valuestr = scaled.ToString("f1");
                }
            }
            else if (wholeDigits == 2)
            {
                // Two whole digits keep one decimal, which is dropped when it is zero: 12.34 gives
                // "12.3" and 12.0 gives "12".
                _valuestr = scaled.ToString("f1");
                int lastDigit = int.Parse(_valuestr[_valuestr.Length - 1].ToString());
                if (lastDigit == 0)
                    _valuestr = scaled.ToString("f0");
            }
            else
            {
                // Three whole digits are shown with no decimals.
                _valuestr = str;
            }
            // One to four groups take the k, m, b and t suffixes, so the earlier example ends as
            // "1.23m".
            if (thousands < 5)
            {
                string[] units = new string[] { "k", "m", "b", "t" };
                _valuestr += units[thousands - 1];
            }
            else
            {
                // From five groups up, the suffix is two letters counted in base 26: 5 groups
                // gives "aa", 6 gives "ab" and 31 gives "ba".
                thousands -= 5;
                int zhengshu = thousands / 26;
                int yushu = thousands - zhengshu * 26;
                char firstLetter = (char)(97 + zhengshu);
                char secondLetter = (char)(97 + yushu);
                _valuestr += firstLetter + "" + secondLetter;
            }
        }
        return _valuestr;
    }
    /// <summary>
    /// 科学计数法
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public static string DoubleToE(double _value)//金币游戏内的表示方法
    {
        //无限大的问题
        if (_value > double.MaxValue)
            _value = double.MaxValue;
        // Uses the same digit-count approach as DoubleToAa. One digit keeps two decimals, two
        // digits keep one, and three digits stay as integer text. From four digits on, the
        // mantissa gets two decimals plus "E+" and the exponent, so 12345 gives "1.23E+4".
        string _valuestr = _value.ToString("f0");

        int exponent = _valuestr.Length - 1;
        if (exponent == 0)
            _valuestr = _value.ToString("f2");
        else if (exponent == 1)
            _valuestr = _value.ToString("f1");
        else if (exponent > 2)
        {
            _value = _value / System.Math.Pow(10, exponent);
            _valuestr = _value.ToString("f2") + "E+" + exponent;
        }
        return _valuestr;
    }

    /// <summary>
    /// CD文本
    /// </summary>
    /// <param name="CD"></param>
    /// <returns></returns>
    public static string CDText(float CD)
    {
        // Adds one second before splitting: 59.5 becomes 60.5 and prints "01:00", while 0.2 prints
        // "00:01".
        CD++;
        int min = (int)CD / 60;
        int sca = (int)CD % 60;
        string minStr;
        string scaStr;
        // Each field is padded to two digits; minutes above 99 print in full and are never folded
        // into hours.
        if (min != 0)
        {
            if (min > 9)
                minStr = min.ToString();
            else
                minStr = "0" + min.ToString();
        }
        else
        {
            minStr = "00";
        }
        if (sca != 0)
        {
            if (sca > 9)
                scaStr = sca.ToString();
            else
                scaStr = "0" + sca.ToString();
        }
        else
        {
            scaStr = "00";
        }
        return minStr + ":" + scaStr;
    }

    /// <summary>
    /// 对时间的转化
    /// </summary>
    public static string TimeText(double _time)
    {
        // Splits seconds into days, hours, minutes and seconds with no zero padding, so 90061
        // gives "1天1:1:1".
        int day = (int)_time / 86400;
        int hour = (int)(_time - day * 86400) / 3600;
        int minute = (int)(_time - day * 86400 - hour * 3600) / 60;
        int sec = (int)(_time) % 60;
        return day + "天" + hour + ":" + minute + ":" + sec;
    }
    /// <summary>
    /// Works like TimeText but without a day field, so hours can pass 23: 90061 gives "25:1:1".
    /// </summary>
    public static string TimeStr(float _time)
    {
        int hour = (int)_time / 3600;
        int minute = (int)(_time - hour * 3600) / 60;
        int sec = (int)(_time) % 60;
        return string.Format("{0}:{1}:{2}", hour, minute, sec);

    }
    /// <summary>
    /// Splits into the same four fields as TimeText(double). With isChinses, zero fields are left
    /// out and each kept field gets its unit from dateStr, so 3661 gives "1时1分1秒" and 0 gives an
    /// empty string. Otherwise every field is printed with colons, giving "0:1:1:1".
    /// </summary>
    public static string TimeText(float _time, bool isChinses = true)
    {
        int[] values = new int[4];
        values[0] = (int)_time / 86400;
        values[1] = (int)(_time - values[0] * 86400) / 3600;
        values[2] = (int)(_time - values[0] * 86400 - values[1] * 3600) / 60;
        values[3] = (int)(_time) % 60;
        string[] parts = new string[4];
        for (int i = 0; i < values.Length; i++)
        {
            if (isChinses)
            {
                if (values[i] > 0)
                {
                    parts[i] = values[i] + dateStr[i];
                }
                else
                {
                    parts[i] = string.Empty;
                }
            }
            else
            {
                if (i != values.Length - 1)
                {
                    parts[i] = values[i] + ":";
                }
                else
                {
                    parts[i] = values[i].ToString();
                }
            }
        }
        return parts[0] + parts[1] + parts[2] + parts[3];
    }
    #endregion

    /// <summary>
    /// 计算时间差，获取时埘实效状态的关键
    /// </summary>
    /// <param name="pastTime"></param>
    /// <param name="nowTime"></param>
    /// <returns></returns>
    public static TimeSpan Delta_T(string pastTime, string nowTime)
    {
        // Empty or null input on either side returns default, a zero TimeSpan, instead of
        // throwing.
        if (pastTime != string.Empty && pastTime != null && nowTime != string.Empty && nowTime != null)
        {
            try
            {
                string[] datePast = pastTime.Split(' ');
                int[] timePast = new int[3] { 0, 0, 0 };
                int[] dataMinePast = new int[3] { 0, 0, 0 };
                string[] dateNow = nowTime.Split(' ');
                int[] timeNow = new int[3] { 0, 0, 0 };
                int[] dataMineNow = new int[3] { 0, 0, 0 };
                for (int i = 0; i < timePast.Length; i++)
                {
                    // Both strings must be a "y-M-d" date and an "H:m:s" time separated by one
                    // space. Each part is parsed to int before the text is rebuilt, so leading
                    // zeros have no effect.
                    timePast[i] = int.Parse(datePast[0].Split('-')[i]);
                    dataMinePast[i] = int.Parse(datePast[1].Split(':')[i]);
                    timeNow[i] = int.Parse(dateNow[0].Split('-')[i]);
                    dataMineNow[i] = int.Parse(dateNow[1].Split(':')[i]);
                }
                DateTime past = Convert.ToDateTime(timePast[0] + "-" + timePast[1] + "-" + timePast[2] + " " + dataMinePast[0] + ":" + dataMinePast[1] + ":" + dataMinePast[2]);
                DateTime now = Convert.ToDateTime(timeNow[0] + "-" + timeNow[1] + "-" + timeNow[2] + " " + dataMineNow[0] + ":" + dataMineNow[1] + ":" + dataMineNow[2]);
                TimeSpan pastSpan = new TimeSpan(past.Ticks);
                TimeSpan nowSpan = new TimeSpan(now.Ticks);
                // Duration makes the result absolute, so the order of the two arguments does not
                // matter.
                return pastSpan.Subtract(nowSpan).Duration();
            }
            catch (Exception e)
            {
                Debug.LogError("Delta" + e + "\n" + pastTime + "|" + nowTime);
                // Logs both inputs and then rethrows, so malformed text still reaches the caller
                // as an exception.
                throw;
            }
        }
        else
        {
            return default;
        }
    }

    /// <summary>
    /// 计算时间，返回 x天x时x分x秒格式
    /// </summary>
    /// <param name="pastTime"></param>
    /// <param name="nowTime"></param>
    /// <returns></returns>
    public static string DateDiff(string pastTime, string nowTime)
    {
        string dateDiff = null;
        try
        {
            string[] datePast = pastTime.Split(' ')[0].Split('-');
            string[] dateTimePast = pastTime.Split(' ')[1].Split(':');
            string[] dateNow = nowTime.Split(' ')[0].Split('-');
            string[] dateTimeNow = nowTime.Split(' ')[1].Split(':');
            // Unlike Delta_T, the parts go straight into the DateTime constructor, so out-of-range
            // values such as month 13 throw and end up in the catch below.
            DateTime past = new DateTime(int.Parse(datePast[0]), int.Parse(datePast[1]), int.Parse(datePast[2]), int.Parse(dateTimePast[0]), int.Parse(dateTimePast[1]), int.Parse(dateTimePast[2]));
            DateTime now = new DateTime(int.Parse(dateNow[0]), int.Parse(dateNow[1]), int.Parse(dateNow[2]), int.Parse(dateTimeNow[0]), int.Parse(dateTimeNow[1]), int.Parse(dateTimeNow[2]));
            TimeSpan pastSpan = new TimeSpan(past.Ticks);
            TimeSpan nowSpan = new TimeSpan(now.Ticks);
            TimeSpan diff = pastSpan.Subtract(nowSpan).Duration();
            // Only non-zero parts are appended, so 1 day and 5 seconds gives "1天5秒"; identical
            // times leave dateDiff null, and null is returned.
            if (diff.Days > 0)
            {
                dateDiff += diff.Days.ToString() + "天";
            }
            if (diff.Hours > 0)
            {
                dateDiff += diff.Hours.ToString() + "时";
            }
            if (diff.Minutes > 0)
            {
                dateDiff += diff.Minutes.ToString() + "分";
            }
            if (diff.Seconds > 0)
            {
                dateDiff += diff.Seconds.ToString() + "秒";
            }
        }
        catch (Exception ex)
        {
            Log.E(pastTime + "|" + nowTime);
            Debug.LogError(ex);
            // Any parse or range failure, including null input, is logged and turned into this
            // message instead of an exception.
            return "时间获取失败!";
        }
        return dateDiff;
    }

    /// <summary>
    /// 计算Layer层数
    /// </summary>
    /// <param name="Y"></param>
    /// <returns></returns>
    public static int LayerNum(float Y)
    {
        // Maps a Y position to a negative sorting value. Y = -1 gives (45 - 12) * 10 = 330 and
        // returns -330, so a higher Y gives a lower order. When num is zero or below, from about Y
        // = -4.3 downward, the result is fixed at -1.
        int num = ((int)((5.5f + Y) * 10f) - 12) * 10;
        if (-num >= 0)
            return -1;
        return -num;
    }

    /// <summary>
    ///  计算人物等比例大小 最小缩放0.9，最大缩小1.1
    /// </summary>
    /// <param name="Y"></param>
    /// <returns></returns>
    public static Vector3 SetScale(float Y)
    {
        // Scale follows the layer: Y = -1 gives layer -330 and a scale of 1 + (-280 * 0.0002) =
        // 0.944, while layer -1 gives 1.0098.
        return Vector3.one * (1 + (LayerNum(Y) + 50) * 0.0002f);
    }
    /// <summary>
    /// 斐波拉契数列
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public static double Fn(double n)
    {
        // n must be positive. Terms 1 and 2 return 1 and the loop adds from term 3 on, so n = 5
        // steps through 2, 3, 5 and returns 5. numA is recovered as the old numB without a
        // temporary variable.
        if (n <= 0)
            throw new ArgumentOutOfRangeException();
        double numA = 1;
        double numB = 1;
        for (double i = 3; i <= n; i++)
        {
            numB = numA + numB;
            numA = numB - numA;
        }
        return numB;
    }

    /// <summary>
    /// 首次登陆奖励表
    /// </summary>
    public static void JBPInit()
    {
        // If either date string is missing, dayDiff is set to -1 and all UI work is skipped.
        if (Data.Date != string.Empty && Data.Date != null && Variable.RolloutTime != string.Empty && Variable.RolloutTime != null)
        {
            try
            {
                string[] nowDate = Data.Date.Split('-');
                int[] nowIntDate = new int[3];
                string[] pastTime = Variable.RolloutTime.Split(' ');
                string[] pastDate = Variable.RolloutTime.Split(' ')[0].Split('-');
                int[] pastIntDate = new int[3];
                for (int i = 0; i < nowIntDate.Length; i++)
                {
                    nowIntDate[i] = int.Parse(nowDate[i]);
                    pastIntDate[i] = int.Parse(pastDate[i]);
                }
                // Today is taken at midnight, while the start keeps its time of day; Data.Date is
                // "y-M-d" and RolloutTime is "y-M-d H:m:s".
                DateTime nowTime = Convert.ToDateTime(nowIntDate[0] + "-" + nowIntDate[1] + "-" + nowIntDate[2] + " " + "0" + ":" + "0" + ":" + "0");
                DateTime  pastdateTime = Convert.ToDateTime(pastIntDate[0] + "-" + pastIntDate[1] + "-" + pastIntDate[2] + " " + pastTime[1]);
                TimeSpan nwoT = new TimeSpan(nowTime.Ticks);
                TimeSpan pastT = new TimeSpan(pastdateTime.Ticks);
                TimeSpan diff = nwoT.Subtract(pastT).Duration();
                Variable.dayDiff = diff.Days;
                // Seconds left in a seven-day window (604800 = 7 * 86400). A gap of 2 days 3 hours
                // leaves 604800 - 183600 = 421200; after seven days the value is zero or negative.
                Variable.JBPTime = 604800 - (diff.Days * 86400 + diff.Hours * 3600 + diff.Minutes * 60 + diff.Seconds);
                if (UIHome.Ins != null)
                {
                    // Within the seven days, the reminder dot shows while today's entry in
                    // Data.dayIsOn is false, and the button appears once occupyNumber reaches 2.
                    // After that the button is hidden.
                    if (Variable.dayDiff < 7)
                    {
                        if (!Data.dayIsOn[Variable.dayDiff])
                        {
                            UIHome.Ins.JBP_dian.SetActive(true);
                        }
                        else
                        {
                            UIHome.Ins.JBP_dian.SetActive(false);
                        }
                        if (Data.occupyNumber >= 2)
                        {
                            UIHome.Ins.JBP.SetActive(true);
                        }
                    }
                    else
                    {
                        UIHome.Ins.JBP.SetActive(false);
                    }
                    UIHome.Ins.UpdateBtn();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(Data.Date+ "\n" + Variable.RolloutTime);
                Debug.LogError("字符获取错误：" + e);
                // A parse failure sets dayDiff to 8, marking the window as over, before
                // rethrowing.
                Variable.dayDiff = 8;
                throw;
            }
        }
        else
        {
            Variable.dayDiff = -1;
        }
    }

    /// <summary>
    /// Totals the levels reached. If the pre-rebirth record covers more cities than now, it sums
    /// levelNum of the first rebirthMaxOccupyNumber cities plus rebirthMaxlevel; otherwise it sums
    /// the current cities plus nowLevelOnNumber. Example: cities of 10 levels each, occupyNumber 2
    /// and nowLevelOnNumber 3 give 23. With neither, count stays 0.
    /// </summary>
    public static double GetEnemyJG()
    {
        int count = 0;
        if (Data.rebirthMaxOccupyNumber > 0 && Data.rebirthMaxOccupyNumber > Data.occupyNumber)
        {
            if (Data.rebirthMaxOccupyNumber != 0)
            {
                count = 0;
                for (int i = 0; i < Data.rebirthMaxOccupyNumber; i++)
                {
                    count += DataList.City[i].levelNum;
                }
                count += Data.rebirthMaxlevel;
            }
        }
        else if (Data.occupyNumber != 0)
        {
            count = 0;
            for (int i = 0; i < Data.occupyNumber; i++)
            {
                count += DataList.City[i].levelNum;
            }
            count += Data.nowLevelOnNumber;
        }
        // The level total is capped at 4600 before the lookup.
        count = Mathf.Min(count, 4600);
        Log.L("最大关卡：" + count);
        // Takes the first dogface entry whose level equals count. If nothing matches, enemy_jg
        // keeps the value from the previous call, which is 0 before any match.
        foreach (var item in DataList.EnemyTableData)
        {
            if (item.Value.level == count && item.Value.enemyType == EnumType.EnemyType.dogface)
            {
                enemy_jg = item.Value.JGnum;
                Log.W($"当前最大关卡:{Data.nowLevelOnNumber}\n敌人关卡:{item.Value.level}\n军功:{enemy_jg}");
                break;
            }
        }
        return enemy_jg;
    }

    /// <summary>
    /// Does the same lookup as GetEnemyJG, but always from current progress only, and returns 0
    /// when no entry matches.
    /// </summary>
    public static double GetNowEnemyJG()
    {
        double ret = 0;
        int count = 0;
        for (int i = 0; i < Data.occupyNumber; i++)
        {
            count += DataList.City[i].levelNum;
        }
        count += Data.nowLevelOnNumber;
        count = Mathf.Min(count, 4600);
        Log.L("最大关卡：" + count);
        foreach (var item in DataList.EnemyTableData)
        {
            if (item.Value.level == count && item.Value.enemyType == EnumType.EnemyType.dogface)
            {
                ret = item.Value.JGnum;
                Log.W($"当前最大关卡:{Data.nowLevelOnNumber}\n敌人关卡:{item.Value.level}\n军功:{ret}");
                break;
            }
        }
        return ret;
    }

    public static double GetLottertAwardNumber(int index)
    {
        double num = 0;
        // Each LotteryAwardInfo entry is "type|amount". An amount of "-1" means the amount is
        // computed for types 1, 2 and 5, and any other type gives 0.
        string[] AwardID = Const.LotteryAwardInfo[index].Split('|');
        if (AwardID[1] == "-1")
        {
            switch (AwardID[0])
            {
                case "1":
                    // Type 1 multiplies the enemy merit from GetEnemyJG by 2000.
                    num = GetEnemyJG() * 2000;
                    break;
                case "2":
                    // Type 2 is 3600 times MiningCityManager.Ins.AllJB, with a floor of 10000.
                    num = Mathf.Max(10000, MiningCityManager.Ins.AllJB * 3600);
                    break;
                case "5":
                    // Type 5 totals levels like GetEnemyJG, but tests rebirthNumber and uses
                    // Data.nowLevel for current progress. It then reads QiHunData at that total,
                    // where a missing key gives 0.
                    int nowLvevl = 0;
                    if (Data.rebirthNumber > 0 && Data.rebirthMaxOccupyNumber > Data.occupyNumber)
                    {
                        nowLvevl = Data.rebirthMaxlevel;
                        for (int i = 0; i < Data.rebirthMaxOccupyNumber; i++)
                        {
                            nowLvevl += DataList.City[i].levelNum;
                        }
                    }
                    else
                    {
                        nowLvevl = Data.nowLevel;
                        for (int i = 0; i < Data.occupyNumber; i++)
                        {
                            nowLvevl += DataList.City[i].levelNum;
                        }
                    }
                    double qh = 0;
                    if (DataList.QiHunData.ContainsKey(nowLvevl))
                    {
                        qh = DataList.QiHunData[nowLvevl];
                    }
                    Log.L("最高转生层数：" + qh + "|器魂：" + nowLvevl);
                    if (Goods.NewEquipContainsKey("2"))
                    {
                        // When Goods.NewEquipContainsKey("2") is true, the amount is multiplied by
                        // NewEquipManager.qhAdd before the floor of 100 is applied.
                        qh *= NewEquipManager.qhAdd;
                    }
                    num = Math.Max(100, qh);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // A fixed amount is parsed as an int, so non-numeric text throws.
            num = int.Parse(AwardID[1]);
        }
        return num;
    }

    public static int GetGoodsGrade(string ID)
    {
        int grade = 0;
        // IDs "1", "2" and "5" give -1, the other listed IDs give 0 to 3, and any unlisted ID
        // gives 0, the same as "1001".
        switch (ID)
        {
            case "1":
            case "2":
            case "5":
                grade = -1;
                break;
            case "1001":
                grade = 0;
                break;
            case "1002":
            case "1011":
                grade = 1;
                break;
            case "1003":
            case "1012":
                grade = 2;
                break;
            case "3":
            case "1004":
            case "1013":
                grade = 3;
                break;
            default:
                break;
        }
        return grade;
    }
    /// <summary>
    /// After a rebirth, while the current cities do not exceed the record, it sums the record's
    /// cities and adds the larger of rebirthMaxlevel and nowLevelOnNumber. Otherwise it sums the
    /// current cities plus nowLevelOnNumber. The starting value of 1 is always overwritten.
    /// </summary>
    public static int GetNowMaxLevelNumber()
    {
        int count = 1;
        if (Data.rebirthNumber > 0 && Data.occupyNumber <= Data.rebirthMaxOccupyNumber)
        {
            count = Mathf.Max(Data.rebirthMaxlevel, Data.nowLevelOnNumber);
            for (int i = 0; i < Data.rebirthMaxOccupyNumber; i++)
            {
                count += DataList.City[i].levelNum;
            }
        }
        else
        {
            count = Data.nowLevelOnNumber;
            for (int i = 0; i < Data.occupyNumber; i++)
            {
                count += DataList.City[i].levelNum;
            }
        }
        Log.L("现在最大到达过的关卡数:" + count);
        return count;
    }

    public static string GetTimeToString(string xml)
    {
        try
        {
            // Each Split on an opening and closing tag with RemoveEmptyEntries makes element [1]
            // the text inside the first such tag, provided non-empty text comes before it. The
            // result is "year-month-day hour:minite:second" with the values as written.
            string year = xml.Split(new string[2] { "<year>", "</year>" }, StringSplitOptions.RemoveEmptyEntries)[1];
            string month = xml.Split(new string[2] { "<month>", "</month>" }, StringSplitOptions.RemoveEmptyEntries)[1];
            string day = xml.Split(new string[2] { "<day>", "</day>" }, StringSplitOptions.RemoveEmptyEntries)[1];
            string hour = xml.Split(new string[2] { "<hour>", "</hour>" }, StringSplitOptions.RemoveEmptyEntries)[1];
            string minite = xml.Split(new string[2] { "<minite>", "</minite>" }, StringSplitOptions.RemoveEmptyEntries)[1];
            string second = xml.Split(new string[2] { "<second>", "</second>" }, StringSplitOptions.RemoveEmptyEntries)[1];
            return $"{year}-{month}-{day} {hour}:{minite}:{second}";
        }
        catch (Exception)
        {

            // Rethrows unchanged, so a missing tag still reaches the caller as an
            // IndexOutOfRangeException.
            throw;
        }
    }

}
