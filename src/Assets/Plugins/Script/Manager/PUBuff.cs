/// <summary>
/// 限时Buff：攻击，暴击，经济
/// </summary>
public enum PUBuff
{
    ATK = 0,
    CRIT = 1,
    ECO = 2
}
