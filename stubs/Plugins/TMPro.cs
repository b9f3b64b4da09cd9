// Stands in for the TMPro text package: the text components and the alignment enum the
// code names. Text is only stored; nothing is rendered.
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Values as in the package, so casts and stored settings keep their meaning.
    /// </summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        Left = 513,
        Center = 514,
        Right = 516,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
    }

    /// <summary>
    /// The world-space text component.
    /// </summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
