/*
 * Builds the attack, HP and attack-interval strings for a hero who is not on the formation, using
 * the level, office, equipment, faction, profession and skill bonuses. The constructor stores the
 * HP factors in fields so GetHPAttPro can recompute HP for another level. Skill reads skills
 * unlocked at a level, and NewEquipPro gives 1 for any artifact not held.
 */
using System;
using UnityEngine;

/// <summary>
/// 没上阵的武将属性（武将界面显示用），算法同Hero.HeroUpData：不在阵位上，只算对所有阵位都有效的神器加成
/// </summary>
public class HeroRest
{
    /// <summary>
    /// 攻击
    /// </summary>
    public string MBATT;
    /// <summary>
    /// 生命
    /// </summary>
    public string MBHP;
    /// <summary>
    /// 攻击间隔（秒）
    /// </summary>
    public string MBASP;
    /// <summary>
    /// 等级基础攻击之外的攻击倍数
    /// </summary>
    public double AttAllBuff;
    private HeroClass h;
    private float bonus_ZZ;
    private float bonus_GZHP;
    private float bonus_DHP;
    private float FJMB;

    public HeroRest(string heroID)
    {
        h = DataList.HeroData[heroID];
        //未拥有的按1级显示
        int lv = Data.HeroLv.ContainsKey(heroID) ? Data.HeroLv[heroID] : 1;
        //官位加成
        float heroPOPro = NewEquipPro("17");
        float bonus_GZA = 1;
        bonus_GZHP = 0;
        foreach (var item in Data.PO)
        {
            if (item.Value == h.ID)
            {
                // Only the first office held by this hero counts. With addPro[0][1] "20" the
                // attack factor is 1.2, raised to the power of artifact 17 (1.2^1.5 ≈ 1.315); the
                // HP share addPro[1][1] "10" becomes 0.1 × heroPOPro.
                bonus_GZA = 1 + float.Parse(DataList.POData[item.Key].addPro[0][1]) * 0.01f;
                bonus_GZA = Mathf.Pow(bonus_GZA, heroPOPro);
                bonus_GZHP = float.Parse(DataList.POData[item.Key].addPro[1][1]) * 0.01f * heroPOPro;
                break;
            }
        }
        //装备加成
        float bonus_WA = 1;
        bonus_DHP = 0;
        float equip_401 = 0;
        for (int i = 0; i < h.equipID.Length; i++)
        {
            if (Data.dicEquip.ContainsKey(h.equipID[i]))
            {
                // Each item's value is its Pro at the current SXLv plus its QHPro at the current
                // QHLv. The first character of the equipment ID picks the use: '1' gives the
                // attack factor, '2' the extra HP share, '4' a percent taken off the attack
                // interval; any other leaves the stats unchanged.
                float pro = DataList.EquipData[h.equipID[i]].Pro[Data.dicEquip[h.equipID[i]].SXLv]
                    + DataList.EquipData[h.equipID[i]].QHPro[Data.dicEquip[h.equipID[i]].QHLv];
                switch (h.equipID[i][0])
                {
                    case '1': bonus_WA = Mathf.Pow(pro, NewEquipPro("15")); break;
                    case '2': bonus_DHP = pro * NewEquipPro("16"); break;
                    case '4': equip_401 = pro * 0.01f; break;
                    default: break;
                }
            }
        }
        //势力、兵种神器加成
        float j2 = 1;
        switch (h.FS)
        {
            case "蜀": j2 = NewEquipPro("7"); break;
            case "魏": j2 = NewEquipPro("8"); break;
            case "吴": j2 = NewEquipPro("9"); break;
            case "群": j2 = NewEquipPro("10"); break;
            default: break;
        }
        float heroProfAtt = 1;
        switch (h.prof)
        {
            case EnumType.ProfType.Cavalryman: heroProfAtt = NewEquipPro("12"); break;
            case EnumType.ProfType.Infantry: heroProfAtt = NewEquipPro("13"); break;
            case EnumType.ProfType.Archer: heroProfAtt = NewEquipPro("14"); break;
            default: break;
        }
        //攻击
        float HeroAtt = (float)h.att * h.gift;
        float attBuff_128 = Skill("128", lv) > 0 ? 0.5f : 0;
        AttAllBuff = HeroAtt * bonus_WA * bonus_GZA * (1 + attBuff_128 + Skill("101", lv) * 0.01f) *
            Variable.buffAdd[1] * j2 * NewEquipPro("11") * heroProfAtt;
        // LvData[lv - 1] holds the level's base values, [0] for attack and [1] for HP, so level 1
        // reads row 0. The result is rounded up before formatting.
        MBATT = Tools.DoubleToAa(Math.Ceiling(DataList.LvData[lv - 1][0] * AttAllBuff));
        //生命
        bonus_ZZ = h.gift;
        float HP_base = (float)DataList.LvData[lv - 1][1] * h.hp * HPBuff(lv);
        FJMB = HP_base * bonus_DHP;
        MBHP = Tools.DoubleToAa(Math.Ceiling((HP_base + FJMB + HP_base * bonus_GZHP) * bonus_ZZ * (1 + Skill("111", lv) * 0.01f)));
        //攻击间隔
        float AS = h.attack_delay * (1 - equip_401);
        if (Skill("122", lv) > 0) AS += h.moveTime * 2;
        if (h.prof == EnumType.ProfType.Archer) AS += h.moveTime;
        // Truncates to one decimal place. With attack_delay 2 and equip_401 0.1 the interval is
        // 1.8; an archer with moveTime 0.25 reaches 2.05, which becomes 2.0, and MBAS is 2.0 + 0.5
        // = 2.5, shown as "2.5".
        AS = (int)(AS * 10) * 0.1f;
        float MBAS;
        if (h.prof == EnumType.ProfType.Archer) MBAS = AS + h.moveTime * 2;
        else MBAS = AS + h.moveTime;
        MBAS = (int)(MBAS * 10) * 0.1f;
        MBASP = MBAS.ToString("f1");
    }

