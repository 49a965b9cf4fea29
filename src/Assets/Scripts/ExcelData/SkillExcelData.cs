using ProtoBuf;

/// <summary>
/// 技能CD表
/// </summary>
[ProtoContract]
public class SkillExcel : ExcelData
{
    /// <summary>
    /// 技能id
    /// </summary>
    [ProtoMember(1)]
    public string skillid;
    /// <summary>
    /// 技能名字
    /// </summary>
    [ProtoMember(2)]
    public string name;
    /// <summary>
    /// 技能描述
    /// </summary>
    [ProtoMember(3)]
    public string desc;
    /// <summary>
    /// 冷却时间
    /// </summary>
    [ProtoMember(4)]
    public float CD;
    /// <summary>
    /// Debug text. CD prints in default float formatting.
    /// </summary>
    public override string ToString()
    {
        return "技能id:" + skillid + "技能名字:" + name + "技能描述:" + desc + "冷却时间:" + CD;
    }
}
