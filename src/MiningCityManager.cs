/*
 * Sums the per-second gold of the occupied cities and pays it out once every real-time second.
 * Start computes the rate before it starts the payout loop, and the rate changes only when
 * SetAllJB is called again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 城池产金：已攻占城池按等级每秒产出金币
/// </summary>
public class MiningCityManager : MonoBehaviour
{
    public static MiningCityManager Ins;

    /// <summary>
    /// 每秒金币产量
    /// </summary>
    public float AllJB { get; private set; }

    //城池规模 1-4 的基础产量（同建设界面）
    private readonly int[] gradeJB = { 0, 2, 4, 9 };

    void Awake()
    {
        Ins = this;
    }

    void Start()
    {
        SetAllJB();
        StartCoroutine(IAddJB());
    }

    /// <summary>
    /// 重新计算每秒产量（攻占、建设、转生后）
    /// </summary>
    public void SetAllJB()
    {
        float jb = 0;
        for (int i = 0; i < Data.occupyNumber; i++)
        {
            City city = DataList.City[i];
            // City grade is a 1-based string that indexes gradeJB, and Data.cityLv is read one
            // slot ahead of the city index. For example, grade "3", cityLv 1 and chanliang 2 give
            // (4 + 1) * 2 = 10 gold per second.
            jb += (gradeJB[int.Parse(city.grade) - 1] + Data.cityLv[i + 1]) * city.chanliang;
        }
        AllJB = jb;
        //富甲一方成就
        QusetManager.Ins.UpdateCJInfo();
    }

    IEnumerator IAddJB()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1f);
            Goods.AddJB(AllJB);
            UIManager.Ins.UpdateJB();
        }
    }
}
