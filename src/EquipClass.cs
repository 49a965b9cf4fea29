using System.Collections.Generic;

/// <summary>
/// 装备
/// </summary>
public class EquipClass : IDs
{
    /// <summary>
    /// Hero indexes Pro by SXLv and QHPro by QHLv, so both lists must cover every level an item can
    /// reach.
    /// </summary>
    public List<int> Pro = new List<int>();//升阶属性
    public Dictionary<int, List<string[]>> QHInfo = new Dictionary<int, List<string[]>>();//强化消耗
    public List<float> QHPro = new List<float>();//强化属性
    public Dictionary<int, List<string[]>> SXInfo = new Dictionary<int, List<string[]>>();//升阶消耗
    public int QHLv;//强化等级
    public int SXLv;//品质
}
