/*
 * Writes the passive skill bonuses of fielded heroes into the 2×3 grid of places. Each public
 * setter picks places with a (row, column) test and hands it to Att, HP or FS_Att. Those add
 * percent ÷ 100 to the place's fields, then Mark adds a text line to the same places. The internal
 * static helpers take any Ranks grid, so other grids can be filled the same way.
 */
using System;
using UnityEngine;

/// <summary>
/// 战斗中武将被动技能对阵位的加成（阵位 CombatManager.row_place[行,列]：行0前排 行1后排，列0上路 列1中路 列2下路）
/// </summary>
public class SkillManager : MonoBehaviour
{
    public static SkillManager Ins;

    /// <summary>
    /// Read from CombatManager.Ins on each use, so that instance must exist before any setter runs.
    /// </summary>
    private Place[,] place { get { return CombatManager.Ins.row_place; } }

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 百分比转小数
    /// </summary>
    public float AddPro(float num)
    {
        // 25 gives 0.25.
        return num * 0.01f;
    }

    #region 攻击

    /// <summary>
    /// 全体武将基础攻击
    /// </summary>
    public void SetAttAll(float num, string skillID, string heroName)
    {
        // Has the same effect as SetPlaceAtt_ALL, adding to every place.
        Att(place, (i, j) => true, num, skillID, heroName);
    }

    /// <summary>
    /// 全体武将攻击
    /// </summary>
    public void SetPlaceAtt_ALL(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => true, num, skillID, heroName);
    }

    /// <summary>
    /// 前排
    /// </summary>
    public void SetPlaceAtt_QP(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => i == 0, num, skillID, heroName);
    }

    /// <summary>
    /// 后排
    /// </summary>
    public void SetPlaceAtt_HP(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => i == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 上路
    /// </summary>
    public void SetPlaceAtt_SL(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => j == 0, num, skillID, heroName);
    }

    /// <summary>
    /// 中路
    /// </summary>
    public void SetPlaceAtt_ZL(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => j == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 下路
    /// </summary>
    public void SetPlaceAtt_XL(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => j == 2, num, skillID, heroName);
    }

    /// <summary>
    /// 上下两路
    /// </summary>
    public void SetPlaceAtt_SX(float num, string skillID, string heroName)
    {
        Att(place, (i, j) => j != 1, num, skillID, heroName);
    }

    /// <summary>
    /// 本排
    /// </summary>
    public void SetPlaceAtt_BP(float num, int hang, string skillID, string heroName)
    {
        Att(place, (i, j) => i == hang, num, skillID, heroName);
    }

    /// <summary>
    /// 本排两侧
    /// </summary>
    public void SetPlaceAtt_LC(float num, int hang, int lie, string skillID, string heroName)
    {
        // Same row, neighbouring columns only: lie 1 reaches columns 0 and 2, and lie 0 reaches
        // only column 1.
        Att(place, (i, j) => i == hang && Math.Abs(j - lie) == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 相邻十字（眩晕、击退、虚弱）：阵位没有这类加成，只记录信息，效果在武将自身
    /// </summary>
    public void SetPlaceAtt_XL_SZ(string heroName, string skillID, float num, int hang, int lie)
    {
        // Places at distance 1 in row plus column. From (0,1) these are (1,1), (0,0) and (0,2).
        // Only info lines are added.
        Mark(place, (i, j) => Math.Abs(i - hang) + Math.Abs(j - lie) == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 同势力武将攻击
    /// </summary>
    public void Set_FS_Att(string heroName, string skillID, float num, string fs)
    {
        FS_Att(place, fs, num, skillID, heroName);
    }

    #endregion

    #region 生命

    /// <summary>
    /// 本排
    /// </summary>
    public void SetPlaceHP_BP(float num, int hang, string skillID, string heroName)
    {
        HP(place, (i, j) => i == hang, num, skillID, heroName);
    }

    /// <summary>
    /// 本排两侧
    /// </summary>
    public void SetPlaceHP_LC(float num, int hang, int lie, string skillID, string heroName)
    {
        HP(place, (i, j) => i == hang && Math.Abs(j - lie) == 1, num, skillID, heroName);
    }

    #endregion

    #region 写入阵位（布阵界面共用）

    /// <summary>
    /// 符合条件的阵位加攻击
    /// </summary>
    internal static void Att(Ranks[,] r, Func<int, int, bool> at, float num, string skillID, string heroName)
    {
        // The rows are 0 to 1 and the columns 0 to 2, so the grid must be at least 2×3.
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (at(i, j))
                {
                    // Bonuses add up across calls. Applying the same skill twice doubles it, and
                    // UpdateHero calls Close on every place before its pass.
                    r[i, j].heroAttPercent += num * 0.01f;
                }
            }
        }
        Mark(r, at, num, skillID, heroName);
    }

    /// <summary>
    /// 符合条件的阵位加生命
    /// </summary>
    internal static void HP(Ranks[,] r, Func<int, int, bool> at, float num, string skillID, string heroName)
    {
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (at(i, j))
                {
                    r[i, j].heroHPPercent += num * 0.01f;
                }
            }
        }
        Mark(r, at, num, skillID, heroName);
    }

    /// <summary>
    /// 所有阵位上该势力武将加攻击
    /// </summary>
    internal static void FS_Att(Ranks[,] r, string fs, float num, string skillID, string heroName)
    {
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // "群" or any other faction changes no number, but Mark below still records the
                // line on all six places.
                switch (fs)
                {
                    case "蜀": r[i, j].AttPercent_Shu += num * 0.01f; break;
                    case "吴": r[i, j].AttPercent_Wu += num * 0.01f; break;
                    case "魏": r[i, j].AttPercent_Wei += num * 0.01f; break;
                    default: break;
                }
            }
        }
        Mark(r, (i, j) => true, num, skillID, heroName);
    }

    /// <summary>
    /// 阵位信息：武将|技能id|技能描述|数值
    /// </summary>
    internal static void Mark(Ranks[,] r, Func<int, int, bool> at, float num, string skillID, string heroName)
    {
        // For example, "HeroName|101|<first line of the skill text>|15". num is written with the
        // default float format.
        string info = heroName + "|" + skillID + "|" + DataList.SkillData[skillID].info[0] + "|" + num;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (at(i, j))
                {
                    r[i, j].info.Add(info);
                }
            }
        }
    }

    #endregion
}
