using System.Collections.Generic;

/// <summary>
/// 技能
/// </summary>
public class Skill : IDs
{
    public float CD;//冷却时间
    /// <summary>
    /// Only the first entry is read, as the description in SkillManager.Mark.
    /// </summary>
    public List<string> info = new List<string>();//技能描述
}
