using System.Collections.Generic;
using MelneLix;
using UnityEngine;

/// <summary>
/// 界面管理：提示、货币显示、装备红点
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Ins;

    void Awake()
    {
        // The latest Awake overwrites Ins; other code reaches the manager only through it, so it
        // is null until this component has woken.
        Ins = this;
    }

    /// <summary>
    /// 飘字提示
    /// </summary>
    /// <param name="msg"></param>
    public void Hint(string msg)
    {
        Variable.hint = msg;
        // POPHint.Ins is used straight after OpenPanel without a null check, so this relies on
        // opening the panel having set it.
        Singleton<ZXUIManager>.Instance.OpenPanel<POPHint>(UIType.WINDOW);
        POPHint.Ins.POPMove();
    }

    /// <summary>
    /// 更新军功
    /// </summary>
    public void UpdateJG()
    {
        // The amount is formatted once and shared; each panel is checked for null because any of
        // them may be closed.
        string jg = Tools.DoubleToAa(Goods.GetJG);
        if (UICombat.Ins != null)
        {
            UICombat.Ins.JG_UICombat.text = jg;
            //快捷升级提示
            UICombat.Ins.SetIsShow();
        }
        if (UIHeroInfo.Ins != null) UIHeroInfo.Ins.JG_UIHeroInfo.text = jg;
        if (UIQuest.Ins != null) UIQuest.Ins.JG_UIQuset.text = jg;
        if (UIShop.Ins != null) UIShop.Ins.JG_UIShop.text = jg;
        if (UIInfo.Ins != null) UIInfo.Ins.JG_UIInfo.text = jg;
    }

    /// <summary>
    /// 更新金币
    /// </summary>
    public void UpdateJB()
    {
        string jb = Tools.DoubleToAa(Goods.GetJB);
        if (UIHome.Ins != null) UIHome.Ins.JB_UIHome.text = jb;
        if (UICombat.Ins != null) UICombat.Ins.JB_UICombat.text = jb;
        if (UIEquip.Ins != null) UIEquip.Ins.JB_UIEquip.text = jb;
        if (UIHeroInfo.Ins != null) UIHeroInfo.Ins.JB_UIHeroInfo.text = jb;
        if (UIShop.Ins != null) UIShop.Ins.JB_UIShop.text = jb;
        if (UIInfo.Ins != null) UIInfo.Ins.JB_UIInfo_1.text = jb;
    }

    /// <summary>
    /// 更新声望
    /// </summary>
    public void UpdateSW()
    {
        string sw = Tools.DoubleToAa(Goods.GetSW);
        if (UIHome.Ins != null) UIHome.Ins.SW_UIHome.text = sw;
        if (UICombat.Ins != null)
        {
            UICombat.Ins.SW_UICimbat.text = sw;
            //官职红点
            UICombat.Ins.UpdateDian();
        }
        if (UIQuest.Ins != null) UIQuest.Ins.SW_UIQuset.text = sw;
        if (UIShop.Ins != null) UIShop.Ins.SW_UIShop.text = sw;
        if (UIInfo.Ins != null) UIInfo.Ins.SW_UIInfo_2.text = sw;
        if (UICornucopia.Ins != null) UICornucopia.Ins.SW_UICornucopia.text = sw;
        if (ZUINewEquip.Ins != null) ZUINewEquip.Ins.SW.text = sw;
        if (POPDestroy.Ins != null) POPDestroy.Ins.UpdateSW(sw);
    }

    /// <summary>
    /// 更新强化石、升阶石
    /// </summary>
    public void UpdateBS()
    {
        if (UIEquip.Ins != null) UIEquip.Ins.UpdateBSNumber();
    }

    /// <summary>
    /// 更新器魂
    /// </summary>
    public void UpdateQH()
    {
        string qh = Tools.DoubleToAa(Goods.GetQH);
        if (ZUINewEquip.Ins != null) ZUINewEquip.Ins.QH.text = qh;
        if (POPForge.Ins != null) POPForge.Ins.Txt_QHNumner.text = qh;
    }

    /// <summary>
    /// 装备红点：已有武将的装备可强化或可进阶
    /// </summary>
    public void EquipDian()
    {
        // The flags only ever switch on and the loops never stop early, so every equipment item of
        // every hero is checked.
        bool isQH = false, isSX = false;
        for (int i = 0; i < Data.h.Count; i++)
        {
            foreach (string equipID in DataList.HeroData[Data.h[i]].equipID)
            {
                // Equipment ids with no entry in dicEquip are skipped.
                if (!Data.dicEquip.ContainsKey(equipID))
                {
                    continue;
                }
                EquipClass e = Data.dicEquip[equipID];
                //强化：未到品质上限，金币和强化石够
                if (e.QHLv < (e.SXLv + 1) * 5)
                {
                    List<string[]> cost = e.QHInfo[e.QHLv];
                    // cost[0][1] is a gold amount; cost[1] holds an item id and its count.
                    // int.Parse throws if the configured amount is not a number.
                    if (Goods.GetJB >= int.Parse(cost[0][1]) && Goods.GetGoodsNumber(cost[1][0]) >= int.Parse(cost[1][1]))
                    {
                        isQH = true;
                    }
                }
                //进阶：未到最高品质，金币和升阶石够
                if (e.SXLv < e.SXInfo.Count)
                {
                    // SXInfo is indexed by the current SXLv, so its Count is the highest ascension
                    // level.
                    List<string[]> cost = e.SXInfo[e.SXLv];
                    if (Goods.GetGoodsNumber(cost[0][0]) >= int.Parse(cost[0][1]) && Goods.GetGoodsNumber(cost[1][0]) >= int.Parse(cost[1][1]))
                    {
                        isSX = true;
                    }
                }
            }
        }
        if (UIEquip.Ins != null)
        {
            UIEquip.Ins.QH_Dian.SetActive(isQH);
            UIEquip.Ins.SX_Dian.SetActive(isSX);
        }
        // The home and combat dots show if either upgrade is possible.
        EquipDian(isQH || isSX);
    }

    /// <summary>
    /// 显示或隐藏装备红点
    /// </summary>
    /// <param name="isShow"></param>
    public void EquipDian(bool isShow)
    {
        if (UIHome.Ins != null) UIHome.Ins.euqip_dian.SetActive(isShow);
        if (UICombat.Ins != null) UICombat.Ins.equipDian.SetActive(isShow);
    }

    /// <summary>
    /// 收取场上所有军功（切换关卡、转生时）
    /// </summary>
    /// <param name="isRebirth">转生时为true，两种情况都收取</param>
    public void AllJG(bool isRebirth)
    {
        // Looping over a copy lets the list change while the items play, without throwing.
        foreach (JGAnimtion jg in Variable.JGAnims.ToArray())
        {
            if (jg != null && jg.gameObject.activeSelf)
            {
                jg.PlayJG();
            }
        }
        // Inactive or destroyed entries are dropped here without being played.
        Variable.JGAnims.Clear();
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void QuitApp()
    {
        //记录离线时间并保存
        Data.LogoutTime = System.DateTime.Now.GetDateTimeFormats('s')[0].ToString().Replace("T", " ");
        // The logout time is in local time, as "yyyy-MM-dd HH:mm:ss" (the sortable pattern with
        // its T replaced by a space). Saving must come before Quit, which Unity ignores in the
        // Editor.
        Singleton<ZXSaveManager>.Instance.SaveAll();
        Application.Quit();
    }
}
