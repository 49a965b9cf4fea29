/*
 * Works out the attack rating of the hero at one formation slot and applies that hero's formation
 * skills. SetHero loads the hero's data and its row and column. SetSkillAndEquip then clears the
 * skill state and runs Buff for each unlocked skill. Buff sets formation flags, pushes effects to
 * slots through SkillManager_Zhen and stores the hero's own attack bonuses. HeroUpData reads those
 * bonuses and the Ranks values at ranksPlace[Hang, Lie], so it should run after SetSkillAndEquip
 * has run for every hero in the formation. HeroUpData does not check h for null, so SetHero must
 * come first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MelneLix;
using DG.Tweening;

public class HeroZhen : MonoBehaviour
{
    #region 阵法变量

    public bool zhen_123;
    public bool zhen_456;
    public bool zhen_14;
    public bool zhen_25;
    public bool zhen_36;
    public bool zhen_1436;
    public bool zhen_wu;
    public bool zhen_shu;
    public bool zhen_wei;
    public bool zhen_LC;
    public bool zhen_XL;
    public bool zhen_BP;
    public bool zhen_BL;

	#endregion

    #region 英雄

    /// <summary>
    /// Hang and Lie are the row and column used to index UIEmbattle.Ins.ranksPlace.
    /// </summary>
    public HeroClass h;//英雄数据
    public int Hang;
    public int Lie;
    private double ATT_base;
    private double WQMB;
    private double AttAllBuff;
    public double MBATT;
    private float bonus_WA;
    private float bonus_GZA;
    private float bonus_FHA;
    private float bonus_ZZ;
    private float bonus_ITEMATT;
    private float FJMB;
    private float AS_base;
    private float bonus_AS;
    private float bonus_LSAS;
    private float bonus_GZAS;
    private float ATT_baowu;
    private float bonusdef;
    private float hpBuff;
    private float attBuff;
    private float attBuff_128;
    private static Dictionary<string, int> apj;

    #endregion

    #region 初始化

    public void SetHero(string heroID, int hang, int lie)
    {
        h = DataList.HeroData[heroID];
        Hang = hang;
        Lie = lie;
    }

    /// <summary>
    /// 获得技能加成
    /// </summary>
    public void SetSkillAndEquip()
    {
        if (h != null)
        {
            h.lv = Data.HeroLv[h.ID];
            // Resets the stored bonuses first; otherwise repeated calls would keep stacking
            // attBuff, which skill 101 adds to with +=.
            attBuff = hpBuff = attBuff_128 = 0f;
            zhen_123 = zhen_456 = zhen_14 = zhen_25 = zhen_36 = zhen_1436 = zhen_wu = zhen_shu = zhen_wei = false;
            zhen_LC = zhen_XL = zhen_BP = zhen_BL = false;
            foreach (KeyValuePair<int, string[]> item in h.skill)
            {
                // The loop stops at the first skill whose unlock level is above the hero's level,
                // so later entries are skipped even if their key is lower; h.skill must be ordered
                // by ascending key.
                if (item.Key <= h.lv)
                {
                    Buff(item.Value[0], item.Value[1]);
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 更新战力属性
    /// </summary>
    public void HeroUpData()
    {
        bonus_GZA = 1f;
        foreach (var item in Data.PO)
        {
            if (item.Value == h.ID)
            {
                // The second field of the entry's first addPro item is a percentage: "20" gives
                // 1.2. Raising it to the slot's heroPOPro then scales it, so 1.2 squared is 1.44,
                // and an exponent of 1 leaves it at 1.2. Only the first matching entry in Data.PO
                // is used.
                bonus_GZA = 1 + float.Parse(DataList.POData[item.Key].addPro[0][1]) * 0.01f;
                bonus_GZA = Mathf.Pow(bonus_GZA, UIEmbattle.Ins.ranksPlace[Hang, Lie].heroPOPro);
                break;
            }
        }
        bonus_WA = 1f;
        // Only equipment the player owns whose ID starts with '1' is counted. Each match
        // overwrites bonus_WA, so the last one wins. With none, bonus_WA stays 1.
        for (int j = 0; j < h.equipID.Length; j++)
        {
            if (Data.dicEquip.ContainsKey(h.equipID[j]))
            {
                if (h.equipID[j][0] != '1') continue;
                // Adds the base value for the upgrade level to the value for the enhancement
                // level, for example 1.5 + 0.2 = 1.7. It is then raised to the slot's
                // heroEquipAtt.
                bonus_WA = DataList.EquipData[h.equipID[j]].Pro[Data.dicEquip[h.equipID[j]].SXLv]
                    + DataList.EquipData[h.equipID[j]].QHPro[Data.dicEquip[h.equipID[j]].QHLv];
                bonus_WA = Mathf.Pow(bonus_WA, UIEmbattle.Ins.ranksPlace[Hang, Lie].heroEquipAtt);
            }
        }
        // Level-table rows start at zero, so level 1 reads row 0.
        ATT_base = DataList.LvData[h.lv - 1][0];
        bonus_ZZ = h.gift;
        float fsAttPercent = 0;
        float fsSQAttPercent = 0;
        switch (h.FS)
        {
            case "蜀":
                fsAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].AttPercent_Shu;
                fsSQAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_AttPercent_Shu;
                break;
            case "吴":
                fsAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].AttPercent_Wu;
                fsSQAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_AttPercent_Wu;
                break;
            case "魏":
                fsAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].AttPercent_Wei;
                fsSQAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_AttPercent_Wei;
                break;
            // "群" has no flat attack percentage, only the division multiplier, so fsAttPercent
            // stays 0.
            case "群":
                fsSQAttPercent = UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_AttPercent_Qun;
                break;
            default:
                break;
        }
        // Professions other than the three listed keep a neutral multiplier of 1.
        float bonusProfAtt = 1f;
        switch (h.prof)
        {
            case EnumType.ProfType.Infantry:
                bonusProfAtt = UIEmbattle.Ins.ranksPlace[Hang, Lie].heroProfAtt_B;
                break;
            case EnumType.ProfType.Cavalryman:
                bonusProfAtt = UIEmbattle.Ins.ranksPlace[Hang, Lie].heroProfAtt_Q;
                break;
            case EnumType.ProfType.Archer:
                bonusProfAtt = UIEmbattle.Ins.ranksPlace[Hang, Lie].heroProfAtt_G;
                break;
            default:
                break;
        }
        // Percentage bonuses are added inside one bracket and the other factors multiply the
        // result. With heroAttPercent 0.1, attBuff_128 0.5 and the rest 0, the bracket is 1.6.
        AttAllBuff = ATT_base * h.att * h.gift * bonus_WA * bonus_GZA * (1 + UIEmbattle.Ins.ranksPlace[Hang, Lie].heroAttPercent + attBuff_128 + attBuff
            + UIEmbattle.Ins.ranksPlace[Hang, Lie].heroAttPercent_132 + fsAttPercent) * Variable.buffAdd[1] * fsSQAttPercent * UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_AttPercent1
            * UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_AttPercent2 * UIEmbattle.Ins.ranksPlace[Hang, Lie].SQ_heroAttAll * bonusProfAtt;
        // Rounds the attack up to a whole number, so 1234.2 becomes 1235.
        MBATT = Math.Ceiling(AttAllBuff);
    }
    #endregion

    #region buff触发

    private void Buff(string skillID, string _num)
    {
        // Uses invariant culture so a value such as "0.5" parses the same under any locale.
        float num = float.Parse(_num, System.Globalization.CultureInfo.InvariantCulture);
        switch (skillID)
        {
            // Several skill IDs share one flag: 104 and 130 set zhen_LC, 107 and 123 set zhen_14,
            // and 109 and 124 set zhen_36. The flag records the formation shape, while the called
            // method decides whether attack or HP is affected.
            case "104":
                zhen_LC = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_LC(num, Hang, Lie, skillID, h.Name);
                break;
            case "130":
                zhen_LC = true;
                SkillManager_Zhen.Ins.SetPlaceHP_LC(num, Hang, Lie, skillID, h.Name);
                break;
            case "131":
                zhen_BP = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_BP(num, Hang, skillID, h.Name);
                break;
            case "137":
                zhen_BP = true;
                SkillManager_Zhen.Ins.SetPlaceHP_BP(num, Hang, skillID, h.Name);
                break;
            case "129":
            case "133":
            case "136":
                zhen_XL = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_XL_SZ(num, Hang, Lie, skillID, h.Name);
                break;
            case "105":
                zhen_123 = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_QP(num, skillID, h.Name);
                break;
            case "106":
                zhen_456 = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_HP(num, skillID, h.Name);
                break;
            case "107":
                zhen_14 = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_SL(num, skillID, h.Name);
                break;
            case "108":
                zhen_25 = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_ZL(num, skillID, h.Name);
                break;
            case "109":
                zhen_36 = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_XL(num, skillID, h.Name);
                break;
            case "123":
                zhen_14 = true;
                SkillManager_Zhen.Ins.SetPlaceHP_SL(num, skillID, h.Name);
                break;
            case "124":
                zhen_36 = true;
                SkillManager_Zhen.Ins.SetPlaceHP_XL(num, skillID, h.Name);
                break;
            case "134":
                zhen_1436 = true;
                SkillManager_Zhen.Ins.SetPlaceAtt_SX(num, skillID, h.Name);
                break;
            case "127":
                SkillManager_Zhen.Ins.SetAttAll(num, skillID, h.Name);
                break;
            case "132":
                // Sets a fixed 0.3 on rows 0 and 1 of this hero's column. HeroUpData adds this to
                // the percentage bracket of each hero in those slots. The parsed value is passed
                // only to Set_FS_Att.
                zhen_shu = zhen_BL = true;
                for (int i = 0; i < 2; i++)
                {
                    UIEmbattle.Ins.ranksPlace[i, Lie].heroAttPercent_132 = 0.3f;
                }
                SkillManager_Zhen.Ins.Set_FS_Att(num, h.FS, skillID, h.Name);
                break;
            case "128":
                zhen_wei = true;
                // A fixed half bonus on this hero's own attack, added in HeroUpData's percentage
                // bracket. The parsed value goes to Set_FS_Att.
                attBuff_128 = 0.5f;
                SkillManager_Zhen.Ins.Set_FS_Att(num, h.FS, skillID, h.Name);
                break;
            case "135":
                zhen_wu = true;
                SkillManager_Zhen.Ins.Set_FS_Att(num, h.FS, skillID, h.Name);
                break;
            case "101"://基础攻击
                Log.L("基础攻击");
                // Adds up over every 101 entry the hero has unlocked. Skill IDs not listed here
                // are ignored.
                attBuff += SkillManager_Zhen.Ins.AddPro(num);
                break;
            default:
                break;
        }
    }

    #endregion
}
