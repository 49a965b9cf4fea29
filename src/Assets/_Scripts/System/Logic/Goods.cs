/*
 * Static helpers over the shared Data.Goods dictionary, which maps string IDs to double amounts,
 * with fixed keys "1", "2", "3" and "5" for currencies and "1011" to "1013" for breakdown
 * materials. Generic and currency add/sub methods change amounts in place, and some of them
 * refresh the matching UIManager.Ins display. AddEquip records owned equipment in Data.dicEquip,
 * turns duplicates into materials and saves through ZXSaveManager. Artifacts move from
 * Data.dicNewEquips into the scrapped store Data.dicDesNewEquips and back out again through
 * ForgeDesNewEquip.
 */
using System.Collections.Generic;
using UnityEngine;
using MelneLix;
using MelneLix.Pool;

/// <summary>
/// 物品工具类
/// </summary>
public class Goods
{
    /// <summary>
    /// 增加物品
    /// </summary>
    /// <param name="goodsID"></param>
    /// <param name="number"></param>
    public static void AddGoods(string goodsID, double number)
    {
        // Unknown IDs are inserted with the given amount; known ones accumulate, so a negative
        // number lowers the count.
        if (Data.Goods.ContainsKey(goodsID))
        {
            Data.Goods[goodsID] += number;
        }
        else
        {
            Data.Goods.Add(goodsID, number);
        }

        // All five currency displays are refreshed whichever goodsID changed.
        UIManager.Ins.UpdateBS();
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateJG();
        UIManager.Ins.UpdateSW();
        UIManager.Ins.UpdateQH();
    }
    /// <summary>
    /// 根据物品ID获取物品数量
    /// </summary>
    /// <param name="goodsID"></param>
    /// <returns></returns>
    public static double GetGoodsNumber(string goodsID)
    {
        // Missing IDs read as 0 without being inserted, unlike GetJG, which adds the key.
        if (Data.Goods.ContainsKey(goodsID))
        {
            return Data.Goods[goodsID];
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// 当前金币
    /// </summary>
    public static double GetJG
    {
        get
        {
            // Lazily creates key "1" at 0. AddJG, SubJG and ClearJG index the dictionary directly,
            // so the key must exist before they run.
            if (!Data.Goods.ContainsKey("1"))
            {
                Data.Goods.Add("1", 0);
            }
            return Data.Goods["1"];
        }
    }
    public static double GetAddJG(double _number)
    {
        // Only computes a value and does not touch the balance; for example 100 * 1.5 * 2 * 1 =
        // 300.
        return _number * NewEquipManager.jgAdd * Variable.buffAdd[0] * Variable.AddJGPro;
    }
    /// <summary>
    /// 添加金币
    /// </summary>
    /// <param name="number"></param>
    public static void AddJG(double number)
    {
        // Requires key "1" to exist. Unlike AddSW, no display is refreshed here.
        Data.Goods["1"] += number;
    }
    public static void SubJG(double number)
    {
        // Nothing stops the balance from going below zero, so callers must check GetJG first.
        Data.Goods["1"] -= number;
    }
    public static void ClearJG()
    {
        Data.Goods["1"] = 0;
    }
    /// <summary>
    /// 当前钻石
    /// </summary>
    public static double GetJB
    {
        get
        {
            // Same lazy creation as GetJG, for key "2".
            if (!Data.Goods.ContainsKey("2"))
            {
                Data.Goods.Add("2", 0);
            }
            return Data.Goods["2"];
        }
    }
    /// <summary>
    /// 添加钻石
    /// </summary>
    /// <param name="number"></param>
    public static void AddJB(double number)
    {
        Data.Goods["2"] += number;
    }
    public static void SubJB(double number)
    {
        Data.Goods["2"] -= number;
    }
    /// <summary>
    /// 当前飞升点数
    /// </summary>
    public static double GetSW
    {
        get
        {
            if (!Data.Goods.ContainsKey("3"))
            {
                Data.Goods.Add("3", 0);
            }
            return Data.Goods["3"];
        }
    }
    /// <summary>
    /// 添加飞升点数
    /// </summary>
    /// <param name="number"></param>
    public static void AddSW(double number)
    {
        // Unlike AddJG and AddJB, this refreshes its display right away.
        Data.Goods["3"] += number;
        UIManager.Ins.UpdateSW();
    }
    public static void SubSW(double number)
    {
        Data.Goods["3"] -= number;
        UIManager.Ins.UpdateSW();
    }
    /// <summary>
    /// 获得气魂
    /// </summary>
    public static double GetQH
    {
        get
        {
            // Unlike the other getters, this does not create the key, so "5" must already exist.
            return Data.Goods["5"];
        }
        
    }
    /// <summary>
    /// 增加一定数额气魂
    /// </summary>
    /// <param name="number"></param>
    public static void AddQH(double number)
    {
        double qh = number;
        Data.Goods["5"] += qh;
        UIManager.Ins.UpdateQH();
        Log.L(NewEquipManager.qhAdd + "|" +  number + "|" + qh);
    }
    public static void SubQH(double number)
    {
        Log.L("花费：" + number);
        Data.Goods["5"] -= number;
        UIManager.Ins.UpdateQH();
    }
    /// <summary>
    /// 添加武器
    /// </summary>
    /// <param name="equipID"></param>
    public static int AddEquip(string equipID,int SXLV=0)
    {
        // The count in Data.Goods goes up on every call, including unknown IDs and duplicates that
        // get broken down.
        if (!Data.Goods.ContainsKey(equipID))
        {
            Data.Goods.Add(equipID, 1);
        }
        else
        {
            Data.Goods[equipID]++;
        }

        EquipClass equipClass=null;
        if (DataList.EquipData.ContainsKey(equipID))
        {
            equipClass = DataList.EquipData[equipID];
        }

        // An unknown ID keeps its incremented count but returns -1 without saving.
        if (equipClass == null)
        {
            Log.E("武器ID不存在:" + equipID);
            return -1;
        }

        // On first acquisition the entry is stored with the given SXLv, the equipment marker is
        // shown and everything is saved, and the call returns 1.
        if (!Data.dicEquip.ContainsKey(equipID))
        {
            equipClass.SXLv = SXLV;
            Data.dicEquip.Add(equipID, equipClass);
            UIManager.Ins.EquipDian(true);
             //锻造成功，保存到本地
            ZXSaveManager.Instance.SaveAll();
            // Checks the first four equipID slots of every hero; if several heroes match, the last
            // one found sets Variable.EquipDian_HeroID.
            foreach (var item in DataList.HeroData)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (item.Value.equipID[i]==equipID)
                    {
                        Variable.EquipDian_HeroID = item.Key;
                    }
                }
            }
            return 1;
        }
        else
        {
            // For a duplicate, the higher SXLv is kept and the lower one is turned into materials.
            // For example, stored 1 and new 3 gives MinSX 1, the stored level becomes 3 and "1011"
            // gains 3; stored 2 and new 1 also gives MinSX 1.
            int MinSX=SXLV;
            if (Data.dicEquip[equipID].SXLv<SXLV)
            {
                MinSX = Data.dicEquip[equipID].SXLv;
                Data.dicEquip[equipID].SXLv = SXLV;
            }
            // Levels above 3 give nothing, and the material keys must already exist in Data.Goods.
            switch (MinSX)
            {
                case 0:
                    Data.Goods["1011"] ++;
                    break;
                case 1:
                    Data.Goods["1011"] += 3;
                    break;
                case 2:
                    Data.Goods["1012"] += 3;
                    break;
                case 3:
                    Data.Goods["1013"] += 3;
                    break;
                default:
                    break;
            }
            //分解
            Log.E("该装备已经存在：" + equipID + " 分解");
             ZXSaveManager.Instance.SaveAll();
            return 0;
        }

       
    }

