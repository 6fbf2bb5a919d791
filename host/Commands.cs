// The start: the typed commands that act on the game (click, tap, drag) and print the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    static class Commands
    {
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static GameObject Find(string name)
        {
            var found = EngineHost.ActiveObjects()
                .Where(g => g.name == name || EngineHost.PathOf(g).EndsWith("/" + name)).ToList();
            // A clickable one first, the newest (topmost) of equals.
            return found.LastOrDefault(g => g.GetComponents<Component>().Any(IsClickable)) ?? found.LastOrDefault();
        }

        static bool IsClickable(Component c)
        {
            return c is IPointerClickHandler || c.GetType().Name == "UIButton";
        }

        // Clicks what the object has (uGUI click handlers, NGUI's OnClick message); with a method name, calls
        // that method on the object or on its nearest parent that has it (what the inspector would have wired),
        // with one argument if given, converted to the method's parameter type. A handler that throws is logged,
        // as the engine logs an exception in an event or message.
        public static string Click(string name, string method, string arg = null)
        {
            var go = Find(name);
            if (go == null) return "no active object named " + name;
            if (method != null)
            {
                for (Transform t = go.transform; t != null; t = t.parent)
                    foreach (var c in t.gameObject.GetComponents<MonoBehaviour>())
                    {
                        var m = c.GetType().GetMethods(Methods).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                        if (m == null) continue;
                        object[] args = arg == null ? null : new[] { Value(arg, m.GetParameters()[0].ParameterType) };
                        string called = "called " + c.GetType().Name + "." + method + (arg == null ? "" : "(" + arg + ")") + " on " + EngineHost.PathOf(t.gameObject);
                        try
                        {
                            var result = m.Invoke(c, args) as IEnumerator;
                            if (result != null) c.StartCoroutine(result);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException ?? e);
                            return called + "; it threw " + (e.InnerException ?? e).GetType().Name;
                        }
                        return called;
                    }
                return "neither " + name + " nor its parents have a method " + method + (arg == null ? "" : " taking one value");
            }
            var fired = new List<string>();
            foreach (var c in go.GetComponents<Component>())
                if (c is IPointerClickHandler)
                {
                    try { ((IPointerClickHandler)c).OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left }); }
                    catch (Exception e) { Debug.LogException(e); }
                    fired.Add(c.GetType().Name);
                }
            if (go.GetComponents<Component>().Any(c => c.GetType().Name == "UIButton") || fired.Count == 0)
            {
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                fired.Add("OnClick");
            }
            return "clicked " + EngineHost.PathOf(go) + " (" + string.Join(", ", fired) + ")" + Hint(go);
        }

        // A typed value for a parameter: a number, a word, true/false or an enum's name.
        static object Value(string text, Type type)
        {
            return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        // The click methods the object's parents offer, for a button whose listeners the scene would have wired.
        static string Hint(GameObject go)
        {
            var names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<MonoBehaviour>())
                    foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (m.GetParameters().Length == 0 && m.Name.StartsWith("On") && (m.Name.Contains("Click") || m.Name.Contains("Tap") || m.Name.Contains("Press")))
                            names.Add(m.Name);
            return names.Count == 0 ? "" : "; methods to call with 'click " + go.name + " METHOD': " + string.Join(" ", names.Distinct().Take(12));
        }

        public static void Tap(float x, float y)
        {
            var p = new Vector2(x, y);
            EngineHost.MouseDown(p);
            Scenes.Run(1);
            EngineHost.MouseUp(p);
            Scenes.Run(1);
        }

        public static void Drag(float x1, float y1, float x2, float y2, int steps)
        {
            var from = new Vector2(x1, y1);
            var to = new Vector2(x2, y2);
            EngineHost.MouseDown(from);
            Scenes.Run(1);
            for (int i = 1; i <= Math.Max(1, steps); i++)
            {
                EngineHost.MouseMove(Vector2.Lerp(from, to, (float)i / Math.Max(1, steps)));
                Scenes.Run(1);
            }
            EngineHost.MouseUp(to);
            Scenes.Run(1);
        }

        // Each active object with the texts it shows; board pieces (cubes, tiles, cages) also with their screen position.
        public static void PrintScreen(string filter)
        {
            var cam = Camera.main;
            int shown = 0;
            foreach (var item in EngineHost.Screen())
            {
                string line = item.ToString();
                if (cam != null && IsBoardPiece(item.Object))
                {
                    var p = cam.WorldToScreenPoint(item.Object.transform.position);
                    line += " @" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
                }
                if (filter != null && line.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
                Console.WriteLine(line);
                shown++;
            }
            Console.WriteLine("(" + shown + " objects; scene " + EngineHost.CurrentScene + ")");
        }

        static bool IsBoardPiece(GameObject go)
        {
            foreach (var c in go.GetComponents<MonoBehaviour>())
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    if (t.Name == "Cube" || t.Name == "Tile") return true;
            return false;
        }
    }
}
