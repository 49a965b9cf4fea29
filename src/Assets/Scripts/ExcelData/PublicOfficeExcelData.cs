using ProtoBuf;

/// <summary>
/// 公职表
/// </summary>
[ProtoContract]
public class PublicOfficeExcel : ExcelData
{
    /// <summary>
    /// 主键
    /// </summary>
    [ProtoMember(1)]
    public string id;
    /// <summary>
    /// 官职等级
    /// </summary>
    [ProtoMember(2)]
    public int level;
    /// <summary>
    /// 官职名称
    /// </summary>
    [ProtoMember(3)]
    public string name;
    /// <summary>
    /// 增加属性
    /// </summary>
    [ProtoMember(4)]
    public string add;
    /// <summary>
    /// 属性描述
    /// </summary>
    [ProtoMember(5)]
    public string desc;
    /// <summary>
    /// 消耗
    /// </summary>
    [ProtoMember(6)]
    public string cost;
    /// <summary>
    /// Debug text. add and cost print as raw strings.
    /// </summary>
    public override string ToString()
    {
        return "主键:" + id + "官职等级:" + level + "官职名称:" + name + "增加属性:" + add + "属性描述:" + desc + "消耗:" + cost;
    }
}
