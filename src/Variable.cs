/*
 * Holds runtime battle and interface state as static fields, plus helpers that query the scene.
 * The enemy cap is stored in enemtMaxNumber, where 0 means the default of 30: SetEnemyMaxNumber
 * either counts tagged enemy objects or resets the cap to 0, and GetEnemyMaxNumber turns 0 into 30
 * when read. EnemyArr and GetEnemy search by tag on every call and return the matches sorted left
 * to right by x, or null when there are none. The NumImage properties load sprite folders named in
 * Const on first access and cache the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DarkTonic.MasterAudio;
using UnityEngine.Advertisements;
using UnityEngine.UI;
public class Variable
{
    private static int enemtMaxNumber;

    //是否在暂停状态中
    public static bool isPause = false;

    //抽奖计时
    public static float lotteryTime;

    public static bool isTimeLimitOpen;
    public static float timeLimitQusetNumberS;

    /// <summary>
    /// 新装备id
    /// </summary>
    public static string desNewEquipId = string.Empty;

    public static string day1 = string.Empty;
    public static string day2 = string.Empty;
    public static string todayDate;

    /// <summary>
    /// 是否小鸟产生过装备
    /// </summary>
    public static bool isOneNiao = false;

    public static string trueRoFalseInfo;
    public static Action TrueAction;

    public static List<JGAnimtion> JGAnims = new List<JGAnimtion>();

    public static bool[] newHero = new bool[18];

    //网络验证
    public static bool isNet = false;

    public static bool isSDKPause;

    //特殊UI
    public static bool isBox = false;

    public static bool isSW = false;

    public static string hint;

    public static int AD;

    public static int BuffID;

    public static float delta_t;

    /// <summary>
    /// 上次记录时间
    /// </summary>
    public static double JBPTime;

    /// <summary>
    /// 时间相差时间
    /// </summary>
    public static int dayDiff;

    /// <summary>
    /// 记录弹出对话框id
    /// </summary>
    public static string PopInfoID;

    public static float AddJGPro;

    /// <summary>
    /// 武将受到总和
    /// </summary>
    public static Dictionary<string, double> heroHurt = new Dictionary<string, double>();

    /// <summary>
    /// 武将是否一段时间受敌人攻击
    /// </summary>
    public static Dictionary<string, bool> heroAnew = new Dictionary<string, bool>();

    public static List<string> orderHero = new List<string>();

    /// <summary>
    /// Same two-row, three-column shape as Data.place_hero.
    /// </summary>
    public static Hero[,] rowHero = new Hero[2, 3];
    //战斗场上人数
    public static int heroCombatNamber = 0;
    public static int heroNamber = 0;
    /// <summary>
    /// Two entries that start at 1, the same length Data.buffCD has after NewInit.
    /// </summary>
    public static float[] buffAdd = new float[2] { 1, 1 };

    public static bool IsCombat;
    public static int FBID;
    public static float ScreenX;

    public static string RolloutTime;

    public static EnumType.UIInfoType uiType;

    /// <summary>
    /// Stores 30 when the backing field is 0, so after SetEnemyMaxNumber(false) the next read
    /// returns 30. Any nonzero value set earlier is returned unchanged.
    /// </summary>
    public static int GetEnemyMaxNumber
    {
        get
        {
            if (enemtMaxNumber == 0)
            {
                enemtMaxNumber = 30;
            }
            return enemtMaxNumber;
        }
    }

    /// <summary>
    /// 设置天天砍怪最大怪物数量
    /// </summary>
    public static void SetEnemyMaxNumber(bool isShowAD_EnemyMaxNumber = false)
    {
        // Counts every object tagged Enemy, EnemyDie or NotEnemy; with 4, 2 and 1 the cap is 7.
        // Mathf.Max keeps it at least 1, because a stored 0 would be read back as the default 30.
        if (isShowAD_EnemyMaxNumber)
        {
            GameObject[] enemys = GameObject.FindGameObjectsWithTag("Enemy");
            GameObject[] enemysDie = GameObject.FindGameObjectsWithTag("EnemyDie");
            GameObject[] notEnemys = GameObject.FindGameObjectsWithTag("NotEnemy");
            enemtMaxNumber = Mathf.Max(enemys.Length + enemysDie.Length + notEnemys.Length, 1);
        }
        else
        {
            enemtMaxNumber = 0;
        }
    }

    private static Transform rowThree;

    /// <summary>
    /// Looks up the object named Row_3 once and caches its Transform. Unity's overloaded equality
    /// makes a destroyed Transform compare equal to null, so a later call searches again. If no
    /// object has that name, Find returns null and reading .transform throws.
    /// </summary>
    static Transform GetRowThree()
    {
        if (null == rowThree)
        {
            rowThree = GameObject.Find("Row_3").transform;
        }
        return rowThree;
    }

    /// <summary>
    /// 时间
    /// </summary>
    public static string time;

    /// <summary>
    /// 更换装备点击武将id
    /// </summary>
    public static string EquipDian_HeroID;

    /// <summary>
    /// 是否打开装备界面：0 未打开 1打开普通装备界面 2 打开新装备界面
    /// </summary>
    public static int UIEquipItem;

    static GameObject[] enemyArr;

    public static string nowHeroID;

    /// <summary>
    /// Runs a new tag search on each read, sorts the result in place and keeps it in enemyArr. An
    /// empty search returns null rather than an empty array, so callers must check for null.
    /// </summary>
    public static GameObject[] EnemyArr
    {
        get
        {
            enemyArr = GameObject.FindGameObjectsWithTag("Enemy");
            if (enemyArr.Length > 0)
            {
                BubbleSortArray(enemyArr);
                return enemyArr;
            }
            return null;
        }
    }

    /// <summary>
    /// Ascending bubble sort on transform.position.x that swaps only when one x is strictly
    /// greater, so objects with equal x keep their found order. With x values 3, 1, 2, one pass
    /// gives 1, 2, 3.
    /// </summary>
    static void BubbleSortArray(GameObject[] array)
    {
        for (int i = 0; i < array.Length - 1; i++)
        {
            for (int j = 0; j < array.Length - i - 1; j++)
            {
                if (array[j].transform.position.x > array[j + 1].transform.position.x)
                {
                    GameObject current = array[j];
                    array[j] = array[j + 1];
                    array[j + 1] = current;
                }
            }
        }
    }

    static void BubbleSortArray(List<GameObject> array)
    {
        for (int i = 0; i < array.Count - 1; i++)
        {
            for (int j = 0; j < array.Count - i - 1; j++)
            {
                if (array[j].transform.position.x > array[j + 1].transform.position.x)
                {
                    GameObject current = array[j];
                    array[j] = array[j + 1];
                    array[j + 1] = current;
                }
            }
        }
    }

    /// <summary>
    /// Shared buffer for GetEnemy. Every call clears, refills and returns this same list, so a list
    /// obtained earlier changes on the next call.
    /// </summary>
    static List<GameObject> array = new List<GameObject>();

    /// <summary>
    /// Collects all Enemy-tagged objects plus each NotEnemy-tagged object whose x is left of
    /// CombatManager.Ins.Apos.x, then sorts them by x. CombatManager.Ins is read only when NotEnemy
    /// objects exist. An empty result returns null instead of the list.
    /// </summary>
    public static List<GameObject> GetEnemy()
    {
        GameObject[] enemys = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] notEnemys = GameObject.FindGameObjectsWithTag("NotEnemy");
        array.Clear();
        if (enemys.Length > 0)
        {
            if (notEnemys.Length > 0)
            {
                for (int i = 0; i < enemys.Length; i++)
                {
                    array.Add(enemys[i]);
                }
                for (int i = 0; i < notEnemys.Length; i++)
                {
                    if (notEnemys[i].transform.position.x < CombatManager.Ins.Apos.x)
                    {
                        array.Add(notEnemys[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < enemys.Length; i++)
                {
                    array.Add(enemys[i]);
                }
            }
        }
        else if (notEnemys.Length > 0)
        {
            for (int i = 0; i < notEnemys.Length; i++)
            {
                if (notEnemys[i].transform.position.x < CombatManager.Ins.Apos.x)
                {
                    array.Add(notEnemys[i]);
                }
            }
        }

        if (array.Count > 0)
        {
            BubbleSortArray(array);
            return array;
        }
        return null;
    }

    /// <summary>
    /// Each sprite property below follows the same pattern: a null cache triggers Resources.LoadAll
    /// on a Const path, and the returned array is kept and returned on later reads.
    /// </summary>
    public static UnityEngine.Sprite[] NumImage_Boss
    {
        get
        {
            if (numberImage_Boss == null)
            {
                numberImage_Boss = Resources.LoadAll<Sprite>(Const.BOSSNUMBER);
            }
            return numberImage_Boss;
        }
    }

    static Sprite[] numberImage_Boss;

    public static UnityEngine.Sprite[] NumImage_SW
    {
        get
        {
            if (numberImage_SW == null)
            {
                numberImage_SW = Resources.LoadAll<Sprite>(Const.SWNUMBER);
            }
            return numberImage_SW;
        }
    }

    static Sprite[] numberImage_SW;

    public static UnityEngine.Sprite[] NumImage_RMB
    {
        get
        {
            if (numberImage_RMB == null)
            {
                numberImage_RMB = Resources.LoadAll<Sprite>(Const.RMBNUMBER);
            }
            return numberImage_RMB;
        }
    }

    static Sprite[] numberImage_RMB;

    /// <summary>
    /// Loads the NUMBER_0 folder, while NumImage_JBBox_0 loads NUMBER_2, so the property suffixes
    /// do not match the path suffixes.
    /// </summary>
    public static UnityEngine.Sprite[] NumImage_JBBox
    {
        get
        {
            if (numberImage_JBBox == null)
            {
                numberImage_JBBox = Resources.LoadAll<Sprite>(Const.NUMBER_0);
            }
            return numberImage_JBBox;
        }
    }

    static Sprite[] numberImage_JBBox;

    public static UnityEngine.Sprite[] NumImage_JBBox_0
    {
        get
        {
            if (numberImage_JBBox_0 == null)
            {
                numberImage_JBBox_0 = Resources.LoadAll<Sprite>(Const.NUMBER_2);
            }
            return numberImage_JBBox_0;
        }
    }

    static Sprite[] numberImage_JBBox_0;

    public static UnityEngine.Sprite[] NumberImage_YuanJia
    {
        get
        {
            if (numberImage_YuanJia == null)
            {
                numberImage_YuanJia = Resources.LoadAll<Sprite>(Const.YUANJIA);
            }
            return numberImage_YuanJia;
        }
    }

    static Sprite[] numberImage_YuanJia;
    public static EnumType.UIItem UIItem;
}
