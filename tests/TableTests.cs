/*
 * Loads the shipped tables through TestGame.Tables and checks counts and cross-references. Every
 * hero's equipment and skills must exist. Every city's hero must be "null" or a known hero. Every
 * stage a city covers must have enemies whose stats row resolves. The second test reloads the
 * tables under a comma-decimal culture and checks that point decimals still parse.
 */
using System.Globalization;
using System.Linq;
using MelneLix;
using Xunit;

namespace SanGuoTests
{
    // The shipped tables, loaded by ZXDataManager into DataList, and the relations the jobs rest on.
    public class TableTests
    {
        // The EnemyPro row of an enemy, as Enemy.SetEnemy finds it.
        static string ProID(EnemyTable e)
        {
            // Dogface cavalry IDs sit 100000 above their stats row and dogface archers 200000
            // above. So a cavalry ID of 100005 resolves to "5".
            int id = int.Parse(e.ID);
            if (e.enemyType == EnumType.EnemyType.dogface && e.prof == EnumType.ProfType.Cavalryman) id -= 100000;
            if (e.enemyType == EnumType.EnemyType.dogface && e.prof == EnumType.ProfType.Archer) id -= 200000;
            return id.ToString();
        }

        [Fact]
        public void TheTablesLoadWithTheRowsTheGameReads()
        {
            TestGame.Tables();
            Assert.Equal(18, DataList.HeroData.Count);
            Assert.Equal(60, DataList.City.Count);
            Assert.Equal(new[] { 22, 19, 19 }, DataList.City.GroupBy(c => c.mapID).Select(g => g.Count()).ToArray());
            Assert.Equal(14, DataList.QianDaoData.Count);
            Assert.NotEmpty(DataList.QiHunData);
            foreach (HeroClass h in DataList.HeroData.Values)
            {
                Assert.All(h.equipID, e => Assert.True(DataList.EquipData.ContainsKey(e), h.ID + " equip " + e));
                Assert.All(h.skill.Values, s => Assert.True(DataList.SkillData.ContainsKey(s[0]), h.ID + " skill " + s[0]));
            }
            // Stages are numbered across all cities in order. A city with 3 levels after stage 5
            // covers stages 6 to 8.
            int stage = 0;
            foreach (City c in DataList.City)
            {
                // The text "null" marks a city without a hero.
                Assert.True(c.heroID == "null" || DataList.HeroData.ContainsKey(c.heroID), c.ID);
                for (int i = 1; i <= c.levelNum; i++)
                {
                    EnemyTable[] rows = DataList.EnemyTableData.Values.Where(e => e.level == stage + i).ToArray();
                    Assert.True(rows.Length > 0, "no enemies at stage " + (stage + i));
                    Assert.All(rows, e => Assert.True(DataList.EnemyProData.ContainsKey(ProID(e)), e.ID));
                }
                stage += c.levelNum;
            }
            // every skill unlock level is a level the table reaches
            Assert.True(DataList.HeroData.Values.SelectMany(h => h.skill.Keys).Max() <= DataList.LvData.Count);
        }

        [Fact]
        public void TheTablesReadPointDecimalsOnADeviceThatWritesCommas()
        {
            // The culture is saved first and restored in finally, so later tests are not affected.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Clears the loaded tables so Init really reloads them under the new culture.
            TestGame.ForgetTables();
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Singleton<ZXDataManager>.Instance.Init();
                // The expected 0.1 and 0.2 come out only if the tables are read with a point
                // decimal separator rather than the German comma.
                Assert.Equal(new[] { 0f, 0.1f, 0.2f }, DataList.EquipData["101"].QHPro.Take(3));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                // Clears the tables loaded under de-DE, so the next test reloads them under the
                // restored culture.
                TestGame.ForgetTables();
            }
        }
    }
}