    /// <summary>
    /// 用等级获取生命（hp为该等级的基础生命，lv决定已解锁的生命技能）
    /// </summary>
    public double GetHPAttPro(double hp, int lv)
    {
        double hp_base = hp * HPBuff(lv);
        // Same formula as MBHP but numeric, built on bonuses the constructor stored. hp is the
        // level's base HP, and lv decides which HP skills are unlocked.
        return Math.Ceiling((hp_base + hp_base * bonus_DHP + hp_base * bonus_GZHP) * bonus_ZZ * (1 + Skill("111", lv) * 0.01f));
    }

    /// <summary>
    /// 技能增加的基础生命倍数
    /// </summary>
    private float HPBuff(int lv)
    {
        return 1 + Skill("102", lv) * 0.01f + (Skill("135", lv) > 0 ? 0.5f : 0);
    }

    /// <summary>
    /// 等级lv已解锁的技能数值，没有为0
    /// </summary>
    private float Skill(string skillID, int lv)
    {
        foreach (var item in h.skill)
        {
            // An entry counts once its unlock level is at or below lv, so a key of 3 counts at
            // level 5. The first match enumerated is returned, and its value is parsed with the
            // invariant culture.
            if (item.Key <= lv && item.Value[0] == skillID)
            {
                return float.Parse(item.Value[1], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        return 0;
    }

    /// <summary>
    /// 对所有阵位都有效的神器加成，没有为1
    /// </summary>
    private static float NewEquipPro(string newEquipID)
    {
        // An artifact that is not held gives 1, which leaves the product or power it enters
        // unchanged.
        return Goods.NewEquipContainsKey(newEquipID) ? (float)NewEquipManager.GetValue(newEquipID) : 1f;
    }
}
