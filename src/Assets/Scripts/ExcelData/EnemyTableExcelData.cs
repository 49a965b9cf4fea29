using ProtoBuf;

/// <summary>
/// 敌人表
/// </summary>
[ProtoContract]
public class EnemyTableExcel : ExcelData
{
    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(1)]
    public string name;
    /// <summary>
    /// 图标
    /// </summary>
    [ProtoMember(2)]
    public string picture;
    /// <summary>
    /// 怪物id
    /// </summary>
    [ProtoMember(3)]
    public string enemyID;
    /// <summary>
    /// 怪物类型
    /// </summary>
    [ProtoMember(4)]
    public int enemyType;
    /// <summary>
    /// 敌人兵种
    /// </summary>
    [ProtoMember(5)]
    public int prof;
    /// <summary>
    /// 每波数量
    /// </summary>
    [ProtoMember(6)]
    public int num;
    /// <summary>
    /// 关卡
    /// </summary>
    [ProtoMember(7)]
    public int level;
    /// <summary>
    /// 怪物军功
    /// </summary>
    [ProtoMember(8)]
    public double jungong;
    /// <summary>
    /// 首次掉落
    /// </summary>
    [ProtoMember(9)]
    public string SCDL;
    /// <summary>
    /// Debug text. The label 形象 prints picture, and the label 首次掉落 prints the raw SCDL string.
    /// </summary>
    public override string ToString()
    {
        return "名字:" + name + "形象:" + picture + "怪物id:" + enemyID + "怪物类型:" + enemyType + "敌人兵种:" + prof + "每波数量:" + num + "关卡:" + level + "怪物军功:" + jungong + "首次掉落:" + SCDL;
    }
}
