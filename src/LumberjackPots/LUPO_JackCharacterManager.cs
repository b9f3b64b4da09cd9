/*
 * Drives the Jack character's animator beside the reels with spin, tap, celebration, free-spin
 * undress, dress-up and exit triggers. On wide screens, with a camera aspect of at least 1.5, Jack
 * is shown and follows free-spin changes. On narrow screens a main-screen Jack is hidden at first
 * and slides in only on an idle animation event. While he is in place he loops tap animations, and
 * when the idle ends he slides out and hides again. Update moves him towards the _targetPosition
 * that the idle handlers set, and the tap and loop coroutines run through IG_MainGame.
 */
#region using directives
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using LordeLix.IGNetworkEvent_42;
#endregion

namespace LordeLix.LumberjackPots
{
    [RequireComponent (typeof(Animator))]
	public class LUPO_JackCharacterManager : MonoBehaviour
	{
        /// <summary>
        /// BigWinAnim adds one to a random value and appends it to the Celebration trigger name.
        /// </summary>
        private const int NUMBER_OF_CELEBRATION_ANIM = 3;
        private const int NUMBER_OF_TAP_ANIM = 2;
        /// <summary>
        /// Camera aspect ratios below this count as small: 4:3 (1.33) is small, 16:9 (1.78) is big.
        /// </summary>
        private const float SMALL_ASPECT_RATIO = 1.5f;
        [SerializeField]
        private Animator _jackAnimator;

        [SerializeField]
        private GameObject[] _jackParts;

        private string _spinAnim = "Spin";

        private string _undressAnim = "Undress";

        private string _dressUpAnim = "Dress";

        private string _exitAnim = "Exit";

        private string _tapAnim = "Tap";

        private string _defaultStateAnimName = "JackMainreelsIdle";

        private string _defaultFreeSpinStateAnimName = "JackMainreelsIdleFreeSpin";

        /// <summary>
        /// Off-screen rest position on narrow screens; Jack is reset here whenever he is hidden and
        /// slides back here when the idle ends.
        /// </summary>
        [SerializeField]
        private Transform _initialJackPositionForSmallAspectRation;

        /// <summary>
        /// Visible position that Jack slides to on narrow screens when the idle animation starts.
        /// </summary>
        [SerializeField]
        private Transform _finalJackPositionForSmallAspectRation;

        /// <summary>
        /// When set, OnEnable plays the exit trigger instead of checking for free spins.
        /// </summary>
        [SerializeField]
        private bool _isJackOnExitScreen;

        /// <summary>
        /// Only a main-screen Jack reacts to free-spin changes and to idle events.
        /// </summary>
        [SerializeField]
        private bool _isJackOnMainScreen;

        private string _celebrationAnim = "Celebration";

        private string _hitTreeAnim = "Spin";

        private Vector3 _targetPosition;
        /// <summary>
        /// Handle of the narrow-screen tap loop, kept so Update can stop it when Jack slides out;
        /// null means no loop is running.
        /// </summary>
        private System.Collections.IEnumerator _loopJackAnim;
        /// <summary>
        /// While true, Update moves Jack towards _targetPosition each frame.
        /// </summary>
        private bool _updateEnabled;
        /// <summary>
        /// Chooses which idle state to play and keeps the undress or dress-up trigger from being
        /// sent twice in a row.
        /// </summary>
        private bool _isJackDressed = true;
        /// <summary>
        /// Blocks new taps until WaitForAnimToStop has waited out the current tap animation.
        /// </summary>
        private bool _animPlaying;

        [SerializeField]
        protected AudioClip[] _jackSpinSounds;

        [SerializeField]
        protected Collider2D _collider;

        /// <summary>
        /// Game states in which tapping Jack is allowed; an empty list allows every state.
        /// </summary>
        [SerializeField]
        protected List<GameState> _validStates = new List<GameState>();

        /// <summary>
        /// Idle event type that this Jack responds to on narrow screens.
        /// </summary>
        [SerializeField]
        protected IG_IdleEventType _animationType = IG_IdleEventType.BUTTON_FLASH;

        /// <summary>
        /// Returned by StartSpin on wide screens as the time the spin animation takes.
        /// </summary>
        protected float _jackAnimLength = 0.35f;
        private bool _isAspectRatioBig = true;
        private float _lerpSpeed = 3.0f;

        [Header("Two tap sounds per animation; Jack character has two tap animations")]
        [SerializeField]
        protected AudioClip[] _jackTapSounds = new AudioClip[4];

