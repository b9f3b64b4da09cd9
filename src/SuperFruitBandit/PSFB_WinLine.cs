namespace LordeLix.SuperFruitBandit
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Audio;
    using LordeLix.IGCommon_2_48;

    /// <summary>
    /// Custom logic to handle updates to the flashing win line.
    /// </summary>
    public class PSFB_WinLine : IGB_WinLine
    {
        /// <summary>
        /// The object that contains the Animator.
        /// </summary>
        protected PSFB_AnimatedLineMarker _animatedWinLineMarker;

        /// <summary>
        /// The coroutine handle for the repeating animation on single winning lines.
        /// </summary>
        private Coroutine _coroutine;

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();

            // cache the animator touch point
            _animatedWinLineMarker = gameObject.GetComponent<PSFB_AnimatedLineMarker>();
        }

        /// <inheritdoc />
        protected override void HandleWinLinesUpdated(object sender, IG_Event_WinLinesUpdatedEventArgs evt)
        {
            _highlightedLine = evt.LineNumber;

            if (evt.DisplayAllLines)
            {
                _autoFade = evt.AutoFade;

                // Activate all lines up to the one highlighted.
                if (_winLineID <= evt.LineNumber)
                {
                    _active = true;
                    _winLineSymbol.SetActive(true);
                    _collider.enabled = true;
                    FlashWinLine();
                }
                else
                {
                    _active = false;
                    _visible = false;
                    DeactivateWinLine();
                }
            }
            else
            {
                // Only activate the line that's highlighted.
                if (evt.LineNumber == _winLineID)
                {
                    // Here _autoFade can only go from true to false. HideWinLine and
                    // DeactivateWinLine set it back to true.
                    if(_autoFade)
                    {
                        _autoFade = evt.AutoFade;
                    }

                    _animatedWinLineMarker.TriggerAnimation(false);
                    // The repeating marker animation runs only when the last result had exactly
                    // one winning line.
                    if (PSFB_ReelSet.GetNumWinsInLastWin().Equals(1))
                    {
                        // The coroutine is hosted on IG_MainGame, so disabling this object does
                        // not stop it. HideWinLine stops it explicitly.
                        if (_coroutine != null)
                        {
                            IG_MainGame.RemoteStopCoroutine(_coroutine);
                        }
                        _coroutine = IG_MainGame.RemoteStartCoroutine(AnimateWinLine());
                    }
                    FlashWinLine();
                }
            }
        }
        protected override void HideWinLine()
        {
            _winLine.SetActive(false);
            _visible = false;
            if (_highlightedLine == _winLineID)
            {
                // -1 means no line is highlighted.
                _highlightedLine = -1;
            }
            _autoFade = true;

            if (_coroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_coroutine);
                _coroutine = null;
            }
        }

        /// <summary>
        /// Repeat the marker animation once per win animation period until stopped.
        /// </summary>
        /// <returns>Returns the next wait to call.</returns>
        private IEnumerator AnimateWinLine()
        {
            // The period is read once. The first repeat comes one period after the trigger made by
            // the caller.
            float winAnimationTime = IGB_ReelSet.main.GetWinAnimationTime();
            while (true)
            {
                yield return new WaitForSeconds(winAnimationTime);
                _animatedWinLineMarker.TriggerAnimation(false);
            }
        }

        /// <inheritdoc />
        protected override void DeactivateWinLine()
        {
            _winLineSymbol.SetActive(false);
            _winLine.SetActive(false);
            _collider.enabled = false;
            _autoFade = true;

            if (_button != null)
            {
                _button.DeactivateButton();
            }
        }
    }
}
