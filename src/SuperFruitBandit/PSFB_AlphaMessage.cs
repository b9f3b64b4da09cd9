/*
 * Mirrors the base alpha message's text, alignment and alpha onto a second TextMesh used as a
 * shadow. Each override runs the base step first and then copies the change to _shadowText.
 */
using XboxCtrlrInput;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using TMPro;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_AlphaMessage : IGB_AlphaMessage
    {
        [SerializeField]
        protected TextMesh _shadowText = null;

        protected override void SetTextContent(string Text)
        {
            base.SetTextContent(Text);
            _shadowText.text = Text;
        }
        protected override void SetTextAlignment(TextAnchor TextMeshAnchor = TextAnchor.MiddleCenter, TextAlignmentOptions TextMeshProAlignment = TextAlignmentOptions.Center)
        {
            base.SetTextAlignment(TextMeshAnchor, TextMeshProAlignment);
            _shadowText.anchor = TextMeshAnchor;
        }

        protected override void SetTextColour(Color Colour)
        {
            base.SetTextColour(Colour);
            // Only the alpha comes from Colour. The shadow keeps its own red, green and blue, so
            // fading the message fades the shadow without recolouring it.
            var shadowColour = new Color(_shadowText.color.r, _shadowText.color.g, _shadowText.color.b, Colour.a);
            _shadowText.color = shadowColour;
        }
    }
}