        void Awake()
        {
            _updateEnabled = false;

            if (_jackAnimator == null)
            {
                _jackAnimator = GetComponent<Animator>();
            }

            if (_collider == null)
            {
                _collider = GetComponent<Collider2D>();
            }

            // check if the apsect is small or big
            _isAspectRatioBig = true;
            // A narrow-screen main Jack starts hidden with its collider off and listens for idle
            // events, while a wide-screen main Jack listens for free-spin changes instead.
            if (Camera.main.aspect < SMALL_ASPECT_RATIO)
            {
                _isAspectRatioBig = false;
                if (_isJackOnMainScreen)
                {
                    EnableDisableJack(false);
                    _collider.enabled = false;
                    IGB_IdleManager.OnIdleAnimationEvent -= IdleAnimationEventReceived;
                    IGB_IdleManager.OnIdleAnimationEvent += IdleAnimationEventReceived;
                    IGB_IdleManager.OnIdleAnimationEnd -= IdleAnimationEndReceived;
                    IGB_IdleManager.OnIdleAnimationEnd += IdleAnimationEndReceived;
                }
            }
            else if (_isJackOnMainScreen)
            {
                // subscribe to the free spin event to set dress up animations
                IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
                IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;

                // case when minigame 2 has been played on FGs with only one spin => no free spin changed event => wrong undress animation
                if (IG_FreeSpinManager.FreeSpins > 0 && _isJackDressed)
                {
                    _jackAnimator.SetTrigger(_undressAnim);
                    _isJackDressed = false;
                }
            }
        }

        private void EnableDisableJack(bool showJack)
        {
            for (int i = 0; i < _jackParts.Length; i++)
            {
                _jackParts[i].SetActive(showJack);
            }

            _jackAnimator.enabled = showJack;

            // Hiding also snaps Jack to the narrow-screen start position, so the next slide-in
            // begins off-screen.
            if (!showJack)
            {
                transform.localPosition = _initialJackPositionForSmallAspectRation.localPosition;
            }
        }

        void OnEnable()
        {
            // Enabling again during free spins on a wide screen replays the undress trigger, so
            // the free-spin look comes back.
            if (_isJackOnExitScreen)
            {
                _jackAnimator.SetTrigger(_exitAnim);
            }
            else if (IG_FreeSpinManager.FreeSpins > 0 && _isAspectRatioBig)
            {
                _jackAnimator.SetTrigger(_undressAnim);
                _isJackDressed = false;
            }
        }

