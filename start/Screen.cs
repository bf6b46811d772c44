// The start's view of the screen and the finger: what "show", "click" and "type" do, on the UI toolkit stand-in.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Champion.Start
{
    public static class Screen
    {
        /// <summary>The active panels and popups under the UI roots, with their labels' text and buttons.</summary>
        public static void Show(TextWriter o)
        {
            foreach (UIRoot root in UIRoot.list.ToArray())
                Walk(root.transform, 0, o);
        }

        static void Walk(Transform t, int depth, TextWriter o)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy)
                return;
            if (IsScreen(go))
                o.WriteLine("{0}[{1}]", new string(' ', depth++ * 2), go.name);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
                o.WriteLine("{0}{1}: \"{2}\"", new string(' ', depth * 2), go.name, label.text.Replace("\n", "\\n"));
            if (IsButton(go))
                o.WriteLine("{0}<{1}>", new string(' ', depth * 2), go.name);
            for (int i = 0; i < t.childCount; i++)
                Walk(t.GetChild(i), depth, o);
        }

        static bool IsScreen(GameObject go)
        {
            return go.GetComponents<MonoBehaviour>().Any(c => c != null &&
                (c is UIPanel || c.GetType().Name.EndsWith("Panel") || c.GetType().Name.EndsWith("Popup")));
        }

        static bool IsButton(GameObject go)
        {
            return go.GetComponent<UIButton>() != null || go.GetComponent<UIEventListener>() != null ||
                go.GetComponent<UIToggle>() != null || go.GetComponent<UIEventTrigger>() != null ||
                go.GetComponent<UIButtonMessage>() != null;
        }

        /// <summary>The first active object of that name under the UI roots (a path "A/B" or "A/B/C" narrows it;
        /// "Name#2" is the second of that name).</summary>
        public static GameObject Find(string name)
        {
            int hash = name.LastIndexOf('#'), nth;
            if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out nth))
                nth = 1;
            else
                name = name.Substring(0, hash);
            foreach (UIRoot root in UIRoot.list.ToArray())
            {
                GameObject go = Find(root.transform, name, ref nth);
                if (go != null)
                    return go;
            }
            return null;
        }

        /// <summary>The object's name with the names of its parents above it, levels names in all ("A/B/C").</summary>
        static string PathOf(Transform t, int levels)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null && --levels > 0; p = p.parent)
                path = p.name + "/" + path;
            return path;
        }

        static GameObject Find(Transform t, string name, ref int nth)
        {
            if (!t.gameObject.activeInHierarchy)
                return null;
            if ((t.name == name || (name.Contains("/") && PathOf(t, name.Split('/').Length) == name)) && --nth == 0)
                return t.gameObject;
            for (int i = 0; i < t.childCount; i++)
            {
                GameObject go = Find(t.GetChild(i), name, ref nth);
                if (go != null)
                    return go;
            }
            return null;
        }

        public static bool Click(string name)
        {
            GameObject go = Find(name);
            if (go == null)
                return false;
            UICamera.Click(go);
            return true;
        }

        public static bool Type(string name, string text)
        {
            GameObject go = Find(name);
            UIInput input = go != null ? go.GetComponentInChildren<UIInput>() : null;
            if (input == null)
                return false;
            input.value = "";
            input.Insert(text);
            input.Submit();
            return true;
        }
    }
}
