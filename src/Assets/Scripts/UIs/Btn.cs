/// <summary>
/// 按钮图片
/// </summary>
public enum Btn
{
    on,
    off
}
