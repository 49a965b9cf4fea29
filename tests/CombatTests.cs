/*
 * Plays the campaign end to end through a Player that the host boots from a save, then checks the
 * game's static state and the text dumps the host returns. Start edits a baseline save through a
 * lambda and boots it, and Fight takes the player from home into combat. After that each test
 * drives play with host commands (tap, touch, drag, wait, quit) and reads Data, Variable and the
 * UI singletons. Some tests keep the save directory and boot it again to check that timers survive
 * a restart. The Call, Get and Hit helpers reach private members so that damage rules can be
 * checked without waiting for natural combat.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SanGuoHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SanGuoTests
{
    // The campaign played through the host: combat, stages, bosses, cities, heroes, the bird and rebirth.
    public class CombatTests
    {
        /// <summary>
        /// Path prefix of the collapsed hero bar, which holds the skill buttons and the hero screen
        /// button; tests append the rest of each path.
        /// </summary>
        const string Bar = "Canvas/UICombat(Clone)/HeroBar/hideParent/HeroInfo/Bar/";
        /// <summary>
        /// Path prefix of the expanded drawer that showHeroInfo_btn opens; its Hero_0 entries and
        /// the Lv10 step are tapped by the drawer tests.
        /// </summary>
        const string Drawer = "Canvas/UICombat(Clone)/HeroBar/showParent/HeroInfo/NewPOPHeroInfo/HeroList/";

        // A save past the tutorial with hero 0 at lv in slot [0,1], 1000 merit, at stage level of city occupy+1.
        public static Player Start(int occupy = 1, int level = 1, int lv = 1, Action<JObject> edit = null)
        {
            // SaveJson passes the save as a JObject to this lambda and returns the directory it
            // wrote. Boot then loads that directory. The caller's edit runs last, so it can
            // override any value set here.
            string dir = TestGame.SaveJson(j =>
            {
                j["LogoutTime"] = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
                j["occupyNumber"] = occupy;
                // nowLevel is the stage being fought and nowLevelOnNumber is the furthest stage
                // reached; the stage button test shows that stepping back lowers only the first.
                j["nowLevel"] = j["nowLevelOnNumber"] = level;
                j["HeroLv"]["0"] = lv;
                // Goods key "1" holds merit, and the cost assertions below subtract from this
                // 1000.
                j["Goods"]["1"] = 1000;
                if (edit != null) edit(j);
            });
            // The caller owns the returned Player and disposes it through using.
            return TestGame.Boot(dir);
        }

        // Enters combat and waits out the cloud transition.
        static void Fight(Player p)
        {
            // The host answers "ok" only when something at the path took the tap; otherwise it
            // answers "nothing to tap at" plus the path.
            Assert.Equal("ok", p.Command("tap Canvas/UIHome/Buttons/ZZ_btn"));
            p.Command("wait 3");
        }

        /// <summary>
        /// Searched fresh on each call, because enemies spawn and die while commands wait.
        /// </summary>
        static Enemy[] Enemies() { return UnityEngine.Object.FindObjectsOfType<Enemy>(); }

        [Fact]
        public void TheWarButtonOpensCombatWithTheDeployedHeroes()
        {
            using (Player p = Start())
            {
                Fight(p);
                Assert.True(Variable.IsCombat);
                Assert.True(UICombat.Ins.gameObject.activeSelf);
                // Scene rows are numbered from 1 and columns from 0: rowHero[0,1] sits under
                // Row_1_1, just as place_hero[1,0] sits under Row_2_0 in the drag test.
                Assert.Equal("0", Variable.rowHero[0, 1].h.ID);
                Assert.Equal("0", GameObject.Find("Row_1_1").transform.GetChild(0).name);
            }
        }

        // 太史慈 shoots on his animation's event, as enemy archers do; the stage's first city brings archers.
        [Fact]
        public void HeroesClearTheWaveAndATapCollectsTheDroppedMerit()
        {
            // Hero 10 at level 60 replaces hero 0 in slot [0,1], and quest 104 is set to state 2,
            // which is the claimed achievement behind the 10% merit bonus expected below.
            using (Player p = Start(lv: 60, edit: j => { j["HeroLv"]["10"] = 60; j["place_hero"][0][1] = "10"; j["qusetDate"].First(q => (string)q["ID"] == "104")["state"] = 2; }))
            {
                Fight(p);
                Hero hero = Variable.rowHero[0, 1];
                bool arrow = false;
                // 400 steps of 0.1 s give up to 40 s of play; arrows are sampled on every step and
                // OR-ed together, so one sighting is enough.
                for (int i = 0; i < 400; i++)
                {
                    p.Command("wait 0.1");
                    arrow |= Enemies().Any(e => e.ec.prof == EnumType.ProfType.Archer && e.GetComponentsInChildren<Transform>().Any(t => t.name == "Arrow_Enemy"));
                }
                Assert.True(arrow);
                // HP below the maximum proves that the enemies struck back during the wave.
                Assert.True(hero.HP < hero.MBHP);
                Assert.Equal("太史慈", hero.h.Name);
                // Clearing the wave unlocks the next stage, and the kill count reaches the wave's
                // maximum.
                Assert.True(Data.nextLvIsOn);
                Assert.Equal(UICombat.Ins.maxKills, UICombat.Ins.nowKills);
                // Dropped merit is not credited until its coin is touched.
                Assert.Equal(1000, Data.Goods["1"]);
                JGAnimtion coin = Variable.JGAnims[0];
                int coins = Variable.JGAnims.Count;
                // touch takes world coordinates, so the coin's position is sent as it is. The
                // touch collects that one drop and removes its animation.
                p.Command("touch " + coin.transform.position.x + " " + coin.transform.position.y);
                // the stage's enemies drop 80.2 merit, 10% more with the claimed achievement
                Assert.Equal(1000 + 80.2 * 1.1, Data.Goods["1"], 3);
                Assert.Equal(coins - 1, Variable.JGAnims.Count);
            }
        }

        [Fact]
        public void ATapOnTheFieldHurtsTheFrontEnemy()
        {
            using (Player p = Start())
            {
                Fight(p);
                // EnemyArr[0] is the enemy the field tap is expected to hit.
                Enemy e = Variable.EnemyArr[0].GetComponent<Enemy>();
                double hp = e.GWHP;
                // Starting from full HP means that the drop measured next comes only from the tap.
                Assert.Equal(e.HPMax, hp);
                p.Command("touch 3 2");
                // A tap deals a tenth of the hero's attack, rounded up; for example, MBATT 25
                // gives ceil(2.5) = 3.
                Assert.Equal(hp - Math.Ceiling(Variable.rowHero[0, 1].MBATT * 0.1f), e.GWHP);
            }
        }

        [Fact]
        public void ASkillCastsCoolsDownAndIsNotRecastWithoutPayment()
        {
            string dir;
            float cd;
            // Automatic casting is switched on, and hero 2 joins slot [0,0] at level 9 beside hero
            // 0 at level 10.
            using (Player p = Start(lv: 10, edit: j => { j["isAutomatSkill"] = true; j["h"] = new JArray("0", "2"); j["HeroLv"]["2"] = 9; j["place_hero"][0][0] = "2"; }))
            {
                // Kept so that the second boot loads the save this session writes on quit.
                dir = Application.persistentDataPath;
                Fight(p);
                Button skill = GameObject.Find("SkillBtn_0_1").GetComponent<Button>();
                Assert.True(skill.enabled);
                // Hero 2's button accepts no tap, so the host returns its refusal text, while hero
                // 0's button below answers ok.
                Assert.Equal("nothing to tap at " + Bar + "Skills/Hang_0/SkillBtn_0_0", p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_0"));
                Assert.False(GameObject.Find("SkillBtn_1_1").GetComponent<Button>().enabled);
                Assert.Equal("ok", p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_1"));
                Assert.True(GameObject.Find("Skill_0") != null);
                Assert.False(skill.enabled);
                cd = Variable.rowHero[0, 1].SkillCDTime;
                // The stored cooldown starts at SkillCDTime and has begun counting down; half a
                // second covers the frames since the cast.
                Assert.InRange(Data.HeroSkillCD["0"], cd - 0.5f, cd);
                // Five seconds pass before quit, so the reload can show that the timer kept its
                // progress rather than starting over.
                p.Command("wait 5");
                p.Command("quit");
            }
            // the cooldown goes on after a restart
            using (Player p = TestGame.Boot(dir))
            {
                Fight(p);
                Button skill = GameObject.Find("SkillBtn_0_1").GetComponent<Button>();
                Assert.False(skill.enabled);
                // After the five seconds already spent, at most cd - 5 remains, and at least 1 s,
                // so the button is still locked.
                Assert.InRange(Data.HeroSkillCD["0"], 1, cd - 5);
                // Waiting a full cd is longer than any remainder, so the button re-enables and the
                // stored value reaches zero or below.
                p.Command("wait " + cd);
                Assert.True(skill.enabled);
                Assert.True(Data.HeroSkillCD["0"] <= 0);
            }
        }

        // 张辽's strike hits once on its event; 王朗's hides when its animation ends.
        [Fact]
        public void StrikeSkillsHitOnceAndHideWhenTheirAnimationEnds()
        {
            // Heroes 8 and 11 go to level 10 in slots [0,0] and [0,2], around hero 0 in the
            // middle.
            using (Player p = Start(lv: 10, edit: j => { j["h"] = new JArray("0", "8", "11"); j["HeroLv"]["8"] = j["HeroLv"]["11"] = 10; j["place_hero"][0][0] = "8"; j["place_hero"][0][2] = "11"; }))
            {
                Fight(p);
                p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_0");
                p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_2");
                p.Command("wait 1");
                Assert.True(Skill_8.Ins.gameObject.activeSelf);
                // The strike's object is still shown, but the collider on its first child is
                // already off, which is what stops a second hit.
                Assert.False(Skill_8.Ins.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled);
                p.Command("wait 1");
                // A second later hero 11's skill object has been hidden.
                Assert.False(Skill_11.Ins.gameObject.activeSelf);
            }
        }

        // 诸葛亮's and 汉献帝's formations leave a hero that rests: its effect goes back to the skill, hidden.
        [Fact]
        public void AFormationSkillTakesItsEffectBackFromAHeroThatLeaves()
        {
            // Row 0 becomes 12, 13, 0, so hero 0 sits in [0,2] and the two formation casters stay
            // on the field.
            using (Player p = Start(lv: 10, edit: j => { j["h"] = new JArray("0", "12", "13"); j["HeroLv"]["12"] = j["HeroLv"]["13"] = 10; j["place_hero"][0] = new JArray("12", "13", "0"); }))
            {
                Fight(p);
                p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_0");
                p.Command("tap " + Bar + "Skills/Hang_0/SkillBtn_0_1");
                // Opens the hero screen, selects hero 0's entry, and takes hero 0 off the field
                // with Combat_btn; "ok" confirms that the button took the tap.
                p.Command("tap " + Bar + "Btns/WJ_btn");
                p.Command("tap Canvas/UIHeroInfo/HeroTog/Viewport/Content/0");
                Assert.Equal("ok", p.Command("tap Canvas/UIHeroInfo/HeroInfo/Combat_btn"));
                // One tick lets both skills react to the hero leaving before their children are
                // counted.
                p.Command("wait 0.1");
                foreach (MonoBehaviour skill in new MonoBehaviour[] { Skill_12.Ins, Skill_13.Ins })
                {
                    // two effects stay on the heroes left; the other four are back, hidden
                    Assert.True(skill.gameObject.activeSelf);
                    Assert.Equal(4, skill.transform.childCount);
                    // Each returned effect is inactive, so none goes on acting on the hero that
                    // left.
                    Assert.All(skill.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
                }
            }
        }

        [Fact]
        public void TheBossOfTheFifthStageLeavesABoxThatPaysThroughPOPAward()
        {
            // every piece is owned: the box's piece is decomposed into a stone
            TestGame.Tables();
            // The save's e object is filled with every entry of the equipment table that Tables
            // loaded above.
            JObject owned = JObject.FromObject(DataList.EquipData);
            using (Player p = Start(level: 5, lv: 60, edit: j => j["e"] = owned))
            {
                Fight(p);
                bool boss = false;
                // Up to 40 s, in one-second steps, noting whether a boss-type enemy ever appears.
                for (int i = 0; i < 40; i++)
                {
                    p.Command("wait 1");
                    boss |= Enemies().Any(e => e.ec.enemyType == EnumType.EnemyType.boss);
                }
                Assert.True(boss);
                // UICombat has counted one boss on this stage.
                Assert.Equal(1, UICombat.Ins.nowBoss);
                Assert.Equal("ok", p.Command("tap Canvas/UICombat(Clone)/Top/BossAwardBox"));
                Assert.True(Data.nextLvIsOn);
                // Show dumps the POPAward tree as text, so the item's Name field is matched with
                // its quoted value.
                Assert.Contains("Name \"蓝色升阶石\"", p.Show("Canvas/POPAward"));
            }
        }

        [Fact]
        public void NextAndPreviousStageButtonsMoveOneStage()
        {
            // nextLvIsOn is set in the save so that the next-stage button works at once.
            using (Player p = Start(level: 3, edit: j => j["nextLvIsOn"] = true))
            {
                Fight(p);
                p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                // Moving forward raises both the current stage and the furthest stage.
                Assert.Equal(4, Data.nowLevel);
                Assert.Equal(4, Data.nowLevelOnNumber);
                // Each move reloads the stage, so the next tap waits for it.
                p.Command("wait 3");
                p.Command("tap Canvas/UICombat(Clone)/Buttons/onLv_btn");
                Assert.Equal(3, Data.nowLevel);
                // Stepping back lowers only the current stage; the furthest stays at 4.
                Assert.Equal(4, Data.nowLevelOnNumber);
                p.Command("wait 3");
                // The next image shows because the furthest stage is ahead of the current one.
                Assert.True(UICombat.Ins.nextLvImage.activeSelf);
                p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                Assert.Equal(4, Data.nowLevel);
            }
        }

        [Fact]
        public void WhenAllHeroesDieTheGameDropsAStage()
        {
            // Taking 4 cities places stage 2 in a later city; the test relies on the lone level 1
            // hero dying there.
            using (Player p = Start(occupy: 4, level: 2))
            {
                Fight(p);
                // Polls for up to 120 s and stops as soon as the stage drops.
                for (int i = 0; i < 120 && Data.nowLevel == 2; i++) p.Command("wait 1");
                Assert.Equal(1, Data.nowLevel);
                // The furthest stage reached is unchanged by the drop.
                Assert.Equal(2, Data.nowLevelOnNumber);
                p.Command("wait 3");
                Assert.True(UICombat.Ins.gameObject.activeSelf);
                // After the reload combat runs again with the hero alive.
                Assert.False(Variable.rowHero[0, 1].isDie);
            }
        }

        [Fact]
        public void ClearingACityShowsTheResultUnlocksItsHeroAndMarksTheMap()
        {
            // Stage 5 of the third city is a boss stage, and a level 60 hero is expected to beat
            // it.
            using (Player p = Start(occupy: 2, level: 5, lv: 60))
            {
                Fight(p);
                // Forty seconds to win, then collect and close the boss award; moving to the next
                // stage completes the city.
                p.Command("wait 40");
                p.Command("tap Canvas/UICombat(Clone)/Top/BossAwardBox");
                p.Command("tap Canvas/POPAward/Content/Btn_Close");
                p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                p.Command("wait 2");
                // The statistics popup names the unlocked hero, hero "2" joins the owned list, and
                // the taken count rises from 2 to 3.
                Assert.Contains("heroName \"甘宁\"", p.Show("Canvas/POPStatistics"));
                Assert.Contains("2", Data.h);
                Assert.Equal(3, Data.occupyNumber);
                p.Command("tap Canvas/POPStatistics/Info/Return_btn");
                p.Command("wait 5");
                // Area_3 is shown fully on the map while Area_4 stays hidden, and City_4 becomes
                // tappable.
                Assert.Equal(1, GameObject.Find("Area_3").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(0, GameObject.Find("Area_4").GetComponent<CanvasGroup>().alpha);
                Assert.Contains("City_4 [button]", p.Show("Canvas/UIHome"));
            }
        }

        [Fact]
        public void DraggingAHeroMovesItToAnotherSlot()
        {
            using (Player p = Start())
            {
                Fight(p);
                // drag takes start and end points in world units, here from slot [0,1] to slot
                // [1,0].
                p.Command("drag -2 -1.2 -4 0.5");
                Assert.Equal("0", Data.place_hero[1, 0]);
                // The old slot is emptied in Data, not just in the scene.
                Assert.Null(Data.place_hero[0, 1]);
                Assert.Equal("0", GameObject.Find("Row_2_0").transform.GetChild(0).name);
            }
        }

        [Fact]
        public void TheBirdDropsABagWhoseFreeBuffLastsItsTime()
        {
            string dir;
            int id;
            using (Player p = Start(lv: 30))
            {
                dir = Application.persistentDataPath;
                Fight(p);
                string show = "";
                // Up to eight rounds: close any open buff popup, wait 35 s for the bird, then read
                // the popup until its text holds the marker the loop searches for.
                for (int i = 0; i < 8 && !show.Contains("翻倍"); i++)
                {
                    p.Command("tap Canvas/POPBuff/Info/Return_Btn");
                    p.Command("wait 35");
                    show = p.Show("Canvas/POPBuff");
                }
                // At least one random event has been counted.
                Assert.True(Data.RandomEventNumber > 0);
                // Picks buff index 0 or 1 according to which of the two offers the popup shows.
                id = show.Contains("军功翻倍") ? 0 : 1;
                Assert.Equal("ok", p.Command("tap Canvas/POPBuff/Info/Buttons/Free_Btn"));
                // The free claim sets that index's multiplier to 2 and starts a 300 s timer; the
                // range allows for the first second.
                Assert.Equal(2f, Variable.buffAdd[id]);
                Assert.InRange(Data.buffCD[id], 299, 300);
                Assert.True(UICombat.Ins.Buff[id].activeSelf);
                p.Command("quit");
            }
            // the timer is kept across restarts
            for (int i = 0; i < 2; i++)
                using (Player p = TestGame.Boot(dir))
                {
                    // Each reboot finds the timer within five seconds of 300, so it resumes from
                    // the stored value; the other buff's timer stays zero.
                    Assert.InRange(Data.buffCD[id], 295, 300);
                    Assert.Equal(0, Data.buffCD[1 - id]);
                    p.Command("quit");
                }
            using (Player p = TestGame.Boot(dir))
            {
                // The multiplier is restored from the save on load.
                Assert.Equal(2f, Variable.buffAdd[id]);
                // the same buff again before any combat adds its time to the one timer
                BuffManager.Ins.AddBuff(id, 60);
                p.Command("wait 10");
                Assert.InRange(Data.buffCD[id], 345, 350);
                // 351 s outlasts anything left, so the multiplier returns to 1 and the home icon
                // hides.
                p.Command("wait 351");
                Assert.Equal(1f, Variable.buffAdd[id]);
                Assert.False(UIHome.Ins.Buff[id].activeSelf);
            }
        }

        [Fact]
        public void TheHeroScreenLevelsUpWithMeritAndRefusesWhenShort()
        {
            // Hero 2 is owned at level 1 but not deployed, so the screen opens on hero 0.
            using (Player p = Start(edit: j => { j["h"] = new JArray("0", "2"); j["HeroLv"]["2"] = 1; }))
            {
                Fight(p);
                p.Command("tap " + Bar + "Btns/WJ_btn");
                p.Command("tap Canvas/UIHeroInfo/HeroInfo/LvUp_btn");
                Assert.Equal(2, Data.HeroLv["0"]);
                // The cost of level 1 to 2 is the third column of table row 0 times the hero's
                // money factor; for example, 5 × 20 would leave 900.
                Assert.Equal(1000 - DataList.LvData[0][2] * DataList.HeroData["0"].money, Data.Goods["1"]);
                // Merit is cut to 10, below the next cost, so the second tap is refused and the
                // level stays 2.
                Data.Goods["1"] = 10;
                p.Command("tap Canvas/UIHeroInfo/HeroInfo/LvUp_btn");
                Assert.Equal(2, Data.HeroLv["0"]);
                Assert.Contains("军功不足", p.Show("Canvas/POPHint"));
                p.Command("tap Canvas/UIHeroInfo/HeroTog/Viewport/Content/2");
                // Selecting hero 2's entry leaves exactly one toggle on, and it is hero 2's.
                Assert.Equal(new[] { "2" }, Player.Find("Canvas/UIHeroInfo/HeroTog/Viewport/Content").GetComponentsInChildren<Toggle>().Where(t => t.isOn).Select(t => t.name));
            }
        }

        // The top level is the level table's length: +10 two levels below it and MAX three below reach it; the gain
        // shown is the deployed hero's, with its buffs; the state list has a row an entry.
        [Fact]
        public void TheHeroScreenLevelsUpToTheTopLevel()
        {
            TestGame.Tables();
            int top = DataList.LvData.Count;
            // Hero 0 starts at top - 2 and hero 2 at top - 3; merit of 1e52 keeps cost out of
            // play.
            using (Player p = Start(lv: top - 2, edit: j => { j["h"] = new JArray("0", "2"); j["HeroLv"]["2"] = top - 3; j["Goods"]["1"] = 1e52; }))
            {
                Fight(p);
                p.Command("tap " + Bar + "Btns/WJ_btn");
                p.Command("tap Canvas/UIHeroInfo/Buttons/LvNum_btn");
                // Rows are indexed by level minus one and column 0 holds attack, so going from top
                // - 2 to top is row top - 1 minus row top - 3, scaled by AttAllBuff. For example,
                // (500 - 400) × 1.5 shows +150.
                double att = (DataList.LvData[top - 1][0] - DataList.LvData[top - 3][0]) * Variable.rowHero[0, 1].AttAllBuff;
                // The expected text is formatted with the same DoubleToAa the screen uses.
                Assert.Contains("AttAdd_text \"(+" + Tools.DoubleToAa(att) + ")\"", p.Show("Canvas/UIHeroInfo/HeroInfo/Stats"));
                p.Command("tap Canvas/UIHeroInfo/HeroInfo/LvUp_btn");
                Assert.Equal(top, Data.HeroLv["0"]);
                p.Command("tap Canvas/UIHeroInfo/Buttons/State_btn");
                // The state list is checked against the Info entries of the deployed slot [0,1].
                Assert.Equal(CombatManager.Ins.row_place[0, 1].Info.Count, Player.Find("Canvas/UIHeroInfo/HeroOtherInfo/State/Viewport/Content").transform.childCount);
                // A second State_btn tap closes the list before hero 2 is selected.
                p.Command("tap Canvas/UIHeroInfo/Buttons/State_btn");
                p.Command("tap Canvas/UIHeroInfo/HeroTog/Viewport/Content/2");
                // A second LvNum tap moves on from the +10 step, to the step that lifts hero 2
                // from top - 3 to the top.
                p.Command("tap Canvas/UIHeroInfo/Buttons/LvNum_btn");
                p.Command("tap Canvas/UIHeroInfo/HeroInfo/LvUp_btn");
                Assert.Equal(top, Data.HeroLv["2"]);
            }
        }

        [Fact]
        public void TheDrawerLevelsUpWithMeritAndRefusesWhenShort()
        {
            using (Player p = Start())
            {
                Fight(p);
                // The drawer slides open, hence the one-second wait before tapping inside it.
                p.Command("tap " + Bar + "showHeroInfo_btn");
                p.Command("wait 1");
                // The first child of Hero_0 is the drawer's level-up button; its cost here is read
                // from table row 1.
                Assert.Equal("ok", p.Command("tap " + Drawer + "Heroes/Hero_0/0[0]"));
                Assert.Equal(2, Data.HeroLv["0"]);
                Assert.Equal(1000 - DataList.LvData[1][2] * DataList.HeroData["0"].money, Data.Goods["1"]);
                // Switching to +10 asks for more than the merit left after the first level-up.
                p.Command("tap " + Drawer + "Top/LvNumber/Lv10");
                p.Command("tap " + Drawer + "Heroes/Hero_0/0[0]");
                Assert.Equal(2, Data.HeroLv["0"]);
                Assert.Contains("军功不足", p.Show("Canvas/POPHint"));
            }
        }

        // +10 three levels below the top stops at it; the state list has a row an entry.
        [Fact]
        public void TheDrawerStopsAtTheTopLevel()
        {
            TestGame.Tables();
            int top = DataList.LvData.Count;
            using (Player p = Start(lv: top - 3, edit: j => j["Goods"]["1"] = 1e52))
            {
                Fight(p);
                p.Command("tap " + Bar + "showHeroInfo_btn");
                p.Command("wait 1");
                // +10 from top - 3 would pass the top, yet the level ends exactly at the top.
                p.Command("tap " + Drawer + "Top/LvNumber/Lv10");
                Assert.Equal("ok", p.Command("tap " + Drawer + "Heroes/Hero_0/0[0]"));
                Assert.Equal(top, Data.HeroLv["0"]);
                // The second child of Hero_0 opens the state list, which is counted against slot
                // [0,1]'s Info.
                p.Command("tap " + Drawer + "Heroes/Hero_0/0[1]");
                Transform rows = Player.Find("Canvas/UICombat(Clone)/HeroBar/showParent/HeroInfo/NewPOPHeroInfo/HeroOtherInfo/Lists/State/Viewport/Content").transform;
                Assert.Equal(CombatManager.Ins.row_place[0, 1].Info.Count, rows.childCount);
            }
        }

        [Fact]
        public void TheArtifactOfAutoLevelSpendsMeritOnTheDeployedHeroes()
        {
            // An owned artifact record, as the save stores it, placed under key "1" of newEquips.
            JObject book = JObject.FromObject(new NewEquip { ID = "1", Name = "兵法二十四篇", type = 1, MaxLv = 900, formula = 1, lv = 1 });
            using (Player p = Start(edit: j => j["newEquips"] = new JObject { ["1"] = book }))
            {
                Fight(p);
                // Entering combat with it is enough for hero 0 to gain levels and for merit to
                // fall.
                Assert.True(Data.HeroLv["0"] > 1);
                Assert.True(Data.Goods["1"] < 1000);
            }
        }

        [Fact]
        public void RebirthRestartsFromTheComputedCityAndPaysQihun()
        {
            // Ten cities taken, stage 3, with hero 0 at level 30.
            using (Player p = Start(occupy: 10, level: 3, lv: 30))
            {
                Fight(p);
                p.Command("tap Canvas/UICombat(Clone)/Buttons/Rebirth_btn");
                p.Command("wait 1");
                string shown = p.Show("Canvas/POPRebirth");
                // The start city shown agrees with the rebirth rule checked below, where 10 taken
                // cities give 8.
                Assert.Contains("从第8城开始", shown);
                // The reward is looked up by total stage count: the stages of the first 10 cities
                // plus the current stage 3. For example, ten cities of 10 stages each give index
                // 103.
                double qh = DataList.QiHunData[DataList.City.Take(10).Sum(c => c.levelNum) + 3];
                Assert.Contains("newInfo \"" + Tools.DoubleToAa(qh) + "\"", shown);
                p.Command("tap Canvas/POPRebirth/Panel/Buttons/Rebirth_BZ");
                // The first quoted value in the info dump is the text checked.
                Assert.StartsWith("转生", p.Show("Canvas/POPInfo/Infos").Split('"')[1]);
                p.Command("tap Canvas/POPInfo/close_btn");
                p.Command("tap Canvas/POPRebirth/Panel/Buttons/Rebirth_Btn");
                // Rebirth asks for confirmation before it runs.
                p.Command("tap Canvas/POPTrueRoFalse/Buttons/isTrueBtn");
                p.Command("wait 4");
                // Starting again at city 8 leaves 7 counted as taken. The rebirth count rises to
                // 1, the record of 10 taken cities is kept, hero 0 returns to level 1, and the
                // reward goes into Goods key "5".
                Assert.Equal(7, Data.occupyNumber);
                Assert.Equal(1, Data.rebirthNumber);
                Assert.Equal(10, Data.rebirthMaxOccupyNumber);
                Assert.Equal(1, Data.HeroLv["0"]);
                Assert.Equal(qh, Data.Goods["5"]);
            }
        }

        /// <summary>
        /// Invokes a private parameterless instance method; if the name is absent, GetMethod
        /// returns null and Invoke throws.
        /// </summary>
        static object Call(object o, string method) { return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null); }

        /// <summary>
        /// Reads a private instance field by name, with the same failure when it is absent.
        /// </summary>
        static object Get(object o, string field) { return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

        // The hit that a hero books on an enemy of his own class.
        static double Hit(Hero h, Enemy e)
        {
            // Matching the enemy's class to the hero's keeps the class-counter term out, so only
            // the other bonuses show in the result.
            typeof(Hero).GetProperty("E").SetValue(h, e);
            e.ec.prof = h.h.prof;
            // HeroAtt books the hit into JSATT, which is read back rather than dealt.
            Call(h, "HeroAtt");
            return (double)Get(h, "JSATT");
        }

        [Fact]
        public void ClassCounterAddsOrTakesThirtyPercentOfAHerosHit()
        {
            using (Player p = Start())
            {
                Fight(p);
                Hero h = Variable.rowHero[0, 1];
                // Hero 0 is cavalry, which is the class the counter cases below are written for.
                Assert.Equal(EnumType.ProfType.Cavalryman, h.h.prof);
                Enemy e = Enemies()[0];
                typeof(Hero).GetProperty("E").SetValue(h, e);
                // This local function shadows the static Hit and varies only the enemy's class.
                double Hit(EnumType.ProfType prof)
                {
                    e.ec.prof = prof;
                    Call(h, "HeroAtt");
                    return (double)Get(h, "JSATT");
                }
                // cavalry beats infantry, archers beat cavalry
                Assert.Equal(Math.Ceiling(h.MBATT * (1 + 0.3f)), Hit(EnumType.ProfType.Infantry));
                Assert.Equal(h.MBATT, Hit(EnumType.ProfType.Cavalryman));
                Assert.Equal(Math.Ceiling(h.MBATT * (1 - 0.3f)), Hit(EnumType.ProfType.Archer));
            }
        }

        // 赵云 at level 100 hits bosses 50% harder (113), however often his stats are worked out again.
        [Fact]
        public void ABossTakesAHerosBossBonusOnceAndAScopeHitLeavesTheBookedHit()
        {
            using (Player p = Start(lv: 100))
            {
                Fight(p);
                Hero h = Variable.rowHero[0, 1];
                Enemy e = Enemies()[0];
                // The enemy is made a boss and stats are recomputed; a bonus stacked on each
                // update would push the hit above one and a half times.
                e.ec.enemyType = EnumType.EnemyType.boss;
                HeroContrler.Ins.UpdateHero();
                double booked = Hit(h, e);
                // For example, MBATT 200 books 300.
                Assert.Equal(Math.Ceiling(h.MBATT * (1 + 0.5f)), booked);
                // a scope hit worked out while the booked hit is on its way leaves it alone
                h.GetHurt(e);
                // GetHurt(e) on the hero runs the scope hit; JSATT must still hold the booked
                // value.
                Assert.Equal(booked, (double)Get(h, "JSATT"));
            }
        }

        // 黄忠 from level 25 hits 50% harder while his troops are under a tenth (116: 0.5), and again in a later stage,
        // on a device that writes decimal commas.
        [Fact]
        public void AHeroLowOnTroopsHitsHarderUntilHealed()
        {
            // Saved so the finally block can put it back, because the culture is process-wide and
            // would carry over to other tests.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                using (Player p = Start(edit: j => { j["h"] = new JArray("0", "5"); j["HeroLv"]["5"] = 25; j["place_hero"][0][0] = "5"; }))
                {
                    // Commas become the decimal separator from here on, for everything combat
                    // formats or parses.
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    Fight(p);
                    Hero h = Variable.rowHero[0, 0];
                    p.Command("wait 1");
                    // At full troops the hit is plain MBATT.
                    Assert.Equal(h.MBATT, Hit(h, Enemies()[0]));
                    for (int stage = 0; stage < 2; stage++)
                    {
                        // 5% of maximum troops is under the tenth that turns the bonus on.
                        h.HP = h.MBHP * 0.05;
                        // One tick lets the game see the new HP before the hit is booked.
                        p.Command("wait 0.1");
                        Assert.Equal(Math.Ceiling(h.MBATT * (1 + 0.5f)), Hit(h, Enemies()[0]));
                        // Healed to full, the bonus has to go away again.
                        h.HP = h.MBHP;
                        p.Command("wait 0.1");
                        Assert.Equal(h.MBATT, Hit(h, Enemies()[0]));
                        // Forcing the unlock and moving on repeats the check in the next stage.
                        Data.nextLvIsOn = true;
                        p.Command("tap Canvas/UICombat(Clone)/Buttons/nextLv_btn");
                        p.Command("wait 3");
                    }
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void BossStagesAreEveryFifthAndTheThirdOfTheFirstCity()
        {
            using (Player p = Start())
            {
                Fight(p);
                CombatManager cm = CombatManager.Ins;
                // Each pair is taken cities and stage number: third and second stages of the first
                // city, fourth and fifth of the second, tenth and sixth of the sixth.
                foreach (int[] c in new[] { new[] { 0, 3 }, new[] { 0, 2 }, new[] { 1, 4 }, new[] { 1, 5 }, new[] { 5, 10 }, new[] { 5, 6 } })
                {
                    Data.occupyNumber = c[0];
                    Data.nowLevel = c[1];
                    // LevelInit fills IsBoss and enemyBossNum from Data.occupyNumber and
                    // Data.nowLevel.
                    Call(cm, "LevelInit");
                    var bosses = (System.Collections.Generic.List<string>)Get(cm, "enemyBossNum");
                    bool boss = c[1] % 5 == 0 || c[0] == 0 && c[1] == 3;
                    Assert.Equal(boss, (bool)Get(cm, "IsBoss"));
                    Assert.Equal(boss, bosses.Count > 0);
                    // The absolute stage is the stage count of the taken cities plus nowLevel; for
                    // example, {1, 5} with a first city of 10 stages gives 15.
                    int stage = DataList.City.Take(c[0]).Sum(x => x.levelNum) + c[1];
                    // The first city's boss is always enemy "1"; any other boss must come from the
                    // table row for the absolute stage.
                    if (c[0] == 0 && boss) Assert.Equal("1", bosses[0]);
                    else Assert.All(bosses, id => Assert.Equal(stage, DataList.EnemyTableData[id].level));
                }
            }
        }

        [Fact]
        public void DefeatStepsBackOneStageOrLeavesTheFirstStageForHome()
        {
            using (Player p = Start(occupy: 5, level: 6, lv: 30))
            {
                Fight(p);
                // Emptying the only slot leaves no hero, and IsOver is called at once rather than
                // waiting for a death.
                Variable.rowHero[0, 1] = null;
                CombatManager.Ins.IsOver();
                Assert.Equal(5, Data.nowLevel);
                Assert.Equal(6, Data.nowLevelOnNumber);
                // Defeat resets the round to 1 and sets nowBoss to maxKills.
                Assert.Equal(1, Data.nowLevelOnRound);
                Assert.Equal(UICombat.Ins.maxKills, UICombat.Ins.nowBoss);
                p.Command("wait 3");
                // Forced onto stage 1, where defeat leaves combat for home instead of stepping
                // back.
                Data.nowLevel = 1;
                Variable.rowHero[0, 1] = null;
                CombatManager.Ins.IsOver();
                p.Command("wait 3");
                Assert.Equal(1, Data.nowLevel);
                Assert.False(UICombat.Ins.gameObject.activeSelf);
                Assert.True(UIHome.Ins.gameObject.activeSelf);
            }
        }

        [Fact]
        public void RebirthCityIsRoundedFromTheTakenCitiesWithAFloorOfFive()
        {
            // Built without running any constructor, because only its Data-reading methods are
            // called.
            object pop = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(POPRebirth));
            int saved = Data.occupyNumber;
            // Pairs of taken cities and expected start city; the first two show the floor of five.
            foreach (int[] c in new[] { new[] { 0, 5 }, new[] { 4, 5 }, new[] { 10, 8 }, new[] { 21, 13 }, new[] { 40, 20 }, new[] { 59, 24 } })
            {
                Data.occupyNumber = c[0];
                Assert.Equal(c[1], (int)Call(pop, "GetRebirthCityNumber"));
            }
            // all cities taken: the last city's stages count
            TestGame.Tables();
            Data.occupyNumber = DataList.City.Count;
            // All cities are taken and the furthest stage is 5 past the last city's stage count.
            Data.nowLevelOnNumber = 5 + DataList.City[DataList.City.Count - 1].levelNum;
            Assert.Equal(24, (int)Call(pop, "GetRebirthLevelNumber"));
            // occupyNumber is static, so it is put back for the tests that follow.
            Data.occupyNumber = saved;
        }
    }
}
