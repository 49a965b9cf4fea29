using ProtoBuf;

/// <summary>
/// 副本主界面
/// </summary>
[ProtoContract]
public class CopyCExcel : ExcelData
{
    /// <summary>
    /// 主键
    /// </summary>
    [ProtoMember(1)]
    public string id;
    /// <summary>
    /// 副本类型
    /// </summary>
    [ProtoMember(2)]
    public string type;
    /// <summary>
    /// 副本id
    /// </summary>
    [ProtoMember(3)]
    public string copyID;
    /// <summary>
    /// 消耗物品id
    /// </summary>
    [ProtoMember(4)]
    public int xh;
    /// <summary>
    /// 描述
    /// </summary>
    [ProtoMember(5)]
    public string desc;
    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(6)]
    public string name;
    /// <summary>
    /// 开启条件 城池ID
    /// </summary>
    [ProtoMember(7)]
    public int cityID;
    /// <summary>
    /// Debug text. xh and cityID are ints and print as plain numbers, with only the labels between
    /// fields.
    /// </summary>
    public override string ToString()
    {
        return "主键:" + id + "副本类型:" + type + "副本id:" + copyID + "消耗物品:" + xh + "描述:" + desc + "名字:" + name + "开启条件:" + cityID;
    }
}
