/*
 * Checks hero stats and passive skills against values worked out from the data tables. Att and HP
 * restate the stat formulas by hand, and the first test compares HeroContrler.GetHero's formatted
 * results with them as level, equipment and office change. The skill test builds only the six
 * Ranks slots of UIEmbattle, places one hero with HeroZhen, and checks which rows and lanes
 * receive the attack and HP bonuses. The last test checks that AddHero adds an id to Data.h at
 * most once.
 */
using System;
using System.Linq;
using MelneLix;
using UnityEngine;
using Xunit;

namespace SanGuoTests
{
    // Heroes: a resting hero's stats (HeroContrler.GetHero), passive skills on the formation slots, unlocking.
    public class HeroSkillTests
    {
        /// <summary>
        /// Loads the tables only while the hero table is empty, so the tests can run in any order.
        /// </summary>
        static void Tables()
        {
            if (DataList.HeroData.Count == 0) Singleton<ZXDataManager>.Instance.Init();
        }

        // Hero.HeroUpData's attack and HP on a slot without bonuses, worked by hand from the tables.
        static double Att(HeroClass h, int lv, float weapon, float office)
        {
            // Attack is the level row's base attack (LvData column 0) times the hero's att and
            // gift and the weapon and office factors, rounded up; a factor of 1 means no bonus.
            float mul = (float)h.att * h.gift * weapon * office;
            return Math.Ceiling(DataList.LvData[lv - 1][0] * mul);
        }

        static double HP(HeroClass h, int lv, float armour, float officeHP)
        {
            // HP adds the armour and office bonuses as fractions of the level HP (column 1 times
            // the hero's hp), then scales by gift. With armour 0 and officeHP 0 this leaves hpBase
            // × gift; unlike attack, these bonuses are added, not multiplied.
            float hpBase = (float)DataList.LvData[lv - 1][1] * h.hp;
            return Math.Ceiling((hpBase + hpBase * armour + hpBase * officeHP) * h.gift);
        }

        [Fact]
        public void ARestingHerosAttackAndHPFollowLevelEquipmentAndOffice()
        {
            Tables();
            HeroContrler hc = new GameObject().AddComponent<HeroContrler>();
            HeroClass h = DataList.HeroData["1"];
            Data.PO.Clear();
            Data.dicEquip.Clear();
            Data.dicNewEquips.Clear();
            // Level 3 reads LvData row 2, since the rows are zero-based.
            Data.HeroLv["1"] = 3;

            HeroRest r = hc.GetHero("1");
            Assert.Equal(Tools.DoubleToAa(Att(h, 3, 1, 1)), r.MBATT);
            Assert.Equal(Tools.DoubleToAa(HP(h, 3, 0, 0)), r.MBHP);

            Data.HeroLv["1"] = 4;
            r = hc.GetHero("1");
            Assert.Equal(Tools.DoubleToAa(Att(h, 4, 1, 1)), r.MBATT);
            // GetHPAttPro, given the base HP for level 4, returns the unformatted HP, which is
            // compared to 3 decimal places.
            Assert.Equal(HP(h, 4, 0, 0), r.GetHPAttPro(h.hp * DataList.LvData[3][1], 4), 3);

            // weapon 101 at grade 1, strengthened twice; armour 201 at grade 0
            Data.dicEquip["101"] = new EquipClass { ID = "101", SXLv = 1, QHLv = 2 };
            Data.dicEquip["201"] = new EquipClass { ID = "201", SXLv = 0, QHLv = 0 };
            // Pro is indexed by grade (SXLv) and QHPro by strengthen level (QHLv), so weapon 101
            // at grade 1 and level 2 gives Pro[1] + QHPro[2].
            float weapon = DataList.EquipData["101"].Pro[1] + DataList.EquipData["101"].QHPro[2];
            float armour = DataList.EquipData["201"].Pro[0] + DataList.EquipData["201"].QHPro[0];
            r = hc.GetHero("1");
            Assert.Equal(Tools.DoubleToAa(Att(h, 4, weapon, 1)), r.MBATT);
            Assert.Equal(Tools.DoubleToAa(HP(h, 4, armour, 0)), r.MBHP);

            // office 1 (县尉): attack and HP +10%
            Data.PO["1"] = "1";
            // addPro holds percentages as strings, entry 0 for attack and entry 1 for HP. Attack
            // takes 1 + p/100 as a multiplier, while HP takes the bare p/100 because the HP helper
            // adds it to the base.
            float office = 1 + float.Parse(DataList.POData["1"].addPro[0][1]) * 0.01f;
            float officeHP = float.Parse(DataList.POData["1"].addPro[1][1]) * 0.01f;
            r = hc.GetHero("1");
            Assert.Equal(Tools.DoubleToAa(Att(h, 4, weapon, office)), r.MBATT);
            Assert.Equal(Tools.DoubleToAa(HP(h, 4, armour, officeHP)), r.MBHP);
            // AttAllBuff holds the combined attack multiplier, so the level's base attack times
            // it, rounded up, matches the hand formula.
            Assert.Equal(Att(h, 4, weapon, office), Math.Ceiling(DataList.LvData[3][0] * r.AttAllBuff));

            // Data is static and shared with the other tests, so the office and equipment entries
            // are removed again.
            Data.PO.Clear();
            Data.dicEquip.Clear();
        }

