/// <summary>
/// 敌人额外属性
/// </summary>
public class EnemyPro
{
    /// <summary>
    /// This is the key of DataList.EnemyProData; a repeated enemyID in the table throws on load.
    /// </summary>
    public string ID;
    public float att;//攻击力
    public double hp;//生命值
    public float spe;//移速
}
