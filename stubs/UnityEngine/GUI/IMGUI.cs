// Stand-in for Unity's IMGUI internals: records what GUI calls draw per frame, for `screen` dumps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Records every GUI.Label/Box/Button/DrawTexture, Graphics.DrawTexture and GUILayout
    /// Label/Button of the Repaint pass, with its screen rect (group offsets, then GUI.matrix,
    /// applied; pixels, origin top-left), text, colour and texture name. Elements lying entirely
    /// outside the open groups' clip rect are skipped. Dump line format (numbers invariant,
    /// rect = x, y, width x height):
    ///   Label   (   100,    20,   300 x    24) "Start New Game" color=(1.00,1.00,1.00,1.00)
    ///   Box     (     0,     0,   200 x   100) tex=Frame color=(1.00,1.00,1.00,1.00)
    ///   Button  (    10,    10,    80 x    30) "Back" tex=Btn color=(...) [clicked]
    ///   Texture (     0,     0,  1280 x   720) tex=1x1White color=(...) uv=(0,0,0.5,1) mat=Fade
    /// </summary>
    internal static class IMGUI
    {
        internal enum Kind { Label, Box, Button }

        private struct Group
        {
            public float OffsetX, OffsetY, Width, Height;
            public float ClipX0, ClipY0, ClipX1, ClipY1;
        }

        private static List<string> s_Current = new List<string>();
        private static List<string> s_Last = new List<string>();
        private static readonly Stack<Group> s_Groups = new Stack<Group>();
        private static bool s_ClickUsed;
        private static float s_LayoutY;

        /// <summary>Clears the current frame's records and the click state.</summary>
        internal static void BeginFrame()
        {
            s_Current.Clear();
            s_ClickUsed = false;
            BeginPass();
        }

        /// <summary>The current frame becomes the last finished frame (what Dump shows).</summary>
        internal static void EndFrame()
        {
            var t = s_Last;
            s_Last = s_Current;
            s_Current = t;
            s_Current.Clear();
        }

        internal static string Dump()
        {
            return string.Join("\n", s_Last);
        }

        /// <summary>Start of a GUI pass: groups closed, layout cursor at top, identity matrix, white colour.</summary>
        internal static void BeginPass()
        {
            s_Groups.Clear();
            s_LayoutY = 0f;
            GUI.matrix = Matrix4x4.identity;
            GUI.color = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>Before each behaviour's OnGUI: its GUILayout starts at the top, as in Unity.</summary>
        internal static void BeginBehaviour()
        {
            s_LayoutY = 0f;
        }

        private static bool IsRepaint
        {
            get { return Event.current != null && Event.current.type == EventType.Repaint; }
        }

        /// <summary>The scripted pointer in GUI space (origin top-left).</summary>
        internal static Vector2 MouseGUIPoint()
        {
            Vector3 m = Input.mousePosition;
            return new Vector2(m.x, Screen.height - m.y);
        }

        // ---- groups -------------------------------------------------------------------------

        internal static void BeginGroup(Rect position, GUIStyle style)
        {
            if (style != null && style.normal.background != null)
            {
                Draw(Kind.Box, position, GUIContent.none, style);
            }
            float x = position.x, y = position.y, w = position.width, h = position.height;
            var g = new Group { Width = w, Height = h };
            if (s_Groups.Count > 0)
            {
                Group p = s_Groups.Peek();
                x += p.OffsetX;
                y += p.OffsetY;
                g.ClipX0 = Math.Max(x, p.ClipX0);
                g.ClipY0 = Math.Max(y, p.ClipY0);
                g.ClipX1 = Math.Min(x + w, p.ClipX1);
                g.ClipY1 = Math.Min(y + h, p.ClipY1);
            }
            else
            {
                g.ClipX0 = x;
                g.ClipY0 = y;
                g.ClipX1 = x + w;
                g.ClipY1 = y + h;
            }
            g.OffsetX = x;
            g.OffsetY = y;
            s_Groups.Push(g);
        }

        internal static void EndGroup()
        {
            if (s_Groups.Count > 0) s_Groups.Pop();
            else Debug.LogError("GUI.EndGroup without a matching BeginGroup.");
        }

        // ---- layout -------------------------------------------------------------------------

        internal static Rect NextLayoutRow(GUIContent content, GUIStyle style)
        {
            float width = s_Groups.Count > 0 ? s_Groups.Peek().Width : Screen.width;
            float height = style.CalcHeight(content, width);
            var r = new Rect(0f, s_LayoutY, width, height);
            s_LayoutY += height;
            return r;
        }

        // ---- placing and recording ----------------------------------------------------------

        /// <summary>Absolute screen rect of a GUI-space rect, and whether any of it is visible;
        /// 'visible' is the part inside the group clip, also in screen space.</summary>
        private static bool Place(Rect local, out Rect abs, out Rect visible)
        {
            float x = local.x, y = local.y, w = local.width, h = local.height;
            float vx0, vy0, vx1, vy1;
            bool shown = true;
            if (s_Groups.Count > 0)
            {
                Group g = s_Groups.Peek();
                x += g.OffsetX;
                y += g.OffsetY;
                shown = !(x >= g.ClipX1 || x + w <= g.ClipX0 || y >= g.ClipY1 || y + h <= g.ClipY0);
                vx0 = Math.Max(x, g.ClipX0); vy0 = Math.Max(y, g.ClipY0);
                vx1 = Math.Min(x + w, g.ClipX1); vy1 = Math.Min(y + h, g.ClipY1);
            }
            else
            {
                vx0 = x; vy0 = y; vx1 = x + w; vy1 = y + h;
            }
            abs = Transform(x, y, x + w, y + h);
            visible = Transform(vx0, vy0, vx1, vy1);
            return shown;
        }

        private static Rect Transform(float x0, float y0, float x1, float y1)
        {
            Matrix4x4 m = GUI.matrix;
            Vector3 a = m.MultiplyPoint3x4(new Vector3(x0, y0, 0f));
            Vector3 b = m.MultiplyPoint3x4(new Vector3(x1, y0, 0f));
            Vector3 c = m.MultiplyPoint3x4(new Vector3(x0, y1, 0f));
            Vector3 d = m.MultiplyPoint3x4(new Vector3(x1, y1, 0f));
            float minX = Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x));
            float maxX = Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x));
            float minY = Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y));
            float maxY = Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y));
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>Label, Box or Button. Returns true for a Button hit by this frame's click.</summary>
        internal static bool Draw(Kind kind, Rect position, GUIContent content, GUIStyle style)
        {
            if (!IsRepaint) return false;
            Rect abs, visible;
            if (!Place(position, out abs, out visible)) return false;

            bool clicked = false;
            if (kind == Kind.Button && !s_ClickUsed && Input.GetMouseButtonDown(0))
            {
                Vector2 p = MouseGUIPoint();
                if (p.x >= visible.x && p.x < visible.x + visible.width && p.y >= visible.y && p.y < visible.y + visible.height)
                {
                    clicked = true;
                    s_ClickUsed = true;
                }
            }

            var sb = new StringBuilder();
            sb.Append(kind.ToString().PadRight(8)).Append(FormatRect(abs));
            string text = content == null ? null : content.text;
            if (!string.IsNullOrEmpty(text) || kind == Kind.Label) sb.Append(' ').Append(Quote(text));
            Color tint = GUI.color;
            if (kind == Kind.Label)
            {
                tint = Mul(tint, style.normal.textColor);
            }
            else if (style.normal.background != null)
            {
                sb.Append(" tex=").Append(style.normal.background.name);
            }
            sb.Append(" color=").Append(FormatColor(tint));
            if (clicked) sb.Append(" [clicked]");
            s_Current.Add(sb.ToString());
            return clicked;
        }

        /// <summary>GUI.DrawTexture / Graphics.DrawTexture. uv null = whole texture.</summary>
        internal static void DrawTexture(Rect position, Texture texture, Color tint, Rect? uv, string material)
        {
            if (!IsRepaint) return;
            Rect abs, visible;
            if (!Place(position, out abs, out visible)) return;
            var sb = new StringBuilder();
            sb.Append("Texture ").Append(FormatRect(abs));
            sb.Append(" tex=").Append(texture == null ? "null" : texture.name);
            sb.Append(" color=").Append(FormatColor(tint));
            if (uv.HasValue)
            {
                Rect u = uv.Value;
                if (u.x != 0f || u.y != 0f || u.width != 1f || u.height != 1f)
                {
                    sb.Append(" uv=(").Append(Num(u.x, "0.###")).Append(',').Append(Num(u.y, "0.###")).Append(',')
                      .Append(Num(u.width, "0.###")).Append(',').Append(Num(u.height, "0.###")).Append(')');
                }
            }
            if (material != null) sb.Append(" mat=").Append(material);
            s_Current.Add(sb.ToString());
        }

        private static Color Mul(Color a, Color b)
        {
            return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        }

        private static string Num(float v, string format)
        {
            double d = Math.Round((double)v, 3);
            if (d == 0) d = 0; // no "-0"
            string s = d.ToString(format, CultureInfo.InvariantCulture);
            return s == "-0" ? "0" : s;
        }

        private static string FormatRect(Rect r)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0,6},{1,6},{2,6} x{3,6})",
                Num(r.x, "0.#"), Num(r.y, "0.#"), Num(r.width, "0.#"), Num(r.height, "0.#"));
        }

        private static string FormatColor(Color c)
        {
            return "(" + Num(c.r, "0.00") + "," + Num(c.g, "0.00") + "," + Num(c.b, "0.00") + "," + Num(c.a, "0.00") + ")";
        }

        private static string Quote(string text)
        {
            if (text == null) text = "";
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }
    }
}