        [Fact]
        public void RowAndLaneSkillsLandOnTheSlotsTheyNameAndNoOthers()
        {
            Tables();
            new GameObject().AddComponent<SkillManager_Zhen>();
            // the formation screen's six slots, without the rest of the screen
            GameObject screen = new GameObject("UIEmbattle");
            // The object is deactivated before AddComponent, so UIEmbattle's Awake and Start do
            // not run and only ranksPlace is used.
            screen.SetActive(false);
            // Ins is assigned by hand and cleared in the finally, so later tests do not see this
            // bare screen.
            UIEmbattle.Ins = screen.AddComponent<UIEmbattle>();
            try
            {
                Ranks[,] slots = UIEmbattle.Ins.ranksPlace;
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        slots[i, j] = new GameObject().AddComponent<Ranks>();
                        // Close leaves each slot with no bonus and empty info, the baseline the
                        // asserts compare with.
                        slots[i, j].Close();
                    }

                // 关羽 at level 50 in the back row: 131 raises the attack of his row (hang 1)
                Data.HeroLv["6"] = 50;
                HeroZhen guanYu = new GameObject().AddComponent<HeroZhen>();
                // The numbers are row (hang) and lane (lie): (1, 1) puts him in the back row,
                // middle lane.
                guanYu.SetHero("6", 1, 1);
                guanYu.SetSkillAndEquip();
                for (int j = 0; j < 3; j++)
                {
                    // At level 50, skill 131 gives 0.4, written as 40 in place of <value>; each
                    // Info entry reads name|text|skill id.
                    Assert.Equal(0.4f, slots[1, j].heroAttPercent, 4);
                    Assert.Equal(0f, slots[0, j].heroAttPercent);
                    Assert.Contains("关羽|" + DataList.SkillData["131"].info[0].Replace("<value>", "40") + "|131", slots[1, j].Info);
                    Assert.Empty(slots[0, j].info);
                }

                // 伏寿 at level 50: 109 raises the attack of the lower lane (lie 2), 123 the HP of the upper lane (lie 0)
                for (int i = 0; i < 2; i++)
                    for (int j = 0; j < 3; j++) slots[i, j].Close();
                // The slots are closed first, so 关羽's row bonus does not mix into 伏寿's checks.
                Data.HeroLv["9"] = 50;
                HeroZhen fuShou = new GameObject().AddComponent<HeroZhen>();
                fuShou.SetHero("9", 0, 1);
                fuShou.SetSkillAndEquip();
                for (int i = 0; i < 2; i++)
                {
                    // Lane bonuses reach both rows: lane 2 gains 0.2 attack, lane 0 gains 0.2 HP,
                    // and the middle lane gets nothing.
                    Assert.Equal(0.2f, slots[i, 2].heroAttPercent, 4);
                    Assert.Equal(0f, slots[i, 0].heroAttPercent);
                    Assert.Equal(0f, slots[i, 1].heroAttPercent);
                    Assert.Equal(0.2f, slots[i, 0].heroHPPercent, 4);
                    Assert.Equal(0f, slots[i, 1].heroHPPercent);
                    Assert.Equal(0f, slots[i, 2].heroHPPercent);
                    Assert.Empty(slots[i, 1].info);
                }
            }
            finally
            {
                UIEmbattle.Ins = null;
            }
        }

        [Fact]
        public void UnlockingAHeroAddsItOnce()
        {
            HeroContrler hc = new GameObject().AddComponent<HeroContrler>();
            // UIEmbattle.Ins is cleared, so AddHero runs without a formation screen.
            UIEmbattle.Ins = null;
            // Hero 5 is removed first, so the test starts with it locked whatever earlier tests
            // left in the shared Data.
            Data.h.Remove("5");
            Data.HeroLv.Remove("5");

            // The second call must not add a duplicate id; a new hero starts at level 1 and is
            // flagged in Variable.newHero.
            hc.AddHero("5");
            hc.AddHero("5");
            Assert.Equal(1, Data.h.Count(id => id == "5"));
            Assert.Equal(1, Data.HeroLv["5"]);
            Assert.True(Variable.newHero[5]);

            // unlocking again (a replayed city) keeps the level
            Data.HeroLv["5"] = 7;
            // An id that is already present keeps its level, so the 7 is not reset to 1.
            hc.AddHero("5");
            Assert.Equal(7, Data.HeroLv["5"]);
            Assert.Equal(1, Data.h.Count(id => id == "5"));
        }
    }
}
