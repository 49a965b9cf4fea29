using System.Collections.Generic;

/// <summary>
/// 武将
/// </summary>
public class HeroClass : IDs
{
    public float moveTime;//攻击延迟s
    public EnumType.ProfType prof;//职业
    public float gift;//资质修正
    public double att;//攻击修正系数
    public float hp;//血量修正系数
    public double money;//升级资金系数
    public float attack_delay;//攻击间隔
    public string FS;//附属势力
    public string[] equipID;//武器 防具 宝物 坐骑
    public int hard;//硬直
    public int lv;//当前等级
    /// <summary>
    /// Key is the unlock level; value[0] is the skill ID and value[1] its number, parsed with the
    /// invariant culture by HeroRest.
    /// </summary>
    public Dictionary<int, string[]> skill = new Dictionary<int, string[]>();//解锁等级 / 技能ID 值
}
