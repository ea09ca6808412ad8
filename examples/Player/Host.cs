/*
 * Runs the game without Unity's player, driven one text command at a time. The constructor resets
 * Engine, gives it the output and the PlayerPrefs file, optionally seeds Random, registers the
 * scenes, loads SplashScreen and runs one frame. Execute splits a line into words and sends it to
 * a touch, slider, back, wait, show or quit action; back, and touches or slides on a found object,
 * then run one frame. Find resolves a slash path over every object under Engine.Roots for the
 * touch and slide commands, and Show walks the same roots to print what is visible. After each
 * command a set Engine.Quit saves PlayerPrefs and prints quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TouchScript;
using TouchScript.Gestures;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.TorvotorGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays Unity's part for the game: starts it, runs its frames, delivers touches and the back key
    /// and shows the screen as text. Program and the tests drive it with the same commands.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Receives every command result and error, and Engine.Out is set to the same writer, so
        /// the engine's messages appear in the same stream.
        /// </summary>
        private readonly TextWriter output;

        public Host(string prefsFile, int? seed, TextWriter output)
        {
            this.output = output;
            // Engine is used through static members, so these settings are shared and the most
            // recently constructed Host's output and prefs file are the ones in effect.
            Engine.Reset();
            Engine.Out = output;
            PlayerPrefs.FilePath = prefsFile;
            // With a seed, a run can reproduce the same Random values; without one, Random keeps
            // its own initial state.
            if (seed.HasValue)
            {
                UnityEngine.Random.InitState(seed.Value);
            }
            Scenes.Register();
            SceneManager.LoadScene("SplashScreen");
            Engine.Frame();
        }

        /// <summary>
        /// Program's read loop stops once this turns false, whether quit was typed or the game set
        /// Engine.Quit itself.
        /// </summary>
        public bool Running
        {
            get { return !Engine.Quit; }
        }

        /// <summary>Runs one command line; false once the game has ended.</summary>
        public bool Execute(string line)
        {
            // Null separators split on any whitespace and empty entries are dropped, so "tap   A"
            // gives two words and a blank line gives none, running no frame.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Running;
            }
            switch (words[0])
            {
                case "show":
                    output.Write(Show());
                    break;
                // The when guards send a wrong word count or an unparsable number to default, so
                // "pan X" or "wait abc" prints unknown command.
                case "tap" when words.Length == 2:
                    Touch(words[1], go => Touches.Tap(go));
                    break;
                case "pan" when words.Length == 3 && Number(words[2], out float dx):
                    Touch(words[1], go => Touches.Pan(go, dx));
                    break;
                case "slide" when words.Length == 3 && Number(words[2], out float value):
                    Slide(words[1], value);
                    break;
                case "back":
                    Engine.Back();
                    Engine.Frame();
                    break;
                // Unlike the other actions, wait adds no extra frame here; the seconds go straight
                // to Engine.Wait.
                case "wait" when words.Length == 2 && Number(words[1], out float seconds):
                    Engine.Wait(seconds);
                    break;
                case "quit":
                    Engine.Quit = true;
                    break;
                default:
                    output.WriteLine("unknown command: " + line.Trim());
                    break;
            }
            // Checked after every command, not only quit, so a quit the game sets during a frame
            // also saves PlayerPrefs and prints quit.
            if (Engine.Quit)
            {
                PlayerPrefs.Save();
                output.WriteLine("quit");
            }
            return Running;
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse on any machine locale; "0,5" fails because
        /// NumberStyles.Float allows no group separators.
        /// </summary>
        private static bool Number(string word, out float number)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// Find prints its own message for a missing object, so "no touch on" means the object was
        /// found but Touches refused it; a frame runs either way.
        /// </summary>
        private void Touch(string path, Func<GameObject, bool> touch)
        {
            GameObject target = Find(path);
            if (target != null && !touch(target))
            {
                output.WriteLine("no touch on " + path);
            }
            Engine.Frame();
        }

        private void Slide(string path, float value)
        {
            // A missing object, one without a Slider, or an inactive one all print no slider and
            // return before any frame runs.
            Slider slider = Find(path)?.GetComponent<Slider>();
            if (slider == null || !slider.gameObject.activeInHierarchy)
            {
                output.WriteLine("no slider " + path);
                return;
            }
            slider.value = value;
            Engine.Frame();
        }

        /// <summary>
        /// The object at a path from the scene root, or the one live object whose path ends so;
        /// PATH#N picks the N-th of several such objects.
        /// </summary>
        public GameObject Find(string path)
        {
            // "Button#2" gives wanted "Button" and number 2; "#2" (hash at 0) and "A#x" (not a
            // number) are searched literally; "Button#0" strips the suffix but picks nothing.
            int hash = path.LastIndexOf('#');
            int number = 0;
            string wanted = hash > 0 && int.TryParse(path.Substring(hash + 1), out number) ? path.Substring(0, hash) : path;
            // Inactive objects are included, so an exact path can still reach a hidden object.
            List<Transform> all = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).ToList();
            List<Transform> matches = all.Where(t => PathOf(t) == wanted).ToList();
            if (matches.Count == 0)
            {
                // The suffix match needs the leading slash, so "Text" matches "Canvas/Text" but
                // not "Canvas/MyText"; roots can only match exactly.
                matches = all.Where(t => PathOf(t).EndsWith("/" + wanted)).ToList();
            }
            // Inactive objects are dropped only when there are several matches; a single inactive
            // match is kept, and if all are inactive the result is no object.
            if (matches.Count > 1)
            {
                matches = matches.Where(t => t.gameObject.activeInHierarchy).ToList();
            }
            if (number > 0)
            {
                // N is 1-based over what is left after the active filter, in hierarchy order; an N
                // past the end leaves no match.
                matches = matches.Skip(number - 1).Take(1).ToList();
            }
            if (matches.Count != 1)
            {
                output.WriteLine((matches.Count == 0 ? "no object " : "more than one object ") + path);
                return null;
            }
            return matches[0].gameObject;
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
        }

        /// <summary>The active scene, then each active object that shows something or takes a touch.</summary>
        public string Show()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("scene " + SceneManager.GetActiveScene().name);
            foreach (GameObject root in Engine.Roots())
            {
                // Without includeInactive only active objects are listed, unlike Find.
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    // An object scaled to nothing on either axis is not listed, the same test
                    // Touches.TakesTouch uses.
                    if (t.lossyScale.x == 0f || t.lossyScale.y == 0f)
                    {
                        continue;
                    }
                    string shown = Describe(t.gameObject);
                    if (shown.Length > 0)
                    {
                        text.AppendLine("  " + PathOf(t) + shown);
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Appends parts in a fixed order (text, slider, toggle, tap, stars, note); an empty result
        /// makes Show leave the object out.
        /// </summary>
        private static string Describe(GameObject go)
        {
            StringBuilder text = new StringBuilder();
            Text label = go.GetComponent<Text>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                // Newlines become spaces so each object stays on one output line.
                text.Append(" \"" + label.text.Replace("\n", " ") + "\"");
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                // "0.##" prints 0.5 as "0.5", 1 as "1" and 0.333 as "0.33".
                text.Append(" slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            UIStateButton toggle = go.GetComponent<UIStateButton>();
            if (toggle != null)
            {
                // The state comes from whether the child named On is itself active, not from the
                // component.
                text.Append(toggle.transform.Find("On").gameObject.activeSelf ? " [on]" : " [off]");
            }
            UIBaseButton button = go.GetComponent<UIBaseButton>();
            // Marked tappable only when touch would reach it, some gesture on it is enabled, and
            // any UIBaseButton on it is enabled.
            if (Touches.TakesTouch(go) && go.GetComponents<Gesture>().Any(g => g.enabled) && (button == null || button.enabled))
            {
                text.Append(button != null ? " (tap: " + button.buttonClickAction + ")" : " (tap)");
            }
            if (go.GetComponent<StarsAnimation>() != null)
            {
                SpriteRenderer[] stars = go.GetComponentsInChildren<SpriteRenderer>();
                // Only stars with alpha exactly 1 count as lit: three renderers with two opaque
                // print "stars 2 of 3".
                text.Append(" stars " + stars.Count(star => star.color.a == 1f) + " of " + stars.Length);
            }
            NoteObject note = go.GetComponent<NoteObject>();
            if (note != null && note.drum != null && note.drum.Button != null)
            {
                // The world y offset from the drum button's target, positive above it: note at
                // 3.25, target at 1 gives "distance 2.25".
                float distance = go.transform.position.y - note.drum.Button.TargetObject.transform.position.y;
                text.Append(" note on " + note.drum.Button.name + " distance " + distance.ToString("0.00", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }
    }
}
