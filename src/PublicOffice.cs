using System.Collections.Generic;

/// <summary>
/// 官职
/// </summary>
public class PublicOffice : IDs
{
    /// <summary>
    /// QusetManager counts offices per level for the office achievements.
    /// </summary>
    public int level;//官职等级
    public string info;//属性描述
    public int swNum;//消耗声望
    public List<string[]> addPro = new List<string[]>();//0攻击 1生命
}
