/// <summary>
/// Holds the game's fixed tables and strings as static members of one class: folder paths under
/// assetbundles, animation and tag names, shop, gift-pack, lottery and quest tables, and a
/// sprite-name builder. The const members are copied into calling code at compile time. The static
/// arrays and fields are single shared, writable objects, so a change to one element is seen by
/// every reader. Several tables are parallel and keep equal lengths, so that one row index is valid
/// in each of them.
/// </summary>
public class Const
{
    /// <summary>
    /// 与服务器对标统一时间
    /// </summary>
    public static string TimeURL = "http://time.studio.example:8888/";

    /// <summary>
    /// 隐私政策跳转链接
    /// </summary>
    public const string privacyPolicyURL = "http://www.studio.example/html/dynamic/2018/1218/23.html";

    /// <summary>
    /// 手机断开宽高比
    /// </summary>
    public const float aspect = 1440f / 810f;

    #region Drive Path

    public const string GAMEOBJECT = "assetbundles/prefab/GameObject";
    public const string HEROANIMATION = "assetbundles/prefab/AnimationHero";
    public const string ENEMYANIMATION = "assetbundles/prefab/AnimationEnemy";

    public const string MUSIC = "assetbundles/Music";

    #region Path

    /// <summary>
    /// A private prefix that ends in a slash. The public texture paths below spell out the full
    /// folder as literal text instead of joining onto it, so editing this value moves none of them.
    /// </summary>
    const string Textures = "assetbundles/Textures/";

    /// <summary>
    /// 武将界面
    /// </summary>
    public const string HERO = "assetbundles/Textures/Hero";

    /// <summary>
    /// 技能
    /// </summary>
    public const string SKILLS = "assetbundles/Textures/Skills";

    /// <summary>
    /// 层数
    /// </summary>
    public const string LEVELBG = "assetbundles/Textures/Level";

    /// <summary>
    /// 城市
    /// </summary>
    public const string CITY = "assetbundles/Textures/City";

    public const string CITY2 = "assetbundles/Textures/City2";

    public const string CITY3 = "assetbundles/Textures/City3";

    /// <summary>
    /// 职务
    /// </summary>
    public const string PROF = "assetbundles/Textures/Prof";

    /// <summary>
    /// 军阶
    /// </summary>
    public const string GRADE = "assetbundles/Textures/Grade";

    /// <summary>
    /// 官职，爵位
    /// </summary>
    public const string TITLE = "assetbundles/Textures/Title";

    /// <summary>
    /// 官职官位
    /// </summary>
    public const string PO = "assetbundles/Textures/PublicOffice";

    /// <summary>
    /// 活动界面按钮
    /// </summary>
    public const string BTN = "assetbundles/Textures/Button";

    public const string MAP = "assetbundles/Textures/Map";

    /// <summary>
    ///新手引导
    /// </summary>
    public const string GUIDANCE = "assetbundles/Textures/Guidance";

    //Boss倒计时数字背景，金币x2数字背景
    public const string BOSSNUMBER = "assetbundles/Textures/bossNumber";

    //随便看看数字背景
    public const string SWNUMBER = "assetbundles/Textures/swNumber";

    //高价值金币包数字背景
    public const string RMBNUMBER = "assetbundles/Textures/rmbNumber";

    //BUFF
    public const string BUFF = "assetbundles/Textures/Buff";

    //NEWEQUIP
    public const string NEWEQUIP = "assetbundles/Textures/NewEquip";

    /// <summary>
    /// 聚宝盆界面
    /// </summary>
    public const string Cornucopia = "assetbundles/Textures/Cornucopia";

    /// <summary>
    /// 福神送礼界面
    /// </summary>
    public const string FSSL = "assetbundles/Textures/FSSL";

    //签到界面
    public const string QIANDAO = "assetbundles/Textures/QianDao";

    //1
    public const string NUMBER_0 = "assetbundles/Textures/number_0";
    //1000w
    public const string NUMBER_1 = "assetbundles/Textures/number_1";
    //音频设置
    public const string NUMBER_2 = "assetbundles/Textures/number_2";

    public const string YUANJIA = "assetbundles/Textures/YuanJia";

    public const string IMG = "assetbundles/Textures/Img";

    /// <summary>
    /// 创建界面
    /// </summary>
    public const string CJ = "assetbundles/Textures/CJ";
    public const string Quset = "assetbundles/Textures/Quset";

    public const string UIStrong = "assetbundles/Textures/UIStrong";
    #endregion

    #endregion Drive Path

    //攻击角色动画
    public const string GONGJI = "gongji";

    //角色死亡动画
    public const string SIWANG = "siwang";

    //休息动画
    public const string SHOUJI = "shouji";

    //移动动画
    public const string YIDONG = "yidong";

    public const string TAG_EQUIP = "Equip";

    /// <summary>
    /// Tag names must also be defined in the project's tag list, because
    /// GameObject.FindGameObjectsWithTag throws for an unknown tag. Variable searches with the
    /// literals "Enemy", "EnemyDie" and "NotEnemy" rather than these constants, so renaming a
    /// constant here leaves those searches unchanged.
    /// </summary>
    public const string TAG_ENEMY = "Enemy";
    public const string TAG_NOTENEMY = "NotEnemy";//替罪羊标签
    public const string TAG_ENEMYDIE = "EnemyDie";

