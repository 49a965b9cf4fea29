/*
 * Builds saves past the tutorial with ShopSave.Make, which goes through TestGame.SaveJson. Each
 * test edits currencies or quest and sign-in fields in the JSON, then boots on the save with
 * ShopSave.Home. After that it drives the game only by path: Player.Command taps buttons and waits
 * seconds, and the test asserts on Data, Goods and the text read by ShopSave.Hint. Each test owns
 * its Player in a using block, because Boot resets the game's shared statics. Between two taps
 * whose hints are both read, the tests wait a second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SanGuoHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SanGuoTests
{
    // A save past the tutorial, made from a new game's save file, and the game booted on it to its home map.
    public static class ShopSave
    {
        // A save dir: tutorial done, 5 cities, left a minute ago, the given currencies (merit, gold, prestige, qihun), then edit.
        public static string Make(double jg, double jb, double sw, double qh, Action<JObject> edit = null)
        {
            // The Goods keys follow the order in the comment above: "1" merit, "2" gold, "3"
            // prestige, "5" qihun.
            return TestGame.SaveJson(d =>
            {
                d["occupyNumber"] = 5;
                // A logout one minute back in local time gives Home an offline-reward popup to
                // collect.
                d["LogoutTime"] = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
                d["Goods"]["1"] = jg;
                d["Goods"]["2"] = jb;
                d["Goods"]["3"] = sw;
                d["Goods"]["5"] = qh;
                // edit runs last, so it can overwrite these fields, as the time-limited quest test
                // does with occupyNumber 7.
                if (edit != null) edit(d);
            });
        }

        // Boots on the save and collects the offline reward, which leaves the home map in front.
        public static Player Home(string dir)
        {
            var p = TestGame.Boot(dir);
            // The first wait gives the offline popup time to appear. Collecting closes it, and the
            // last wait lets the home map settle before the caller taps.
            p.Command("wait 3");
            p.Command("tap Canvas/POPOffLine/Buttons/Collection_btn");
            p.Command("wait 1");
            return p;
        }

        public static string Hint()
        {
            // With no hint popup showing, Hint returns null, so a text assert fails instead of
            // throwing.
            GameObject g = Player.Find("Canvas/POPHint/popText");
            return g == null ? null : g.GetComponent<Text>().text;
        }
    }

    // The shop, quests, events, settings and the guide from the home map.
    public class ShopQuestTests
    {
        /// <summary>
        /// Path prefixes that the tests complete with the rest of a button's path.
        /// </summary>
        const string Shop = "tap Canvas/UIShop/Tog/";
        const string Box = "tap Canvas/UIShop/Tog/Pages/Box/Scroll/Content/";
        const string Quest = "tap Canvas/UIQuest/Tog/Pages/RW/";

        [Fact]
        public void APrestigeHeroIsBoughtOnceTheresPrestige()
        {
            // Starts with 1000 prestige and no other currency.
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 1000, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/SD_btn");
                p.Command(Shop + "Pages/LB/Scroll/Content/Hero_15/Pay_btn");
                Assert.Contains("15", Data.h);
                // 1000 - 100 left means Hero_15 costs 900 prestige.
                Assert.Equal(100, Goods.GetSW);
                // The buy button is removed once the hero is owned.
                Assert.Null(Player.Find("Canvas/UIShop/Tog/Pages/LB/Scroll/Content/Hero_15/Pay_btn"));
                p.Command("wait 1");
                // With 100 prestige left, Hero_14 is refused and not added.
                p.Command(Shop + "Pages/LB/Scroll/Content/Hero_14/Pay_btn");
                Assert.Equal("声望不足", ShopSave.Hint());
                Assert.DoesNotContain("14", Data.h);
            }
        }

        [Fact]
        public void BoxesOpenForGoldAndPrestigeThenRefuse()
        {
            // 1200 gold and 400 prestige: enough for one gold box and one prestige box.
            using (Player p = ShopSave.Home(ShopSave.Make(0, 1200, 400, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/SD_btn");
                p.Command(Shop + "Togs/1");
                p.Command(Box + "JBBox/Open_btn");
                Assert.NotNull(Player.Find("Canvas/POPAward/Content/Items/Item(Clone)"));
                // One gold box opened leaves the OpenBox counter at 2.
                Assert.Equal(2, Data.OpenBox);
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                p.Command(Box + "SWBox/Open_btn");
                // 400 - 100 means the prestige box costs 300.
                Assert.Equal(100, Goods.GetSW);
                Assert.NotNull(Player.Find("Canvas/POPAward/Content/Items/Item(Clone)"));
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                p.Command("wait 1");
                p.Command(Box + "JBBox/Open_btn");
                // 200 gold is left after the first box, below the 1000 the second box costs.
                Assert.Equal("金币不足", ShopSave.Hint());
                // A refused box does not advance the counter.
                Assert.Equal(2, Data.OpenBox);
                p.Command("wait 1");
                p.Command(Box + "SWBox/Open_btn");
                Assert.Equal("声望不足", ShopSave.Hint());
                Assert.Equal(100, Goods.GetSW);
            }
        }

        [Fact]
        public void RealMoneyPacksAndTheAdAnswerUnpaid()
        {
            // 1000 prestige, so a purchase would show up as a changed balance.
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 1000, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/SD_btn");
                p.Command(Shop + "Pages/LB/Scroll/Content/LvBu/lbPay_btn");
                Assert.Equal("支付未完成", ShopSave.Hint());
                p.Command("wait 1");
                p.Command(Shop + "Togs/2");
                p.Command(Shop + "Pages/SW/Scroll/Content/1/Pay_btn");
                Assert.Equal("支付未完成", ShopSave.Hint());
                p.Command("wait 1");
                p.Command(Shop + "Pages/SW/Scroll/Content/SWADItem/swAD");
                Assert.Equal("暂无广告，请稍后再试", ShopSave.Hint());
                Assert.DoesNotContain("17", Data.h);
                // Nothing is granted when payment or the ad fails: no hero 17, no pack flags, no
                // auto attack, and prestige unchanged.
                Assert.Equal(new[] { false, false, false }, Data.isLBPay);
                Assert.False(Data.isPayAutomatAtt);
                Assert.Equal(1000, Goods.GetSW);
            }
        }

        // The gold box costs 1000 x Fibonacci(n) for the n-th box of the day, back to 1000 after the daily reset.
        [Fact]
        public void TheGoldBoxPriceFollowsFibonacciAndResetsDaily()
        {
            // One million gold, so no box is ever refused.
            using (Player p = ShopSave.Home(ShopSave.Make(0, 1e6, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/SD_btn");
                p.Command(Shop + "Togs/1");
                var paid = new List<double>();
                for (int i = 0; i < 6; i++)
                {
                    // Before the sixth box the game clock is set to 0 and given a moment, which
                    // brings the daily reset.
                    if (i == 5)
                    {
                        SanGuoTime.Ins.TimeS = 0;
                        p.Command("wait 0.1");
                    }
                    double before = Goods.GetJB;
                    p.Command(Box + "JBBox/Open_btn");
                    // the city income may come in the same frame
                    paid.Add(Math.Round((before - Goods.GetJB + MiningCityManager.Ins.AllJB) / 1000) * 1000);
                    p.Command("tap Canvas/POPAward/Content/Btn_Close");
                    p.Command("wait 1");
                }
                // 1, 1, 2, 3 and 5 thousand for boxes one to five, then 1000 after the reset.
                Assert.Equal(new double[] { 1000, 1000, 2000, 3000, 5000, 1000 }, paid);
            }
        }

        [Fact]
        public void AFinishedQuestAndAnActivityChestAreClaimedAndGoLeadsToTheShop()
        {
            // The save's key is spelled qusetDate. Quests 0_0 to 0_4 are set as claimed with their
            // counts filled, 0_4 with 300, and 0_6 is made claimable with one done.
            string dir = ShopSave.Make(0, 0, 0, 0, d =>
            {
                foreach (JObject q in d["qusetDate"])
                {
                    string id = (string)q["newID"];
                    if (id == "0_0" || id == "0_1" || id == "0_2" || id == "0_3" || id == "0_4")
                    {
                        q["state"] = 2;
                        q["accomplishNum"] = id == "0_4" ? 300 : q["numOrID"];
                    }
                    if (id == "0_6") { q["state"] = 1; q["accomplishNum"] = 1; }
                }
            });
            using (Player p = ShopSave.Home(dir))
            {
                p.Command("tap Canvas/UIHome/Buttons/Btns/Btn_RW");
                // The sixth row's claim moves its state to 2 and shows a +10 activity hint.
                p.Command(Quest + "Scroll/Content/6/Btn");
                Assert.Equal(2, Data.qusetData[6].state);
                Assert.Equal("活跃+10", ShopSave.Hint());
                p.Command("wait 1");
                // Claiming the same row again gives only the already-completed hint.
                p.Command(Quest + "Scroll/Content/6/Btn");
                Assert.Equal("任务已完成！", ShopSave.Hint());
                // The 80-point chest gives 30 prestige and sets the first award flag.
                p.Command(Quest + "HY/Box80/SW30");
                Assert.Equal(30, Goods.GetSW);
                Assert.True(Data.HY_Award[0]);
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                // 95 of 100 points: the second chest stays shut
                p.Command(Quest + "HY/Box100/SW120");
                Assert.False(Data.HY_Award[1]);
                Assert.Equal(30, Goods.GetSW);
                // The fifth row's go button opens the shop on its second tab.
                p.Command(Quest + "Scroll/Content/5/Btn");
                Assert.True(Player.Find("Canvas/UIShop/Tog/Togs/1").GetComponent<Toggle>().isOn);
            }
        }

        // A repeatable quest waiting for its last claim counts the activity of its earlier claims.
        [Fact]
        public void ARepeatableQuestsEarlierClaimsCountTowardTheActivityChest()
        {
            // Quest 0_2 waits for its last claim with one award taken. Its earlier claims must
            // count for the 80-point chest to open.
            string dir = ShopSave.Make(0, 0, 0, 0, d =>
            {
                foreach (JObject q in d["qusetDate"])
                {
                    string id = (string)q["newID"];
                    if (id == "0_0" || id == "0_1" || id == "0_3" || id == "0_4") q["state"] = 2;
                    // 合成宝石: two of three compounds claimed (2 x 5), the third waiting
                    if (id == "0_2") { q["state"] = 1; q["accomplishNum"] = 3; q["awardNum"] = 1; q["hy"] = 10; }
                }
            });
            using (Player p = ShopSave.Home(dir))
            {
                p.Command("tap Canvas/UIHome/Buttons/Btns/Btn_RW");
                p.Command(Quest + "HY/Box80/SW30");
                Assert.True(Data.HY_Award[0]);
            }
        }

        [Fact]
        public void AFinishedTimeLimitedQuestIsClaimedOnce()
        {
            // With seven cities occupied, the first time-limited quest can be claimed.
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0, d => d["occupyNumber"] = 7)))
            {
                p.Command("tap Canvas/UIHome/Buttons/Btns/Btn_ZJHD");
                // Command answers "ok" when the tap hits a button.
                Assert.Equal("ok", p.Command("tap Canvas/UITimeLimitQuset/Contents/Btn_GetAward"));
                // Only the first time-limited quest is marked 2, claimed.
                Assert.Equal(new[] { 2, 0, 0 }, Data.arrTimeLimitQusetState);
                Assert.True(Data.dicEquip.ContainsKey("201"));
                Assert.NotNull(Player.Find("Canvas/POPAward/Content/Items/Item(Clone)"));
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                // The claim button is gone, so Command reports nothing to tap.
                Assert.StartsWith("nothing to tap", p.Command("tap Canvas/UITimeLimitQuset/Contents/Btn_GetAward"));
            }
        }

        [Fact]
        public void TheLotterySpinsWhenItsTimeHasCome()
        {
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/Btn_ZXCJ");
                p.Command("tap Canvas/POPLottery/Contents/Btn_Play");
                // A fresh save's timer has not run out, so the spin is refused.
                Assert.Equal("时间未到", ShopSave.Hint());
                // the last seconds of the three minutes' wait
                Variable.lotteryTime = 2;
                p.Command("wait 3");
                p.Command("tap Canvas/POPLottery/Contents/Btn_Play");
                // Twelve seconds let the spin finish before its single prize is checked.
                p.Command("wait 12");
                Assert.Single(Data.lotteryAwardList);
                Assert.NotNull(Player.Find("Canvas/POPAward/Content/Items/Item(Clone)"));
            }
        }

        // Eight spins a day give the eight prizes of the wheel, each once; a ninth is refused.
        [Fact]
        public void TheLotteryNeverRepeatsAPrizeInADay()
        {
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/Btn_ZXCJ");
                for (int i = 0; i < 8; i++)
                {
                    // Each spin clears the timer and allows one more spin, so eight spins run back
                    // to back.
                    Variable.lotteryTime = 0;
                    Data.lotteryAddNumber = 1;
                    p.Command("tap Canvas/POPLottery/Contents/Btn_Play");
                    p.Command("wait 12");
                    p.Command("tap Canvas/POPAward/Content/Btn_Close");
                }
                // Sorted, the prizes are 0 to 7, so each index came exactly once.
                Assert.Equal(Enumerable.Range(0, 8), Data.lotteryAwardList.OrderBy(x => x));
                p.Command("wait 1");
                p.Command("tap Canvas/POPLottery/Contents/Btn_Play");
                Assert.Equal("抽奖结束，明日请早", ShopSave.Hint());
            }
        }

        [Fact]
        public void SigningInGivesTheDaysRewardOnceADay()
        {
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/QD_Btn");
                // Gives the sign-in popup time to open.
                p.Command("wait 2");
                double before = Goods.GetJB;
                Assert.Equal("ok", p.Command("tap Canvas/POPQianDao/Info/SignIn_btn"));
                Assert.Equal(1, Data.signInDayNumber);
                Assert.True(Data.isTodayIsOn);
                // City income may arrive in the same frame, so the gain lies between 5000 and 5000
                // plus AllJB.
                Assert.InRange(Goods.GetJB - before, 5000, 5000 + MiningCityManager.Ins.AllJB);
                p.Command("wait 1");
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                // The sign-in button is gone after signing, and the streak stays at 1.
                Assert.StartsWith("nothing to tap", p.Command("tap Canvas/POPQianDao/Info/SignIn_btn"));
                Assert.Equal(1, Data.signInDayNumber);
            }
        }

        // A missed day starts the streak again; after 14 days it goes on from day 8.
        [Theory]
        [InlineData(3, 5, 0)]
        [InlineData(1, 14, 7)]
        [InlineData(1, 5, 5)]
        public void TheSignInStreakResetsAfterAMissedDay(int daysAgo, int streak, int after)
        {
            // The date is written without zero padding.
            string date = DateTime.Now.AddDays(-daysAgo).ToString("yyyy-M-d H:m:s");
            // Three days back with a streak of 5 resets to 0. Yesterday with 14 goes on as 7,
            // since 14 days restart from day 8. Yesterday with 5 keeps 5. In every case, boot
            // clears todayIsOn.
            string dir = ShopSave.Make(0, 0, 0, 0, d =>
            {
                d["signInDate"] = date;
                d["signInDayNumber"] = streak;
                d["todayIsOn"] = true;
            });
            using (Player p = ShopSave.Home(dir))
            {
                Assert.Equal(after, Data.signInDayNumber);
                Assert.False(Data.isTodayIsOn);
            }
        }

        [Fact]
        public void TheCornucopiaTakesPrestigeAndGivesSomeBack()
        {
            // 50 prestige is below the cornucopia's cost, so the first invest is refused.
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 50, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/JBP_Btn");
                p.Command("tap Canvas/UICornucopia/Buttons/Invest_btn");
                Assert.Equal("声望不足", ShopSave.Hint());
                Assert.False(Data.dayIsOn[0]);
                // Prestige is set directly in Data.Goods, key "3".
                Data.Goods["3"] = 100;
                p.Command("tap Canvas/UICornucopia/Buttons/Invest_btn");
                Assert.True(Data.dayIsOn[0]);
                Assert.InRange(Data.daySW[0], Const.JBP_ChangChu[0, 0], Const.JBP_ChangChu[0, 1]);
                // The balance is 100 minus the first day's cost plus that day's yield, drawn
                // within the range checked above.
                Assert.Equal(100 - Const.JBP_TouRu[0] + Data.daySW[0], Goods.GetSW);
            }
        }

        [Fact]
        public void MusicAndSoundSwitchOffAndThePaidTogglesRefuse()
        {
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/SZ_btn");
                p.Command("tap Canvas/POPSetting/Panel/BGM/Off");
                p.Command("tap Canvas/POPSetting/Panel/Sound/Off");
                Assert.False(Data.BGM_IsOn);
                // Switching music off drops the BGM volume to 0. Switching it on sets it back to
                // 0.5.
                Assert.Equal(0, UIHome.Ins.BGM.volume);
                Assert.False(Data.Source_IsOn);
                p.Command("tap Canvas/POPSetting/Panel/AutoAtt/AttOn");
                // Auto attack and auto skill are paid features, so both toggles stay off.
                Assert.Equal("该功能未解锁，请前往商店开启", ShopSave.Hint());
                p.Command("tap Canvas/POPSetting/Panel/AutoSkill/SkillOn");
                Assert.False(Data.isAutomatAtt);
                Assert.False(Data.isAutomatSkill);
                p.Command("tap Canvas/POPSetting/Panel/BGM/On");
                Assert.Equal(0.5f, UIHome.Ins.BGM.volume);
            }
        }

        [Fact]
        public void TheGuideLeadsToThePrestigeShopAndRefusesArtifactsBeforeARebirth()
        {
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/BQ_Btn");
                p.Command("tap Canvas/UIStrong/Tog/TogInfo/Info_0/Scroll/Content/SQ/newEquipSQ");
                // The artifact guide refuses before any rebirth.
                Assert.Equal("您未转生过", ShopSave.Hint());
                p.Command("tap Canvas/UIStrong/Tog/Tabs/4");
                p.Command("tap Canvas/UIStrong/Tog/TogInfo/Info_4/Scroll/Content/SWShop/openShop_3");
                // The guide's prestige-shop link opens the shop with its third tab on.
                Assert.True(Player.Find("Canvas/UIShop/Tog/Togs/2").GetComponent<Toggle>().isOn);
                Assert.NotNull(Player.Find("Canvas/UIShop/Tog/Pages/SW"));
            }
        }

        [Fact]
        public void HelpPopupsAndTooltipsShowTheirText()
        {
            using (Player p = ShopSave.Home(ShopSave.Make(0, 0, 0, 0)))
            {
                p.Command("tap Canvas/UIHome/Buttons/SD_btn");
                p.Command(Shop + "Togs/1");
                p.Command(Box + "SWBox/SW_BZ");
                // Show's text holds the popup text in quotes, and the first quoted part is taken.
                Assert.StartsWith("声望宝箱", p.Show("Canvas/POPInfo/Infos").Split('"')[1]);
                p.Command("tap Canvas/POPInfo/close_btn");
                Assert.Null(Player.Find("Canvas/POPInfo"));
                p.Command("tap Canvas/UIShop/Buttons/return_btn");
                p.Command("tap Canvas/UIHome/Buttons/Btns/Btn_RW");
                // Tapping a chest's reward label shows its text in the quest info.
                p.Command(Quest + "HY/Box80/30声望");
                Assert.Contains("\"30声望\"", p.Show("Canvas/UIQuest/QusetInfo"));
                p.Command("tap Canvas/UIQuest/Buttons/return_btn");
                p.Command("tap Canvas/UIHome/Buttons/Btns/Btn_ZJHD");
                p.Command("tap Canvas/UITimeLimitQuset/Contents/QusetItems/Obj_QusetItem/Content/Awards/Award");
                Assert.Contains("皮甲", p.Show("Canvas/UITimeLimitQuset/Contents/QusetItems/Obj_QusetItem/Content/Awards/Award/GoodsInfo"));
            }
        }
    }
}
