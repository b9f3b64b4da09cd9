/*
 * Swaps the slot UI between its normal and free-spin looks by sliding this panel off screen,
 * changing lights, sprites and object positions, and sliding it back. Free-spin count changes,
 * resume responses and state changes all lead to MovePanel, which runs through
 * IG_MainGame.RemoteStartCoroutine and is stopped and restarted so only the latest request keeps
 * going. When a gamble is possible and gamble-all is off, the swap on entering free spins is
 * deferred until SpinReels sees the next reel-start request. Six fruit objects slide outward,
 * change visuals and slide back through MoveFruits, EnsureFruitsAreOnScreen and
 * ChangeFreeSpinsAssets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    ///<summary> Class for size and position of Change Theme when entering free spins.</summary>
    public class PSFB_FreeSpinsChanges : MonoBehaviour
    {
        /// <summary>
        /// Entries 0 to 14 are snapped between origin and target in MoveObjects; entries 15 to 20
        /// are the six fruits animated by MoveFruits, so the array needs at least 21 entries with
        /// movingObject set on the last six.
        /// </summary>
        public FreeSpinShifts[] _freeSpinShifts;

        /// <summary>
        /// Local y of this panel when shown; MovePanelOnScreen lerps to it and
        /// EnsurePanelIsOnScreen snaps to it.
        /// </summary>
        [SerializeField] protected float _UIYOrigin;
        /// <summary>
        /// Local y the panel slides to while its contents are swapped.
        /// </summary>
        [SerializeField] protected float _UIYTarget;
        [SerializeField] protected float _moveOffDuration;
        [SerializeField] protected float _moveBackDuration;

        /// <summary>
        /// Handle of the running MovePanel, kept so a new request can stop the old one first.
        /// </summary>
        Coroutine _panelMoveRoutine;

        /// <summary>
        /// True while the free-spin layout is applied; set in MoveObjects and checked so repeated
        /// count changes do not restart the same transition.
        /// </summary>
        bool _freeSpinsVisible = false;

        [SerializeField] protected SpriteRenderer _uiBar;
        [SerializeField] protected Sprite _defaultBar;
        [SerializeField] protected Sprite _freeSpinBar;

        [SerializeField] protected TextMesh _freeSpinsCountText;
        [SerializeField] protected TextMesh _freeSpinsShadowText;

        [SerializeField] protected GameObject _freeSpinsBulbs;
        [SerializeField] protected AnimationClip _freeSpinsBulbsMovementAnimationClip;

        /// <summary>
        /// Horizontal distance the left three fruits move left and the right three move right
        /// during the swap.
        /// </summary>
        [SerializeField] private float _leftOffset = 0f;
        [SerializeField] private float _rightOffset = 0f;
        /// <summary>
        /// Seconds each MoveFruits slide takes; zero makes the rate infinite, so the slide ends
        /// after one frame.
        /// </summary>
        [SerializeField] private float _timeToMove = 0f;
        
        protected Animator _freeSpinsBulbsAnimator;

        /// <summary>
        /// Lets EnsureFruitsAreOnScreen call ChangeFreeSpinsAssets once per swap: MoveObjects
        /// clears it and the end of the first slide sets it.
        /// </summary>
        protected bool _playOnce = false;

        [SerializeField] protected Animator _leftLights;
        [SerializeField] protected Animator _rightLights;

        /// <summary>
        /// Direction of the latest MovePanel call, true meaning entering free spins; read by the
        /// light, object and asset helpers.
        /// </summary>
        protected bool _startFreeSpins;
        [SerializeField] float _freeSpinBulbsDelay = 0.3f;

        /// <summary>
        /// Held true by WaitForFreeSpins until StopDelayingPreFreeSpins clears it.
        /// </summary>
        private bool _isDelayingPreFreeSpins;
        [SerializeField] private PSFB_SpinButtonSprites _spinButtonSprites;
        [SerializeField] private float _delayOnWinningFreeSpinsWithGamble = 1.5f;
        [SerializeField] private PSFB_GambleManager _gamblePanel;
        [SerializeField] private SpriteRenderer _freespinUIBelowSpin;
        [SerializeField] private GameObject _freespinLights;
        [SerializeField] private AudioClip _freeSpinOpenCloseSFX;
        [SerializeField] private AudioClip _freeSpinBulbsSFX;
        [SerializeField] private PSFB_ReelSet _reels;
        /// <summary>
        /// Set when MovePanel starts and cleared only after a completed swap; OnEnable uses it to
        /// apply the final layout at once. A deferred swap leaves it set.
        /// </summary>
        private bool _halfWayThroughChanging;
        /// <summary>
        /// True while a free-spin swap waits for the next reel-start request.
        /// </summary>
        private bool _swapUIOnNextSpin;
        /// <summary>
        /// Last count received in HandleFreeSpinsChanged; it stays 0 until an event arrives, which
        /// HandleStateChanged uses to catch up.
        /// </summary>
        private int _recentFreeSpins;

        /// <summary>
        /// Per-fruit start and end positions for MoveFruits, index-aligned with _objects and _pos;
        /// their length of 6 fixes how many fruits are moved.
        /// </summary>
        private Vector3[] _initialPosFreeSpins = new Vector3[6];
        private Vector3[] _endPosFreeSpins = new Vector3[6];

        // Private copy of Original Position vectors, for simplicity
        protected List<Vector3> _pos = new List<Vector3> { };
        /// <summary>
        /// _pos and _objects hold the world positions captured in Awake and the fruit objects
        /// themselves, in _freeSpinShifts order starting at index 15.
        /// </summary>
        protected List<GameObject> _objects = new List<GameObject> { };
        /// <summary>
        /// Inclusive index range of the fruit entries; 15 to 20 gives the six fruits that match the
        /// arrays above.
        /// </summary>
        private int _freeSpinsShiftLowest = 15; 
        private int _freeSpinsShiftHighest = 20;

        [System.Serializable]
        public struct FreeSpinShifts
        {
            public string elementName;
            public GameObject movingObject;
            public Transform origin;
            public Transform target;
        }

        private void Awake()
        {
            // Each handler is removed before being added so a repeated Awake does not register it
            // twice.
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;
            IG_MainGame.CurrentStateHasChanged -= HandleStateChanged;
            IG_MainGame.CurrentStateHasChanged += HandleStateChanged;

            _freeSpinsBulbsAnimator = _freeSpinsBulbs.GetComponent<Animator>();
            _freeSpinsVisible = false;
            _isDelayingPreFreeSpins = false;
            
            // Captures the fruits' starting world positions; they are both the base for the
            // outward offsets and where the fruits slide back to.
            for (int i = _freeSpinsShiftLowest; i <= _freeSpinsShiftHighest; i++)
            {
                _pos.Add(_freeSpinShifts[i].movingObject.transform.position);
                _objects.Add(_freeSpinShifts[i].movingObject);
            }
        }

        private void OnDestroy()
        {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            // SpinReels may still be subscribed if a deferred swap never reached a spin.
            IG_ReelManager.RequestStartSpin -= SpinReels;
            IG_MainGame.CurrentStateHasChanged -= HandleStateChanged;
        }

        /// <summary>
        /// Runs on the reel-start request after a deferred swap. By now _swapUIOnNextSpin is true,
        /// so the rerun MovePanel skips the deferral branch and performs the swap, and this handler
        /// unsubscribes itself. If free spins dropped to 0 it stays subscribed and nothing moves.
        /// </summary>
        protected virtual void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            if (_swapUIOnNextSpin && IG_FreeSpinManager.FreeSpins > 0)
            {
                if (_panelMoveRoutine != null)
                    IG_MainGame.RemoteStopCoroutine(_panelMoveRoutine);

                _panelMoveRoutine = IG_MainGame.RemoteStartCoroutine(MovePanel(true));

                IG_ReelManager.RequestStartSpin -= SpinReels;
            }
        }

        /// <summary>
        /// If _halfWayThroughChanging is set, applies the end state at once (lights, objects, panel
        /// at _UIYOrigin, fruits at their end positions) and clears both pending flags. The count
        /// labels are refreshed every time, e.g. 7 free spins shows x7.
        /// </summary>
        private void OnEnable()
        {
            if (_halfWayThroughChanging)
            {
                ChangeFreeSpinsLights();
                MoveObjects();
                EnsurePanelIsOnScreen();
                _freespinLights.SetActive(_startFreeSpins);
                EnsureFruitsAreOnScreen();
                _halfWayThroughChanging = false;
                _swapUIOnNextSpin = false;
            }

            _freeSpinsCountText.text = "x" + IG_FreeSpinManager.FreeSpins.ToString();
            _freeSpinsShadowText.text = "x" + IG_FreeSpinManager.FreeSpins.ToString();
        }

        /// <summary>
        /// Catch-up path: on entering MAIN_GAME or FREE_SPIN, if no positive count has been
        /// recorded but the free-spin manager reports some, replays HandleFreeSpinsChanged with
        /// that count so the panel switches.
        /// </summary>
        private void HandleStateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            if (evt.CurrentState.Equals(GameState.MAIN_GAME) || evt.CurrentState.Equals(GameState.FREE_SPIN))
            {
                if (_recentFreeSpins.Equals(0) && IG_FreeSpinManager.FreeSpins > 0)
                {
                    HandleFreeSpinsChanged(sender, new IG_Event_FreeSpinChangedArgs(IG_FreeSpinManager.FreeSpins));
                }
            }
        }

        /// <summary>
        /// On a resume with free spins remaining, forces the free-spin transition without checking
        /// _freeSpinsVisible, then refreshes the labels.
        /// </summary>
        protected virtual void HandleResumeResponded(object sender, IG_Event_ResumeResponded evt)
        {
            if (IG_FreeSpinManager.FreeSpins > 0)
            {
                if (_panelMoveRoutine != null)
                    IG_MainGame.RemoteStopCoroutine(_panelMoveRoutine);

                _panelMoveRoutine = IG_MainGame.RemoteStartCoroutine(MovePanel(true));
            }

            _freeSpinsCountText.text = "x" + IG_FreeSpinManager.FreeSpins.ToString();
            _freeSpinsShadowText.text = "x" + IG_FreeSpinManager.FreeSpins.ToString();
        }

        /// <summary>
        /// Starts a transition only when the count crosses between zero and positive relative to
        /// _freeSpinsVisible; e.g. 5 then 4 leaves the layout alone and only updates the text. A
        /// zero count blanks the labels with a single space.
        /// </summary>
        private void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            _recentFreeSpins = e.FreeSpins;

            if (e.FreeSpins > 0)
            {
                if (!_freeSpinsVisible)
                {
                    if (_panelMoveRoutine != null)
                        IG_MainGame.RemoteStopCoroutine(_panelMoveRoutine);

                    _panelMoveRoutine = IG_MainGame.RemoteStartCoroutine(MovePanel(true));
                }
            }

            else
            {
                if (_freeSpinsVisible)
                {
                    if (_panelMoveRoutine != null)
                        IG_MainGame.RemoteStopCoroutine(_panelMoveRoutine);

                    _panelMoveRoutine = IG_MainGame.RemoteStartCoroutine(MovePanel(false));
                }
            }

            _freeSpinsCountText.text = e.FreeSpins.Equals(0) ? " " : "x" + e.FreeSpins.ToString();
            _freeSpinsShadowText.text = e.FreeSpins.Equals(0) ? " " : "x" + e.FreeSpins.ToString();
        }

        /// <summary>
        /// Hides the bulbs after the exit clip has had its full length to play.
        /// </summary>
        protected virtual IEnumerator WaitForBulbsToExit()
        {
            yield return new WaitForSeconds(_freeSpinsBulbsMovementAnimationClip.length);
            _freeSpinsBulbs.SetActive(false);
        }

        /// <summary>
        /// Sets the flags, then waits one frame before deciding. Deferral applies only when
        /// entering free spins, a gamble is possible, gamble-all is off and no deferral is already
        /// pending; it registers SpinReels and ends without swapping.
        /// </summary>
        IEnumerator MovePanel(bool startFreeSpins)
        {
            _halfWayThroughChanging = true;
            _startFreeSpins = startFreeSpins;

            yield return null;

            bool doNotSwapUI = false;

            if (startFreeSpins && _reels.CanGamble() && 
                IG_GambleManager.GambleEnabled != 1 && !_swapUIOnNextSpin)

            {
                doNotSwapUI = true;
                _swapUIOnNextSpin = true;
                IG_ReelManager.RequestStartSpin -= SpinReels;
                IG_ReelManager.RequestStartSpin += SpinReels;
            }

            // The layout changes below run only after MovePanelOffScreen completes, so they happen
            // while the panel sits at _UIYTarget; the bulbs sound is delayed by
            // _freeSpinBulbsDelay.
            if (!doNotSwapUI)
            {
                _swapUIOnNextSpin = false;

                if (_freeSpinOpenCloseSFX != null)
                {
                    IGB_SoundManager.PlaySFX(_freeSpinOpenCloseSFX);
                }

                // Move the UI bar off screen
                yield return MovePanelOffScreen();

                // Change which lights are on
                ChangeFreeSpinsLights();

                // Change Free spins UI
                MoveObjects();

                // Started separately, so the fruit slides run alongside the panel's return instead
                // of holding it up.
                IG_MainGame.RemoteStartCoroutine(MoveFruits());

                _spinButtonSprites.FreeSpinsActive(startFreeSpins);
                _freespinLights.SetActive(startFreeSpins);

                if(startFreeSpins && _freeSpinBulbsSFX != null)
                {
                    IGB_SoundManager.PlaySFX(_freeSpinBulbsSFX, _freeSpinBulbsDelay);
                }

                // The gamble panel is hidden during free spins and shown again when they end.
                _gamblePanel.gameObject.SetActive(!startFreeSpins);
                _freespinUIBelowSpin.enabled = startFreeSpins;

                // Move the UI bar back on screen with new graphics
                yield return MovePanelOnScreen();

                _halfWayThroughChanging = false;
            }
        }

        /// <summary>
        /// Sets the delay flag and, when a gamble is possible and gamble-all is off, waits until
        /// StopDelayingPreFreeSpins clears it and then a further _delayOnWinningFreeSpinsWithGamble
        /// seconds; otherwise it finishes at once with the flag left set.
        /// </summary>
        private IEnumerator WaitForFreeSpins()
        {
            _isDelayingPreFreeSpins = true;
            bool gambleEnabled = IG_GambleManager.GambleEnabled == 1;

            if (_reels.CanGamble() && !gambleEnabled)
            {
                yield return new WaitWhile(() => _isDelayingPreFreeSpins);
                yield return new WaitForSeconds(_delayOnWinningFreeSpinsWithGamble);
            }
        }

        /// <summary>
        /// Lerps local y from its current value to _UIYTarget over _moveOffDuration using elapsed
        /// Time.time, then snaps to the target because the last frame stops short of 1. A zero
        /// duration skips the loop and just snaps. E.g. with a duration of 0.5 and 0.25 s elapsed,
        /// y is halfway.
        /// </summary>
        private IEnumerator MovePanelOffScreen()
        {
            float startYPos = transform.localPosition.y;
            float moveDownStartTime = Time.time;

            while (Time.time < moveDownStartTime + _moveOffDuration)
            {
                float normalizedTime = (Time.time - moveDownStartTime) / _moveOffDuration;
                float newYPos = Mathf.Lerp(startYPos, _UIYTarget, normalizedTime);
                Vector3 newPos = new Vector3(
                    transform.localPosition.x,
                    newYPos,
                    transform.localPosition.z);

                transform.localPosition = newPos;
                yield return new WaitForEndOfFrame();
            }
            //ensure its off screen
            Vector3 OffScreen = new Vector3(transform.localPosition.x, _UIYTarget, transform.localPosition.z);
            transform.localPosition = OffScreen;
        }

        /// <summary>
        /// The same lerp toward _UIYOrigin over _moveBackDuration, starting from wherever the panel
        /// is after one end-of-frame wait and finishing with EnsurePanelIsOnScreen.
        /// </summary>
        private IEnumerator MovePanelOnScreen()
        {
            yield return new WaitForEndOfFrame();

            float offScreenStartYPos = transform.localPosition.y;
            float moveUpStartTime = Time.time;

            while (Time.time < moveUpStartTime + _moveBackDuration)
            {
                float normalizedTime = (Time.time - moveUpStartTime) / _moveBackDuration;
                float newYPos = Mathf.Lerp(offScreenStartYPos, _UIYOrigin, normalizedTime);
                Vector3 newPos = new Vector3(
                    transform.localPosition.x,
                    newYPos,
                    transform.localPosition.z);

                transform.localPosition = newPos;
                yield return new WaitForEndOfFrame();
            }

            EnsurePanelIsOnScreen();
        }

        /// <summary>
        /// Adds frame time divided by _timeToMove to percent each frame and lerps every fruit from
        /// start to end, clamped at 1; e.g. _timeToMove 0.5 gives rate 2, so about 30 frames at 60
        /// fps. It then snaps the fruits and may chain the return slide.
        /// </summary>
        private IEnumerator MoveFruits()
        {
            float percent = 0f;
            float rate = 1 / _timeToMove;

            do
            {
                yield return null;
                percent += (Time.deltaTime * rate);
                for (int i = 0; i < _initialPosFreeSpins.Length; i++)
                {
                    _objects[i].transform.position = Vector3.Lerp(_initialPosFreeSpins[i], _endPosFreeSpins[i], Mathf.Min(1, percent));
                }
            } while (percent < 1);

            EnsureFruitsAreOnScreen();

        }

        private void EnsurePanelIsOnScreen()
        {
            Vector3 previousPos = new Vector3(
                    transform.localPosition.x,
                    _UIYOrigin,
                    transform.localPosition.z);

            transform.localPosition = previousPos;
        }

        /// <summary>
        /// Snaps the fruits to their end positions. The first time after MoveObjects it calls
        /// ChangeFreeSpinsAssets, which swaps visuals and starts the slide back to _pos; that
        /// second slide ends here with _playOnce already set, so the chain stops.
        /// </summary>
        private void EnsureFruitsAreOnScreen()
        {
            for (int i = 0; i < _initialPosFreeSpins.Length; i++)
            {
                _objects[i].transform.position = _endPosFreeSpins[i];
            }

            if (!_playOnce)
            {
                _playOnce = true;
                ChangeFreeSpinsAssets();
            }
        }

        /// <summary>
        /// Entering free spins disables each side's Example_IdleAnimationMechanim before triggering
        /// Enter and activates the bulbs; leaving triggers Exit, re-enables it, and deactivates the
        /// bulbs once their clip length has passed.
        /// </summary>
        private void ChangeFreeSpinsLights()
        {
            if (_startFreeSpins)
            {
                _leftLights.GetComponent<Example_IdleAnimationMechanim>().enabled = false;
                _leftLights.SetTrigger("Enter");

                _rightLights.GetComponent<Example_IdleAnimationMechanim>().enabled = false;
                _rightLights.SetTrigger("Enter");

                _freeSpinsBulbs.SetActive(true);
            }
            else
            {
                _leftLights.SetTrigger("Exit");
                _leftLights.GetComponent<Example_IdleAnimationMechanim>().enabled = true;

                _rightLights.SetTrigger("Exit");
                _rightLights.GetComponent<Example_IdleAnimationMechanim>().enabled = true;

                _freeSpinsBulbsAnimator.SetTrigger("Exit");
                IG_MainGame.RemoteStartCoroutine(WaitForBulbsToExit()); 
            }
        }

        /// <summary>
        /// Snaps entries 0 to 14 to target or origin, skipping null objects, and swaps the bar
        /// sprite. It then prepares the outward fruit slide: indices below 3 (6 * 0.5) end
        /// _leftOffset left of their captured position, and indices 3 to 5 end _rightOffset right.
        /// </summary>
        protected virtual void MoveObjects()
        {
            if (_startFreeSpins)
            {
                _freeSpinsVisible = true;
                _uiBar.sprite = _freeSpinBar;
                for (int i = 0; i < _freeSpinsShiftLowest; i++)
                {
                    if (_freeSpinShifts[i].movingObject != null)
                    {
                        _freeSpinShifts[i].movingObject.transform.position = _freeSpinShifts[i].target.position;
                    }
                }
            }
            else
            {
                _freeSpinsVisible = false;
                _uiBar.sprite = _defaultBar;
                for (int i = 0; i < _freeSpinsShiftLowest; i++)
                {
                    if (_freeSpinShifts[i].movingObject != null)
                    {
                        _freeSpinShifts[i].movingObject.transform.position = _freeSpinShifts[i].origin.position;
                    }
                }
            }

            _playOnce = false;

            for (int i = 0; i < _initialPosFreeSpins.Length; i++)
            {
                _initialPosFreeSpins[i] = _pos[i];
                if (i < _initialPosFreeSpins.Length * 0.5f)
                {
                    _endPosFreeSpins[i] = new Vector3(_pos[i].x - _leftOffset, _pos[i].y, _pos[i].z);
                }
                else
                {
                    _endPosFreeSpins[i] = new Vector3(_pos[i].x + _rightOffset, _pos[i].y, _pos[i].z);
                }
            }
        }

        /// <summary>
        /// Each fruit needs a SpriteRenderer and a first child: free spins hide the sprite and show
        /// the child, and leaving reverses that. Start positions become the current offset
        /// positions and end positions the captured originals, so the next MoveFruits slides the
        /// fruits back inward.
        /// </summary>
        protected void ChangeFreeSpinsAssets()
        {
            if (_startFreeSpins)
            {
                for (int x = 0; x < _initialPosFreeSpins.Length; x++)
                {
                    _objects[x].GetComponent<SpriteRenderer>().enabled = false;
                    _objects[x].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else
            {
                for (int x = 0; x < _initialPosFreeSpins.Length; x++)
                {
                    _objects[x].GetComponent<SpriteRenderer>().enabled = true;
                    _objects[x].transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < _initialPosFreeSpins.Length; i++)
            {
                _initialPosFreeSpins[i] = _objects[i].transform.position;
                _endPosFreeSpins[i] = _pos[i];
            }

            IG_MainGame.RemoteStartCoroutine(MoveFruits());
        }

        /// <summary>
        /// The nested coroutine waits a frame and then until the delay flag is set, so a call made
        /// before WaitForFreeSpins begins still releases it once it starts.
        /// </summary>
        public void StopDelayingPreFreeSpins()
        {
            IG_MainGame.RemoteStartCoroutine(DelayBeforeStoppingDelayPreFreeSpins());
        }

        private IEnumerator DelayBeforeStoppingDelayPreFreeSpins()
        {
            yield return new WaitForEndOfFrame();

            yield return new WaitUntil(() => _isDelayingPreFreeSpins);

            _isDelayingPreFreeSpins = false;
        }
    }
}
