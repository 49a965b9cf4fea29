/*
 * Placement-screen entry points for formation skills. Each method forwards to SkillManager with
 * the embattle grid and a predicate over (row, column) that picks the cells to change. Rows are 0
 * front and 1 back; columns are 0 top, 1 middle and 2 bottom. PlaceAtt_ALL separately checks
 * whether all six cells carry an attack bonus.
 */
using System;
using UnityEngine;

/// <summary>
/// 布阵界面武将被动技能对阵位的加成（阵位 UIEmbattle.ranksPlace[行,列]，同SkillManager）
/// </summary>
public class SkillManager_Zhen : MonoBehaviour
{
    public static SkillManager_Zhen Ins;

    /// <summary>
    /// 全部阵位都有攻击加成
    /// </summary>
    private bool isAll;

    /// <summary>
    /// Read through on each use, so UIEmbattle.Ins must exist whenever any method runs.
    /// </summary>
    private Ranks[,] place { get { return UIEmbattle.Ins.ranksPlace; } }

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 百分比转小数
    /// </summary>
    public float AddPro(float num)
    {
        // For example, 15 becomes about 0.15.
        return num * 0.01f;
    }

    /// <summary>
    /// 全体阵位攻击加成（汉献帝）：isShow为false时按当前阵位记录，true时返回记录
    /// </summary>
    public bool PlaceAtt_ALL(bool isShow)
    {
        // Call with false after the bonuses are applied to record the result. Calls with true
        // return that record, which is false until the first recording.
        if (!isShow)
        {
            isAll = true;
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // One cell at 0 or below makes the whole result false.
                    if (place[i, j].heroAttPercent <= 0)
                    {
                        isAll = false;
                    }
                }
            }
        }
        return isAll;
    }

    #region 攻击

    /// <summary>
    /// 全体武将基础攻击
    /// </summary>
    public void SetAttAll(float num, string skillID, string heroName)
    {
        SkillManager.Att(place, (i, j) => true, num, skillID, heroName);
    }

    /// <summary>
    /// 前排
    /// </summary>
    public void SetPlaceAtt_QP(float num, string skillID, string heroName)
    {
        SkillManager.Att(place, (i, j) => i == 0, num, skillID, heroName);
    }

    /// <summary>
    /// 后排
    /// </summary>
    public void SetPlaceAtt_HP(float num, string skillID, string heroName)
    {
        SkillManager.Att(place, (i, j) => i == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 上路
    /// </summary>
    public void SetPlaceAtt_SL(float num, string skillID, string heroName)
    {
        SkillManager.Att(place, (i, j) => j == 0, num, skillID, heroName);
    }

    /// <summary>
    /// 中路
    /// </summary>
    public void SetPlaceAtt_ZL(float num, string skillID, string heroName)
    {
        SkillManager.Att(place, (i, j) => j == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 下路
    /// </summary>
    public void SetPlaceAtt_XL(float num, string skillID, string heroName)
    {
        SkillManager.Att(place, (i, j) => j == 2, num, skillID, heroName);
    }

    /// <summary>
    /// 上下两路
    /// </summary>
    public void SetPlaceAtt_SX(float num, string skillID, string heroName)
    {
        // Columns 0 and 2 of both rows, four cells in all.
        SkillManager.Att(place, (i, j) => j != 1, num, skillID, heroName);
    }

    /// <summary>
    /// 本排
    /// </summary>
    public void SetPlaceAtt_BP(float num, int hang, string skillID, string heroName)
    {
        // hang picks the row: 1 affects the three back cells.
        SkillManager.Att(place, (i, j) => i == hang, num, skillID, heroName);
    }

    /// <summary>
    /// 本排两侧
    /// </summary>
    public void SetPlaceAtt_LC(float num, int hang, int lie, string skillID, string heroName)
    {
        // Cells next to lie in row hang: lie 1 gives columns 0 and 2, and lie 0 gives only column
        // 1. The cell itself is excluded.
        SkillManager.Att(place, (i, j) => i == hang && Math.Abs(j - lie) == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 相邻十字（眩晕、击退、虚弱）：只记录信息
    /// </summary>
    public void SetPlaceAtt_XL_SZ(float num, int hang, int lie, string skillID, string heroName)
    {
        // Cells at grid distance 1: hang 0 with lie 1 gives (0,0), (0,2) and (1,1). Mark is used
        // here instead of Att.
        SkillManager.Mark(place, (i, j) => Math.Abs(i - hang) + Math.Abs(j - lie) == 1, num, skillID, heroName);
    }

    /// <summary>
    /// 同势力武将攻击
    /// </summary>
    public void Set_FS_Att(float num, string fs, string skillID, string heroName)
    {
        // Selection by faction fs happens inside SkillManager.FS_Att, not through a predicate
        // here.
        SkillManager.FS_Att(place, fs, num, skillID, heroName);
    }

    #endregion

    #region 生命

    /// <summary>
    /// 上路
    /// </summary>
    public void SetPlaceHP_SL(float num, string skillID, string heroName)
    {
        SkillManager.HP(place, (i, j) => j == 0, num, skillID, heroName);
    }

    /// <summary>
    /// 下路
    /// </summary>
    public void SetPlaceHP_XL(float num, string skillID, string heroName)
    {
        SkillManager.HP(place, (i, j) => j == 2, num, skillID, heroName);
    }

    /// <summary>
    /// 本排
    /// </summary>
    public void SetPlaceHP_BP(float num, int hang, string skillID, string heroName)
    {
        SkillManager.HP(place, (i, j) => i == hang, num, skillID, heroName);
    }

    /// <summary>
    /// 本排两侧
    /// </summary>
    public void SetPlaceHP_LC(float num, int hang, int lie, string skillID, string heroName)
    {
        // Same side-cell rule as SetPlaceAtt_LC, applied through SkillManager.HP.
        SkillManager.HP(place, (i, j) => i == hang && Math.Abs(j - lie) == 1, num, skillID, heroName);
    }

    #endregion
}
