// Stands in for the TMPro text package: the text component and the alignment enum the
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
        Left = 513,
        Center = 514
    }

    /// <summary>
    /// The world-space text component.
    /// </summary>
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;

        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
    }
}
