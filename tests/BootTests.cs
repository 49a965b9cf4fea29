using System;
using System.IO;
using MelneLix;
using Newtonsoft.Json.Linq;
using SanGuoHost;
using UnityEngine;
using Xunit;

namespace SanGuoTests
{
    // The start (Main, the scene, the time server): a new save plays the intro and reaches the home map;
    // the next start continues the save; a past logout pays the offline reward.
    public class BootTests
    {
        const string Intro = "Canvas/UIGuidance(Clone)/";

        static Player Boot(string dir)
        {
            TestGame.ForgetTables();
            return new Player(dir);
        }

        [Fact]
        public void ANewSavePlaysTheIntroThenTheHomeMapAndTheNextStartContinues()
        {
            string dir = TestGame.NewSaveDir();
            using (Player p = Boot(dir))
            {
                Assert.Equal(-2, Data.GuidanceID);
                Assert.NotNull(Player.Find(Intro + "skillBtns"));
                p.Command("wait 8");
                Assert.Equal("ok", p.Command("tap " + Intro + "UI/UIAnim/info/closeBtn"));
                p.Command("wait 2");
                Assert.Equal("ok", p.Command("tap " + Intro + "skillBtns/skill1"));
                p.Command("wait 8");
                Assert.Equal("ok", p.Command("tap " + Intro + "UI/UIAnim/info/closeBtn"));
                p.Command("wait 10");
                Assert.Null(Player.Find(Intro + "skillBtns"));
                Assert.NotNull(Player.Find("Canvas/UIHome"));
                Assert.NotNull(Player.Find("Canvas/POPGuidance(Clone)/G_1_0"));
                Assert.Equal(-1, Data.GuidanceID);
                Assert.Equal("bye", p.Command("quit"));
            }
            JObject save = JObject.Parse(File.ReadAllText(Path.Combine(dir, "SabGuoData.json")));
            Assert.Equal(-1, (int)save["GuidanceID"]);

            using (Player p = Boot(dir))
            {
                Assert.Null(Player.Find(Intro + "skillBtns"));
                Assert.NotNull(Player.Find("Canvas/UIHome"));
                Assert.Equal("1", p.Show("Canvas/UIHome/message/HeroNum/HeroNum_text").Split('"')[1]);
            }
        }

        [Fact]
        public void APastLogoutPaysTheOfflineGold()
        {
            string dir = TestGame.SaveDir(d =>
            {
                d.occupyNumber = 2;
                d.LogoutTime = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
            });
            using (Player p = Boot(dir))
            {
                Assert.NotNull(Player.Find("Canvas/POPOffLine"));
                float perSecond = MiningCityManager.Ins.AllJB;
                Assert.True(perSecond > 0);
                double before = Data.Goods["2"];
                Assert.Equal("ok", p.Command("tap Canvas/POPOffLine/Buttons/Collection_btn"));
                Assert.Null(Player.Find("Canvas/POPOffLine"));
                double paid = Data.Goods["2"] - before;
                Assert.InRange(paid, perSecond * 3590, perSecond * 3620);
            }
        }

        [Fact]
        public void TheHomeMapShowsTheSaveAndSwitchesMapsPastTwentyTwoCities()
        {
            using (Player p = Boot(TestGame.SaveDir(d => { d.occupyNumber = 1; d.Goods["2"] = 1500; })))
            {
                Assert.Contains("\"1.5k\"", p.Show("Canvas/UIHome/message/JB"));
                Assert.Null(Player.Find("Canvas/UIHome/message/TabMap/TabMap_N"));
                Assert.Null(Player.Find("Canvas/UIHome/Buttons/Btns/Btn_RW"));
            }
            using (Player p = Boot(TestGame.SaveDir(d => d.occupyNumber = 25)))
            {
                Assert.NotNull(Player.Find("Canvas/UIHome/Buttons/Btns/Btn_RW"));
                Assert.Equal("ok", p.Command("tap Canvas/UIHome/message/TabMap/TabMap_N"));
                p.Command("wait 1");
                Assert.Contains("南蛮之地", p.Show("Canvas/UIHome/message/TabMap"));
                Assert.NotNull(Player.Find("Canvas/UIHome/MapT/Maps/Map_2"));
            }
        }
    }
}
