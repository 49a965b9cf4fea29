using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using MelneLix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SanGuoTests
{
    // Test helper: the game keeps its state in statics, made once a process; tests start it again.
    public static class TestGame
    {
        /// <summary>
        /// Set once the tables are loaded, and cleared by ForgetTables.
        /// </summary>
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
            // the quests, as the first start makes them
            Tables();
            // Order matters: the tables are loaded first, the save's quest data is handed to Data,
            // then QusetManager.Init runs, and only after that is Data.HY_Award copied into the
            // save.
            Data.qusetData = d.qusetDate;
            new GameObject("QusetManager").AddComponent<QusetManager>().Init();
            d.HY_Award = Data.HY_Award;
            change(d);
            // Resets again so nothing built while making the save reaches the game that later
            // boots it.
            Engine.Reset();
            string dir = NewSaveDir();
            File.WriteAllText(Path.Combine(dir, "SabGuoData.json"), JsonConvert.SerializeObject(d));
            return dir;
        }

        // The same save, edited as its JSON file.
        public static string SaveJson(Action<JObject> edit)
        {
            string dir = SaveDir(d => { });
            string file = Path.Combine(dir, "SabGuoData.json");
            JObject j = JObject.Parse(File.ReadAllText(file));
            edit(j);
            File.WriteAllText(file, j.ToString());
            return dir;
        }

        // Starts the game on the save in dir, as a new process would.
        public static SanGuoHost.Player Boot(string dir)
        {
            Engine.Reset();
            // Drops the loaded tables, so the player loads them again as a new process would.
            ForgetTables();
            return new SanGuoHost.Player(dir);
        }

        // Loads the tables once, as the game does at its start.
        public static void Tables()
        {
            if (tables) return;
            // Init starts from the statics as they were before any test ran, not from what an
            // earlier test left.
            ForgetTables();
            Singleton<ZXDataManager>.Instance.Init();
            tables = true;
        }

        // The game's statics (DataList, Data, Variable) as the process had them before any test ran.
        static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// Runs once, when the test assembly loads and before any test. Constant and readonly
        /// fields are skipped, since they are never reassigned.
        /// </summary>
        [ModuleInitializer]
        internal static void Remember()
        {
            foreach (Type t in new[] { typeof(DataList), typeof(Data), typeof(Variable) })
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) initial[f] = Copy(f.GetValue(null));
        }

        /// <summary>
        /// A shallow copy: arrays are cloned and dictionaries and lists rebuilt with the same
        /// entries, but the element objects are shared. Null and other values come back as they
        /// are.
        /// </summary>
        static object Copy(object v)
        {
            if (v is Array a) return a.Clone();
            if (v is IDictionary d)
            {
                var n = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in d) n.Add(e.Key, e.Value);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in l) n.Add(o);
                return n;
            }
            return v;
        }

        // The game's statics as a new process has them, the event bus ready and the random sequence
        // fixed, so that a boot starts afresh.
        public static void ForgetTables()
        {
            // Copies again on every restore, so a test that adds to a restored list or dictionary
            // never changes the snapshot.
            foreach (KeyValuePair<FieldInfo, object> f in initial) f.Key.SetValue(null, Copy(f.Value));
            Singleton<ZXEventManager>.Instance.Init();
            // Seed 1, so each boot draws the same random sequence.
            UnityEngine.Random.InitState(1);
            tables = false;
        }
    }
}
