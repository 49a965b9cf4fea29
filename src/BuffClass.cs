/// <summary>
/// 锦囊Buff
/// </summary>
public class BuffClass : IDs
{
    /// <summary>
    /// Filled by DataList.Set_BUFF, one object per table row, in table order.
    /// </summary>
    public int buffID;
    public bool freeOfCjarge;//第一次是否为免费
    public float value;//值
    public int weight;//权重
    public double sw;//消耗声望
    public string info;//描述
}
