// Stand-in for the player's device: reads typed commands (taps, touches, the back key, waits) and drives the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Host
    {
        public static bool Quit;
        // The Type.Method handlers that the scene's buttons call: all that a tap can reach.
        public static string[] Buttons = new string[0];

        // Reads commands until quit or the end of input.
        public static void Run(TextReader input)
        {
            Quit = false;
            string line;
            while (!Quit && (line = input.ReadLine()) != null) Execute(line);
        }

        // Carries out one command line; returns (and prints) what it has to say: the screen, or an error line.
        public static string Execute(string line)
        {
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            string result = "";
            try
            {
                result = Do(w[0].ToLowerInvariant(), w.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                result = "error: " + (e is HostError ? e.Message : e.GetType().Name + ": " + e.Message);
            }
            if (result.Length > 0) Console.WriteLine(result);
            return result;
        }

        class HostError : Exception { public HostError(string m) : base(m) { } }

        static string Do(string cmd, string[] a)
        {
            switch (cmd)
            {
                case "press": Need(a, 1, 2); Press(a[0], a.Length > 1 ? a[1] : null); Engine.Frame(); return "";
                case "touch": Need(a, 2, 2); Input.TouchBegin(Pixel(a)); Engine.Frame(); return "";
                case "drag": Need(a, 2, 2); Input.TouchMove(Pixel(a)); Engine.Frame(); return "";
                case "release": Need(a, 0, 0); Input.TouchEnd(); Engine.Frame(); return "";
                case "tap":
                    Need(a, 2, 2);
                    Input.TouchBegin(Pixel(a)); Engine.Frame();
                    Input.TouchEnd(); Engine.Frame();
                    return "";
                case "back": Need(a, 0, 0); Input.PressKey(KeyCode.Escape); Engine.Frame(); return "";
                case "wait": Need(a, 1, 1); Engine.Run(Number(a[0])); return "";
                case "screen": Need(a, 0, 0); return Screenshot();
                case "quit": Need(a, 0, 0); PlayerPrefs.Save(); Quit = true; return "";
            }
            throw new HostError("unknown command '" + cmd + "'");
        }

        static void Need(string[] a, int min, int max)
        {
            if (a.Length < min || a.Length > max) throw new HostError("wrong number of arguments");
        }

        static float Number(string s)
        {
            float f;
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new HostError("not a number: " + s);
            return f;
        }

        static Vector2 Pixel(string[] a)
        {
            return new Vector2(Number(a[0]) / 100f * Screen.width, Number(a[1]) / 100f * Screen.height);
        }

        // A tap on a button bound to Type.Method, one of the scene's Buttons: the method is called on the scene component of that
        // type (an active one first); Type.button (a Button field) taps that button, for handlers the game binds at run time.
        static void Press(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 1) throw new HostError("press needs Type.Method");
            string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
            Type type = FindType(typeName);
            if (type == null) throw new HostError("no type " + typeName);
            Object c = Object.FindObjectOfType(type);
            // A button may call into a hidden part of the scene (a dialog's Show): then any of that type but a prefab.
            foreach (GameObject go in Engine.AllGameObjects())
                if (c == null && go.transform.root.gameObject != SceneLoader.Prefabs) c = go.GetComponent(type);
            if (c == null) throw new HostError("no " + typeName + " in the scene");
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                if (m.Name == method && !Buttons.Contains(type.Name + "." + method)) throw new HostError("no button of the scene calls " + target);
                ParameterInfo[] ps = m.GetParameters();
                int n = arg == null ? 0 : 1;
                if (m.Name != method || ps.Length < n || ps.Count(p => !p.IsOptional) > n) continue;
                object[] args = ps.Select(p => p.DefaultValue).ToArray();   // optional ones keep their defaults
                if (n == 1 && (args[0] = Parse(arg, ps[0].ParameterType)) == null) continue;
                m.Invoke(m.IsStatic ? null : c, args);
                return;
            }
            MemberInfo[] field = type.GetMember(method, MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance);
            if (field.Length == 1 && arg == null)
            {
                object b = field[0] is FieldInfo ? ((FieldInfo)field[0]).GetValue(c) : ((PropertyInfo)field[0]).GetValue(c);
                var button = b as UI.Button;
                if (button == null || !button.enabled || !button.gameObject.activeInHierarchy) throw new HostError(target + " is not a shown button");
                button.onClick.Invoke();
                return;
            }
            throw new HostError("no public " + method + (arg == null ? "()" : "(" + arg + ")") + " on " + typeName);
        }

        static object Parse(string s, Type t)
        {
            int i; float f; bool b;
            if (t == typeof(string)) return s;
            if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
            if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
            if (t == typeof(bool) && bool.TryParse(s, out b)) return b;
            if (t.IsEnum && Enum.IsDefined(t, s)) return Enum.Parse(t, s);
            return null;
        }

        static Type FindType(string name)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = asm.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        // Active, and not faded out by a CanvasGroup on it or above it.
        static bool Shown(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.alpha < 0.01f) return false;
            }
            return true;
        }

        // The renderer's stand-in: open panels and dialogs, then every non-empty text with its place on the screen.
        public static string Screenshot()
        {
            var sb = new StringBuilder();
            var open = new List<string>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!Shown(go)) continue;
                string label = null;
                bool panel = false;
                foreach (Component c in go.GetComponents<Component>())
                {
                    string n = c.GetType().Name;
                    if (n == "UIPanel") panel = true;
                    else if (label == null && (n.EndsWith("Dialog") || n.EndsWith("Panel"))) label = n;
                }
                if (panel || label != null && label.EndsWith("Dialog")) open.Add(label ?? go.name);
            }
            sb.Append("open: ").Append(open.Count == 0 ? "-" : string.Join(", ", open));
            Camera cam = Camera.main;
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!Shown(go)) continue;
                foreach (Component c in go.GetComponents<Component>())
                {
                    string text = c is TMPro.TMP_Text ? ((TMPro.TMP_Text)c).text : c is UI.Text ? ((UI.Text)c).text : null;
                    if (text == null || !((Behaviour)c).enabled) continue;
                    text = Regex.Replace(text, "<[A-Za-z/][^>]*>", "").Replace("\n", " / ").Trim();
                    if (text.Length == 0) continue;
                    Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero;
                    sb.Append('\n').Append(string.Format(CultureInfo.InvariantCulture, "{0,4:0}% {1,4:0}%  {2}",
                        p.x / Screen.width * 100f, p.y / Screen.height * 100f, text));
                }
            }
            return sb.ToString();
        }
    }
}
