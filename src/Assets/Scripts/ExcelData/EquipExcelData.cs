using ProtoBuf;

/// <summary>
/// 装备表
/// </summary>
[ProtoContract]
public class EquipExcel : ExcelData
{
    /// <summary>
    /// 装备id
    /// </summary>
    [ProtoMember(1)]
    public string zbid;
    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(2)]
    public string name;
    /// <summary>
    /// 升阶属性
    /// </summary>
    [ProtoMember(3)]
    public string basepro;
    /// <summary>
    /// 升阶消耗
    /// </summary>
    [ProtoMember(4)]
    public string gracost;
    /// <summary>
    /// 强化属性
    /// </summary>
    [ProtoMember(5)]
    public string straddpro;
    /// <summary>
    /// 强化消耗
    /// </summary>
    [ProtoMember(6)]
    public string stocost;
    /// <summary>
    /// Debug text. The cost and property columns are printed as raw strings, with no parsing.
    /// </summary>
    public override string ToString()
    {
        return "装备id:" + zbid + "名字:" + name + "升阶属性:" + basepro + "升阶消耗:" + gracost + "强化属性:" + straddpro + "强化消耗:" + stocost;
    }
}
