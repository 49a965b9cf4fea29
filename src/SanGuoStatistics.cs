/*
 * Unity component that reports play to TalkingData. Awake starts the session and binds an account
 * name that is created once and stored in Data.UserName. The public methods send counted events,
 * mission begin and fail with the current city name, charge requests and the player's level.
 * OnDestroy ends the session. Lv does nothing until Awake has set the account.
 */
using UnityEngine;


using System.Collections.Generic;
using System.Runtime.InteropServices;

using MelneLix;

public class SanGuoStatistics : MonoBehaviour
{
    public static SanGuoStatistics _instance;
    private const string AppID = "YOUR_TALKINGDATA_APP_ID";
    TDGAAccount account;


    // 实例
    public static SanGuoStatistics Ins
    {
        get
        {
            // Found lazily with FindObjectOfType because Awake never assigns _instance; this
            // returns null when no such component is in the scene.
            if (null == _instance)
            {
                _instance = FindObjectOfType(typeof(SanGuoStatistics)) as SanGuoStatistics;
            }
            return _instance;
        }
    }

    // 游戏等级
    public void Lv()
    {
        // account is only set in Awake, so calls made before it are ignored.
        if (account != null)
        {
            account.SetLevel(Data.occupyNumber);
		}
	}




    // ----------- 统计接口 -------------

    /// <summary>
    /// 统计 保存
    /// </summary>
    public void OnEventAndSave(string info)
    {
        // 触发相应保存   
        Dictionary<string, object> msg = new Dictionary<string, object>();
        // Every event carries a count of 1 so occurrences can be summed on the analytics side.
        msg.Add("次数", 1);
        TalkingDataGA.OnEvent(info, msg);
        
        // After reporting, all save data is written; when ZXSaveManager has no instance, only the
        // event is sent.
        if (Singleton<ZXSaveManager>.Instance != null)
        {
            Log.E("保存：TalkingData");
            Singleton<ZXSaveManager>.Instance.SaveAll();
        }
        Log.W(info);
    }

    //--------------
    /// <summary>
    /// 统计 无保存
    /// </summary>
    public void OnEvent(string info)
    {
        Dictionary<string, object> msg = new Dictionary<string, object>();
        msg.Add("次数", 1);
        TalkingDataGA.OnEvent(info, msg);
    }



    /// <summary>
    /// 统计开始游戏
    /// </summary>
    public void StartLevel()
    {
        //不同玩家开始 游戏时的 等级
        TDGAMission.OnBegin(DataList.City[Mathf.Min(Data.occupyNumber,DataList.City.Count-1)].Name);
    }

    public void Mission_Completed()
    {
    }

    /// <summary>
    ///  统计失败
    /// </summary>
    public void FailLevel()
    {
        // 失败时 等级
        TDGAMission.OnFailed(DataList.City[Mathf.Min(Data.occupyNumber, DataList.City.Count-1)].Name, "上阵武将：" + Variable.heroNamber + "  |  关卡：" + Data.nowLevel);
    }
    //_--------------------
    //统计充值请求
    /// <summary>
    /// # 统计充值请求
    /// </summary>
    /// <param name="ID">参考Excel文档“商品编号表”</param>
    /// <param name="number">充值金额</param>
    public void OnChargeRequest(string ID, int number)
    {
        // Reports with payment type "iap", a fixed currency label and 0 virtual currency; number
        // is the real-money amount.
        TDGAVirtualCurrency.OnChargeRequest(ID, "iap", number, "人民币", 0, string.Empty);
    }

    void Awake()
    {
        Debug.Log("start...!!!!!!!!!!");
        // The reported version is "1.0_" followed by SanGuo.versionsString.
        TalkingDataGA.OnStart(AppID, "1.0_" + SanGuo.versionsString);

        // - 用户帐号
        // 初始账户
        if (Data.UserName == string.Empty || Data.UserName == null)
            Data.UserName = System.DateTime.Now.ToString("yyyyMMdd") + (char)UnityEngine.Random.Range(65, 91) + (char)UnityEngine.Random.Range(97, 123) + (char)UnityEngine.Random.Range(65, 91) + (char)UnityEngine.Random.Range(97, 123) + UnityEngine.Random.Range(0, 10);

        // An empty name is first replaced by 8 date digits (yyyyMMdd), then an uppercase,
        // lowercase, uppercase and lowercase letter, then one digit 0–9, since Random.Range
        // excludes its int maximum. Storing the name in Data lets later runs reuse the same
        // account.
        account = TDGAAccount.SetAccount(Data.UserName);
       
    }

    void Update()
    {
    }

	// 游戏退出时调用
	void OnDestroy()
	{
		// Closes the TalkingData session when this component is destroyed.
		TalkingDataGA.OnEnd();
		Debug.Log("onDestroy");
	}


}
