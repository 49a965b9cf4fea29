using ProtoBuf;

/// <summary>
/// 城池表
/// </summary>
[ProtoContract]
public class CityExcel : ExcelData
{
    /// <summary>
    /// 城池id
    /// </summary>
    [ProtoMember(1)]
    public string id;
    /// <summary>
    /// 归属势力
    /// </summary>
    [ProtoMember(2)]
    public string guishu;
    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(3)]
    public string name;
    /// <summary>
    /// 攻打顺序
    /// </summary>
    [ProtoMember(4)]
    public int gongda;
    /// <summary>
    /// 城池规模
    /// </summary>
    [ProtoMember(5)]
    public string grade;
    /// <summary>
    /// 关卡数量
    /// </summary>
    [ProtoMember(6)]
    public int levelNum;
    /// <summary>
    /// 金币产量系数
    /// </summary>
    [ProtoMember(7)]
    public float chanliang;
    /// <summary>
    /// 城池规模系数
    /// </summary>
    [ProtoMember(8)]
    public float guime;
    /// <summary>
    /// 解锁武将
    /// </summary>
    [ProtoMember(9)]
    public string heroID;
    /// <summary>
    /// 过关需击杀怪数量
    /// </summary>
    [ProtoMember(10)]
    public float enemyNumber;
    /// <summary>
    /// 战斗场景
    /// </summary>
    [ProtoMember(11)]
    public string mapID;
    /// <summary>
    /// Tags 1–11 identify these columns in the serialized data. Fields can be reordered, but their
    /// numbers must stay. ToString lists them in tag order.
    /// </summary>
    public override string ToString()
    {
        return "城池id:" + id + "归属势力:" + guishu + "名字:" + name + "攻打顺序:" + gongda + "城池规模:" + grade +
            "关卡数量:" + levelNum + "金币产量系数:" + chanliang + "城池规模系数:" + guime + "解锁武将:" + heroID + "过关需击杀怪数量:" + enemyNumber + "战斗场景:" + mapID;
    }

}
