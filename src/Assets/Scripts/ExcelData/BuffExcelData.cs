using ProtoBuf;

/// <summary>
/// Buff表
/// </summary>
[ProtoContract]
public class BuffExcel : ExcelData
{
    /// <summary>
    /// ID
    /// </summary>
    [ProtoMember(1)]
    public string ID;
    /// <summary>
    /// Buff名字
    /// </summary>
    [ProtoMember(2)]
    public string name;
    /// <summary>
    /// BuffId
    /// </summary>
    [ProtoMember(3)]
    public int BuffId;
    /// <summary>
    /// 第一次是否为免费
    /// </summary>
    [ProtoMember(4)]
    public bool freeOfCharge;
    /// <summary>
    /// 值
    /// </summary>
    [ProtoMember(5)]
    public float value;
    /// <summary>
    /// 权重
    /// </summary>
    [ProtoMember(6)]
    public int weight;
    /// <summary>
    /// 消耗声望
    /// </summary>
    [ProtoMember(7)]
    public double sw;
    /// <summary>
    /// 描述
    /// </summary>
    [ProtoMember(8)]
    public string info;
    /// <summary>
    /// Debug text only. Fields are joined with no separator, so each value runs straight into the
    /// next label.
    /// </summary>
    public override string ToString()
    {
        return "ID:" + ID + "Buff名字:" + name + "BuffId:" + BuffId
            + "是否为免费:" + freeOfCharge + "值:" + value + "权重:" + weight + "消耗声望:" + sw + "描述:" + info;
    }

}
