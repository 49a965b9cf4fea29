using System.Collections.Generic;

/// <summary>
/// 宝箱奖励
/// </summary>
public class BoxAw
{
    public string ID;
    /// <summary>
    /// Each entry is one ';'-separated item of the table cell, already split on ':'.
    /// </summary>
    public List<string[]> number;//卡片数量
    public List<string[]> quality;//卡片品质
    public List<string[]> goods;//物品种类
    public List<string[]> id100;//强化石
    public List<string[]> id101;//升阶石
}
