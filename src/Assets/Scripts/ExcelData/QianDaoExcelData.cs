using ProtoBuf;

/// <summary>
/// 签到表
/// </summary>
[ProtoContract]
public class QianDaoExcel : ExcelData
{
    /// <summary>
    /// 第几天
    /// </summary>
    [ProtoMember(1)]
    public int day;
    /// <summary>
    /// 奖励
    /// </summary>
    [ProtoMember(2)]
    public string aw;
    /// <summary>
    /// 系数
    /// </summary>
    [ProtoMember(3)]
    public int x;
    /// <summary>
    /// Debug text for one day's sign-in row.
    /// </summary>
    public override string ToString()
    {
        return "第几天:" + day + "奖励:" + aw + "系数:" + x;
    }
}
