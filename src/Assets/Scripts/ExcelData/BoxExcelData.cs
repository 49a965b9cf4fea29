using ProtoBuf;

/// <summary>
/// 宝箱
/// </summary>
[ProtoContract]
public class BoxExcel : ExcelData
{
    /// <summary>
    /// ID
    /// </summary>
    [ProtoMember(1)]
    public string ID;
    /// <summary>
    /// 卡片数量
    /// </summary>
    [ProtoMember(2)]
    public string number;
    /// <summary>
    /// 卡片品质
    /// </summary>
    [ProtoMember(3)]
    public string quality;
    /// <summary>
    /// 物品种类
    /// </summary>
    [ProtoMember(4)]
    public string goods;
    /// <summary>
    /// Tags 5 and 6 fix where these fields sit in the serialized table, so renumbering them stops
    /// existing data from reading back.
    /// </summary>
    [ProtoMember(5)]
    public string id100;
    [ProtoMember(6)]
    public string id101;
    public override string ToString()
    {
        // ToString labels id100 as the value read for 强化石 and id101 as the value read for 升阶石.
        return "宝箱ID:" + ID + "卡片数量:" + number + "卡片品质:" + quality + "物品种类:" + goods + "强化石读这个:" + id100 + "升阶石读这个:" + id101;
    }
}
