/*
 * Tracks daily tasks, achievements and timed goals held in Data.qusetData and
 * Data.arrTimeLimitQusetState. Init copies the task table into the save when it is empty and
 * rebuilds the jg bonus from claimed achievements. Completed and UpdateCJInfo move tasks forward,
 * Claer starts a new day, and each ends by calling Dian, which sets the red dots. Dian reads
 * Data.HY_Award, so Init must run before any of them.
 */
using System.Collections.Generic;
using MelneLix;
using UnityEngine;

/// <summary>
/// 任务管理：每日任务（type 0，ID为完成类型）、成就（type 1）、限时任务
/// </summary>
public class QusetManager : MonoBehaviour
{
    public static QusetManager Ins;

    /// <summary>
    /// 已解锁官职数 品级/数量
    /// </summary>
    public Dictionary<int, int> dataPO = new Dictionary<int, int>();
    /// <summary>
    /// 官职总数 品级/数量
    /// </summary>
    public Dictionary<int, int> POLV_Num = new Dictionary<int, int>();

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 初始化任务数据，没有就从表里复制一份
    /// </summary>
    public void Init()
    {
        // Only an empty list is filled. A save that holds any tasks keeps its own list, and state
        // and progress are not copied from the table.
        if (Data.qusetData.Count == 0)
        {
            foreach (Quset q in DataList.QusetData)
            {
                Data.qusetData.Add(new Quset
                {
                    ID = q.ID,
                    Name = q.Name,
                    newID = q.newID,
                    type = q.type,
                    info = q.info,
                    accomplish = q.accomplish,
                    objective = q.objective,
                    numOrID = q.numOrID,
                    award = q.award,
                });
            }
        }
        //活跃奖励领取状态
        if (Data.HY_Award == null)
        {
            // Index 0 is the reward at 80 activity and index 1 the reward at 100, as Dian checks
            // them.
            Data.HY_Award = new bool[2];
        }
        //成就军功加成：已领取的最高一档
        Variable.AddJGPro = 1;
        foreach (Quset q in Data.qusetData)
        {
            if (q.state == 2 && q.award[0] == "2")
            {
                // The highest claimed bonus wins and bonuses do not add up. Claimed awards "10"
                // and "15" give 1.15, and with none the bonus stays 1.
                Variable.AddJGPro = Mathf.Max(Variable.AddJGPro, 1 + int.Parse(q.award[1]) * 0.01f);
            }
        }
    }

    /// <summary>
    /// 完成一次每日任务
    /// 0强化 1击杀 2转生 3进阶 4合成 5金币宝箱 6声望宝箱
    /// </summary>
    /// <param name="type"></param>
    public void Completed(int type)
    {
        string id = type.ToString();
        for (int i = 0; i < Data.qusetData.Count; i++)
        {
            // Every daily row whose ID equals the type number is advanced, and Dian runs only when
            // Completed reports true.
            if (Data.qusetData[i].type == "0" && Data.qusetData[i].ID == id)
            {
                if (Data.qusetData[i].Completed())
                {
                    Dian();
                }
            }
        }
    }

    /// <summary>
    /// 每日重置
    /// </summary>
    public void Claer()
    {
        for (int i = 0; i < Data.qusetData.Count; i++)
        {
            Data.qusetData[i].Claer();
        }
        // A fresh array clears both activity rewards for the new day.
        Data.HY_Award = new bool[2];
        if (UIQuest.Ins != null)
        {
            UIQuest.Ins.Claer();
        }
        Dian();
    }

    /// <summary>
    /// 任务红点：有可领取的任务、成就或活跃奖励
    /// </summary>
    public void Dian()
    {
        bool isRW = false, isCJ = false;
        for (int i = 0; i < Data.qusetData.Count; i++)
        {
            // State 1 is a task that can be claimed. A daily one lights the task dot, and any
            // other type lights the achievement dot.
            if (Data.qusetData[i].state == 1)
            {
                if (Data.qusetData[i].type == "0")
                {
                    isRW = true;
                }
                else
                {
                    isCJ = true;
                }
            }
        }
        int hy = HY();
        // Activity 90 with Award[0] still false lights the dot; at 100 with both claimed it does
        // not.
        if ((hy >= 80 && !Data.HY_Award[0]) || (hy >= 100 && !Data.HY_Award[1]))
        {
            isRW = true;
        }
        if (UIHome.Ins != null)
        {
            UIHome.Ins.dian_RW.SetActive(isRW || isCJ);
        }
        if (UIQuest.Ins != null)
        {
            UIQuest.Ins.dian.SetActive(isCJ);
        }
    }

