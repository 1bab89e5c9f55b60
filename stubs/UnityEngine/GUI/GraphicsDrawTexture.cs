// Stand-in for Unity's Graphics.DrawTexture (the GUI half of Graphics): recorded like GUI.DrawTexture.
namespace UnityEngine
{
    public static partial class Graphics
    {
        /// <summary>Records the texture at the rect (GUI.matrix and open groups applied, as in
        /// OnGUI). The colour is Unity's half-scale tint (0.5 = unchanged), recorded doubled so
        /// a neutral tint reads 1.00. sourceRect is in UV space; borders are ignored.</summary>
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder,
            int topBorder, int bottomBorder, Color color, Material mat = null)
        {
            var tint = new Color(color.r * 2f, color.g * 2f, color.b * 2f, color.a * 2f);
            string matName = (object)mat == null ? null : mat.name;
            IMGUI.DrawTexture(screenRect, texture, tint, sourceRect, matName);
        }
    }
}
