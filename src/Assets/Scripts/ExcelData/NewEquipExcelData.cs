using ProtoBuf;

/// <summary>
/// 遗物表
/// </summary>
[ProtoContract]
public class NewEquipExcel : ExcelData
{
    /// <summary>
    /// 神器ID
    /// </summary>
    [ProtoMember(1)]
    public string ID;
    /// <summary>
    /// 神器名字
    /// </summary>
    [ProtoMember(2)]
    public string Name;
    /// <summary>
    /// 介绍
    /// </summary>
    [ProtoMember(3)]
    public string Info;
    /// <summary>
    /// 类型
    /// </summary>
    [ProtoMember(4)]
    public int type;
    /// <summary>
    /// 等级上限
    /// </summary>
    [ProtoMember(5)]
    public int MaxLv;
    /// <summary>
    /// 对应公式
    /// </summary>
    [ProtoMember(6)]
    public int formula;
    /// <summary>
    /// Debug text. type and formula print as their int codes.
    /// </summary>
    public override string ToString()
    {
        return "神器ID:" + ID + "神器名字:" + Name + "介绍:" + Info + "类型:" + type + "等级上限:" + MaxLv + "对应公式:" + formula;
    }
}
