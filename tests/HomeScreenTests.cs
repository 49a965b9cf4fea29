/*
 * Plays the home screens end to end through a Player: each test writes a save with HomeSave.Make,
 * boots it with Home, taps scene paths, then checks Data, the currencies, the shown text or the
 * save file. Home boots the game, stops MiningCityManager's coroutines so gold moves only with
 * taps, and collects the offline popup. Tap expects the answer ok and waits one step, and Hint
 * checks the hint popup's text and waits. Costs are compared with the equipment and city tables or
 * formulas, along with refusals when gold, stones, prestige or qihun fall short.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SanGuoHost;
using Xunit;

namespace SanGuoTests
{
    // The home screens played from the home map: formation, equipment, construction, offices, artifacts.
    public class HomeScreenTests
    {
        /// <summary>
        /// Scene paths of the home menu, the equipment screen's strengthen and advance lists, and
        /// the artifact panel; renaming any of these objects breaks every tap that uses them.
        /// </summary>
        const string Menu = "Canvas/UIHome/Buttons/Menu/";
        const string QH = "Canvas/UIEquip/Tog/TogInfo/QH_info/Viewport/Content/";
        const string SX = "Canvas/UIEquip/Tog/TogInfo/SX_info/Viewport/Content/";
        const string Art = "Canvas/UIInfo/Panels/NewEquip/";

        // Boots on the home map and takes the offline reward; the tax income is stopped, so that gold moves only by taps.
        static Player Home(string dir)
        {
            Player p = TestGame.Boot(dir);
            // Stopping the tax coroutines right after boot keeps GetJB equal to the save's gold
            // minus what the taps spend.
            MiningCityManager.Ins.StopAllCoroutines();
            p.Command("wait 1");
            // The offline popup is collected so that it no longer covers the home screen.
            p.Command("tap Canvas/POPOffLine/Buttons/Collection_btn");
            return p;
        }

        static void Tap(Player p, string path)
        {
            // A path with nothing to tap answers "nothing to tap at …" instead of ok, so a missing
            // or switched-off target fails at the tap itself.
            Assert.Equal("ok", p.Command("tap " + path));
            p.Command("wait 1");
        }

        static void Hint(Player p, string text)
        {
            // The text is matched inside quotes, as Show prints it; the wait of 3 gives the hint
            // time to pass before the next step.
            Assert.Contains("\"" + text + "\"", p.Show("Canvas/POPHint"));
            p.Command("wait 3");
        }

        static void Equip(JObject j, string id, int qh, int sx)
        {
            // Sets the strengthen level and grade of one equipment id in the e object that
            // HomeSave builds.
            j["e"][id]["QHLv"] = qh;
            j["e"][id]["SXLv"] = sx;
        }

        [Fact]
        public void TheFormationIsSavedAndAnEmptyOneRefused()
        {
            // Hero 3 is raised to level 60, with 赵云 (0) in the front row's middle slot and 张飞 (3)
            // behind him; the first place_hero row is the front.
            string dir = HomeSave.Make(0, 0, 0, 0, j =>
            {
                j["HeroLv"]["3"] = 60;
                j["place_hero"] = JArray.Parse("[[null,\"0\",null],[null,\"3\",null]]");
            });
            using (Player p = Home(dir))
            {
                const string heroes = "Canvas/UIEmbattle/Embattle/Heroes/Scroll/Viewport/Content/";
                Tap(p, Menu + "BZ_Btn");
                // Info_0_1 is row 0, lane 1, the slot that 赵云 holds.
                Tap(p, "Canvas/UIEmbattle/Embattle/Zhen/HeroInfos/Info_0_1/Info_btn");
                // 张飞 behind 赵云 drives back the enemies of his lane
                Assert.Contains("张飞:", p.Show("Canvas/POPEmbattle"));
                Tap(p, "Canvas/POPEmbattle/close_btn");

                // Tapping heroes 0 and 3 in the list takes them out of the formation, leaving it
                // empty for the refused save.
                Tap(p, heroes + "0");
                Tap(p, heroes + "3");
                Tap(p, "Canvas/UIEmbattle/Buttons/save_btn");
                Hint(p, "至少要有一个武将参战");
                // The refused save leaves Data.place_hero unchanged, so the taps edit a working
                // copy until a save succeeds.
                Assert.Equal("3", Data.place_hero[1, 1]);
                Tap(p, heroes + "1");
                Tap(p, heroes + "2");
                Tap(p, "Canvas/UIEmbattle/Buttons/save_btn");
                Hint(p, "保存成功");
            }
            // The save is read back from SabGuoData.json in the save directory, so the check
            // covers what was written to disk, not just Data.
            JArray saved = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dir, "SabGuoData.json")))["place_hero"];
            Assert.Equal("[[\"1\",\"2\",null],[null,null,null]]", saved.ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void StrengtheningSpendsGoldAndAStoneAndIsRefusedWithoutStones()
        {
            // 1000 gold and one stone 1001: strengthening 101 takes 500 gold and that stone, so
            // 201 is then refused for want of a stone.
            using (Player p = Home(HomeSave.Make(0, 1000, 0, 0, j => j["Goods"]["1001"] = 1)))
            {
                Tap(p, Menu + "QH_btn");
                Tap(p, QH + "101/Equip/QH_btn");
                Assert.Equal(1, Data.dicEquip["101"].QHLv);
                Assert.Equal(500, Goods.GetJB);
                Assert.Equal(0, Data.Goods["1001"]);
                Assert.Contains("\"+1\"", p.Show(QH + "101"));
                Tap(p, QH + "201/Equip/QH_btn");
                Hint(p, "金币或材料不足");
                Assert.Equal(0, Data.dicEquip["201"].QHLv);

                Tap(p, "Canvas/UIEquip/Buttons/BZ_btn");
                Assert.Contains("EquipInfo \"强化", p.Show("Canvas/POPInfo"));
            }
        }

        [Fact]
        public void AdvancingRaisesTheGradeAndIsRefusedWithoutStones()
        {
            // 20000 gold and five stones 1011: advancing 101 to grade 1 takes 5000 gold and all
            // five stones, leaving none for 201.
            using (Player p = Home(HomeSave.Make(0, 20000, 0, 0, j => j["Goods"]["1011"] = 5)))
            {
                Tap(p, Menu + "QH_btn");
                Tap(p, "Canvas/UIEquip/Tog/Tabs/1");
                Tap(p, SX + "101/Equip/Cost/SX_btn");
                Assert.Equal(1, Data.dicEquip["101"].SXLv);
                Assert.Equal(15000, Goods.GetJB);
                Assert.Equal(0, Data.Goods["1011"]);
                Tap(p, SX + "201/Equip/Cost/SX_btn");
                Hint(p, "金币或材料不足");
                Assert.Equal(0, Data.dicEquip["201"].SXLv);
            }
        }

        [Fact]
        public void CompoundingTurnsFiveStonesIntoOneAndNeedsTheGold()
        {
            // Ten stones 1001 and 1500 gold: a slider at 1 compounds once, turning 5 stones into
            // one 1002 for 1000 gold and leaving 500, too little for another.
            using (Player p = Home(HomeSave.Make(0, 1500, 0, 0, j => j["Goods"]["1001"] = 10)))
            {
                const string hc = "Canvas/UIEquip/Tog/TogInfo/HC_info/";
                Tap(p, Menu + "QH_btn");
                Tap(p, "Canvas/UIEquip/Tog/Tabs/2");
                p.Command("slide " + hc + "Slider 1");
                Tap(p, hc + "Compound_btn");
                Assert.Equal(5, Data.Goods["1001"]);
                Assert.Equal(1, Data.Goods["1002"]);
                Assert.Equal(500, Goods.GetJB);
                // 1000 gold a compound: the button goes off with the cost in red
                p.Command("slide " + hc + "Slider 1");
                Assert.Contains("[button off]", p.Show(hc + "Compound_btn"));
                // The switched-off button cannot be tapped, and the stones stay at 5.
                Assert.Equal("nothing to tap at " + hc + "Compound_btn", p.Command("tap " + hc + "Compound_btn"));
                Assert.Equal(5, Data.Goods["1001"]);
            }
        }

        [Fact]
        public void BuildingACityRaisesItsIncomeAndNeedsTheGold()
        {
            // 3600 gold pays for city 1's first build, and 1000 is left over.
            using (Player p = Home(HomeSave.Make(0, 3600 + 1000, 0, 0)))
            {
                const string city = "Canvas/UIInfo/Panels/Construction/Cities/Viewport/Content/1/";
                Tap(p, Menu + "JS_btn");
                float before = MiningCityManager.Ins.AllJB;
                Tap(p, city + "Btn_LvUp");
                Assert.Equal(2, Data.cityLv[1]);
                Assert.Equal(1000, Goods.GetJB);
                // Level 2 adds 1 gold/s to the total, and the city's row then shows its level's 2
                // gold/s.
                Assert.Equal(before + 1, MiningCityManager.Ins.AllJB);
                Assert.Contains("MB_text \"" + (before + 1) + "金币/秒\"", p.Show("Canvas/UIInfo/Panels/Construction/Info"));
                Assert.Contains("addJB \"2金币/秒\"", p.Show(city + "addJB"));
                // The next level costs 46900, far above the 1000 left, so the build is refused.
                Tap(p, city + "Btn_LvUp");
                Hint(p, "金币不足");
                Assert.Equal(2, Data.cityLv[1]);
                // the props button shows none of the construction screen
                Tap(p, "Canvas/UIInfo/Top/return_btn");
                Tap(p, Menu + "DJ_btn");
                Assert.NotNull(Player.Find("Canvas/UIInfo"));
                Assert.Null(Player.Find("Canvas/UIInfo/Panels/Construction"));
            }
        }

        [Fact]
        public void AnOfficeIsUnlockedWithPrestigeAndGivenAHero()
        {
            // 200 prestige: office 1 takes 100, and office 2 costs more than the 100 left.
            using (Player p = Home(HomeSave.Make(0, 0, 200, 0)))
            {
                const string offices = "Canvas/UIInfo/Panels/PublicOffice/Offices/Viewport/Content/";
                // The office screen is reached through the combat screen's hero bar; the wait of 2
                // lets UICombat(Clone) appear.
                Tap(p, "Canvas/UIHome/Buttons/ZZ_btn");
                p.Command("wait 2");
                Tap(p, "Canvas/UICombat(Clone)/HeroBar/hideParent/HeroInfo/Bar/Btns/PO_btn");
                Tap(p, offices + "1/addBtn");
                Hint(p, "解锁成功");
                Assert.Equal(100, Goods.GetSW);
                // The unlocked office opens POPHeroPO; office 2 can still be tapped while it is
                // open, and its refusal shows 声望不足 without unlocking it.
                Tap(p, offices + "1/addBtn");
                Assert.Equal("ok", p.Command("tap " + offices + "2/addBtn"));
                Assert.Contains("声望不足", p.Show("Canvas/POPHint"));
                Assert.False(Data.PO.ContainsKey("2"));
                // 返回 closes its screen, not the hint
                Assert.Equal("ok", p.Command("tap Canvas/POPHeroPO/Buttons/return_btn"));
                Assert.Null(Player.Find("Canvas/POPHeroPO"));
                // Data.PO maps an office id to the id of the hero chosen and confirmed with
                // CF_btn.
                Tap(p, offices + "1/addBtn");
                Tap(p, "Canvas/POPHeroPO/Heroes/Viewport/Content/2");
                Tap(p, "Canvas/POPHeroPO/Buttons/CF_btn");
                Assert.Equal("2", Data.PO["1"]);
            }
        }

        [Fact]
        public void AnArtifactIsBoughtAndLevelledWithQihun()
        {
            // 30 qihun: buying takes 10, one level-up takes the cost shown on the artifact's row,
            // and what is left is too little for a second purchase.
            using (Player p = Home(HomeSave.Make(0, 0, 0, 30)))
            {
                Tap(p, "Canvas/UIHome/Buttons/newEquip_Btn");
                Tap(p, Art + "PayEquip/Btn_Pay");
                Assert.Equal(20, Goods.GetQH);
                // Single takes the id of the bought artifact, whichever it is, and checks that
                // only one was bought.
                string id = Data.dicNewEquips.Keys.Single();
                Assert.Equal(1, Data.dicNewEquips[id].lv);
                Tap(p, "Canvas/POPAward/Content/Btn_Close");
                // The level-up cost is the first quoted value on the newEquipQH line of Show's
                // output.
                double cost = double.Parse(p.Show(Art + "Items/Viewport/Content/" + id).Split('\n').First(l => l.Contains("newEquipQH")).Split('"')[1]);
                Tap(p, Art + "Items/Viewport/Content/" + id + "/Btn_LvUp");
                Assert.Equal(2, Data.dicNewEquips[id].lv);
                Assert.Equal(20 - cost, Goods.GetQH);
                Tap(p, Art + "PayEquip/Btn_Pay");
                Hint(p, "器魂不足，转生获取器魂。");
                Assert.Single(Data.dicNewEquips);

                Tap(p, Art + "Btn_BZ");
                Assert.Contains("NewEquipInfo \"神器", p.Show("Canvas/POPInfo"));
            }
        }

        [Fact]
        public void AnArtifactIsDestroyedForPrestigeAndReforged()
        {
            // 1000 prestige and 100 qihun; with nothing destroyed yet, reforging is refused first.
            using (Player p = Home(HomeSave.Make(0, 0, 1000, 100)))
            {
                Tap(p, "Canvas/UIHome/Buttons/newEquip_Btn");
                Tap(p, Art + "Btn_Forge");
                Hint(p, "无可重铸的神器");
                Tap(p, Art + "PayEquip/Btn_Pay");
                Tap(p, "Canvas/POPAward/Content/Btn_Close");
                string id = Data.dicNewEquips.Keys.Single();
                Tap(p, Art + "Items/Viewport/Content/" + id + "/Btn_Destroy");
                string pop = p.Show("Canvas/POPDestroy");
                Assert.Contains("Txt_HaveSWNumber \"1k)\"", pop);
                // Destroying costs the prestige shown here and gives back the 10 qihun the
                // purchase took (90 back to 100); the artifact moves to dicDesNewEquips.
                double sw = double.Parse(pop.Split('\n').First(l => l.Contains("Txt_ExpendSWNumber")).Split('"')[1]);
                Tap(p, "Canvas/POPDestroy/Content/btn_DestroyEquip");
                Tap(p, "Canvas/POPTrueRoFalse/Buttons/isTrueBtn");
                Hint(p, "销毁成功");
                Assert.Equal(1000 - sw, Goods.GetSW);
                Assert.Equal(100, Goods.GetQH);
                Assert.Empty(Data.dicNewEquips);
                Assert.True(Data.dicDesNewEquips.ContainsKey(id));

                Tap(p, Art + "Btn_Forge");
                // Reforging from POPForge takes 10 qihun again and brings the artifact back at
                // level 1, emptying the destroyed list.
                Tap(p, "Canvas/POPForge/Content/Items/Viewport/Content/" + id + "/ItemContent/Btn_Buy");
                Tap(p, "Canvas/POPTrueRoFalse/Buttons/isTrueBtn");
                Hint(p, "神器重铸成功");
                Assert.Equal(90, Goods.GetQH);
                Assert.Equal(1, Data.dicNewEquips[id].lv);
                Assert.Empty(Data.dicDesNewEquips);
            }
        }
            [Fact]
        public void StrengthenAndAdvanceCostWhatTheTableSaysUpToTheGradeCap()
        {
            // Plenty of gold and 50 of each stone. 101 is at level 4, grade 0; 201 at 5, grade 0
            // (capped); 301 at 20, grade 3 (the top grade, capped); 401 at 9, grade 1.
            string dir = HomeSave.Make(0, 1e6, 0, 0, j =>
            {
                foreach (string id in new[] { "1001", "1002", "1003", "1004", "1011", "1012", "1013" }) j["Goods"][id] = 50;
                Equip(j, "101", 4, 0);
                Equip(j, "201", 5, 0);
                Equip(j, "301", 20, 3);
                Equip(j, "401", 9, 1);
            });
            using (Player p = Home(dir))
            {
                Tap(p, Menu + "QH_btn");
                // level 4 to 5 costs the table's row 4; 5 is the cap of grade 0, (grade+1)x5
                string[][] row = DataList.EquipData["101"].QHInfo[4].ToArray();
                Tap(p, QH + "101/Equip/QH_btn");
                Assert.Equal(5, Data.dicEquip["101"].QHLv);
                Assert.Equal(1e6 - int.Parse(row[0][1]), Goods.GetJB);
                Assert.Equal(50 - int.Parse(row[1][1]), Data.Goods[row[1][0]]);
                // At the cap the row no longer shows a strengthen button.
                Assert.DoesNotContain("QH_btn", p.Show(QH + "101"));
                Tap(p, QH + "201/Equip/QH_btn");
                Hint(p, "请先提升装备品质");
                Assert.Equal(5, Data.dicEquip["201"].QHLv);
                Assert.DoesNotContain("QH_btn", p.Show(QH + "301"));
                // 401 at grade 1 has a cap of (1+1)×5 = 10, so going from 9 to 10 is allowed.
                Tap(p, QH + "401/Equip/QH_btn");
                Assert.Equal(10, Data.dicEquip["401"].QHLv);

                // advancing 201 costs the table's grade row 0 and lifts its cap to 10; grade 3 is the last
                double gold = Goods.GetJB;
                // SXInfo[0] is the cost of going from grade 0 to 1; the gold is read before the
                // tap.
                row = DataList.EquipData["201"].SXInfo[0].ToArray();
                Tap(p, "Canvas/UIEquip/Tog/Tabs/1");
                // 301 reports the top grade, with a cap of (3+1)×5 = 20.
                Assert.Contains("装备品质已最高\\n强化等级上限为20", p.Show(SX + "301"));
                Tap(p, SX + "201/Equip/Cost/SX_btn");
                Assert.Equal(1, Data.dicEquip["201"].SXLv);
                Assert.Equal(gold - int.Parse(row[0][1]), Goods.GetJB);
                Assert.Equal(50 - int.Parse(row[1][1]), Data.Goods[row[1][0]]);
                Tap(p, "Canvas/UIEquip/Tog/Tabs/0");
                Tap(p, QH + "201/Equip/QH_btn");
                // Grade 1 lifts 201's cap to 10, so the strengthen refused earlier now goes to 6.
                Assert.Equal(6, Data.dicEquip["201"].QHLv);
            }
        }

        [Fact]
        public void ConstructionCostsFollowTheFormulaUpToFiveLevelsAGrade()
        {
            using (Player p = Home(HomeSave.Make(0, 1e6, 0, 0)))
            {
                const string city = "Canvas/UIInfo/Panels/Construction/Cities/Viewport/Content/1/";
                Tap(p, Menu + "JS_btn");
                // ceil(360 x (0.6L^2 - 0.6L + 0.1)) x 100 at level L, in floats (level 2: 468.00003, so 469)
                double[] cost = { 3600, 46900, 133200, 262800 };
                double gold = 1e6;
                for (int lv = 1; lv <= 4; lv++)
                {
                    Tap(p, city + "Btn_LvUp");
                    gold -= cost[lv - 1];
                    Assert.Equal(gold, Goods.GetJB);
                    Assert.Equal(lv + 1, Data.cityLv[1]);
                }
                // 寿春 is a grade 1 city: level 5 is its last
                Assert.Contains("城池已经建设至最高等级", p.Show(city + "cityLvUpInfo"));
                // After four builds the city is at level 5, so its row no longer has an upgrade
                // button.
                Assert.DoesNotContain("Btn_LvUp", p.Show(city.TrimEnd('/')));
            }
        }
    }
}
