// The user's hands and eyes: the host's commands (screen, tap, hold, type, toggle, pick, drag (one or two fingers), goto,
// heading, wait, focus, quit), run between frames. Tests drive the game through the same commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EngineHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using CYVANO.Common.Components;

namespace Host
{
    /// <summary>
    /// Turns text command lines into simulated input on the running game and reports what is on
    /// screen. Run splits a line and resolves a slash path to an active object through Lookup and
    /// Find. It then calls pointer handlers, sets a UI control's value, fills InputState touches or
    /// moves the Device, and advances the game through the frame action it was given. Screen walks
    /// every active root and prints each page with the texts, buttons and controls it shows, using
    /// the paths Find accepts, with [k] marking repeated sibling names. Missing words, bad numbers
    /// and unknown paths come back as answer text.
    /// </summary>
    public class HostCommands
    {
        /// <summary>
        /// Advances the game by one frame; commands that act on the game call it after acting, so
        /// the game sees the change before the answer.
        /// </summary>
        private readonly Action frame;

        public HostCommands(Action frame)
        {
            this.frame = frame;
        }

        /// <summary>Runs one command line; answers its output ("" for none), or null for quit.</summary>
        public string Run(string line)
        {
            // Runs of spaces collapse, so words are the command and its arguments; a blank line
            // answers empty output.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string[] rest;
            try
            {
                switch (words[0])
                {
                    case "screen": return Screen();
                    case "tap": return Tap(Target(words, out rest));
                    // hold takes the path, then seconds, then an optional away; e.g. hold A/B 2
                    // away holds for two seconds and slides off before lifting.
                    case "hold": return Hold(Target(words, out rest), Number(rest[0]), rest.Length > 1 && rest[1] == "away");
                    // The words after the path are joined with single spaces, so repeated spaces
                    // inside the typed text are lost.
                    case "type": return Type(Target(words, out rest), string.Join(" ", rest));
                    case "toggle": return Toggle(Target(words, out rest));
                    case "pick": return Pick(Target(words, out rest), Number(rest[0]));
                    // Five words are one finger (the command plus four numbers) and nine are two;
                    // any other count answers the usage text instead of dragging.
                    case "drag": return words.Length != 5 && words.Length != 9 ? "drag takes 4 or 8 numbers" : Drag(words.Skip(1).Select(Number).ToArray());
                    // Waiting one frame time runs a single frame, so the game sees the new
                    // location before the answer.
                    case "goto": Device.location = new Vector2(Number(words[1]), Number(words[2])); return Wait(Player.FrameTime);
                    case "heading": Device.heading = Number(words[1]); return Wait(Player.FrameTime);
                    case "wait": return Wait(Number(words[1]));
                    case "focus": Player.SetFocus(words[1] == "on"); return Wait(Player.FrameTime);
                    // null is the quit signal, distinct from the empty answer of commands with no
                    // output.
                    case "quit": return null;
                    default: return "unknown command: " + words[0];
                }
            }
            catch (IndexOutOfRangeException)
            {
                // A word missing at rest[0] or words[1] surfaces here; e.g. tap with no path fails
                // inside Lookup at words[1].
                return "missing argument: " + line;
            }
            catch (FormatException)
            {
                return "not a number: " + line;
            }
            catch (ArgumentException e)
            {
                // Path failures from Find, Target and the control lookups throw ArgumentException,
                // whose message becomes the answer.
                return e.Message;
            }
        }

