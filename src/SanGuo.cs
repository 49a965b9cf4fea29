//版本信息
public static class SanGuo
{
    /// <summary>
    /// The version, as a mutable static string.
    /// </summary>
    public static string versionsString = "2.2.8";
}
