/*
 * Keeps its live instance in Ins and recomputes the heroes standing on the 2×3 formation.
 * UpdateHero closes each place, applies equipment bonuses, clears the mouse attack skill, calls
 * each fielded hero's SetSkillAndEquip, then refreshes the heroes' stats and the mouse attack.
 * AddHero unlocks a hero and saves, and GetHero builds display stats for any hero.
 */
using UnityEngine;
using MelneLix;

/// <summary>
/// 武将管理：刷新上阵武将属性、解锁武将、未上阵武将属性
/// </summary>
public class HeroContrler : MonoBehaviour
{
    public static HeroContrler Ins;

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 阵容、等级、装备、官职、神器、buff变化后重算上阵武将
    /// </summary>
    public void UpdateHero()
    {
        //还没进入过战斗
        if (CombatManager.Ins == null) return;
        //阵位加成清零，先算神器，再算各武将的被动技能
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                CombatManager.Ins.row_place[i, j].Close();
            }
        }
        // Equipment bonuses are set after the places are closed and before any hero adds its
        // skills.
        NewEquipManager.SetAllAddPro();
        // Cleared before the per-hero loop, and SetAtt runs only after every hero has been
        // reapplied.
        MouseAtt.Ins.mouseAttSkill = 0;
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    Variable.rowHero[i, j].SetSkillAndEquip();
                }
            }
        }
        UpdateHero_Skill();
        MouseAtt.Ins.SetAtt();
    }

    /// <summary>
    /// 主动技能改变武将状态后重算属性
    /// </summary>
    public void UpdateHero_Skill()
    {
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (Variable.rowHero[i, j] != null)
                {
                    Variable.rowHero[i, j].HeroUpData();
                }
            }
        }
        if (UICombat.Ins != null)
        {
            UICombat.Ins.UpdateAttAll();
        }
    }

    /// <summary>
    /// 解锁武将
    /// </summary>
    public void AddHero(string heroID)
    {
        // A hero that is already owned returns here, with no change to its level and no save.
        if (Data.h.Contains(heroID)) return;
        Data.h.Add(heroID);
        // A new hero always starts at level 1. An existing skill cooldown is kept, and only a
        // missing one is added as 0.
        Data.HeroLv[heroID] = 1;
        if (!Data.HeroSkillCD.ContainsKey(heroID))
        {
            Data.HeroSkillCD.Add(heroID, 0);
        }
        //新武将红点
        Variable.newHero[int.Parse(heroID)] = true;
        if (UIEmbattle.Ins != null)
        {
            // The hero ID is also used as an int index into newHero and HeroDian, so int.Parse
            // throws for a non-numeric ID.
            UIEmbattle.Ins.HeroDian[int.Parse(heroID)].SetActive(true);
        }
        Singleton<ZXSaveManager>.Instance.SaveAll();
    }

    /// <summary>
    /// 未上阵武将的属性
    /// </summary>
    public HeroRest GetHero(string heroID)
    {
        return new HeroRest(heroID);
    }
}
