using ProtoBuf;

/// <summary>
/// 器魂获取表
/// </summary>
[ProtoContract]
public class QihunExcel : ExcelData
{
    /// <summary>
    /// 关卡
    /// </summary>
    [ProtoMember(1)]
    public int Level;
    /// <summary>
    /// 器魂数
    /// </summary>
    [ProtoMember(2)]
    public int Num;
    /// <summary>
    /// Debug text for one level-to-count row.
    /// </summary>
    public override string ToString()
    {
        return "关卡:" + Level + "器魂数:" + Num;
    }
}
