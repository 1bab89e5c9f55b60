// Stand-in for Unity's GUIContent: text, image and tooltip of a GUI element.
namespace UnityEngine
{
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent("");

        public string text { get; set; }

        public GUIContent(string text)
        {
            this.text = text ?? "";
        }
    }
}