    public const string TAG_HERO = "Hero";
    public const string TAG_HERODIE = "HeroDie";
    public const string TAG_HEROHURT = "HeroHurt";

    /// <summary>
    /// Builds a sprite name by putting a prefix before the id, so GoodsID("5") gives "img_Goods_5".
    /// A null id gives "img_Goods_", because string.Format writes a null argument as empty text.
    /// </summary>
    public static string GoodsID(string id)
    {
        return string.Format("img_Goods_{0}", id);
    }

    public static int ADMaxNumber = 5;
    #region 界面字符串

    /// <summary>
    /// 装备信息
    /// </summary>
    public static string[] equipInfoArr = {"攻击力 xXXX",
    "生命值 xXXX", "技能冷却 -XXX%", "攻击间隔 -XXX%" };

    public static int ADSWNumber = 50;

    /// <summary>
    /// 商城界面的信息
    /// </summary>
    public static int[,] swInfo_1 = {   {600,6},
                                        {2000,18},
                                        {5000,45},
                                        {8800,68},
                                        {18000,128}
                                   };

    /// <summary>
    /// Five entries, one per row of swInfo_1, with entry 0 empty. swInfo_3 and swInfo_4 also hold
    /// five entries, so any row index from 0 to 4 is valid in all four tables.
    /// </summary>
    public static string[] swInfo_2 =
    {string.Empty,"9折","9折","8折","7折"};

    public static int[] swInfo_3 = { 0, 20, 50, 88, 180 };

    //购买其他功能
    private static string[] swInfo_4_AD = { string.Empty,
                                        "解锁自动点击敌军","解锁自动跳过广告",
                                        "解锁自动释放武将技能",string.Empty};

    private static string[] swInfo_4_NoAD = { string.Empty,
                                        "解锁自动点击敌军",string.Empty,
                                        "解锁自动释放武将技能",string.Empty};

    //购买其他功能
    public static string[] swInfo_4
    {
        // The getter has no branch and returns swInfo_4_AD on every call. swInfo_4_NoAD differs
        // from it only by leaving index 2 empty. The array itself is returned, so writing through
        // it changes the shared table.
        get
        {
            return swInfo_4_AD;
        }
    }

    public static string[] POLV =
     { "一品", "二品", "三品", "四品", "五品", "六品", "七品" };

    #endregion 界面字符串

    #region 战车表

    #endregion 战车表

    #region 金币礼包

    public static int[] JBP_TouRu = { 88, 288, 688, 1688, 3888, 8888, 18000 };

    /// <summary>
    /// Seven rows of two values, one row per JBP_TouRu entry. Index i pairs JBP_TouRu[i] with
    /// JBP_ChangChu[i, 0] and [i, 1]; for i = 0 that is 88 with 128 and 328.
    /// </summary>
    public static int[,] JBP_ChangChu = { {128,328},{388,588},{888,1188},{2088,3088},
                                       {4688,5888},{10888,12888},{22888,26888 } };

    #endregion 金币礼包

    #region 任务表

    #endregion 任务表

    #region 充气皮肤表

    public static double[] PaySQ_qh =
    {10,40,100,300, 600, 1100, 3600,24000,90000,288000,624000,1190000,1980000,
                                                2970000,4290000,5850000,7820000,10070000,12600000,12600000 };

    #endregion 充气皮肤表

    /// <summary>
    /// Each entry has three '|'-separated fields, and the third is a ';'-separated list of
    /// ':'-separated triples. The first entry splits into "0.5", "5" and the triples 201:0:1,
    /// 301:0:1 and 401:0:1. Its first field is not a whole number, so that field must be parsed as
    /// a decimal.
    /// </summary>
    public static string[] TimeLimitQusetInfo =
    {"0.5|5|201:0:1;301:0:1;401:0:1","6|12|202:2:1;302:2:1;3:3:500",
                                            "36|21|102:2:1;402:2:1;3:3:2000"};

    //发送给123，返回金币不发
    public static string[] LotteryAwardInfo =
    {"2|-1","1001|20","1011|20","1|-1","5|-1","1002|10","1012|10","11|1"};

    /// <summary>
    /// Eight rows, as many as LotteryTimeInfo has entries. Each row keeps every value of the row
    /// before it and may add more, growing from {1,2,3} to all of 1 through 8. The largest value,
    /// 8, equals the number of LotteryAwardInfo entries.
    /// </summary>
    public static int[][] LotteryAwardIndex =
    {
        new int[]{ 1,2,3 },
        new int[]{ 1,2,3,4 },
        new int[]{ 1,2,3,4,6,7 },
        new int[]{ 1,2,3,4,6,7 },
        new int[]{ 1,2,3,4,6,7 },
        new int[]{ 1,2,3,4,5,6,7 },
        new int[]{ 1,2,3,4,5,6,7,8 },
        new int[]{ 1,2,3,4,5,6,7,8 }
    };
    /// <summary>
    /// Eight values that rise from 3 and stay at 30 from index 4 on.
    /// </summary>
    public static float[] LotteryTimeInfo =
        { 3,5,10,20,30,30, 30, 30 };
}
