/// <summary>
/// 神器
/// </summary>
public class NewEquip : IDs
{
    public string info;//介绍
    /// <summary>
    /// SetAllAddPro handles only type 0, and SetAddBuff handles only type 1.
    /// </summary>
    public int type;//类型 0阵容 1特权
    public float MaxLv;//等级上限
    public int formula;//对应公式
    public int lv;//当前等级
}
