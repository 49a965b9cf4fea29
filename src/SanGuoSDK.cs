/*
 * Runs ads and payments through AdPayService synchronously and hands the results on. isSDKPause is
 * raised before each call and lowered only on failure, together with a hint. On success the result
 * is dispatched by Variable.AD for ads and by product ID for payments.
 */
using UnityEngine;

/// <summary>
/// 广告、支付SDK
/// </summary>
public class SanGuoSDK : MonoBehaviour
{
    public static SanGuoSDK Ins;

    void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// 看广告，看完按Variable.AD发奖励
    /// </summary>
    public void ShowAD()
    {
        //看广告会切后台，回来不弹离线收益
        Variable.isSDKPause = true;
        if (AdPayService.ShowAd())
        {
            OnADFinish();
        }
        else
        {
            Variable.isSDKPause = false;
            UIManager.Ins.Hint("暂无广告，请稍后再试");
        }
    }

    /// <summary>
    /// 广告看完
    /// </summary>
    void OnADFinish()
    {
        // Variable.AD must be set before ShowAD is called; values outside 0 to 2 grant nothing.
        switch (Variable.AD)
        {
            case 0:
                //离线收益x2
                POPOffLine.Ins.gameObject.SendMessage("SpikAD");
                break;
            case 1:
                //锦囊
                POPBuff.Ins.ReadAD();
                break;
            case 2:
                //免费声望
                UIShop.Ins.gameObject.SendMessage("SpikAD");
                break;
        }
        // Reset to -1 so that a later finish without a fresh setting matches no case.
        Variable.AD = -1;
    }

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="priceRmb">价格（元）</param>
    /// <param name="title"></param>
    /// <param name="desc"></param>
    /// <param name="productId">SanGuo_LB 吕布礼包，sanguo_sw_数量 声望</param>
    public void OnPay(int priceRmb, string title, string desc, string productId)
    {
        //支付界面会切后台
        Variable.isSDKPause = true;
        if (AdPayService.Pay(priceRmb, title, desc, productId))
        {
            OnPaySuccess(productId);
        }
        else
        {
            Variable.isSDKPause = false;
            UIManager.Ins.Hint("支付未完成");
        }
    }

    /// <summary>
    /// 支付成功，发放商品
    /// </summary>
    void OnPaySuccess(string productId)
    {
        if (productId == "SanGuo_LB")
        {
            UIShop.Ins.LbPayBtn();
        }
        else if (productId.StartsWith("sanguo_sw_"))
        {
            // The suffix is passed on as text: "sanguo_sw_500" gives "500".
            UIShop.Ins.PaySW(productId.Substring("sanguo_sw_".Length));
        }
    }

    /// <summary>
    /// 恢复购买
    /// </summary>
    public void TransactionRestired()
    {
        // Each restored product goes through the same grant path as a new payment.
        foreach (string productId in AdPayService.Restore())
        {
            OnPaySuccess(productId);
        }
    }
}
