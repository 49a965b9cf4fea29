// The Unity player's part: builds what the game's main scene holds, runs frames on the engine stand-in and
// turns typed lines into the player's taps; "show" prints the active screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SanGuoHost
{
    public class Player : IDisposable
    {
        // The scene-level objects that the scripts find but never create, in the order they wake.
        static readonly string[] SceneObjects =
        {
            "SanGuoStatistics", "SanGuoTime", "BuffManager", "UIManager", "QusetManager", "MiningCityManager",
            "SanGuoSDK", "MouseAtt", "HeroContrler", "SkillManager", "SkillManager_Zhen",
        };

        /// <summary>
        /// Set only when the constructor starts its own time server, and stays null when a URL is
        /// passed in; Dispose closes it.
        /// </summary>
        TimeServer timeServer;

        // Boots the game with its save in saveDir; timeUrl null starts the time server stand-in.
        public Player(string saveDir, string timeUrl = null)
        {
            // Clears any objects left by an earlier session before this scene is built.
            Engine.Reset();
            // Set before any game component is added, so the scripts read and write their saves in
            // saveDir.
            Application.persistentDataPath = saveDir;
            if (timeUrl == null)
            {
                timeServer = new TimeServer();
                timeUrl = timeServer.Url;
            }
            Assembly game = Assembly.Load("SanGuo");
            FieldInfo url = game.GetType("Const").GetField("TimeURL");
            if (url != null && !url.IsLiteral) url.SetValue(null, timeUrl);

            // The tagged Canvas and its UILoadingBG child are built before any game component is
            // added.
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)) { tag = "Canvas" };
            new GameObject("UILoadingBG", typeof(RectTransform), typeof(Image)).transform.SetParent(canvas.transform, false);
            foreach (string name in SceneObjects)
            {
                // A name with no matching type in the assembly is skipped silently, so it leaves
                // no object.
                Type t = game.GetType(name);
                if (t != null) new GameObject(name).AddComponent(t);
            }
            // Main is added last, after every scene-level object in SceneObjects already exists.
            Type main = game.GetType("Main");
            if (main != null) new GameObject("Main").AddComponent(main);
            // Closes the start-up frame, then runs half a second of frames so start-up work has
            // had its turn before the first command.
            Engine.EndFrame();
            Engine.Run(0.5f);
        }

        // One typed line; returns what the player sees of it.
        public string Command(string line)
        {
            // Splits into at most two parts, the command word and the rest, so a path with spaces
            // stays whole: "tap Canvas/Home/Btn" gives ["tap", "Canvas/Home/Btn"].
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line returns an empty string and runs no frame.
            if (parts.Length == 0) return "";
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            // Only errors logged while this command runs are appended at the end, so the count is
            // taken before it starts.
            int errors = Engine.Errors.Count;
            string result;
            switch (parts[0])
            {
                case "tap":
                    GameObject g = Find(arg);
                    if (g == null) return "no active object at " + arg;
                    // A false Tap gives "nothing to tap", but the frame still runs.
                    result = EventSystem.current.Tap(g) ? "ok" : "nothing to tap at " + arg;
                    Engine.EndFrame();
                    Engine.Frame();
                    break;
                case "touch":
                    float[] xy = Numbers(arg, 2);
                    if (xy == null) return "usage: touch X Y";
                    // A touch is one frame pressed and one frame released, at a single point.
                    Input.Press(new Vector2(xy[0], xy[1]));
                    Engine.Frame();
                    Input.Release();
                    Engine.Frame();
                    result = "ok";
                    break;
                case "drag":
                    float[] d = Numbers(arg, 4);
                    if (d == null) return "usage: drag X1 Y1 X2 Y2";
                    Input.Press(new Vector2(d[0], d[1]));
                    Engine.Frame();
                    // Moves in ten equal steps, one frame each. From (0,0) to (10,20), step 3 puts
                    // the pointer at (3,6), and step 10 lands exactly on the end point.
                    for (int i = 1; i <= 10; i++)
                    {
                        Input.Move(new Vector2(d[0] + (d[2] - d[0]) * i / 10, d[1] + (d[3] - d[1]) * i / 10));
                        Engine.Frame();
                    }
                    Input.Release();
                    Engine.Frame();
                    result = "ok";
                    break;
                case "slide":
                    // The path is everything before the last space and the value is what follows:
                    // "Canvas/Vol 0.5" gives path "Canvas/Vol" and value 0.5. With no space, sp is
                    // -1, the test sp > 0 fails and the reply is "no active slider".
                    int sp = arg.LastIndexOf(' ');
                    GameObject sg = sp > 0 ? Find(arg.Substring(0, sp)) : null;
                    Slider slider = sg == null ? null : sg.GetComponent<Slider>();
                    if (slider == null) return "no active slider at " + arg;
                    float[] value = Numbers(arg.Substring(sp + 1), 1);
                    if (value == null) return "usage: slide PATH VALUE";
                    slider.value = value[0];
                    Engine.Frame();
                    result = "ok";
                    break;
                case "wait":
                    float[] seconds = Numbers(arg, 1);
                    if (seconds == null) return "usage: wait SECONDS";
                    // Advances game time by the given seconds.
                    Engine.Run(seconds[0]);
                    result = "ok";
                    break;
                case "show":
                    // Reads the scene without running a frame, so no error lines are appended. The
                    // default path is the Canvas.
                    return Show(arg.Length == 0 ? "Canvas" : arg);
                case "quit":
                    // Sends pause and then quit to the scripts, with no frame in between. The
                    // "bye" reply is what ends Program's input loop.
                    Engine.Broadcast("OnApplicationPause", true);
                    Engine.Broadcast("OnApplicationQuit");
                    return "bye";
                default:
                    // An unknown word returns the help text without running a frame.
                    return "commands: tap PATH | touch X Y | drag X1 Y1 X2 Y2 | slide PATH VALUE | wait SECONDS | show [PATH] | quit";
            }
            for (int i = errors; i < Engine.Errors.Count; i++) result += "\nerror: " + Engine.Errors[i].Message;
            return result;
        }

        // The first count numbers of a line, or null if it holds fewer or a word in their place.
        static float[] Numbers(string arg, int count)
        {
            // Words past count are ignored. The invariant culture makes "0.5" parse the same in
            // any locale. Numbers("3 4 x", 2) gives {3, 4}; Numbers("3", 2) gives null.
            string[] words = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float[] n = new float[count];
            for (int i = 0; i < count; i++)
            {
                if (i >= words.Length || !float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) return null;
            }
            return n;
        }

        // A path of names from a root; "name[i]" takes the i-th active child of that name.
        public static GameObject Find(string path)
        {
            // While t is null the segment is matched against root objects; after that, against the
            // children of the last match. The index counts only active objects with that name, so
            // "Btn[1]" is the second one. NumberStyles.None rejects a sign, so "Btn[-1]" gives
            // null. A '[' at position 0 is taken as part of the name.
            Transform t = null;
            foreach (string seg in path.Split('/'))
            {
                string name = seg;
                int index = 0;
                int b = seg.IndexOf('[');
                if (b > 0 && seg.EndsWith("]")) { name = seg.Substring(0, b); if (!int.TryParse(seg.Substring(b + 1, seg.Length - b - 2), NumberStyles.None, CultureInfo.InvariantCulture, out index)) return null; }
                var candidates = (t == null ? Engine.AllObjects().Where(o => o.transform.parent == null) : t.Cast<Transform>().Select(c => c.gameObject))
                    .Where(o => o.name == name && o.activeInHierarchy).ToList();
                if (index >= candidates.Count) return null;
                t = candidates[index].transform;
            }
            return t == null ? null : t.gameObject;
        }

        public string Show(string path)
        {
            GameObject g = Find(path);
            if (g == null) return "no active object at " + path;
            var sb = new StringBuilder();
            Print(g.transform, 0, sb);
            // TrimEnd drops the trailing newline left by the last printed node.
            return sb.ToString().TrimEnd();
        }

        // Active nodes that show something (a text, button, toggle, slider or fill), with their parents.
        static bool Print(Transform t, int depth, StringBuilder sb)
        {
            GameObject g = t.gameObject;
            // An inactive node hides its whole subtree, and neither it nor its children count as
            // showing.
            if (!g.activeSelf) return false;
            var line = new StringBuilder();
            line.Append(' ', depth * 2).Append(g.name);
            Text text = g.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            Button button = g.GetComponent<Button>();
            if (button != null) line.Append(button.interactable && button.enabled ? " [button]" : " [button off]");
            Toggle toggle = g.GetComponent<Toggle>();
            if (toggle != null) line.Append(toggle.isOn ? " [on]" : " [off]");
            Slider slider = g.GetComponent<Slider>();
            if (slider != null) line.Append(" [").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append('/').Append(slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            Image image = g.GetComponent<Image>();
            if (image != null && image.type == Image.Type.Filled) line.Append(" [fill ").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
            // what a touch can hit: its place on the field
            if (g.GetComponent<BoxCollider>() != null) line.Append(" @").Append(g.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture)).Append(',').Append(g.transform.position.y.ToString("0.#", CultureInfo.InvariantCulture));
            // True only when something was appended after the indent and the name.
            bool shows = line.Length > depth * 2 + g.name.Length;
            var children = new StringBuilder();
            // Children are printed into their own buffer and kept only if this node or a
            // descendant shows something. A bare container therefore appears only as the parent of
            // shown nodes, and the root at depth 0 is always printed.
            foreach (Transform c in t) shows |= Print(c, depth + 1, children);
            if (shows || depth == 0) sb.Append(line).Append('\n').Append(children);
            return shows;
        }

        // The player closes: the scene ends.
        public void Dispose()
        {
            // Resets the engine before the time server it may still be calling is disposed.
            Engine.Reset();
            if (timeServer != null) timeServer.Dispose();
        }
    }
}
