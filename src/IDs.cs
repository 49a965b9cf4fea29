/// <summary>
/// 表数据的ID与名字
/// </summary>
public class IDs
{
    /// <summary>
    /// HeroRest compares this against Data.PO values to find a hero's assigned post.
    /// </summary>
    public string ID;
    public string Name;
}
