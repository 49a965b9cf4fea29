using MelneLix;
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
            Engine.Reset();
            Application.persistentDataPath = TestGame.NewSaveDir();
            new GameObject("SanGuoStatistics").AddComponent<SanGuoStatistics>();
            ZXSaveManager save = Singleton<ZXSaveManager>.Instance;
            save.Init();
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

            save.Init();
            Data.Init();
            Assert.Equal(1234, Data.Goods["2"]);
            Assert.Equal(new[] { "0", "3" }, Data.h);
            Assert.Equal(7, Data.HeroLv["3"]);
            Assert.Equal("3", Data.place_hero[1, 2]);
            Assert.Equal("0", Data.place_hero[0, 1]);
            Assert.Equal(4, Data.cityLv[5]);
            Assert.Equal(1.5f, Data.HeroSkillCD["3"]);
            Assert.Equal(3, Data.GuidanceID);
        }
    }
}
