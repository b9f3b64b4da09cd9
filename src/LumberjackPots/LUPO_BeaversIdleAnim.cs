/*
 * Shows a group of beaver animations during the idle period signalled by the base idle-animation
 * class. Awake takes every child except the last as a beaver with its own Animator, starts each
 * beaver's animation once, and then hides the beavers after a fixed delay. When idle begins, all
 * beavers and the small beaver are shown, and Update starts a randomly chosen beaver after random
 * intervals, never the same one twice in a row. When idle ends, the small beaver plays its stop
 * animation and is hidden after that clip finishes, and the other beavers are hidden after the
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{

    public class LUPO_BeaversIdleAnim : IGB_IdleAnimationResponder
    {

        private string _stopSmallBeaverAnim = "Stop";
        private string _startAnim = "Start";

        /// <summary>
        /// Filled in Awake with matching indices: _beaverAnimator[i] is the Animator of
        /// _beaverGameObject[i].
        /// </summary>
        private Animator[] _beaverAnimator;
        private GameObject[] _beaverGameObject;
        [SerializeField]
        private Animator _smallBeaverAnimator;
        private GameObject _smallBeaverGameObject;

        /// <summary>
        /// Seconds since the last beaver was started; when this passes _timer, a new beaver plays
        /// and _timer is drawn again.
        /// </summary>
        private float _time;
        private float _timer = 10f;
        private int _animIndex;
        private int _previousAnimIndex;

        /// <summary>
        /// Delay used by HideBeavers before it deactivates every beaver.
        /// </summary>
        private float _secondsBeforeDisableBeavers = 3.0f;

        protected override void Awake()
        {
            base.Awake();

            if (transform.childCount > 0)
            {
                // The last child is left out, so with 5 children only indices 0 to 3 become
                // beavers.
                int childrenCount = transform.childCount - 1;
                _beaverGameObject = new GameObject[childrenCount];
                _beaverAnimator = new Animator[childrenCount];
                for (int i = 0; i < childrenCount; i++)
                {
                    _beaverGameObject[i] = transform.GetChild(i).gameObject;
                    _beaverAnimator[i] = _beaverGameObject[i].GetComponent<Animator>();
                }
            }

            _smallBeaverGameObject = _smallBeaverAnimator.gameObject;
            // The small beaver starts hidden and is shown only from IdleAnimationBegin onward.
            _smallBeaverGameObject.SetActive(false);
            ShowBeavers();
        }

        private void ShowBeavers()
        {
            int childrenCount = _beaverAnimator.Length;
            for (int i = 0; i < childrenCount; i++)
            {
                _beaverAnimator[i].SetTrigger(_startAnim);
            }

            IG_MainGame.RemoteStartCoroutine(HideBeavers());
        }

        protected override void IdleAnimationBegin()
        {
            int childrenCount = _beaverGameObject.Length;
            for (int i = 0; i < childrenCount; i++)
            {
                _beaverGameObject[i].SetActive(true);
            }
            _smallBeaverGameObject.SetActive(true);

            // Resets the countdown, so the first random beaver plays after a fresh random
            // interval.
            _time = 0;
            _timer = IG_Random.RandomFloat();
        }

        protected override void IdleAnimationEnd()
        {
            // The stop trigger is set before HideSmallBeaver runs so that the coroutine measures
            // the stop animation's length.
            _smallBeaverAnimator.SetTrigger(_stopSmallBeaverAnim);
            IG_MainGame.RemoteStartCoroutine(HideSmallBeaver());
            IG_MainGame.RemoteStartCoroutine(HideBeavers());
        }

        private IEnumerator HideSmallBeaver()
        {
            // Waits until the end of the frame so the Stop trigger has taken effect before the
            // clip length is read.
            yield return new WaitForEndOfFrame();
            float animLength = _smallBeaverAnimator.GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(animLength);
            _smallBeaverGameObject.SetActive(false);
        }

        private IEnumerator HideBeavers()
        {
            yield return new WaitForSeconds(_secondsBeforeDisableBeavers);

            int childrenCount = _beaverGameObject.Length;
            for (int i = 0; i < childrenCount; i++)
            {
                _beaverGameObject[i].SetActive(false);
            }
        }

        void Update()
        {
            // Random beavers are only started while the idle animation is running.
            if (_idleAnimationRunning)
            {
                _time += Time.deltaTime;
                if (_time > _timer)
                {
                    _time = 0;
                    _timer = IG_Random.RandomFloat();
                    _previousAnimIndex = _animIndex;
                    _animIndex = IG_Random.RandomRangeInt(0, _beaverAnimator.Length);
                    // Draws again until the index differs from the previous one, so the same
                    // beaver never plays twice in a row.
                    while (_animIndex == _previousAnimIndex)
                    {
                        _animIndex = IG_Random.RandomRangeInt(0, _beaverAnimator.Length);
                    }
                    _beaverAnimator[_animIndex].SetTrigger(_startAnim);
                }
            }
        }

    }
}
