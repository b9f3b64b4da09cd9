/*
 * Styles a win line's LineRenderer on each update from the base class's colour, thickness and
 * transparency, and drives a highlight sprite and an inactive marker. The highlighted line can
 * take the shared highlight colour and a thicker width, and it is drawn above the others. Flashing
 * the line hides the marker, and hiding or deactivating it shows the marker.
 */
using UnityEngine;
using LordeLix.IGSSlots_2_48;
using LordeLix.IGCommon_2_48;

/* To be overriden with project specific information. */
namespace LordeLix.JackpotJello
{
    public class JELL_WinLineRenderer : IGB_WinLine
    {
        /// <summary>
        /// Used to switch the behaviour between showing and not showing the lines.
        /// </summary>
        [SerializeField]
        protected GameObject _inactiveMarker;
        [SerializeField]
        protected SpriteRenderer _highlight;
        
        override protected void UpdateWinLine()
        {
            _lineColor.a = _transparency;

            // This writes the transparency into the shared highlight colour that every line uses.
            IG_LineManager.HighlightColour.a = _transparency;

            _lineRenderer.SetColors(_lineColor, _lineColor);
            _lineRenderer.SetWidth(_winLineThickness, _winLineThickness);
            _lineRenderer.sortingOrder = _winLine.GetComponent<LayerNameAndOrder>().orderInLayer;
            _highlight.color = new Vector4(_highlight.color.r, _highlight.color.g, _highlight.color.b, _transparency);

            if (_highlightedLine == _winLineID)
            {
                if (IG_LineManager.UseColouredHighlighting)
                {
                    _lineRenderer.SetColors(IG_LineManager.HighlightColour, IG_LineManager.HighlightColour);
                }

                if (IG_LineManager.ThickHighlight)
                {
                    _lineRenderer.SetWidth(_winLineHighlightThickness, _winLineHighlightThickness);
                }

                // The highlighted line's sort order scales with transparency: at 0.5 it is 20 + 10
                // = 30, while other lines sort by their line ID.
                _lineRenderer.sortingOrder = 20 + (int)(20 * _transparency);
            }
            else
            {
                _lineRenderer.sortingOrder = _winLineID;
            }
        }

        protected override void FlashWinLine()
        {
            base.FlashWinLine();
            // The marker is hidden while the line flashes and shown again when the line is hidden
            // or deactivated.
            _inactiveMarker.SetActive(false);
        }

        protected override void HideWinLine()
        {
            base.HideWinLine();
            _inactiveMarker.SetActive(true);
        }

        protected override void DeactivateWinLine()
        {
            base.DeactivateWinLine();
            _inactiveMarker.SetActive(true);
        }
    }
}
