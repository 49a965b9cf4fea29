using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace SanGuoTests
{
    // A save past the tutorial on the home map: heroes 0-3, 5 cities taken, one rebirth, zhao yun's four
    // pieces of equipment; currencies as the test asks (merit, gold, prestige, qihun).
    public static class HomeSave
    {
        public static string Make(double merit, double gold, double prestige, double qihun, Action<JObject> edit = null)
        {
            return TestGame.SaveJson(j =>
            {
                j["occupyNumber"] = 5;
                j["maxOccupyNumber"] = 5;
                j["rebirthNumber"] = 1;
                j["h"] = new JArray("0", "1", "2", "3");
                j["HeroLv"] = new JObject { ["0"] = 10, ["1"] = 10, ["2"] = 10, ["3"] = 10 };
                JObject goods = (JObject)j["Goods"];
                goods["1"] = merit;
                goods["2"] = gold;
                goods["3"] = prestige;
                goods["5"] = qihun;
                // The tables are loaded here because DataList is read just below.
                TestGame.Tables();
                JObject e = new JObject();
                // Hero 0's equipment entries are copied from the table, so a test can set their
                // levels in the save before boot.
                foreach (string id in DataList.HeroData["0"].equipID) e[id] = JObject.FromObject(DataList.EquipData[id]);
                j["e"] = e;
                // The edit runs last and can override any value set above.
                if (edit != null) edit(j);
            });
        }
    }
}
