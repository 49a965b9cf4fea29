using ProtoBuf;

/// <summary>
/// 等级表
/// </summary>
[ProtoContract]
public class LvExcel : ExcelData
{
    /// <summary>
    /// 等级
    /// </summary>
    [ProtoMember(1)]
    public int level;
    /// <summary>
    /// 攻击力
    /// </summary>
    [ProtoMember(2)]
    public double att;
    /// <summary>
    /// 血量
    /// </summary>
    [ProtoMember(3)]
    public double hp;
    /// <summary>
    /// 升级资金
    /// </summary>
    [ProtoMember(4)]
    public double cost;
    /// <summary>
    /// Debug text. All three amounts are doubles and use default double formatting.
    /// </summary>
    public override string ToString()
    {
        return "等级:" + level + "攻击力:" + att + "血量:" + hp + "升级资金:" + cost;
    }

}
