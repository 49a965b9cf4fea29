/// <summary>
/// 聚宝盆日期图片
/// </summary>
public enum Day
{
    on,
    off
}