        void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs evt)
        {
            // Narrow screens ignore free-spin changes; the idle handler picks the idle state from
            // FreeSpins instead.
            if (_isAspectRatioBig)
            {
                if (evt.FreeSpins > 0)
                {
                    if (_isJackDressed)
                    {
                        _jackAnimator.SetTrigger(_undressAnim);
                        _isJackDressed = false;
                    }
                }
                else
                {
                    // gets out of freespins
                    if (!_isJackDressed)
                    {
                        _jackAnimator.SetTrigger(_dressUpAnim);
                        _isJackDressed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns how long callers can wait for the spin animation, which is 0 on narrow screens
        /// where nothing plays.
        /// </summary>
        public float StartSpin()
        {
            float returnValue = 0;

            if (_isAspectRatioBig)
            {
                // Jumps to the idle state that matches the current outfit first, so the Spin
                // trigger fires from a known state.
                _jackAnimator.Play(_isJackDressed ? _defaultStateAnimName : _defaultFreeSpinStateAnimName);
                _jackAnimator.SetTrigger(_spinAnim);

                int randomSpin = IG_Random.RandomInt(_jackSpinSounds.Length);

                IGB_SoundManager.PlaySFX(_jackSpinSounds[randomSpin]);

                returnValue = _jackAnimLength;
            }

            return returnValue;
        }

        void OnMouseDown()
        {
            if (CheckStates(IG_MainGame.GetCurrentState()) && _isAspectRatioBig && !_animPlaying)
            {
                _animPlaying = true;
                // The trigger name is Tap followed by the number, for example Tap1 or Tap2.
                int tapNumber = IG_Random.RandomRangeInt(1, NUMBER_OF_TAP_ANIM + 1);
                _jackAnimator.SetTrigger(_tapAnim + tapNumber);
                if (_jackTapSounds != null)
                {
                    // Picks from this animation's pair of sounds: tapNumber 1 gives the range 0 to
                    // 2 and tapNumber 2 gives 2 to 4; the check below skips indexes past the array
                    // end and empty slots.
                    int randomTapSound = IG_Random.RandomRangeInt((tapNumber * 2) - 2, tapNumber * 2);
                    if (randomTapSound < _jackTapSounds.Length && _jackTapSounds[randomTapSound] != null)
                    {
                        IGB_SoundManager.PlaySFX(_jackTapSounds[randomTapSound]);
                    }
                }

                IG_MainGame.RemoteStartCoroutine(WaitForAnimToStop());
            }
        }

        IEnumerator WaitForAnimToStop()
        {
            // Waits one frame so the length read below belongs to the state the tap trigger led
            // to.
            yield return null;

            float animLength = _jackAnimator.GetCurrentAnimatorStateInfo(0).length;

            yield return new WaitForSeconds(animLength);

            _animPlaying = false;
        }

        private bool CheckStates(GameState CurrentState)
        {
            if (_validStates.Count == 0)
            {
                return true;
            }
            
            foreach (GameState gameState in _validStates)
            {
                if (gameState == CurrentState)
                {
                    return true;
                }
            }
            
            return false;
        }

        public void BigWinAnim(bool hitTree)
        {
            if (_isAspectRatioBig)
            {
                if (hitTree)
                {
                    // The tree hit reuses the Spin trigger, and a random celebration trigger
                    // follows in the same call.
                    _jackAnimator.SetTrigger(_hitTreeAnim);
                }
                int celebrationNumber = (IG_Random.RandomInt(NUMBER_OF_CELEBRATION_ANIM)) + 1;
                _jackAnimator.SetTrigger(_celebrationAnim + celebrationNumber);
            }
        }

        void IdleAnimationEventReceived(IG_Event_IdleAnimationEvent evt)
        {
            if (evt.EventType == _animationType && !_isAspectRatioBig && _isJackOnMainScreen)
            {
                EnableDisableJack(true);
                // Shows Jack in the outfit that matches the current free-spin count before he
                // slides in.
                _jackAnimator.Play(IG_FreeSpinManager.FreeSpins > 0 ? _defaultFreeSpinStateAnimName : _defaultStateAnimName);
                _targetPosition = _finalJackPositionForSmallAspectRation.localPosition;
                _updateEnabled = true;
            }
        }

        void IdleAnimationEndReceived(IG_Event_IdleAnimationEvent evt)
        {
            if (evt.EventType == _animationType && !_isAspectRatioBig && _isJackOnMainScreen)
            {
                _targetPosition = _initialJackPositionForSmallAspectRation.localPosition;
                _updateEnabled = true;
            }
        }

        void Update()
        {
            if (_updateEnabled && !_isAspectRatioBig && _isJackOnMainScreen)
            {
                // Moves at _lerpSpeed units per second; with the default of 3, a 1.5-unit slide
                // takes about half a second.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, _targetPosition, Time.deltaTime * _lerpSpeed);

                // Only y is compared, so arrival is judged on the vertical axis alone.
                if (Mathf.Approximately(transform.localPosition.y, _targetPosition.y))
                {
                    _updateEnabled = false;
                    // Arriving at the start position means the slide-out is done, so the tap loop
                    // stops and Jack is hidden; arriving anywhere else means he is on screen, and
                    // the loop starts once.
                    if (Mathf.Approximately(_initialJackPositionForSmallAspectRation.localPosition.y, _targetPosition.y))
                    {
                        IG_MainGame.RemoteStopCoroutine(_loopJackAnim);
                        _loopJackAnim = null;
                        EnableDisableJack(false);
                    }
                    else if (_loopJackAnim == null)
                    {
                        _loopJackAnim = LoopJackAnim();
                        IG_MainGame.RemoteStartCoroutine(_loopJackAnim);
                    }
                }
            }
        }

        IEnumerator LoopJackAnim()
        {
            while (true)
            {
                int tapNumber = IG_Random.RandomRangeInt(1, NUMBER_OF_TAP_ANIM + 1);
                _jackAnimator.SetTrigger(_tapAnim + tapNumber);

                // Waits until the end of the frame so the length read below is for the tap that
                // was just triggered.
                yield return new WaitForEndOfFrame();

                float animLength = _jackAnimator.GetCurrentAnimatorStateInfo(0).length;

                // Pauses for twice the animation length, which leaves a rest as long as one
                // animation between taps.
                yield return new WaitForSeconds(2.0f * animLength);
            }
        }

        /// <summary>
        /// Sets the layer on this transform and on all its descendants, depth first.
        /// </summary>
        public void ChangeLayersRecursively(Transform trans, int layer)
        {
            trans.gameObject.layer = layer;
            foreach (Transform child in trans)
            {
                ChangeLayersRecursively(child, layer);
            }
        }

        /// <summary>
        /// Removes all three subscriptions; removing a handler that was never added, as on wide
        /// screens, has no effect.
        /// </summary>
        void OnDestroy()
        {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IGB_IdleManager.OnIdleAnimationEvent -= IdleAnimationEventReceived;
            IGB_IdleManager.OnIdleAnimationEnd -= IdleAnimationEndReceived;
        }
	}
}