    #region 神器
   
    
    /// <summary>
    /// 添加神器（相同类进行统计在人物系列中，武器神器在个人）
    /// </summary>
    /// <param name="newEquipID">键值value = id</param>
    /// <param name="_ne">神器类对象</param>
    public static bool AddNewEquip(string _newEquipID, NewEquip _ne)
    {
        // Never overwrites: an existing ID returns false and the stored artifact is kept.
        if (!Data.dicNewEquips.ContainsKey(_newEquipID))
        {
            Data.dicNewEquips.Add(_newEquipID, _ne);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 获得神器
    /// </summary>
    /// <param name="_newEquipID"></param>
    /// <returns></returns>
    public static NewEquip GetNewEquip(string _newEquipID)
    {
        if (Data.dicNewEquips.ContainsKey(_newEquipID))
        {
            return Data.dicNewEquips[_newEquipID];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 判断神器是否存在
    /// </summary>
    /// <param name="_newEquipID"></param>
    public static bool NewEquipContainsKey(string _newEquipID)
    {
        return Data.dicNewEquips.ContainsKey(_newEquipID);
    }
    /// <summary>
    /// 消灭一件神器至神器库内
    /// </summary>
    /// <param name="_newEquipID"></param>
    public static void DesNewEquip(string _newEquipID)
    {
        if (NewEquipContainsKey(_newEquipID))
        {
            //添加
            Log.L("销毁：" + Data.dicNewEquips[_newEquipID].Name);
            // If the scrapped store already holds this ID, AddDesNewEquip returns false, yet the
            // removal below still runs, so the artifact is dropped from both stores.
            AddDesNewEquip(_newEquipID, Data.dicNewEquips[_newEquipID]);
            //移除
            Data.dicNewEquips.Remove(_newEquipID);
        }
        else
        {
            LogAgent.Log("无该神器，销毁失败。");
        }
    }
    /// <summary>
    /// 增加神器至神器库
    /// </summary>
    /// <param name="_newEquipId"></param>
    /// <param name="_ne"></param>
    /// <returns></returns>
    public static bool AddDesNewEquip(string _newEquipId, NewEquip _ne)
    {
        if (!Data.dicDesNewEquips.ContainsKey(_newEquipId))
        {
            Data.dicDesNewEquips.Add(_newEquipId, _ne);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 获得报废神器
    /// </summary>
    /// <param name="_newEquipId"></param>
    /// <returns></returns>
    public static NewEquip GetDesNewEquip(string _newEquipId)
    {
        if (Data.dicDesNewEquips.ContainsKey(_newEquipId))
        {
            return Data.dicDesNewEquips[_newEquipId];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 修复神器（神器从神器库取出，顺便重置等级为1）
    /// </summary>
    /// <param name="_newEquipId"></param>
    public static NewEquip ForgeDesNewEquip(string _newEquipId)
    {
        // Removes the entry from the scrapped store and resets it to level 1, but does not put it
        // back into Data.dicNewEquips; the caller must do that, for example with AddNewEquip.
        if (Data.dicDesNewEquips.ContainsKey(_newEquipId))
        {
            //取出并重置等级
            NewEquip ne = Data.dicDesNewEquips[_newEquipId];
            Data.dicDesNewEquips.Remove(_newEquipId);
            ne.lv = 1;
            return ne;

        }
        else
        {
            LogAgent.LogWarning("未找到该神器");
            return null;
        }
    }
    /// <summary>
    /// 获得某神器总购入值
    /// </summary>
    /// <param name="_newEquipId"></param>
    /// <returns></returns>
    public static double GetNewEquipExpendQHNumber(string _newEquipId)
    {
        NewEquip ne = GetNewEquip(_newEquipId);
        if (ne != null)
        {
            //购入价格
            double qhUpNumber = Const.PaySQ_qh[Data.payNewEquipNumber - 1];
            Log.L("购入价格：" + qhUpNumber);
            // Adds the level-up costs for levels 2 through lv. At lv 3 the total is base +
            // GetLvUpQH(ID,2) + GetLvUpQH(ID,3), and at lv 1 it is the base alone.
            for (int i = 2; i <= ne.lv; i++)
            {
                qhUpNumber += NewEquipManager.GetLvUpQH(ne.ID, i);
            }
            return qhUpNumber;
        }
        else
        {
            return 0;
        }
    }
    #endregion
}
