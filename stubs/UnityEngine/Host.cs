// Stand-in for the Unity player loop: runs frames over the scene (Start, Update, Invoke timers, OnGUI, deferred
// destruction), turns commands into touches, taps and keys, and prints what the last frame drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> Output = Console.WriteLine;
        internal static bool inFrame;
        static bool ended;
        static List<GUIRecord> last = new List<GUIRecord>();

        // Unity's Script Execution Order: the listed script types get their callbacks before all others, in list order.
        public static List<Type> ExecutionOrder = new List<Type>();

        public static IReadOnlyList<GUIRecord> LastFrame => last;
        public static bool HasQuit => ended || Application.quitRequested;

        public static void Reset(string dataPath, string prefsFolder, int width = 1280, int height = 720)
        {
            foreach (GameObject g in GameObject.scene)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            GameObject.scene.Clear();
            GameObject.doomed.Clear();
            MonoBehaviour.timers.Clear();
            Time.frame = 0;
            ended = Application.quitRequested = inFrame = false;
            Application.dataPath = dataPath;
            PlayerPrefs.Load(prefsFolder);
            Screen.SetSize(width, height);
            Input.BeginFrame(new Touch[0], new KeyCode[0]);
            TouchScreenKeyboard.current = null;
            last = new List<GUIRecord>();
        }

        public static void Frame() => Run(null, null, null);

        public static void Tap(float x, float y)
        {
            Vector2 p = new Vector2(x, Screen.height - y);
            Run(new[] { Finger(p, 0f, 0f, TouchPhase.Began) }, null, new Vector2(x, y));
            Run(new[] { Finger(p, 0f, 0f, TouchPhase.Ended) }, null, null);
            Settle();
        }

        // A control that takes taps (Button, SelectionGrid cell) is preferred over other records with that text.
        public static bool Tap(string label)
        {
            GUIRecord r = last.FirstOrDefault(x => x.text == label && (x.kind == "Button" || x.kind == "SelectionGrid"))
                ?? last.FirstOrDefault(x => x.text == label);
            if (r == null || HasQuit)
            {
                return false;
            }
            Tap(r.rect.x + r.rect.width / 2f, r.rect.y + r.rect.height / 2f);
            return true;
        }

        public static void Drag(float x1, float y1, float x2, float y2)
        {
            float dx = (x2 - x1) / 10f, dy = (y1 - y2) / 10f, h = Screen.height;
            Run(new[] { Finger(new Vector2(x1, h - y1), 0f, 0f, TouchPhase.Began) }, null, null);
            for (int i = 1; i <= 10; i++)
            {
                Run(new[] { Finger(new Vector2(x1 + dx * i, h - y1 + dy * i), dx, dy, TouchPhase.Moved) }, null, null);
            }
            Run(new[] { Finger(new Vector2(x2, h - y2), 0f, 0f, TouchPhase.Ended) }, null, null);
            Settle();
        }

        // Two fingers on a horizontal line through the centre; each moves d/20 a frame for 10 frames.
        public static void Pinch(float d)
        {
            float cx = Screen.width / 2f, cy = Screen.height / 2f, half = 100f + Math.Max(0f, -d / 2f), step = d / 20f;
            for (int i = 0; i <= 11; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == 11 ? TouchPhase.Ended : TouchPhase.Moved;
                float x = half + step * Math.Min(i, 10), move = phase == TouchPhase.Moved ? step : 0f;
                Run(new[] { Finger(new Vector2(cx - x, cy), -move, 0f, phase), Finger(new Vector2(cx + x, cy), move, 0f, phase) }, null, null);
            }
            Settle();
        }

        public static void Key(KeyCode key)
        {
            Run(null, new[] { key }, null);
            Settle();
        }

        public static bool Type(string text) => Answer(k =>
        {
            k.text = text;
            k.done = true;
        });

        public static bool Cancel() => Answer(k => k.wasCanceled = true);

        // Runs frames up to and including the one at the current game time + seconds.
        public static void Wait(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now <= end + 1e-6 && !HasQuit)
            {
                Frame();
            }
        }

        public static void Resize(int width, int height)
        {
            Screen.SetSize(width, height);
            Settle();
        }

        public static void Quit()
        {
            if (ended)
            {
                return;
            }
            ended = Application.quitRequested = true;
            foreach (MonoBehaviour m in Behaviours())
            {
                m.Send("OnApplicationQuit", null);
            }
            PlayerPrefs.Save();
        }

        public static string PrintFrame()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GUIRecord r in last)
            {
                sb.Append(r.kind == "SelectionGrid" ? "SelectionGrid#" + (int)r.value : r.kind);
                sb.Append($" [{N(r.rect.x, 0)} {N(r.rect.y, 0)} {N(r.rect.width, 0)} {N(r.rect.height, 0)}] \"{(r.text ?? "").Replace("\n", "\\n")}\"");
                if (r.kind == "HorizontalSlider")
                {
                    sb.Append($" value={N(r.value)} min={N(r.min)} max={N(r.max)}");
                }
                sb.Append($" style={r.style} color={C(r.color)}");
                sb.Append(r.texture != null ? " texture=" + r.texture + "\n" : "\n");
            }
            foreach (GameObject g in GameObject.scene.Where(g => g.Live))
            {
                foreach (GUITexture t in g.GetComponents<GUITexture>())
                {
                    Rect p = t.pixelInset;
                    sb.Append($"GUITexture {g.name} [{N(p.x, 0)} {N(Screen.height - p.y - p.height, 0)} {N(p.width, 0)} {N(p.height, 0)}] enabled={B(t.enabled)}\n");
                }
            }
            return sb.ToString();
        }

        public static string PrintScene()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject g in GameObject.scene.Where(g => g.Live))
            {
                Renderer r = g.GetComponent<Renderer>();
                if (r != null)
                {
                    sb.Append($"{Path(g.transform)} tag={g.tag} renderer={B(r.enabled)} color={C(r.material.color)}"
                        + $" pos={V(g.transform.position)} rot={V(g.transform.rotation.eulerAngles)}\n");
                }
            }
            Transform cam = Camera.main.transform;
            sb.Append($"camera pos={V(cam.position)} rot={V(cam.rotation.eulerAngles)}\n");
            return sb.ToString();
        }

        // One frame: pending Starts, Update, due Invoke timers, the OnGUI pass, then deferred destruction.
        static void Run(Touch[] touches, KeyCode[] keys, Vector2? tap)
        {
            if (CheckQuit())
            {
                return;
            }
            Input.BeginFrame(touches ?? new Touch[0], keys ?? new KeyCode[0]);
            inFrame = true;
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour m in all.Where(m => m.Live && !m.started).ToList())
            {
                if (m.Live && !m.started)
                {
                    m.started = true;
                    m.Send("Start", null);
                }
            }
            // A behaviour enabled during this Update phase gets its first Update next frame.
            foreach (MonoBehaviour m in all.Where(m => m.Live && m.started).ToList())
            {
                if (m.Live)
                {
                    m.Send("Update", null);
                }
            }
            MonoBehaviour.RunTimers();
            GUI.BeginFrame(tap);
            // Unity calls OnGUI at least twice a frame, once for layout and once for repaint, and
            // again for each input event. Here each behaviour that passes the filter gets a single
            // call. So a control's tap and its drawing both come from that one pass.
            foreach (MonoBehaviour m in Behaviours().Where(m => m.Live && m.started))
            {
                m.Send("OnGUI", null);
            }
            last = new List<GUIRecord>(GUI.records);
            while (GameObject.doomed.Count > 0)
            {
                GameObject g = GameObject.doomed[0];
                GameObject.doomed.RemoveAt(0);
                g.Kill();
            }
            inFrame = false;
            Time.frame++;
            CheckQuit();
        }

        static bool CheckQuit()
        {
            if (Application.quitRequested)
            {
                Quit();
            }
            return ended;
        }

        // The open keyboard gets the user's answer, then frames run; false when no keyboard is open.
        static bool Answer(Action<TouchScreenKeyboard> answer)
        {
            TouchScreenKeyboard k = TouchScreenKeyboard.current;
            if (HasQuit || k == null || k.done || k.wasCanceled)
            {
                return false;
            }
            answer(k);
            Frame();
            Settle();
            return true;
        }

        static void Settle()
        {
            Frame();
            Frame();
        }

        static List<MonoBehaviour> Behaviours() => Ordered(GameObject.scene.SelectMany(g => g.components)).ToList();

        internal static IEnumerable<MonoBehaviour> Ordered(IEnumerable<Component> components)
            => components.OfType<MonoBehaviour>().OrderBy(m => ExecutionOrder.Contains(m.GetType()) ? ExecutionOrder.IndexOf(m.GetType()) : ExecutionOrder.Count);

        static Touch Finger(Vector2 position, float dx, float dy, TouchPhase phase)
            => new Touch { position = position, deltaPosition = new Vector2(dx, dy), phase = phase };

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        static string N(float v, int decimals = 2) => (Math.Round(v, decimals) == 0 ? 0f : v).ToString("F" + decimals, CultureInfo.InvariantCulture);

        static string C(Color c) => $"{N(c.r)},{N(c.g)},{N(c.b)},{N(c.a)}";

        static string V(Vector3 v) => $"({N(v.x)}, {N(v.y)}, {N(v.z)})";

        static string B(bool b) => b ? "true" : "false";
    }
}