        private static float Number(string word)
        {
            // The invariant culture makes a dot the decimal mark whatever the machine's locale, so
            // 1.5 parses the same everywhere.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private string Wait(float seconds)
        {
            // Frames run while the elapsed count is below seconds, so the count rounds up: with a
            // frame time of 0.1, wait 0.25 runs three frames, and zero or less runs none.
            for (float t = 0; t < seconds; t += Player.FrameTime) frame();
            return "";
        }

        /// <summary>The object at the PATH after the command word, if it is shown: a hand reaches nothing else.</summary>
        private static GameObject Target(string[] words, out string[] rest)
        {
            GameObject found = Lookup(words, out rest);
            // An object that exists but is inactive gives a not shown error naming its printed
            // path.
            return found.activeInHierarchy ? found : throw new ArgumentException("not shown: " + PathOf(found.transform));
        }

        /// <summary>Names may hold spaces, so the longest run of words naming an object.</summary>
        private static GameObject Lookup(string[] words, out string[] rest)
        {
            // Tries the longest run of words first and shortens it until Find succeeds; e.g. for
            // pick A/Horizontal Scroll Snap 2, the four-word run fails, the three-word path is
            // found and rest is the single word 2.
            for (int n = words.Length - 1; n > 1; n--)
            {
                try
                {
                    GameObject found = Find(string.Join(" ", words, 1, n));
                    rest = words.Skip(1 + n).ToArray();
                    return found;
                }
                catch (ArgumentException) { }
            }
            // The loop stops before n reaches 1, so the single-word path is tried here, and its
            // failure is what escapes.
            rest = words.Skip(2).ToArray();
            return Find(words[1]);
        }

        /// <summary>The object at PATH ("Root/Child/..."), looked up without creating anything.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            // The walk starts from the player's root objects, and each level then narrows to the
            // children of the match.
            IEnumerable<Transform> level = Player.RootObjects().Select(go => go.transform);
            Transform found = null;
            foreach (string part in names)
            {
                // "NAME[k]": the k-th of the siblings named NAME (as screen prints repeated names).
                Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
                string name = m.Success ? m.Groups[1].Value : part;
                // An index picks the k-th same-named sibling in child order, counting from 0;
                // without one, an active match is preferred over inactive ones of the same name.
                found = m.Success ? level.Where(t => t.name == name).ElementAtOrDefault(int.Parse(m.Groups[2].Value))
                    : level.Where(t => t.name == name).OrderBy(t => t.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
                // Throwing rather than returning null lets Lookup treat a failed path as a cue to
                // try fewer words.
                if (found == null) throw new ArgumentException("no object at " + path);
                level = Children(found);
            }
            return found.gameObject;
        }

        /// <summary>The component if the object has one (GetComponent would add it to a scene object).</summary>
        private static T Get<T>(GameObject go) where T : class
        {
            // OfType also matches interfaces and base classes, so Get<Page> finds a component of
            // any type derived from Page.
            return go.GetComponents<Component>().OfType<T>().FirstOrDefault();
        }

        private static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }

        private static string PathOf(Transform t)
        {
            if (t.parent == null) return t.name;
            // k is the object's place among same-named siblings; the first prints with no index,
            // so a lone name never carries [0].
            int k = Children(t.parent).Where(c => c.name == t.name).ToList().IndexOf(t);
            return PathOf(t.parent) + "/" + t.name + (k > 0 ? "[" + k + "]" : "");
        }

        private static void Send<T>(GameObject target, Action<T, PointerEventData> call) where T : class
        {
            // Starts at the target and climbs parents until an object has handlers of T, calls all
            // of them with one shared event and stops; if no object has a handler, nothing is
            // sent.
            var data = new PointerEventData(EventSystem.current);
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.GetComponents<Component>().OfType<T>().ToArray();
                if (handlers.Length == 0) continue;
                foreach (T handler in handlers) call(handler, data);
                return;
            }
        }

