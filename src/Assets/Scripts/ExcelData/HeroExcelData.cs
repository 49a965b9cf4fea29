using ProtoBuf;

/// <summary>
/// 武将表
/// </summary>
[ProtoContract]
public class HeroExcel : ExcelData
{
    /// <summary>
    /// 武将id
    /// </summary>
    [ProtoMember(1)]
    public string id;
    /// <summary>
    /// 附属势力
    /// </summary>
    [ProtoMember(2)]
    public string FSSL;
    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(3)]
    public string NAME;
    /// <summary>
    /// 职业
    /// </summary>
    [ProtoMember(4)]
    public int prof;
    /// <summary>
    /// 资质修正
    /// </summary>
    [ProtoMember(5)]
    public float zizhi;
    /// <summary>
    /// 攻击延迟s
    /// </summary>
    [ProtoMember(6)]
    public float move_time;
    /// <summary>
    /// 攻击间隔
    /// </summary>
    [ProtoMember(7)]
    public float attack_delay;
    /// <summary>
    /// 攻击修正系数
    /// </summary>
    [ProtoMember(8)]
    public double att;
    /// <summary>
    /// 血量修正系数
    /// </summary>
    [ProtoMember(9)]
    public float HP;
    /// <summary>
    /// 升级资金系数
    /// </summary>
    [ProtoMember(10)]
    public double money;
    /// <summary>
    /// 武器
    /// </summary>
    [ProtoMember(11)]
    public string arms;
    /// <summary>
    /// 防具
    /// </summary>
    [ProtoMember(12)]
    public string armor;
    /// <summary>
    /// 宝物
    /// </summary>
    [ProtoMember(13)]
    public string treasure;
    /// <summary>
    /// 坐骑
    /// </summary>
    [ProtoMember(14)]
    public string house;
    /// <summary>
    /// 硬直
    /// </summary>
    [ProtoMember(15)]
    public int hard;
    /// <summary>
    /// 技能
    /// </summary>
    [ProtoMember(16)]
    public string skill;
    /// <summary>
    /// Debug text covering all 16 tagged fields. Keep the tag numbers fixed when adding columns,
    /// and append new ones with the next number.
    /// </summary>
    public override string ToString()
    {
        return "武将id:" + id + "附属势力:" + FSSL + "名字:" + NAME + "职业:" + prof + "资质修正:" + zizhi + "攻击延迟s:" + move_time + "攻击间隔:" + attack_delay +
            "攻击修正系数:" + att + "血量修正系数:" + HP + "升级资金系数:" + money + "武器:" + arms + "防具:" + armor + "宝物:" + treasure + "坐骑:" + house + "硬直:" + hard + "技能:" + skill;
    }

}
