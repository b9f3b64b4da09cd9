using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// One drawable win line. It shows when IG_LineManager reports a line count that includes it
    /// or asks for it alone, fades out when auto fade is on, and hides when the lines are hidden.
    /// </summary>
    public class IGB_WinLine : MonoBehaviour
    {
        /// <summary>
        /// Line number, from 1.
        /// </summary>
        [SerializeField]
        protected int _winLineID;
        /// <summary>
        /// The drawn line, shown while the line is visible.
        /// </summary>
        [SerializeField]
        protected GameObject _winLine;
        /// <summary>
        /// The line's marker beside the reels, shown while the line is active.
        /// </summary>
        [SerializeField]
        protected GameObject _winLineSymbol;
        [SerializeField]
        protected LineRenderer _lineRenderer;
        [SerializeField]
        protected Color _lineColor = Color.white;
        [SerializeField]
        protected float _winLineThickness = 0.05f;
        [SerializeField]
        protected float _winLineHighlightThickness = 0.1f;
        /// <summary>
        /// Seconds a shown line takes to fade out when auto fade is on.
        /// </summary>
        [SerializeField]
        protected float _fadeDuration = 1f;

        protected bool _active;
        protected bool _visible;
        protected bool _autoFade = true;
        protected float _transparency;
        /// <summary>
        /// The line last asked for, or -1 when none is.
        /// </summary>
        protected int _highlightedLine = -1;
        protected Collider2D _collider;
        protected IGB_Button _button;

        protected virtual void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _button = GetComponent<IGB_Button>();

            if (_winLine != null)
            {
                _winLine.SetActive(false);
            }

            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesUpdated += HandleWinLinesUpdated;
            IG_LineManager.WinLinesHidden -= HideWinLine;
            IG_LineManager.WinLinesHidden += HideWinLine;
        }

        /// <summary>
        /// Fades a visible line out over _fadeDuration seconds while auto fade is on.
        /// </summary>
        protected virtual void Update()
        {
            if (_visible && _autoFade)
            {
                _transparency -= Time.deltaTime / _fadeDuration;

                if (_transparency <= 0f)
                {
                    HideWinLine();
                }
                else
                {
                    UpdateWinLine();
                }
            }
        }

        public byte GetID()
        {
            return (byte)_winLineID;
        }

        /// <summary>
        /// Showing all lines activates the lines up to the count and deactivates the rest. Showing
        /// one line flashes only that line.
        /// </summary>
        protected virtual void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
        {
            _highlightedLine = evt.LineNumber;

            if (evt.DisplayAllLines)
            {
                _autoFade = evt.AutoFade;

                if (_winLineID <= evt.LineNumber)
                {
                    _active = true;
                    if (_winLineSymbol != null)
                    {
                        _winLineSymbol.SetActive(true);
                    }
                    if (_collider != null)
                    {
                        _collider.enabled = true;
                    }
                    FlashWinLine();
                }
                else
                {
                    _active = false;
                    _visible = false;
                    DeactivateWinLine();
                }
            }
            else if (evt.LineNumber == _winLineID)
            {
                _autoFade = evt.AutoFade;
                FlashWinLine();
            }
        }

        /// <summary>
        /// Shows the line at full opacity.
        /// </summary>
        protected virtual void FlashWinLine()
        {
            if (_winLine != null)
            {
                _winLine.SetActive(true);
            }
            _visible = true;
            _transparency = 1f;
            UpdateWinLine();
        }

        /// <summary>
        /// Applies colour, opacity and thickness to the line renderer. The highlighted line takes
        /// the highlight colour and thickness when those are on.
        /// </summary>
        protected virtual void UpdateWinLine()
        {
            if (_lineRenderer == null)
            {
                return;
            }

            Color colour = IG_LineManager.UseGlobalColour ? IG_LineManager.GlobalColour : _lineColor;
            float thickness = _winLineThickness;

            if (_highlightedLine == _winLineID)
            {
                if (IG_LineManager.UseColouredHighlighting)
                {
                    colour = IG_LineManager.HighlightColour;
                }

                if (IG_LineManager.ThickHighlight)
                {
                    thickness = _winLineHighlightThickness;
                }
            }

            colour.a = _transparency;
            _lineRenderer.SetColors(colour, colour);
            _lineRenderer.SetWidth(thickness, thickness);
        }

        protected virtual void HideWinLine()
        {
            if (_winLine != null)
            {
                _winLine.SetActive(false);
            }
            _visible = false;
            if (_highlightedLine == _winLineID)
            {
                _highlightedLine = -1;
            }
            _autoFade = true;
        }

        /// <summary>
        /// Hides the line and its marker and turns its button off, for a line above the active
        /// count.
        /// </summary>
        protected virtual void DeactivateWinLine()
        {
            if (_winLineSymbol != null)
            {
                _winLineSymbol.SetActive(false);
            }
            if (_winLine != null)
            {
                _winLine.SetActive(false);
            }
            if (_collider != null)
            {
                _collider.enabled = false;
            }
            _autoFade = true;

            if (_button != null)
            {
                _button.DeactivateButton();
            }
        }

        protected virtual void OnDestroy()
        {
            IG_LineManager.WinLinesUpdated -= HandleWinLinesUpdated;
            IG_LineManager.WinLinesHidden -= HideWinLine;
        }
    }
}
