using ProtoBuf;

/// <summary>
/// 封号表
/// </summary>
[ProtoContract]
public class TitleExcel : ExcelData
{


    /// <summary>
    /// 封号id
    /// </summary>
	[ProtoMember(1)]
    public string id;


    /// <summary>
    /// 名称
    /// </summary>
	[ProtoMember(2)]
    public string name;


    /// <summary>
    /// 解锁需求城池数量
    /// </summary>
	[ProtoMember(3)]
    public int xuqiu;


    /// <summary>
    /// 增加的属性
    /// </summary>
	[ProtoMember(4)]
    public int addpro;


    /// <summary>
    /// Joins every field with its Chinese label on one line. The ProtoMember numbers fix the
    /// serialized order.
    /// </summary>
    public override string ToString()
    {
        return "封号id:" + this.id + "名称:" + this.name + "解锁需求城池数量:" + this.xuqiu + "增加的属性:" + this.addpro;
    }
}
