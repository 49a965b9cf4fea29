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

        [Fact]
        public void ANewSavePlaysTheIntroThenTheHomeMapAndTheNextStartContinues()
        {
            string dir = TestGame.NewSaveDir();
            using (Player p = TestGame.Boot(dir))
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

            using (Player p = TestGame.Boot(dir))
            {
                Assert.Null(Player.Find(Intro + "skillBtns"));
                Assert.NotNull(Player.Find("Canvas/UIHome"));
                Assert.Equal("1", p.Show("Canvas/UIHome/message/HeroNum/HeroNum_text").Split('"')[1]);
            }
        }

        [Fact]
        public void TheIntroRunsUnderTheDoubleSpeedBuffAndAMistypedLineIsAnswered()
        {
            using (Player p = TestGame.Boot(TestGame.NewSaveDir()))
            {
                // no home screen during the intro
                UIHome.Ins = null;
                NewEquipManager.isAddTime = true;
                Data.AddTime_x2_time = 60;
                Assert.Equal("ok", p.Command("wait 1"));
                Assert.Equal("usage: touch X Y", p.Command("touch 1"));
                Assert.Equal("usage: drag X1 Y1 X2 Y2", p.Command("drag 1 2 3"));
                Assert.Equal("usage: wait SECONDS", p.Command("wait soon"));
                Assert.Equal("ok", p.Command("touch 0 0"));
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
            using (Player p = TestGame.Boot(dir))
            {
                Assert.NotNull(Player.Find("Canvas/POPOffLine"));
                float perSecond = MiningCityManager.Ins.AllJB;
                Assert.True(perSecond > 0);
                double before = Data.Goods["2"];
                Assert.Equal("ok", p.Command("tap Canvas/POPOffLine/Buttons/Collection_btn"));
                Assert.Null(Player.Find("Canvas/POPOffLine"));
                double paid = Data.Goods["2"] - before;
                Assert.InRange(paid, perSecond * 3590, perSecond * 3620);
                Assert.True(Data.Goods["1"] > 0);
            }
        }

        [Fact]
        public void TheHomeMapShowsTheSaveAndSwitchesMapsPastTwentyTwoCities()
        {
            using (Player p = TestGame.Boot(TestGame.SaveDir(d => { d.occupyNumber = 1; d.Goods["2"] = 1500; })))
            {
                Assert.Contains("\"1.5k\"", p.Show("Canvas/UIHome/message/JB"));
                Assert.Null(Player.Find("Canvas/UIHome/message/TabMap/TabMap_N"));
                Assert.Null(Player.Find("Canvas/UIHome/Buttons/Btns/Btn_RW"));
            }
            using (Player p = TestGame.Boot(TestGame.SaveDir(d => d.occupyNumber = 25)))
            {
                Assert.NotNull(Player.Find("Canvas/UIHome/Buttons/Btns/Btn_RW"));
                Assert.Equal("ok", p.Command("tap Canvas/UIHome/message/TabMap/TabMap_N"));
                p.Command("wait 1");
                Assert.Contains("南蛮之地", p.Show("Canvas/UIHome/message/TabMap"));
                Assert.NotNull(Player.Find("Canvas/UIHome/MapT/Maps/Map_2"));
            }
        }
    
        // The tutorial after the intro, step by step, to its end (GuidanceID 7): fight, level up, skill,
        // boss box, the first city, construction, the second city with its new hero, strengthen.
        [Fact]
        public void TheTutorialLeadsFromTheFirstFightToTheStrengthenStep()
        {
            const string G = "Canvas/POPGuidance(Clone)/", Bar = "Canvas/UICombat(Clone)/HeroBar/hideParent/HeroInfo/Bar/";
            string dir = TestGame.SaveDir(d => { d.GuidanceID = -1; d.isGuidance = new bool[6]; });
            using (Player p = TestGame.Boot(dir))
            {
                Action<int, string> fight = (seconds, at) =>
                {
                    for (int i = 0; i < seconds * 2; i++) { p.Command("touch " + at); p.Command("wait 0.5"); }
                };
                p.Command("wait 6");
                p.Command("tap " + G + "G_1_0/UIAnim/animInfo/closeBtn");
                p.Command("wait 2");
                p.Command("tap Canvas/UIHome/Buttons/ZZ_btn");
                p.Command("wait 10");
                p.Command("tap " + G + "G_1_2/UIAnim/animInfo/closeBtn");
                fight(20, "-0.7 -1.1");
                p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                p.Command("wait 3");
                fight(20, "-0.7 -1.1");
                p.Command("tap " + G + "G_1_31/UIAnim/animInfo/closeBtn");
                p.Command("wait 2");
                p.Command("tap " + Bar + "showHeroInfo_btn");
                p.Command("wait 2");
                p.Command("tap Canvas/UICombat(Clone)/HeroBar/showParent/HeroInfo/NewPOPHeroInfo/HeroList/Heroes/Hero_0/0");
                Assert.Equal(10, Data.HeroLv["0"]);
                p.Command("tap Canvas/UICombat(Clone)/HeroBar/showParent/HeroInfo/Bar/showHeroInfo_btn");
                p.Command("wait 2");
                fight(15, "-0.7 -1.1");
                p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                fight(20, "-0.7 -1.1");
                p.Command("tap " + G + "G_2_4/UIAnim/animInfo/closeBtn");
                p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_1");
                fight(15, "-0.7 -1.1");
                p.Command("wait 6");
                p.Command("tap " + G + "G_2_51/UIAnim/animInfo/closeBtn");
                p.Command("tap Canvas/UICombat(Clone)/Top/BossAwardBox");
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                p.Command("wait 3");
                Assert.Equal(1, Data.occupyNumber);
                p.Command("tap Canvas/POPStatistics/Info/Return_btn");
                p.Command("wait 5");
                p.Command("tap " + G + "G_3_62/UIAnim/animInfo/closeBtn");
                p.Command("tap Canvas/UIHome/Buttons/Menu/JS_btn");
                p.Command("wait 2");
                p.Command("tap Canvas/UIInfo/Panels/Construction/Cities/Viewport/Content/1/Btn_LvUp");
                Assert.Equal(2, Data.cityLv[1]);
                p.Command("tap Canvas/UIInfo/Top/return_btn");
                p.Command("wait 6");
                p.Command("tap " + G + "G_4_7/UIAnim/animInfo/closeBtn");
                p.Command("tap Canvas/UIHome/Buttons/ZZ_btn");
                p.Command("wait 8");
                p.Command("tap " + G + "G_4_81/UIAnim/animInfo/closeBtn");
                p.Command("tap " + Bar + "Btns/WJ_btn");
                p.Command("wait 2");
                p.Command("tap Canvas/UIHeroInfo/HeroTog/Viewport/Content/1");
                p.Command("tap Canvas/UIHeroInfo/HeroInfo/Combat_btn");
                Assert.Equal("1", Data.place_hero[0, 0]);
                p.Command("tap Canvas/UIHeroInfo/Buttons/Return_btn");
                for (int i = 0; i < 25 && Data.nowLevel < 2; i++)
                {
                    fight(1, "-0.8 0.5");
                    fight(1, "-0.7 -1.1");
                    p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                }
                p.Command("tap " + Bar + "Home_btn");
                p.Command("wait 3");
                p.Command("tap Canvas/UIHome/Buttons/ZZ_btn");
                p.Command("wait 10");
                p.Command("tap " + G + "G_5_91/UIAnim/animInfo/closeBtn");
                p.Command("tap " + Bar + "Btns/QH_btn");
                p.Command("wait 2");
                Assert.Equal(6, Data.GuidanceID);
                p.Command("tap Canvas/UIEquip/Tog/TogInfo/QH_info/Viewport/Content/101/Equip/QH_btn");
                Assert.Equal(7, Data.GuidanceID);
                Assert.Equal(1, Data.dicEquip["101"].QHLv);
            }
        }
    }
}
