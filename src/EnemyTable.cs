/// <summary>
/// 敌人表
/// </summary>
public class EnemyTable : IDs
{
    public string pictureID;//形象
    public EnumType.ProfType prof;//兵种
    public EnumType.EnemyType enemyType;//怪物类型
    public int num;//每波数量
    public double JGnum;//怪物军功
    /// <summary>
    /// Split on ':' from the SCDL cell; a cell without ':' gives one element.
    /// </summary>
    public string[] SCID;//首次掉落 类型:值
    public int level;//关卡
}
