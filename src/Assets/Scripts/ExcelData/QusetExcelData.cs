using ProtoBuf;

/// <summary>
/// 任务表
/// </summary>
[ProtoContract]
public class QusetExcel : ExcelData
{
    /// <summary>
    /// 任务类型
    /// </summary>
    [ProtoMember(1)]
    public string type;
    /// <summary>
    /// 名称
    /// </summary>
    [ProtoMember(2)]
    public string Name;
    /// <summary>
    /// id
    /// </summary>
    [ProtoMember(3)]
    public string ID;
    /// <summary>
    /// 任务描述
    /// </summary>
    [ProtoMember(4)]
    public string info;
    /// <summary>
    /// 任务目标ID
    /// </summary>
    [ProtoMember(5)]
    public string objective;
    /// <summary>
    /// 达成条件
    /// </summary>
    [ProtoMember(6)]
    public int accomplish;
    /// <summary>
    /// 次数/成就ID
    /// </summary>
    [ProtoMember(7)]
    public int numOrID;
    /// <summary>
    /// 次数达成奖励
    /// </summary>
    [ProtoMember(8)]
    public string award;

    /// <summary>
    ///  给每个任务添加的ID
    /// </summary>
    [ProtoMember(9)]
    public string newID;
    /// <summary>
    /// Debug text. newID is tag 9 and appears last.
    /// </summary>
    public override string ToString()
    {
        return "任务类型:" + type + "名称:" + Name + "ID:" + ID + "任务描述:" + info +
            "任务目标ID:" + objective + "达成条件:" + accomplish + "每日次数/成就ID:" + numOrID + "次数达成奖励:" + award + "NewID:" + newID;
    }
}