        private string Tap(GameObject target)
        {
            // A frame between down and up lets the game see the press before the release and
            // click, and a second frame lets it react to the click.
            Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d));
            frame();
            Send<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d));
            Send<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d));
            frame();
            return "";
        }

        /// <summary>Pointer down, frames, pointer up; "away": the finger slides off the object before it lifts.</summary>
        private string Hold(GameObject target, float seconds, bool away)
        {
            Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d));
            Wait(seconds);
            // Exit is sent before up, so the object sees the finger leave before it lifts.
            if (away) Send<IPointerExitHandler>(target, (h, d) => h.OnPointerExit(d));
            Send<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d));
            frame();
            return "";
        }

        private string Type(GameObject target, string text)
        {
            InputField input = Get<InputField>(target) ?? throw new ArgumentException("no input at " + PathOf(target.transform));
            input.text = text;
            // Setting text does not fire onEndEdit, so the event is invoked by hand with the same
            // string.
            input.onEndEdit.Invoke(text);
            frame();
            return "";
        }

        private string Toggle(GameObject target)
        {
            UnityEngine.UI.Toggle toggle = Get<UnityEngine.UI.Toggle>(target) ?? throw new ArgumentException("no toggle at " + PathOf(target.transform));
            // Flips the current state rather than setting one, so toggling twice returns to the
            // start.
            toggle.isOn = !toggle.isOn;
            frame();
            return "";
        }

        private string Pick(GameObject target, float n)
        {
            Dropdown dropdown = Get<Dropdown>(target);
            HorizontalScrollSnap snap = Get<HorizontalScrollSnap>(target);
            Slider slider = Get<Slider>(target);
            // Controls are tried in this order: dropdown, scroll snap, slider. The first two take
            // n truncated to an int, e.g. 2.7 picks 2, while a slider takes n as it is.
            if (dropdown != null) dropdown.value = (int)n;
            else if (snap != null) snap.ChangePage((int)n);
            else if (slider != null) slider.value = n;
            else throw new ArgumentException("no dropdown, scroll snap or slider at " + PathOf(target.transform));
            frame();
            return "";
        }

        /// <summary>Touches moved across the screen over 10 frames: from (w[0],w[1]) to (w[2],w[3]), a second finger from (w[4],w[5]) to (w[6],w[7]).</summary>
        private string Drag(float[] w)
        {
            // Eleven steps, i from 0 to 10: Began at 0, Moved in between, Ended at 10; e.g. a
            // finger from (0,0) to (100,0) is at (30,0) with delta (10,0) at step 3.
            for (int i = 0; i <= 10; i++)
            {
                InputState.touches.Clear();
                // Each group of four numbers is one finger, with fingerId 0 for the first and 1
                // for the second.
                for (int f = 0; f + 3 < w.Length; f += 4)
                {
                    InputState.touches.Add(new Touch
                    {
                        fingerId = f / 4,
                        position = new Vector2(w[f] + (w[f + 2] - w[f]) * i / 10f, w[f + 1] + (w[f + 3] - w[f + 1]) * i / 10f),
                        deltaPosition = i == 0 ? Vector2.zero : new Vector2((w[f + 2] - w[f]) / 10f, (w[f + 3] - w[f + 1]) / 10f),
                        phase = i == 0 ? TouchPhase.Began : i == 10 ? TouchPhase.Ended : TouchPhase.Moved
                    });
                }
                frame();
            }
            // A last frame runs with the touch list empty, so the game's next frame sees no
            // touches.
            InputState.touches.Clear();
            frame();
            return "";
        }

        /// <summary>Every active page and, under it, what it shows; what shows outside pages comes under its root.</summary>
        public static string Screen()
        {
            // Sections keep their order: one for each active root, plus one for each page Describe
            // meets, each filled as the walk goes.
            var sections = new List<KeyValuePair<string, StringBuilder>>();
            foreach (GameObject root in Player.RootObjects().Where(go => go.activeInHierarchy).ToList())
            {
                var section = new StringBuilder();
                sections.Add(new KeyValuePair<string, StringBuilder>("root " + root.name, section));
                Describe(root.transform, section, sections);
            }
            // Root sections with nothing printed are dropped, but a page section stays even when
            // empty, so an empty page still shows its heading.
            string screen = string.Concat(sections.Where(s => s.Value.Length > 0 || s.Key.StartsWith("page"))
                .Select(s => s.Key + "\n" + s.Value)).TrimEnd();
            return screen.Length > 0 ? screen : "(nothing shown)";
        }

        private static void Describe(Transform t, StringBuilder section, List<KeyValuePair<string, StringBuilder>> sections)
        {
            // An inactive or zero-scaled object hides its whole subtree, as does a CanvasGroup at
            // alpha 0 or below.
            if (!t.gameObject.activeInHierarchy || t.localScale == Vector3.zero) return;
            CanvasGroup group = Get<CanvasGroup>(t.gameObject);
            if (group != null && group.alpha <= 0f) return;
            Page page = Get<Page>(t.gameObject);
            if (page != null)
            {
                // A page opens a new section; because section is a parameter, the caller's later
                // siblings keep writing to the caller's section once this subtree returns.
                section = new StringBuilder();
                sections.Add(new KeyValuePair<string, StringBuilder>("page " + PathOf(t) + " (" + page.GetType().Name + ")", section));
            }
            foreach (Component c in t.GetComponents<Component>())
            {
                string line = Element(c, PathOf(t));
                if (line != null) section.Append("  " + line + "\n");
            }
            foreach (Transform child in Children(t).ToList()) Describe(child, section, sections);
        }

        private static string Element(Component c, string path)
        {
            switch (c)
            {
                // Each component gives at most one line, so an object with a Text and a Button
                // prints two lines. Button and Toggle are matched before IPointerClickHandler, so
                // only click handlers not matched above print as tappable, and an empty Text
                // prints nothing.
                case Text t when !string.IsNullOrEmpty(t.text): return "text " + path + ": \"" + t.text.Replace("\n", "\\n") + "\"";
                case Button b: return "button " + path + (b.interactable ? "" : " (off)");
                case InputField i: return "input " + path + ": \"" + i.text + "\"" + (i.interactable ? "" : " (off)");
                case UnityEngine.UI.Toggle g: return "toggle " + path + ": " + (g.isOn ? "on" : "off") + (g.interactable ? "" : " (off)");
                case Dropdown d: return "dropdown " + path + ": " + d.value + " [" + string.Join("|", d.options.Select(o => o.text)) + "]" + (d.interactable ? "" : " (off)");
                case Slider s: return "slider " + path + ": " + s.value.ToString("0.##", CultureInfo.InvariantCulture);
                case HorizontalScrollSnap h: return "pages " + path + ": " + h.CurrentPage;
                case IPointerClickHandler _: return "tappable " + path;
                default: return null;
            }
        }
    }
}