    /// <summary>
    /// 当前活跃度（同UIQuest的活跃进度条）
    /// </summary>
    int HY()
    {
        int hy = 0;
        for (int i = 0; i < Data.qusetData.Count; i++)
        {
            Quset q = Data.qusetData[i];
            if (q.type != "0")
            {
                continue;
            }
            // For rw_2, rw_3 and rw_5, activity grows with progress. Award "5" gives 5 × numOrID
            // once claimed, 5 × accomplishNum in state 0, and q.hy otherwise. Every other daily
            // task counts its award only once claimed.
            if (q.objective == "rw_3" || q.objective == "rw_2" || q.objective == "rw_5")
            {
                if (q.state == 2)
                {
                    hy += int.Parse(q.award[1]) * q.numOrID;
                }
                else if (q.state == 0)
                {
                    hy += int.Parse(q.award[1]) * q.accomplishNum;
                }
                else
                {
                    hy += q.hy;
                }
            }
            else if (q.state == 2)
            {
                hy += int.Parse(q.award[1]);
            }
        }
        return hy;
    }

    /// <summary>
    /// 更新成就
    /// numOrID 0攻占城池 1官职 2武将 3金币产量 4神器
    /// </summary>
    public void UpdateCJInfo()
    {
        // Both counts are rebuilt on each call. POLV_Num comes from the office table and dataPO
        // from the offices held.
        POLV_Num.Clear();
        foreach (PublicOffice po in DataList.POData.Values)
        {
            POLV_Num[po.level] = POLV_Num.ContainsKey(po.level) ? POLV_Num[po.level] + 1 : 1;
        }
        dataPO.Clear();
        foreach (string poID in Data.PO.Keys)
        {
            int lv = DataList.POData[poID].level;
            dataPO[lv] = dataPO.ContainsKey(lv) ? dataPO[lv] + 1 : 1;
        }

        for (int i = 0; i < Data.qusetData.Count; i++)
        {
            Quset q = Data.qusetData[i];
            // Only unfinished achievements are checked, and a met one goes to state 1 to await
            // claiming, never straight to 2.
            if (q.type != "1" || q.state != 0)
            {
                continue;
            }
            bool isOK = false;
            switch (q.numOrID)
            {
                case 0:
                    isOK = q.accomplish <= Data.occupyNumber;
                    break;
                case 1:
                    // accomplish is an office level, met when every office of that level is held.
                    // If level 3 has 4 offices, holding all 4 meets it.
                    isOK = dataPO.ContainsKey(q.accomplish) && dataPO[q.accomplish] >= POLV_Num[q.accomplish];
                    break;
                case 2:
                    isOK = q.accomplish <= Data.h.Count;
                    break;
                case 3:
                    // MiningCityManager.Ins must already exist when an achievement of this kind is
                    // checked.
                    isOK = q.accomplish <= MiningCityManager.Ins.AllJB;
                    break;
                case 4:
                    isOK = q.accomplish <= Data.dicNewEquips.Count + Data.dicDesNewEquips.Count;
                    break;
            }
            if (isOK)
            {
                q.state = 1;
            }
        }
        Dian();
    }

    /// <summary>
    /// 限时任务：限定时间内攻占城池即完成，超时则失败
    /// </summary>
    public void UpdateTimeLimitQusetInfo()
    {
        if (Data.arrTimeLimitQusetState == null)
        {
            return;
        }
        // Each entry reads "hours|count", and the last entry's hours give the total span. With
        // "48" the total is 172800 s; if timeLimitQusetNumberS is 100000, then 72800 s have
        // passed.
        float allTime = float.Parse(Const.TimeLimitQusetInfo[Const.TimeLimitQusetInfo.Length - 1].Split('|')[0], System.Globalization.CultureInfo.InvariantCulture) * 3600;
        //已经过的秒数
        float time = allTime - Variable.timeLimitQusetNumberS;
        //转生前攻占过的也算
        int occupy = Mathf.Max(Data.occupyNumber, Data.rebirthMaxOccupyNumber);
        bool isChange = false;
        for (int i = 0; i < Data.arrTimeLimitQusetState.Length; i++)
        {
            // Only pending entries are checked; -1 for failed and 1 for done are never changed
            // here. The state array indexes TimeLimitQusetInfo, so it must not be longer than that
            // list.
            if (Data.arrTimeLimitQusetState[i] != 0)
            {
                continue;
            }
            string[] info = Const.TimeLimitQusetInfo[i].Split('|');
            // Expiry is tested first, so a capture made after the deadline still fails. Completion
            // needs more captures than the count, not an equal number.
            if (time > float.Parse(info[0], System.Globalization.CultureInfo.InvariantCulture) * 3600)
            {
                Data.arrTimeLimitQusetState[i] = -1;
                isChange = true;
            }
            else if (occupy > int.Parse(info[1]))
            {
                Data.arrTimeLimitQusetState[i] = 1;
                isChange = true;
            }
        }
        if (isChange)
        {
            // The UI refresh and the save happen only when some entry changed.
            if (UIHome.Ins != null) UIHome.Ins.UpdateBtn();
            if (UITimeLimitQuset.Ins != null) UITimeLimitQuset.Ins.UpdateContents();
            Singleton<ZXSaveManager>.Instance.SaveAll();
        }
    }
}
