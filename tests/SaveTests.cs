/*
 * Checks that a save survives a round trip. It starts from a newline-only save file, where
 * ZXSaveManager.Init and then Data.Init must fall back to a new game. Next it edits Data, writes
 * it with SaveAll and runs the same Init pair again so that every value is read back from disk.
 * The second test boots through TestGame with the popup-flag array replaced in the JSON and checks
 * that it still loads as 26 flags.
 */
using System.IO;
using System.Linq;
using MelneLix;
using Newtonsoft.Json.Linq;
using SanGuoHost;
using UnityEngine;
using Xunit;

namespace SanGuoTests
{
    // ZXSaveManager with SabGuoData and Data: a new save, changed and saved, loads back the same.
    public class SaveTests
    {
        [Fact]
        public void ASavedGameLoadsBackEqual()
        {
            // Resets the engine before building anything, as TestGame.Boot does, so objects from
            // earlier tests are gone.
            Engine.Reset();
            // A fresh temporary folder per run, so only this test's file is read.
            Application.persistentDataPath = TestGame.NewSaveDir();
            // a save left empty by an interrupted write starts a new game
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "SabGuoData.json"), "\n");
            new GameObject("SanGuoStatistics").AddComponent<SanGuoStatistics>();
            ZXSaveManager save = Singleton<ZXSaveManager>.Instance;
            save.Init();
            // A GuidanceID of -2 is the value Init leaves for the newline-only file.
            Assert.Equal(-2, save.SGdata.GuidanceID);
            Data.Init();

            Data.Goods["2"] = 1234;
            Data.h.Add("3");
            Data.HeroLv["3"] = 7;
            Data.place_hero[1, 2] = "3";
            Data.cityLv[5] = 4;
            Data.HeroSkillCD["3"] = 1.5f;
            Data.GuidanceID = 3;
            save.SaveAll();

            // The same singleton is initialised again, so the asserts below see only what SaveAll
            // wrote.
            save.Init();
            Data.Init();
            Assert.Equal(1234, Data.Goods["2"]);
            // The "0" comes from the new game's list, with the added "3" after it, in that order.
            Assert.Equal(new[] { "0", "3" }, Data.h);
            Assert.Equal(7, Data.HeroLv["3"]);
            Assert.Equal("3", Data.place_hero[1, 2]);
            // An untouched cell of the 2D array still reads "0" after the reload.
            Assert.Equal("0", Data.place_hero[0, 1]);
            Assert.Equal(4, Data.cityLv[5]);
            Assert.Equal(1.5f, Data.HeroSkillCD["3"]);
            Assert.Equal(3, Data.GuidanceID);
        }

        [Fact]
        public void ASaveWhosePopupFlagsAreMissingOrTooManyStarts()
        {
            // A null covers a missing field and 27 entries covers one too many.
            foreach (JToken isOne in new JToken[] { JValue.CreateNull(), new JArray(Enumerable.Repeat(true, 27)) })
            {
                using (Player p = TestGame.Boot(TestGame.SaveJson(j => j["isOne"] = isOne)))
                {
                    Assert.Equal(26, Data.isOne.Length);
                    Assert.NotNull(Player.Find("Canvas/UIHome"));
                }
            }
        }
    }
}
