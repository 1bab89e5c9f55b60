// Stand-in for Unity's player loop and the person at the keyboard: runs frames and the input script.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();

        internal static void Register(MonoBehaviour b) { s_Behaviours.Add(b); }
        internal static void Unregister(MonoBehaviour b) { s_Behaviours.Remove(b); }
        internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }

        internal static void Clear() { s_Behaviours.Clear(); s_DestroyQueue.Clear(); }

        static bool Live(MonoBehaviour b) { return !b.m_Destroyed && b.m_EnableSent; }

        static void Send(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour b in all)
            {
                if (!Live(b)) continue;
                b.EnsureStarted();
                if (Live(b)) Messages.Call(b, message);
            }
        }

        internal static void RunFrame()
        {
            Time.s_FrameCount++;
            Time.s_Time += Time.deltaTime;

            foreach (MonoBehaviour b in s_Behaviours.ToArray()) b.EnsureStarted();

            // With deltaTime and fixedDeltaTime both fixed at 1/60 s, this loop normally runs one
            // FixedUpdate a frame. In Unity the count changes from frame to frame with the real
            // frame time.
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Send(s_Behaviours.ToArray(), "FixedUpdate");
                Physics.InternalFixedStep();
            }

            Send(s_Behaviours.ToArray(), "Update");

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                foreach (Coroutine c in b.m_Coroutines.ToArray())
                    if (!c.m_Done && c.m_StartFrame != Time.frameCount && !b.m_Destroyed) c.Step();

            Animation.InternalAdvanceAll(Time.deltaTime);
            ParticleSystem.InternalAdvanceAll(Time.deltaTime);

            Send(s_Behaviours.ToArray(), "LateUpdate");

            IMGUI.BeginFrame();
            MonoBehaviour[] withGui = s_Behaviours.Where(b => Messages.Has(b, "OnGUI")).ToArray();
            // OnGUI gets only a Layout pass and a Repaint pass here. Unity also calls it for each
            // mouse and keyboard event, so code that checks Event.current for clicks or key
            // presses never sees them in this stub.
            foreach (EventType t in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event { type = t };
                foreach (MonoBehaviour b in withGui)
                {
                    IMGUI.BeginBehaviour();
                    Send(new[] { b }, "OnGUI");
                }
            }
            Event.current = null;
            IMGUI.EndFrame();

            while (s_DestroyQueue.Count > 0)
            {
                Object[] queued = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in queued) if (!o.m_Destroyed) o.InternalDestroyNow();
            }
        }
    }

    public static class EngineHost
    {
        static TextWriter s_Output;
        // Where Debug lines and `screen` dumps go; Console.Out unless set.
        public static TextWriter Output { get { return s_Output ?? Console.Out; } set { s_Output = value; } }
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) go.InternalDestroyNow();
            foreach (GameObject go in GameObject.s_All.ToArray()) go.InternalDestroyNow();
            GameObject.s_All.Clear();
            Object.InternalResetAll();
            PlayerLoop.Clear();
            Input.Clear();
            Time.s_Time = Time.s_FixedTime = 0;
            Time.s_FrameCount = 0;
            Random.InitState(0);
            IMGUI.BeginFrame();
            IMGUI.EndFrame();
            Resources.ClearCache();
            ProjectSettings.Reload();
            Application.s_QuitRequested = false;
        }

        public static void Frame() { PlayerLoop.RunFrame(); }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Run(TextReader script)
        {
            string line;
            while (!QuitRequested && (line = script.ReadLine()) != null) Execute(line);
        }

        // One input-script command: wait N, press NAME, hold NAME N, click X Y, altclick X Y, mouse X Y, screen.
        public static void Execute(string scriptLine)
        {
            string line = scriptLine ?? "";
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            try
            {
                switch (w[0].ToLowerInvariant())
                {
                    case "wait": RunFrames(Int(w[1])); return;
                    case "press": Hold(w[1], 1); return;
                    case "hold": Hold(w[1], Int(w[2])); return;
                    case "click": Click(0, w); return;
                    case "altclick": Click(1, w); return;
                    case "mouse": Input.s_MousePosition = new Vector3(Float(w[1]), Float(w[2]), 0); return;
                    case "screen":
                        string dump = IMGUI.Dump() ?? "";
                        if (dump.Length > 0 && !dump.EndsWith("\n")) dump += "\n";
                        Output.Write(dump);
                        return;
                }
            }
            catch (IndexOutOfRangeException) { }
            catch (FormatException) { }
            Debug.LogError("Input script: cannot read '" + scriptLine.Trim() + "'");
        }

        static int Int(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        static void Hold(string name, int frames)
        {
            Input.s_Held.Add(name);
            Input.s_Down.Add(name);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
                Input.s_Down.Clear();
            }
            Input.s_Down.Clear();
            Input.s_Held.Remove(name);
            RunFrames(1);
        }

        static void Click(int button, string[] w)
        {
            Input.s_MousePosition = new Vector3(Float(w[1]), Float(w[2]), 0);
            Input.s_MouseDown[button] = true;
            RunFrames(1);
            Input.s_MouseDown[button] = false;
            RunFrames(1);
        }
    }
}
