using ProtoBuf;

/// <summary>
/// 敌人属性表
/// </summary>
[ProtoContract]
public class EnemyProExcel : ExcelData
{
    /// <summary>
    /// 怪物id
    /// </summary>
    [ProtoMember(1)]
    public string enemyID;
    /// <summary>
    /// 攻击力
    /// </summary>
    [ProtoMember(2)]
    public float att;
    /// <summary>
    /// 生命值
    /// </summary>
    [ProtoMember(3)]
    public double hp;
    /// <summary>
    /// Debug text. hp is a double, so large values may print in exponent form.
    /// </summary>
    public override string ToString()
    {
        return "怪物id:" + enemyID + "攻击力:" + att + "生命值:" + hp;
    }
}
