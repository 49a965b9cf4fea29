/// <summary>
/// 战斗中的敌人
/// </summary>
public class EnemyClass
{
    public string ID;
    /// <summary>
    /// Hero compares this with its own prof to apply the 30% counter bonus or penalty.
    /// </summary>
    public EnumType.ProfType prof;//兵种
    public EnumType.EnemyType enemyType;//怪物类型
    public double JGnum;//军功
    public string[] SCID;//首次掉落
    public float att;//攻击力
    public double hp;//生命值
    public float spe;//移速
    public float asp;//攻速
}
