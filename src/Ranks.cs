/*
 * Holds the bonus values for one formation slot, which HeroZhen reads when it works out attack,
 * along with the text lines that describe them. Close returns the slot to neutral: additive
 * bonuses go to 0 and multipliers go to 1, so the attack product is unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Ranks : MonoBehaviour
{
    public int Hang;
    public int Lie;
    public List<string> info = new List<string>();
    private List<string> _info = new List<string>();
    /// <summary>
    /// Each info entry has the form "a|key|template|number". Entries with the same key are merged,
    /// and their numbers are summed as integers.
    /// </summary>
    public List<string> Info
    {
        get
        {
            _info.Clear();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            for (int i = 0; i < info.Count; i++)
            {
                string[] parts = info[i].Split('|');
                if (!dic.ContainsKey(parts[1]))
                {
                    // The first entry for a key is stored reordered as "a|template|number|key".
                    // Its first field and template are kept for any later entries with that key.
                    dic.Add(parts[1], parts[0] + "|" + parts[2] + "|" + parts[3] + "|" + parts[1]);
                }
                else
                {
                    string[] merged = dic[parts[1]].Split('|');
                    int value = int.Parse(merged[2]) + int.Parse(parts[3]);
                    // For example, "x|A|Att +<value>%|10" followed by "y|A|Att +<value>%|5" stores
                    // "x|Att +<value>%|15|A".
                    dic[parts[1]] = merged[0] + "|" + merged[1] + "|" + value + "|" + parts[1];
                }
            }
            foreach (string str in dic.Values)
            {
                string[] fields = str.Split('|');
                // Each output line is "a|filled template|key", so the example above becomes "x|Att
                // +15%|A". The same _info list is cleared and refilled on every read, so an
                // earlier result changes too.
                _info.Add(fields[0] + "|" + fields[1].Replace("<value>", fields[2]) + "|" + fields[3]);
            }
            return _info;
        }
    }
    public float heroAttPercent;//攻击力加成(不含加的阵容的 仅供显示)
    public float heroHPPercent;//生命加成(不含加的阵容的 仅供显示)
    public float AttPercent_Shu;
    public float AttPercent_Wu;
    public float AttPercent_Wei;
    public float heroAttPercent_132;
    public float SQ_heroAttAll;//赛区全英雄加成(战力)
    public float SQ_AttPercent1;
    public float SQ_AttPercent2;
    public float SQ_AttPercent_Shu;//赛区加蜀加成(战力)
    public float SQ_AttPercent_Wu;
    public float SQ_AttPercent_Wei;
    public float SQ_AttPercent_Qun;
    public float heroHPMul;//生命倍数
    public float heroProfAtt_B;//兵种经验加成
    public float heroProfAtt_Q;
    public float heroProfAtt_G;
    public float heroEquipAtt;//装备计算加成
    public float heroEquipHP;
    public float heroPOPro;//破阵SQ加成
    public void Close()
    {
        info.Clear();
        AttPercent_Shu = AttPercent_Wu = AttPercent_Wei = heroAttPercent = heroHPPercent = heroAttPercent_132 = 0;
        // These are used as multipliers or exponents, so 1 is their neutral value. For example,
        // heroPOPro = 1 leaves bonus_GZA unchanged.
        SQ_heroAttAll = SQ_AttPercent1 = SQ_AttPercent2 =
        heroProfAtt_B = heroProfAtt_Q = heroProfAtt_G =
        SQ_AttPercent_Shu = SQ_AttPercent_Wu = SQ_AttPercent_Wei = SQ_AttPercent_Qun =
        heroEquipHP = heroEquipAtt = heroPOPro =
        heroHPMul = 1;
    }
}
