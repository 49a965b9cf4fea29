/// <summary>
/// 城池
/// </summary>
public class City : IDs
{
    public string guishu;//归属势力
    /// <summary>
    /// Set_City keeps cities in a list in table order, not keyed by ID.
    /// </summary>
    public int gongda;//攻打顺序
    public string grade;//城池规模
    public float chanliang;//金币产量系数
    public float guime;//城池规模系数
    public string heroID;//解锁武将
    public int levelNum;//关卡数量
    public float enemyNumber;//过关需击杀怪数量
    public string mapID;//战斗场景
}
