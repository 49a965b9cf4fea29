// Stand-in for the TalkingData analytics SDK: it records the events it is given (Events), sends nothing.
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static readonly List<string> Events = new List<string>();

    public static void OnStart(string appId, string channelId) { Events.Add("start " + appId + " " + channelId); }

    /// <summary>
    /// Only the action id is recorded and the parameters are dropped, whereas the real SDK reports
    /// them with the event.
    /// </summary>
    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { Events.Add(actionId); }

    public static void OnEnd() { Events.Add("end"); }
}

public class TDGAAccount
{
    public string AccountId { get; private set; }

    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Events.Add("account " + accountId);
        return new TDGAAccount { AccountId = accountId };
    }

    public void SetLevel(int level) { TalkingDataGA.Events.Add("level " + AccountId + " " + level); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { TalkingDataGA.Events.Add("mission begin " + missionId); }

    public static void OnFailed(string missionId, string cause) { TalkingDataGA.Events.Add("mission failed " + missionId + " " + cause); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        TalkingDataGA.Events.Add("charge request " + orderId + " " + currencyAmount + " " + currencyType);
    }
}
