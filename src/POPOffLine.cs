/*
 * Shows what was earned while the game was closed and lets the player claim it once, or twice
 * through the ad path. OnEnable turns the gap between Data.LogoutTime and Variable.RolloutTime
 * into seconds and derives jg and jb from it. OffLineJG adds both scaled by its factor, stamps a
 * new logout time, sets isTrue and closes the panel. OnDisable pays the single amount if nothing
 * was claimed, so closing the panel any other way still pays out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

/// <summary>
/// 离线窗
/// </summary>
public class POPOffLine : PopUpBase
{
    public static POPOffLine Ins;
    private Transform Buttons;
    private Transform Info;
    private Button AD_btn;//广告奖励
    private Button Collection_btn;//领取奖励
    [NonSerialized]
    public Text Time_text;
    [NonSerialized]
    public Text jg_text;
    [NonSerialized]
    public Text jb_text;
    private float timeS;//离线时间
    private double jg;  //离线金叶 
    private double jb;  //离线金币
    private bool isTrue;
    private GameObject testObj;

	private void Awake()
	{
        Ins = this;
        uiType = UIType.POPUP;
        Init();
        BtnInit();
    }
    private void Init()
    {
        Info = transform.GetChild(1);
        Buttons = transform.GetChild(2);
        AD_btn = Buttons.GetChild(0).GetComponent<Button>();
        Collection_btn = Buttons.GetChild(1).GetComponent<Button>();
        Buttons.GetChild(0).GetChild(0).gameObject.SetActive(true);
        Buttons.GetChild(0).GetChild(1).gameObject.SetActive(false);
        testObj = Buttons.GetChild(0).GetChild(0).GetChild(2).gameObject;
        // The child under the ad button stays visible only when Data.isPaySpikAD is set;
        // SetTestObj can show it later.
        if (!Data.isPaySpikAD)
        {
            testObj.SetActive(false);
        }
        Time_text = Info.GetChild(0).GetComponent<Text>();
        jg_text = Info.GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>();
        jb_text = Info.GetChild(1).GetChild(1).GetChild(1).GetComponent<Text>();
    }
    private void BtnInit()
    {
        AD_btn.onClick.AddListener(() => 
        {
            // Disabling the button makes repeated clicks do nothing until OnDisable re-enables it.
            AD_btn.enabled = false;
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.LogError("正式包，禁止测试！");
            }
            else
            {
                // With Data.isPaySpikAD set, the doubled amount is paid at once; otherwise
                // Variable.AD is set to 0 before the SDK shows the ad.
                if (Data.isPaySpikAD)
                {
                    SpikAD();
                }
                else if (SanGuoSDK.Ins != null)
                {
                    Variable.AD = 0;
                    SanGuoSDK.Ins.ShowAD();
                }
                else
                {
                    Debug.LogError("SKD错误！");
                }
            }
            Log.E("看广告");
        });
        Collection_btn.onClick.AddListener(() =>
        {
            Collection_btn.enabled = false;
            OffLineJG(1);
        });
    }
    private void OnEnable()
    {
        isTrue = false;
        if (!isTrue)
        {
            Log.L(string.Format("{0}←离线时间|上线时间→{1}", Data.LogoutTime, Variable.RolloutTime));
            TimeSpan ts = Tools.Delta_T(Data.LogoutTime, Variable.RolloutTime);
            Time_text.text = string.Format("{0}(最大收益1天)",Tools.DateDiff(Data.LogoutTime, Variable.RolloutTime));
            // Whole seconds only. For example, 1 day 2 h 3 min 4 s gives 86400 + 7200 + 180 + 4 =
            // 93784.
            timeS = ts.Days * 24 * 60 * 60 + ts.Hours * 60 * 60 + ts.Minutes * 60 + ts.Seconds;
            double zdphurt = Tools.GetEnemyJG();
            // timeS is a float, so the division keeps fractions. With timeS = 93784 and GetAddJG
            // returning 2, jg = 93784 / 15 * 2 ≈ 12504.5.
            jg = timeS / 15 * Goods.GetAddJG(zdphurt);
            Log.E(timeS+ "|" + zdphurt + "|" + Tools.DoubleToAa(jg));
            jb = (timeS) * MiningCityManager.Ins.AllJB;
            jg_text.text = Tools.DoubleToAa(jg);
            jb_text.text = Tools.DoubleToAa(jb);
        }
    }
    private void OnDisable()
    {
        // isTrue is already set after any OffLineJG call, so this pays only when the panel closes
        // unclaimed.
        if (!isTrue)
        {
            OffLineJG(1);
        }
        AD_btn.enabled = true;
        Collection_btn.enabled = true;
    }
    /// <summary>
    /// 领取离线金叶
    /// </summary>
    public void OffLineJG(int n)
    {
        // Uses the sortable 's' format with the 'T' replaced by a space, so the next opening
        // measures from this claim and the same gap is not paid twice.
        Data.LogoutTime = DateTime.Now.GetDateTimeFormats('s')[0].Replace("T", " ");
        isTrue = true;
        Goods.AddJB(jb * n);
        Goods.AddJG(jg * n);
        UIManager.Ins.UpdateJB();
        UIManager.Ins.UpdateJG();
        // Skipped when the panel is already inactive, as when this runs from OnDisable.
        if (gameObject.activeSelf)
        {
            Singleton<ZXUIManager>.Instance.ClosePanel<POPOffLine>();
        }
    }
    /// <summary>
    /// 看完广告
    /// </summary>
    private void SpikAD()
    {
        if (SanGuoStatistics.Ins != null)
        {
            SanGuoStatistics.Ins.OnEvent("功能：离线收益x2");
        }
        Ins.OffLineJG(2);
        Variable.AD = -1;
    }
    public void SetTestObj()
    {
        testObj.SetActive(true);
    }
}
