// Stand-in for Unity's prefab assets: a prefab is a text file, one node a line, indented two spaces a level:
//   Name : Component, Component #Tag @x,y ~w,h {animation:event@seconds ...} "text" -
// all parts but the name optional: the components (by class name, any loaded assembly), the tag, the local
// position, the size (RectTransform and collider), the skeleton's animation events, the Text's text, and "-"
// for a node that starts inactive.
// A Toggle joins the ToggleGroup of its nearest parent that has one, as tabs are set up in the editor, and a
// group of tabs with none on starts with its first on, as Unity's ToggleGroup makes it valid (a lone toggle
// is the template of a list's items, which starts off).
// The loaded prefab is a template outside the scene; Instantiate clones it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Prefab
    {
        static readonly Regex Line = new Regex("^(?<ind> *)(?<name>[^:#@~{\"]*?)\\s*(?::\\s*(?<comps>[^#@~{\"]*?))?\\s*(?:#(?<tag>\\S+))?\\s*(?:@(?<pos>\\S+))?\\s*(?:~(?<size>\\S+))?\\s*(?:\\{(?<events>[^}]*)\\})?\\s*(?:\"(?<text>.*)\")?\\s*(?<off>-)?\\s*$");
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static GameObject Load(string file)
        {
            var stack = new List<GameObject>();
            GameObject root = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("//")) continue;
                Match m = Line.Match(raw);
                if (!m.Success) throw new FormatException(file + ": " + raw);
                int depth = m.Groups["ind"].Length / 2;
                var g = new GameObject(m.Groups["name"].Value, true);
                if (depth == 0)
                {
                    root = g;
                    Engine.roots.Remove(g);
                    g.isTemplate = true;
                }
                else g.transform.SetParent(stack[depth - 1].transform, false);
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(g);
                foreach (string c in m.Groups["comps"].Value.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                    g.AddQuiet(Find(c, file));
                if (m.Groups["tag"].Success) g.tag = m.Groups["tag"].Value;
                if (m.Groups["pos"].Success) g.transform.localPosition = Vec(m.Groups["pos"].Value);
                if (m.Groups["size"].Success)
                {
                    Vector2 s = Vec(m.Groups["size"].Value);
                    ((RectTransform)g.transform).sizeDelta = s;
                    foreach (BoxCollider2D b in g.GetComponents<BoxCollider2D>()) b.size = s;
                    foreach (BoxCollider b in g.GetComponents<BoxCollider>()) b.size = s;
                }
                if (m.Groups["events"].Success) foreach (Spine.Unity.SkeletonAnimation a in g.GetComponents<Spine.Unity.SkeletonAnimation>()) a.events = m.Groups["events"].Value;
                if (m.Groups["text"].Success && g.GetComponent<UI.Text>() != null) g.GetComponent<UI.Text>().text = m.Groups["text"].Value;
                if (m.Groups["off"].Success) g.activeSelfFlag = false;
            }
            if (root == null) return null;
            root.name = Path.GetFileNameWithoutExtension(file);
            foreach (UI.Toggle t in root.GetComponentsInChildren<UI.Toggle>(true))
            {
                Transform p = t.transform.parent;
                while (p != null && p.GetComponent<UI.ToggleGroup>() == null) p = p.parent;
                if (p != null && t.group == null) t.group = p.GetComponent<UI.ToggleGroup>();
            }
            foreach (var g in root.GetComponentsInChildren<UI.Toggle>(true).Where(t => t.group != null).GroupBy(t => t.group))
                if (!g.Any(t => t.isOn) && g.Count() > 1) g.First().on = true;
            return root;
        }

        static Vector3 Vec(string s)
        {
            float[] v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v.Length > 1 ? v[1] : 0, v.Length > 2 ? v[2] : 0);
        }

        static Type Find(string name, string file)
        {
            if (!types.TryGetValue(name, out Type t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                types[name] = t ?? throw new FormatException(file + ": no component " + name);
            }
            return t;
        }
    }
}
