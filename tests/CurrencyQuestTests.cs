/*
 * Checks currency spending, quest progress, the daily reset, city income, and ad and payment
 * rewards against the static Data store and the game's singleton managers. The constructor
 * rebuilds Data before each test: all four currencies at zero, no quests, one owned hero, and
 * level 1 for every city key. It then creates the UI, quest and SDK objects and fills the quest
 * list, so each test starts from the same state. Idle provides a MonoBehaviour without its frame
 * loop, and OpenOffLine opens POPOffLine after a fixed two-hour absence, with the currencies reset
 * so only the tested reward shows.
 */
using System.Collections.Generic;
using MelneLix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SanGuoTests
{
    // Currencies, daily quests, city income, ads and payments: UIManager, QusetManager, MiningCityManager, SanGuoSDK.
    public class CurrencyQuestTests
    {
        public CurrencyQuestTests()
        {
            // The tables are loaded under a lock on the DataList type after a count check, so
            // constructors of this class running at once do not both load them.
            lock (typeof(DataList))
            {
                if (DataList.HeroData.Count == 0) Singleton<ZXDataManager>.Instance.Init();
            }
            // Keys 1, 2, 3 and 5 hold the four currencies in the order HomeSave.Make fills them
            // (merit, gold, prestige, qihun).
            Data.Goods = new Dictionary<string, double> { { "1", 0 }, { "2", 0 }, { "3", 0 }, { "5", 0 } };
            Data.qusetData = new List<Quset>();
            Data.HY_Award = null;
            Data.PO = new Dictionary<string, string>();
            Data.h = new List<string> { "0" };
            Data.isLBPay = new bool[3];
            Data.isPaySpikAD = false;
            // One city taken; CityIncomeFollowsTheTakenCitiesAndTheirLevels raises occupyNumber to
            // count more cities into the income.
            Data.rebirthMaxOccupyNumber = -1;
            Data.occupyNumber = 1;
            Data.nowLevelOnNumber = 1;
            Data.cityLv = new Dictionary<int, int>();
            // Levels are added for keys 0 through DataList.City.Count inclusive, so with a
            // three-city table the keys are 0, 1, 2 and 3, each at level 1.
            for (int i = 0; i <= DataList.City.Count; i++) Data.cityLv.Add(i, 1);
            new GameObject("UIManager").AddComponent<UIManager>();
            new GameObject("QusetManager").AddComponent<QusetManager>();
            new GameObject("SanGuoSDK").AddComponent<SanGuoSDK>();
            // Init is reached through QusetManager.Ins, so it must come after the component above
            // is created.
            QusetManager.Ins.Init();
            // The Canvas-tagged object is made only when none exists, so later constructors reuse
            // the first one.
            if (GameObject.FindGameObjectWithTag("Canvas") == null) new GameObject("Canvas", typeof(RectTransform)) { tag = "Canvas" };
        }

        // A scene object with its Awake run but never started, so no frame loop runs its Start/Update.
        static T Idle<T>() where T : MonoBehaviour
        {
            T t = new GameObject(typeof(T).Name).AddComponent<T>();
            t.gameObject.SetActive(false);
            return t;
        }

        [Fact]
        public void ASpendLowersTheBalance()
        {
            // Starting from 500 of each and spending 100, 200, 300 and 400 in turn leaves 400,
            // 300, 200 and 100, a different result per currency, so a spend on the wrong key would
            // show.
            Data.Goods = new Dictionary<string, double> { { "1", 500 }, { "2", 500 }, { "3", 500 }, { "5", 500 } };
            Goods.SubJG(100);
            Goods.SubJB(200);
            Goods.SubSW(300);
            Goods.SubQH(400);
            Assert.Equal(400, Goods.GetJG);
            Assert.Equal(300, Goods.GetJB);
            Assert.Equal(200, Goods.GetSW);
            Assert.Equal(100, Goods.GetQH);
        }

        [Fact]
        public void AKillAdvancesTheKillQuestsAndNoOthers()
        {
            // Each Completed(1) adds one to the matching quests, so two calls leave the kill quest
            // (type 0, ID 1) at 2 and every other quest at 0.
            QusetManager.Ins.Completed(1);
            QusetManager.Ins.Completed(1);
            Assert.Contains(Data.qusetData, q => q.type == "0" && q.ID == "1");
            foreach (Quset q in Data.qusetData)
                Assert.Equal(q.type == "0" && q.ID == "1" ? 2 : 0, q.accomplishNum);
            // the player's quests are copies: the table is untouched
            Assert.All(DataList.QusetData, q => Assert.Equal(0, q.accomplishNum));
        }

        [Fact]
        public void TheDailyResetClearsTheDailyQuestsOnly()
        {
            // Three completions bring the strengthen daily quest to state 1, which the reset must
            // clear; the type 1 achievement is forced to state 2 to show that it survives.
            for (int i = 0; i < 3; i++) QusetManager.Ins.Completed(0);
            Quset strengthen = Data.qusetData.Find(q => q.type == "0" && q.ID == "0");
            Assert.Equal(1, strengthen.state);
            Quset achievement = Data.qusetData.Find(q => q.type == "1");
            achievement.state = 2;
            Data.HY_Award = new[] { true, true };

            // a login on the next day: SanGuoTime.WeeHours runs the midnight reset
            SanGuoTime time = Idle<SanGuoTime>();
            Variable.lotteryTime = 0;
            Data.LogoutTime = "2024-05-01 10:00:00";
            Variable.RolloutTime = "2024-05-02 10:00:00";
            time.WeeHours();

            Assert.All(Data.qusetData.FindAll(q => q.type == "0"), q =>
            {
                Assert.Equal(0, q.accomplishNum);
                Assert.Equal(0, q.state);
            });
            Assert.Equal(2, achievement.state);
            Assert.Equal(new[] { false, false }, Data.HY_Award);

            // the next day's reset with the lottery countdown running and no home screen, on a 28 February
            UIHome.Ins = null;
            Variable.lotteryTime = 60;
            Data.LogoutTime = "2025-02-27 10:00:00";
            Variable.RolloutTime = "2025-02-28 12:00:00";
            time.WeeHours();
            Assert.Equal(60, Variable.lotteryTime);
            // The test expects TimeS to be the login time's seconds since midnight: 12:00:00 gives
            // 12 × 3600 = 43200.
            Assert.Equal(12 * 3600, time.TimeS);
        }

        [Fact]
        public void CityIncomeFollowsTheTakenCitiesAndTheirLevels()
        {
            MiningCityManager mining = Idle<MiningCityManager>();
            // CityExcel: 寿春 and 庐江 are size 1 (level gold/s), 合肥 size 2 (2 + level gold/s), all output ×1
            Data.occupyNumber = 2;
            // The income sums the first occupyNumber cities: two size-1 cities at level 1 pay 1 +
            // 1 = 2.
            mining.SetAllJB();
            Assert.Equal(2f, mining.AllJB);

            // City 2 at level 3 pays 3, so the total becomes 1 + 3 = 4.
            Data.cityLv[2] = 3;
            mining.SetAllJB();
            Assert.Equal(4f, mining.AllJB);

            // The third city is size 2 at level 1 and pays 2 + 1 = 3, so 4 + 3 = 7.
            Data.occupyNumber = 3;
            mining.SetAllJB();
            Assert.Equal(7f, mining.AllJB);
        }

        // POPOffLine after two hours away, with one city taken (1 gold/s).
        static POPOffLine OpenOffLine()
        {
            // An earlier test may have left the popup open, so it is closed before being opened
            // again.
            Singleton<ZXUIManager>.Instance.ClosePanel<POPOffLine>();
            // One city at 1 gold/s, with the two gold factors set to 1 here, makes two hours away
            // worth 7200 × 1 = 7200 gold.
            Idle<MiningCityManager>().SetAllJB();
            NewEquipManager.jgAdd = 1;
            Variable.AddJGPro = 1;
            Data.LogoutTime = "2024-05-01 10:00:00";
            Variable.RolloutTime = "2024-05-01 12:00:00";
            Singleton<ZXUIManager>.Instance.OpenPanel<POPOffLine>();
            // The currencies are zeroed after the popup opens, so the asserts see only what its
            // buttons grant.
            Data.Goods = new Dictionary<string, double> { { "1", 0 }, { "2", 0 }, { "3", 0 }, { "5", 0 } };
            return POPOffLine.Ins;
        }

        static void TapAD(POPOffLine pop)
        {
            // The ad button is found by position (the popup's third child, then that child's first
            // child), so a change to the prefab's layout breaks this helper.
            pop.transform.GetChild(2).GetChild(0).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void AnAdRewardIsNotGrantedWhileTheServiceSaysNo()
        {
            // AdPayService is left refusing between tests: AWatchedAdDoublesTheOfflineReward
            // switches it on and restores it in a finally.
            POPOffLine pop = OpenOffLine();
            TapAD(pop);
            Assert.Equal(0, Goods.GetJB);
            Assert.Equal(0, Goods.GetJG);
            Assert.True(pop.gameObject.activeSelf);
            Assert.False(Variable.isSDKPause);
        }

        [Fact]
        public void AWatchedAdDoublesTheOfflineReward()
        {
            POPOffLine pop = OpenOffLine();
            AdPayService.AnswerYes = true;
            // The finally restores the refusal even if the tap throws, so later tests still see
            // it.
            try
            {
                TapAD(pop);
            }
            finally
            {
                AdPayService.AnswerYes = false;
            }
            // Two hours at 1 gold/s is 7200, doubled by the ad to 14400.
            Assert.Equal(2 * 7200, Goods.GetJB);
            Assert.False(pop.gameObject.activeSelf);
        }

        [Fact]
        public void APaymentIsNotGrantedWhileTheServiceSaysNo()
        {
            // what UIShop's Lü Bu pack and 600-prestige pack buttons ask for
            SanGuoSDK.Ins.OnPay(6, "绝世战神-飞将吕布", "三国第一猛将，你值得拥有", "SanGuo_LB");
            SanGuoSDK.Ins.OnPay(6, "600声望", "游戏货币", "sanguo_sw_600");
            SanGuoSDK.Ins.TransactionRestired();
            Assert.False(Data.isLBPay[0]);
            Assert.DoesNotContain("17", Data.h);
            Assert.Equal(0, Goods.GetSW);
        }
    }
}
