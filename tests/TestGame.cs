using System;
using System.Collections;
using System.IO;
using System.Reflection;
using MelneLix;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SanGuoTests
{
    // Test helper: the game keeps its state in statics, made once a process; tests start it again.
    public static class TestGame
    {
        static bool tables;

        public static string NewSaveDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sanguo-test-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A save past the tutorial, changed by change, in a new folder.
        public static string SaveDir(Action<SabGuoData> change)
        {
            Engine.Reset();
            new GameObject("SanGuoStatistics").AddComponent<SanGuoStatistics>();
            var d = new SabGuoData();
            d.SetDefault();
            d.GuidanceID = 7;
            d.isGuidance = new[] { true, true, true, true, true, true };
            change(d);
            Engine.Reset();
            string dir = NewSaveDir();
            File.WriteAllText(Path.Combine(dir, "SabGuoData.json"), JsonConvert.SerializeObject(d));
            return dir;
        }

        // Loads the tables once, as the game does at its start.
        public static void Tables()
        {
            if (tables) return;
            ForgetTables();
            Singleton<ZXDataManager>.Instance.Init();
            tables = true;
        }

        // Empties DataList and the event bus, so that a boot fills them again.
        public static void ForgetTables()
        {
            foreach (FieldInfo f in typeof(DataList).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object v = f.GetValue(null);
                if (f.Name == "m_qiHun" || f.Name == "m_qianDao") f.SetValue(null, null);
                else if (v is IDictionary d) d.Clear();
                else if (v is IList l) l.Clear();
            }
            Singleton<ZXEventManager>.Instance.Init();
            tables = false;
        }
    }
}
