using ProtoBuf;

/// <summary>
/// 物品表
/// </summary>
[ProtoContract]
public class GoodsExcel : ExcelData
{
    /// <summary>
    /// 主键
    /// </summary>
    [ProtoMember(1)]
    public string id;
    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(2)]
    public string NAME;
    /// <summary>
    /// Debug text for the two-column table.
    /// </summary>
    public override string ToString()
    {
        return "主键:" + id + "名字:" + NAME;
    }
}
