//可存档的数据
public interface IStorableData
{
    /// <summary>
    /// Each storable type supplies these three hooks: load, save and reset to defaults.
    /// </summary>
    void OnLoad();
    void OnSave();
    void SetDefault();
}
