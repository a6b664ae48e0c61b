// Stand-in for the Unity player: registers the scenes, loads the first one, and runs frames on a
// game clock that moves only while a command runs (so a piped script gives the same run every
// time). Commands, one per line on standard input, play the user's part: presses of the buttons on
// screen (by the handler the scene wires to them), typing, toggles, sliders, taps, drags and keys,
// and `show` prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PlayerHost
{
    public static class Program
    {
        const float Step = 1f / 30f;
        const float CommandTime = 0.1f;
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        static readonly string[] SettingNames = { "PLAYERPREFS_FILE", "DEVICE_ID", "SYSTEM_LANGUAGE", "GAME_SERVER_URL", "RANDOM_SEED" };
        static readonly string[] SeatNames = { "you", "west", "north", "east" };
        static int reported;
        static string lastReport;

        class CommandError : Exception
        {
            public CommandError(string message) : base(message) { }
        }

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Dictionary<string, string> settings = new Dictionary<string, string>();
            foreach (string name in SettingNames)
            {
                string value = Environment.GetEnvironmentVariable(name);
                if (!string.IsNullOrEmpty(value)) settings[name] = value;
            }
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i].TrimStart('-').ToUpperInvariant().Replace('-', '_');
                if (!args[i].StartsWith("--") || Array.IndexOf(SettingNames, name) < 0 || i + 1 >= args.Length)
                {
                    Console.Error.WriteLine("usage: Player [--PLAYERPREFS_FILE file] [--DEVICE_ID id] [--SYSTEM_LANGUAGE language] [--GAME_SERVER_URL url] [--RANDOM_SEED n]");
                    return 2;
                }
                settings[name] = args[++i];
            }
            Start(settings);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit")
                {
                    Console.WriteLine("> " + line);
                    break;
                }
                Command(line);
            }
            Console.Out.Flush();
            // Socket threads must not keep the process alive.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>Applies the settings, registers the scenes and loads the first one.</summary>
        public static void Start(Dictionary<string, string> settings)
        {
            // The stand-ins read their settings from the environment, so options go there too.
            foreach (KeyValuePair<string, string> s in settings) Environment.SetEnvironmentVariable(s.Key, s.Value);
            string v;
            if (settings.TryGetValue("PLAYERPREFS_FILE", out v)) PlayerPrefs.filePath = v;
            if (settings.TryGetValue("GAME_SERVER_URL", out v)) Common.nodeJsUrl = v;
            // A fixed seed makes the shuffles, and so a scripted game, repeat.
            if (settings.TryGetValue("RANDOM_SEED", out v)) EngineHost.seed = int.Parse(v, CultureInfo.InvariantCulture);

            EngineHost.RegisterScene("Splash", SplashScene.Build);
            EngineHost.RegisterScene("MenuScene", MenuScene.Build);
            EngineHost.RegisterScene("Scene", TableScene.Build);
            EngineHost.LoadScene("Splash");
            Run(CommandTime);
        }

        /// <summary>Echoes and runs one console command; a mistake prints a line and is otherwise ignored.</summary>
        public static void Command(string line)
        {
            Console.WriteLine("> " + line);
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }

        static void Execute(string line)
        {
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait": Run(ParseFloat(rest)); return;
                case "show": Show(); return;
                case "help": Help(); return;
                case "click": Click(rest); break;
                case "type": Control(rest, typeof(InputField)); break;
                case "toggle": Control(rest, typeof(Toggle)); break;
                case "slide": Control(rest, typeof(Slider)); break;
                case "tap": Pointer(rest, false); break;
                case "drag": Pointer(rest, true); break;
                case "key": Key(rest); break;
                case "push": Push(rest); break;
                default: throw new CommandError("unknown command '" + parts[0] + "' (help lists them)");
            }
            Run(CommandTime);
        }

        // ---- frames ----

        static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            // Server replies come in real time: while a socket is open or opening, a frame also
            // takes its time on the clock.
            if (SocketBusy()) Thread.Sleep((int)(Step * 1000));
            try
            {
                EngineHost.Frame(Step);
            }
            catch (Exception e)
            {
                Report(e);
            }
            // What game code threw into the engine, as the Unity console would list it.
            while (reported < EngineHost.errors.Count) Report(EngineHost.errors[reported++]);
        }

        static readonly FieldInfo socketField = typeof(SocketIOManager).GetField("socket", BindingFlags.NonPublic | BindingFlags.Instance);

        static bool SocketBusy()
        {
            SocketIOManager manager = UnityEngine.Object.FindObjectOfType<SocketIOManager>();
            return manager != null && socketField != null && socketField.GetValue(manager) != null;
        }

        // Runs action inside the next frame (after the Updates), where that frame's input holds,
        // as the UI's event handling would.
        static void InFrame(Action action)
        {
            Action once = () => Guard(action);
            EngineHost.lateTick += once;
            Frame();
            EngineHost.lateTick -= once;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        // One line with the throwing frame; repeats of the last line are collapsed, as the Unity
        // console does.
        static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string trace = (e.StackTrace ?? "").Trim();
            string line = "! " + e.GetType().Name + ": " + e.Message + " " + trace.Split('\n')[0].Trim();
            if (line != lastReport) Console.WriteLine(line);
            lastReport = line;
        }

        // ---- UI commands ----

        // click <Class>[<object>].<method> [arg]: a press and release of a visible, interactable
        // button whose onClick calls that handler (with that argument); it runs in the release frame.
        static void Click(string rest)
        {
            string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) throw new CommandError("click <Class>.<method> [arg]");
            string cls, which, member;
            ParseSpec(parts[0], out cls, out which, out member);
            string arg = parts.Length > 1 ? parts[1].Trim() : null;
            List<KeyValuePair<Button, PersistentCall>> found = new List<KeyValuePair<Button, PersistentCall>>();
            foreach (KeyValuePair<Button, PersistentCall> wired in WiredButtons())
            {
                PersistentCall call = wired.Value;
                if (call.target.GetType().Name == cls && call.methodName == member && ArgumentText(call) == arg) found.Add(wired);
            }
            if (found.Count == 0) throw new CommandError("no button on screen calls " + cls + "." + member + (arg != null ? " " + arg : ""));
            Button button = Pick(found, which, w => w.Value.target.name, cls).Key;
            EngineHost.SetMouseButton(true);
            Frame();
            EngineHost.SetMouseButton(false);
            InFrame(() => button.onClick.Invoke());
        }

        // Every visible, interactable button's persistent calls, in hierarchy order.
        static List<KeyValuePair<Button, PersistentCall>> WiredButtons()
        {
            List<KeyValuePair<Button, PersistentCall>> wired = new List<KeyValuePair<Button, PersistentCall>>();
            foreach (GameObject root in EngineHost.Roots())
            {
                Walk(root.transform, new Vector2(0, 0), true, t =>
                {
                    Button button = t.GetComponent<Button>();
                    if (button == null || !button.interactable) return;
                    foreach (PersistentCall call in button.onClick.persistentCalls) wired.Add(new KeyValuePair<Button, PersistentCall>(button, call));
                });
            }
            return wired;
        }

        static string ArgumentText(PersistentCall call)
        {
            return call.argument == null ? null : System.Convert.ToString(call.argument, CultureInfo.InvariantCulture);
        }

        // type|toggle|slide <Class>.<field> <value>: set the control as a user would; its events
        // fire (an InputField also ends the edit).
        static void Control(string rest, Type kind)
        {
            string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2) throw new CommandError("<Class>.<field> <value>");
            string member;
            MonoBehaviour owner = FindComponent(parts[0], out member);
            FieldInfo field = FindField(owner.GetType(), member);
            object control = field == null ? null : field.GetValue(owner);
            if (control == null || !kind.IsInstanceOfType(control)) throw new CommandError(parts[0] + " is not a " + kind.Name);
            if (!((Selectable)control).interactable) throw new CommandError(parts[0] + " is not interactable");
            Guard(() =>
            {
                if (control is InputField)
                {
                    ((InputField)control).SubmitText(parts[1]);
                }
                else if (control is Toggle)
                {
                    ((Toggle)control).isOn = OnOff(parts[1]);
                }
                else
                {
                    ((Slider)control).value = ParseFloat(parts[1]);
                }
            });
        }

        // tap [object]: a mouse press and release, on the object when named.
        // drag <card> [<over> ...] <target>: press on the card, move the pointer over each named
        // object in turn (a frame each), release over the last.
        static void Pointer(string rest, bool drag)
        {
            string[] names = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (drag ? names.Length < 2 : names.Length > 1) throw new CommandError(drag ? "drag <card> [<over> ...] <target>" : "tap [object]");
            List<GameObject> objects = new List<GameObject>();
            foreach (string name in names) objects.Add(FindObject(name));
            GameObject pressed = objects.Count > 0 ? objects[0] : null;
            if (pressed != null) EngineHost.pointerTarget = pressed.transform;
            // An open dialog's backdrop (its root's Image) covers the table: the UI takes the
            // pointer, as its raycaster would. A tooltip covers only its panel.
            EngineHost.pointerOverUI = OpenDialogs().Exists(d => d.GetComponent<Image>() != null);
            EngineHost.SetMouseButton(true);
            if (pressed != null) SendMouse(pressed, "OnMouseDown");
            Frame();
            for (int i = 1; i < objects.Count; i++)
            {
                EngineHost.pointerTarget = objects[i].transform;
                Frame();
            }
            EngineHost.SetMouseButton(false);
            if (pressed != null) SendMouse(pressed, "OnMouseUp");
            Frame();
            EngineHost.pointerOverUI = false;
        }

        // push <tableId> [text]: a OneSignal notification inviting to that table arrives.
        static void Push(string rest)
        {
            string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) throw new CommandError("push <tableId> [text]");
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tableId"] = int.Parse(parts[0], CultureInfo.InvariantCulture);
            if (!OneSignal.DeliverNotification(data, parts.Length > 1 ? parts[1] : "")) throw new CommandError("OneSignal is not initialised yet");
        }

        static void Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) throw new CommandError("unknown key '" + name + "'");
            EngineHost.PressKey(key);
            Frame();
        }

        static void SendMouse(GameObject go, string message)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = FindMethod(mb.GetType(), message);
                if (m != null) Guard(() => m.Invoke(mb, null));
            }
        }

        // ---- lookups ----

        // "Class.member" or "Class[object].member" (object: its name, or its index among the active
        // objects carrying Class).
        static MonoBehaviour FindComponent(string spec, out string member)
        {
            string cls, which;
            ParseSpec(spec, out cls, out which, out member);
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in Active<MonoBehaviour>())
            {
                if (mb.GetType().Name == cls) found.Add(mb);
            }
            if (found.Count == 0) throw new CommandError("no active " + cls);
            return Pick(found, which, mb => mb.gameObject.name, cls);
        }

        static void ParseSpec(string spec, out string cls, out string which, out string member)
        {
            int dot = spec.LastIndexOf('.');
            if (dot < 0) throw new CommandError("expected <Class>.<name>, got '" + spec + "'");
            member = spec.Substring(dot + 1);
            cls = spec.Substring(0, dot);
            which = null;
            int open = cls.IndexOf('[');
            if (open >= 0 && cls.EndsWith("]"))
            {
                which = cls.Substring(open + 1, cls.Length - open - 2);
                cls = cls.Substring(0, open);
            }
        }

        // The first one, or the one whose object is named which, or the one at index which.
        static T Pick<T>(List<T> found, string which, Func<T, string> name, string cls)
        {
            if (which == null) return found[0];
            foreach (T item in found)
            {
                if (name(item) == which) return item;
            }
            int index;
            if (int.TryParse(which, out index) && index >= 0 && index < found.Count) return found[index];
            throw new CommandError("no active " + cls + " named " + which);
        }

        static List<T> Active<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject root in EngineHost.Roots())
            {
                if (root.activeInHierarchy) list.AddRange(root.GetComponentsInChildren<T>(false));
            }
            return list;
        }

        static GameObject FindObject(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new CommandError("no active object named " + name);
            return go;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Members))
                {
                    if (m.Name == name && m.GetParameters().Length == 0) return m;
                }
            }
            return null;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null) return f;
            }
            throw new CommandError(type.Name + " has no field " + name);
        }

        static bool OnOff(string text)
        {
            string t = text.ToLowerInvariant();
            if (t == "on" || t == "true" || t == "1") return true;
            if (t == "off" || t == "false" || t == "0") return false;
            throw new CommandError("expected on|off, got '" + text + "'");
        }

        static float ParseFloat(string text)
        {
            float f;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new CommandError("expected a number, got '" + text + "'");
            return f;
        }

        // ---- show ----

        static void Show()
        {
            Console.WriteLine("[" + EngineHost.currentScene + "]");
            foreach (GameObject root in EngineHost.Roots()) Walk(root.transform, new Vector2(0, 0), true, ShowItem);

            List<Transform> open = OpenDialogs();
            if (open.Count > 0) Console.WriteLine("Dialogs: " + string.Join(", ", open.ConvertAll(d => d.name)));
            if (GoogleMobileAds.Api.BannerView.isShowing) Console.WriteLine("Ad: banner");
            if (GoogleMobileAds.Api.InterstitialAd.isShowing) Console.WriteLine("Ad: interstitial");
            if (Table.instance != null) ShowTable(Table.instance);
        }

        // The FGR dialogs on screen.
        static List<Transform> OpenDialogs()
        {
            List<Transform> open = new List<Transform>();
            GameObject fgr = GameObject.Find("FGR");
            for (int i = 0; fgr != null && i < fgr.transform.childCount; i++)
            {
                Transform dialog = fgr.transform.GetChild(i);
                if (dialog.gameObject.activeSelf && !Closed(dialog)) open.Add(dialog);
            }
            return open;
        }

        // Visits what is visible, in hierarchy order. at = the summed anchored positions; placed =
        // whether being off the canvas hides it (not inside a scroll view, whose content is
        // reachable by scrolling).
        static void Walk(Transform t, Vector2 at, bool placed, Action<Transform> visit)
        {
            if (!t.gameObject.activeSelf || Collapsed(t)) return;
            RectTransform rt = t as RectTransform;
            if (rt != null) at = new Vector2(at.x + rt.anchoredPosition.x, at.y + rt.anchoredPosition.y);
            if (!placed || (Mathf.Abs(at.x) <= 800 && Mathf.Abs(at.y) <= 450)) visit(t);
            placed = placed && t.GetComponent<ScrollRect>() == null;
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), at, placed, visit);
        }

        // Texts, input fields, named pictures, sliders and the table cloth.
        static void ShowItem(Transform t)
        {
            Text text = t.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) Console.WriteLine(t.name + ": " + text.text.Replace("\n", " / "));
            InputField input = t.GetComponent<InputField>();
            if (input != null) Console.WriteLine(t.name + ": [input] " + input.text);
            Image image = t.GetComponent<Image>();
            if (image != null && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name) && image.color.a > 0.01f) Console.WriteLine(t.name + ": [" + image.sprite.name + "]");
            RawImage raw = t.GetComponent<RawImage>();
            if (raw != null && raw.texture != null && !string.IsNullOrEmpty(raw.texture.name) && raw.color.a > 0.01f) Console.WriteLine(t.name + ": [" + raw.texture.name + "]");
            Slider slider = t.GetComponent<Slider>();
            if (slider != null) Console.WriteLine(t.name + ": [slider] " + slider.value.ToString(CultureInfo.InvariantCulture));
            // The 3D table cloth (a textured plane).
            MeshRenderer mesh = t.GetComponent<MeshRenderer>();
            if (mesh != null && mesh.enabled && mesh.material.mainTexture != null) Console.WriteLine(t.name + ": [" + mesh.material.mainTexture.name + "]");
        }

        // Scaled to nothing (the builders' canvas is 1600x900; panels the code slides away end
        // up off it, which Walk checks).
        static bool Collapsed(Transform t)
        {
            return Mathf.Abs(t.localScale.x) < 0.001f || Mathf.Abs(t.localScale.y) < 0.001f;
        }

        // A dialog whose every part is scaled to nothing (a closed Tooltip stays so).
        static bool Closed(Transform dialog)
        {
            if (Collapsed(dialog)) return true;
            for (int i = 0; i < dialog.childCount; i++)
            {
                if (!Collapsed(dialog.GetChild(i))) return false;
            }
            return dialog.childCount > 0;
        }

        static void ShowTable(Table table)
        {
            Console.WriteLine("Turn: " + (table.activePlayer >= 0 && table.activePlayer < 4 ? "seat " + table.activePlayer + " (" + SeatNames[table.activePlayer] + ")" : "none") + (table.isCardsDealt ? "" : ", dealing"));
            Console.WriteLine("Your hand: " + Cards(table.players[0].hand));
            for (int p = 0; p < table.players.Length; p++)
            {
                Player player = table.players[p];
                List<string> series = new List<string>();
                for (int i = 0; i < table.seriler.childCount; i++)
                {
                    Seri seri = table.seriler.GetChild(i).GetComponent<Seri>();
                    if (seri.seriPlayer == p && seri.per.Count > 0) series.Add(seri.name + " [" + Cards(seri.per) + "]");
                }
                Console.WriteLine("Seat " + p + " (" + SeatNames[p] + "): " + player.hand.Count + " cards, score " + player.getCurrentScore() + (player.burned ? ", burned" : "") + (series.Count > 0 ? ", series " + string.Join(" ", series) : ""));
            }
            List<Card> grave = table.grave.GetComponent<Grave>().grave;
            Console.WriteLine("Grave: " + (grave.Count > 0 ? CardName(grave[grave.Count - 1]) + " on top, " : "") + grave.Count + " cards");
            Console.WriteLine("Deck: " + table.deck.GetComponent<Deck>().deck.Count + " cards");
        }

        static string Cards(List<Card> cards)
        {
            List<string> names = new List<string>();
            foreach (Card c in cards) names.Add(CardName(c));
            return string.Join(" ", names);
        }

        // A joker shows what it stands for.
        static string CardName(Card c)
        {
            return c.isJoker && c.no != 0 ? c.name + "=" + c.suit + c.no : c.name;
        }

        // ---- help ----

        static void Help()
        {
            Console.WriteLine("Commands: wait <s> | click <Class>[<object>].<method> [arg] | type|toggle|slide <Class>.<field> <value> | tap [object] | drag <card> [<over> ...] <target> | key <name> | push <tableId> [text] | show | help | quit");
            // Class.method [arg], with [object] where several objects' buttons call the same.
            List<PersistentCall> calls = WiredButtons().ConvertAll(w => w.Value);
            List<string> buttons = new List<string>();
            foreach (PersistentCall call in calls)
            {
                string cls = call.target.GetType().Name, handler = "." + call.methodName + (call.argument != null ? " " + ArgumentText(call) : "");
                bool several = calls.Exists(c => c.target != call.target && c.target.GetType() == call.target.GetType() && c.methodName == call.methodName && ArgumentText(c) == ArgumentText(call));
                string entry = cls + (several ? "[" + call.target.name + "]" : "") + handler;
                if (!buttons.Contains(entry)) buttons.Add(entry);
            }
            Console.WriteLine("Buttons: " + string.Join(", ", buttons));
            Assembly game = typeof(Splash).Assembly;
            List<string> controls = new List<string>();
            foreach (MonoBehaviour mb in Active<MonoBehaviour>())
            {
                Type type = mb.GetType();
                for (Type t = type; t != null && t.Assembly == game; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Members))
                    {
                        Selectable control = f.GetValue(mb) as Selectable;
                        string verb = control is InputField ? "type " : control is Toggle ? "toggle " : control is Slider ? "slide " : null;
                        if (verb != null && control.interactable && control.gameObject.activeInHierarchy && !controls.Contains(verb + type.Name + "." + f.Name)) controls.Add(verb + type.Name + "." + f.Name);
                    }
                }
            }
            if (controls.Count > 0) Console.WriteLine("Controls: " + string.Join(", ", controls));
        }
    }
}
