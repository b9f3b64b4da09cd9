/*
 * Drives the autospin panel's open and close animations and a sliding "x<count>" counter.
 * OpenPanel and ClosePanel each stop any pending open or close coroutine before starting their
 * own, so only one is pending at a time. Each coroutine fires an animator trigger, waits for the
 * length of the close clip, and then calls the base completion step. AutospinCountDisplay sets the
 * slide direction and starts the counter coroutine only when none is running. A running coroutine
 * picks up a direction change on its next frame. All coroutines run through
 * IG_MainGame.RemoteStartCoroutine rather than on this component.
 */
using System.Collections;
using System.Collections.Generic;
using XboxCtrlrInput;
using TMPro;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48.IntegrationModule;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_AutospinPanel : IGB_AutospinPanel
    {
        [SerializeField]
        protected TextMesh _autospinCountShadowText = null;
        [SerializeField]
        protected Animator _panelAnimator = null;
        [SerializeField]
        protected AnimationClip _closePanelAnimation = null;

        [SerializeField]
        private float _autospinCountPanelAnimationDuration = 0.25f;
        [SerializeField]
        private AnimationCurve _autospinCountPanelAnimationCurve = null;

        protected Coroutine _closePanelCoroutine = null;
        protected Coroutine _openPanelCoroutine = null;
        protected Coroutine _autospinCountPanelAnimationCoroutine = null;

        protected bool _autospinCountPanelOpening = false;
        protected bool _autospinCountPanelOpen = false;

        protected bool _isStart = false;

        protected override void Start()
        {
            // _isStart is true only while base.Start runs. If base.Start calls
            // AutospinCountDisplay, the counter is treated as closing even for a positive count.
            _isStart = true;
            base.Start();
            _isStart = false;
        }

        public override void AutospinCountDisplay(int count)
        {
            string countText = ("x" + count);
            // A count of zero or less, or a call during Start, slides the counter closed. The text
            // is not changed, so the previous number stays visible while it slides out.
            if (count > 0 && !_isStart)
            {
                _autospinCountText.gameObject.SetActive(true);
                _autospinCountText.text = countText;
                _autospinCountShadowText.text = countText;
                _autospinCountPanelOpening = true;
            }
            else
            {
                _autospinCountPanelOpening = false;
            }

            // Only one slide coroutine runs at a time. If one is already running, flipping
            // _autospinCountPanelOpening above reverses it mid-slide from its current percentage.
            if (_autospinCountPanelAnimationCoroutine == null)
            {
                _autospinCountPanelAnimationCoroutine = IG_MainGame.RemoteStartCoroutine(AutospinCountOpenClose());
            }

        }

        protected IEnumerator AutospinCountOpenClose()
        {
            // The slide starts from whichever end the counter is resting at. Each frame moves
            // percentage by deltaTime / duration. For example, with 0.25 s at 60 fps the step is
            // about 0.067, so a full slide takes about 15 frames. The curve turns percentage into
            // the counter's local y.
            float percentage = _autospinCountPanelOpen ? 1f : 0f;
            while (true)
            {
                float step = Time.deltaTime / _autospinCountPanelAnimationDuration;
                percentage += step * (_autospinCountPanelOpening ? 1f : -1f);

                var position = _autospinCountText.transform.localPosition;
                position.y = _autospinCountPanelAnimationCurve.Evaluate(percentage);
                _autospinCountText.transform.localPosition = position;

                if (_autospinCountPanelOpening && percentage >= 1f)
                {
                    _autospinCountPanelOpen = true;
                    break;
                }
                else if(!_autospinCountPanelOpening && percentage <= 0f)
                {
                    _autospinCountPanelOpen = false;
                    break;
                }

                yield return new WaitForEndOfFrame();
            }

            // Clearing the handle lets the next AutospinCountDisplay start a fresh coroutine.
            _autospinCountPanelAnimationCoroutine = null;
        }

        public override void ClosePanel(bool hideCount)
        {
            if (_closePanelCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_closePanelCoroutine);
                _closePanelCoroutine = null;
            }
            if (_openPanelCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_openPanelCoroutine);
                _openPanelCoroutine = null;
            }
            // Stopping both handles first means a quick open-then-close lets the newer request
            // replace the older one's completion step.
            _closePanelCoroutine = IG_MainGame.RemoteStartCoroutine(WaitForPanelToClose(hideCount));
        }

        public override void OpenPanel()
        {
            if (_closePanelCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_closePanelCoroutine);
                _closePanelCoroutine = null;
            }
            if (_openPanelCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_openPanelCoroutine);
                _openPanelCoroutine = null;
            }
            _openPanelCoroutine = IG_MainGame.RemoteStartCoroutine(WaitForPanelToOpen());
        }

        protected virtual IEnumerator WaitForPanelToOpen()
        {
            ChooseSpinCount(_spinCount);
            _autoPlayPanel.SetActive(true);

            _panelAnimator.SetTrigger("Open");   

            // When credit is already below _lossLimit, the limits are reset while the panel opens.
            if (IG_CreditManager.Credit < _lossLimit)
            {
                ResetLimits();
            }

            yield return new WaitForSeconds(_closePanelAnimation.length);

            PanelOpenComplete();

        }

        protected virtual IEnumerator WaitForPanelToClose(bool hideCount)
        {
            _panelAnimator.SetTrigger("Close");

            yield return new WaitForSeconds(_closePanelAnimation.length);

            // The base close logic runs only after the close clip's length has passed, so the
            // panel stays up while it animates.
            base.ClosePanel(hideCount);

        }
    }
}
