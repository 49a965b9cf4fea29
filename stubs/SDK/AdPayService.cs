// Stand-in for the ad and payment service behind SanGuoSDK: it shows no ad and takes no payment, so it answers
// "no ad", "not paid" and "nothing to restore". Only a test's own call can make it answer yes (AnswerYes);
// no key, start option, setting or file does.
public static class AdPayService
{
    // Set by a test only: the ad is then watched to the end and the payment goes through.
    public static bool AnswerYes { get; set; }

    // true = the ad was watched to the end.
    public static bool ShowAd()
    {
        return AnswerYes;
    }

    // true = paid.
    public static bool Pay(int priceRmb, string title, string desc, string productId)
    {
        return AnswerYes;
    }

    // The product ids of earlier purchases to deliver again.
    public static string[] Restore()
    {
        return new string[0];
    }
}
