/*
 * Runs the five-reel spin as a squash-and-open animation. SpinReels resets symbol states, notifies
 * modules, requests the spin and starts StartRoutine. That routine slides both line panels and
 * reels 1, 2, 4 and 5 along x to the crush target, plays a squash sound, releases every bird reel
 * through ReadyToFly, and shakes until StopReels sets _isFlyingOnScreen; it then reopens the
 * panels to their origins. StopReels stores the results and passes reel indices to
 * HandleReelCanUpdate. Reels already off screen are passed in directly and later ones arrive
 * through the ReelCanUpdate event. StopRoutine starts once all reels are filled and the stop has
 * arrived.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using System;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_ProceduralReelSet : IGB_ProceduralSpinningReelSet
    {
        [SerializeField]
        protected GameObject _reel1;
        [SerializeField]
        protected GameObject _reel2;
        [SerializeField]
        protected GameObject _reel3;
        [SerializeField]
        protected GameObject _reel4;
        [SerializeField]
        protected GameObject _reel5;
        [SerializeField]
        protected GameObject _leftLines;
        [SerializeField]
        protected GameObject _rightLines;
        [SerializeField]
        protected Transform _reel1Origin;
        [SerializeField]
        protected Transform _reel2Origin;
        [SerializeField]
        protected Transform _reel3Origin;
        [SerializeField]
        protected Transform _reel4Origin;
        [SerializeField]
        protected Transform _reel5Origin;
        [SerializeField]
        protected Transform _leftLinesOrigin;
        [SerializeField]
        protected Transform _rightLinesOrigin;
        [SerializeField]
        protected Transform _crushTarget;
        [SerializeField]
        protected float _closeDuration;
        [SerializeField]
        protected float _openDuration;
        [SerializeField]
        protected float _flyDuration;
        [SerializeField]
        protected float _landDuration;
        [SerializeField]
        protected float _closeWaitDelay;
        /// <summary>
        /// Holds the spin's start time from SpinReels and becomes the elapsed spin duration in
        /// StopAnimationComplete.
        /// </summary>
        [SerializeField]
        protected float _timer;
        protected bool _areReelsOpen;

        [SerializeField]
        protected BOAW_ProceduralReel[] _boawlReels;

        [SerializeField]
        Animator _snakeHeadAnimator;
        [SerializeField]
        Animator _snakeTailAnimator;

        [SerializeField]
        GameObject _featherParticles;
        [SerializeField]
        GameObject _reelsBack;

        [SerializeField]
        AudioClip[] _squashBirdsSounds;
        [SerializeField]
        AudioClip _resultSound;

        [SerializeField]
        Animator _reelShakeAnimator;
        /// <summary>
        /// The right line panel's resting x at Awake. The back panel's x scale is the panel's
        /// current x divided by this value, so it is 1 at rest: with a rest x of 4 and a crush x of
        /// 1 it shrinks to 0.25.
        /// </summary>
        float _reelsBackScale;

        /// <summary>
        /// Set by StopReels and cleared at the start of StartRoutine; it ends the shake loop and is
        /// also required before HandleReelCanUpdate starts the stop routine.
        /// </summary>
        bool _isFlyingOnScreen = false;

        protected override void Awake()
        {
            // Reset the reels to their starting position.  Good for in-game editting!
            _reel1.transform.position = _reel1Origin.position;
            _reel2.transform.position = _reel2Origin.position;
            _reel3.transform.position = _reel3Origin.position;
            _reel4.transform.position = _reel4Origin.position;
            _reel5.transform.position = _reel5Origin.position;
            // Unlike the reels, the line panels' origins are copied from where the panels sit in
            // the scene, and these become the open positions the routine returns them to.
            _leftLinesOrigin.position = _leftLines.transform.position;
            _rightLinesOrigin.position = _rightLines.transform.position;
            // Every move of the right line panel is reported with its new x to
            // BOAW_SnakeCollapser.ReelChangedPosition.
            BOAW_SnakeCollapser.ReelChangedPosition(_rightLines.transform.position.x);

            _reelsBackScale = _rightLines.transform.position.x;
            _featherParticles.SetActive(false);

            base.Awake();
        }

        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            
            _timer = Time.time;
            winDetails = null;
            IG_LineManager.HideWinLines();
            // A win animation still running from the previous spin is stopped before the symbol
            // states are reset.
            if (_winAnimationCoroutine != null)
            {
                IG_MainGame.RemoteStopCoroutine(_winAnimationCoroutine);
            }

            ResetAllSymbolStates(_spinningState);

            if (Modules.Length > 0)
            {
                foreach (IGB_ReelModule module in Modules)
                {
                    module.SpinStarted();
                }
            }

            RequestSpin(evt.IsAutoSpin, false);

            StartCoroutine(StartRoutine(evt.IsAutoSpin));
        }

        protected override void StopReels(object sender, IG_Event_ReelStopEventArgs evt)
        {
            // Marks the result as arrived, which lets StartRoutine leave its shake loop and reopen
            // the reels.
            _isFlyingOnScreen = true;
            _onStopComplete = evt.onComplete;
            _linesUsed = evt.linesUsed;
            _reelResults = evt.results;

            // A fresh list for each stop, so the duplicate check in HandleReelCanUpdate starts
            // empty.
            _reelsUpdated = new List<int>();

            foreach (IGB_ReelModule module in Modules)
            {
                module.SpinStopping(evt.results);
            }

            // Reels that went off screen before the stop arrived have already raised ReelCanUpdate
            // with no handler listening, so they are handled here directly; the subscription below
            // catches the reels that get there later.
            foreach(BOAW_ProceduralReel reel in _boawlReels)
            {
                if(reel.isOffScreen())
                {
                    HandleReelCanUpdate(reel.GetReelIndex());
                }
            }

            // Removing before adding keeps a single subscription across repeated stops.
            IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
            IGB_SpinningReel.ReelCanUpdate += HandleReelCanUpdate;
        }

        IEnumerator StartRoutine(bool Autospin)
        {
            // Cleared at the start so a flag left from the previous stop cannot end this spin's
            // shake early.
            _isFlyingOnScreen = false;

            // commencing 
            for (int i = 0; i < _reels.Length; i++)
            {
                _reels[i].StartSpin();
            }
            _featherParticles.SetActive(false);
            // Start points for the close tween; reel 3 is never moved by this routine.
            Vector3 _leftCurrentPos = _leftLines.transform.position;
            Vector3 _rightCurrentPos = _rightLines.transform.position;

            Vector3 _reel1CurrentPos = _reel1.transform.position;
            Vector3 _reel2CurrentPos = _reel2.transform.position;
            Vector3 _reel4CurrentPos = _reel4.transform.position;
            Vector3 _reel5CurrentPos = _reel5.transform.position;

            _snakeHeadAnimator.SetTrigger("Start Spin");
            _snakeTailAnimator.SetTrigger("Start Spin");

            float time = 0;
            while (time < _closeDuration)
            {
                time += Time.deltaTime;
                // normalizedTime climbs from just above 0 to 1 or past it. Vector3.Lerp clamps t,
                // so an overshoot on the last frame lands exactly on the crush x. Only x changes,
                // and y and z are kept.
                var normalizedTime = time / _closeDuration;
                var leftChanging = Vector3.Lerp(_leftCurrentPos, new Vector3(_crushTarget.position.x, _leftCurrentPos.y, _leftCurrentPos.z),
                                 normalizedTime);
                var rightChanging = Vector3.Lerp(_rightCurrentPos, new Vector3(_crushTarget.position.x, _rightCurrentPos.y, _rightCurrentPos.z),
                                 normalizedTime);
                var reel1Changing = Vector3.Lerp(_reel1CurrentPos, new Vector3(_crushTarget.position.x, _reel1CurrentPos.y, _reel1CurrentPos.z),
                                 normalizedTime);
                var reel2Changing = Vector3.Lerp(_reel2CurrentPos, new Vector3(_crushTarget.position.x, _reel2CurrentPos.y, _reel2CurrentPos.z),
                                 normalizedTime);
                var reel4Changing = Vector3.Lerp(_reel4CurrentPos, new Vector3(_crushTarget.position.x, _reel4CurrentPos.y, _reel4CurrentPos.z),
                                 normalizedTime);
                var reel5Changing = Vector3.Lerp(_reel5CurrentPos, new Vector3(_crushTarget.position.x, _reel5CurrentPos.y, _reel5CurrentPos.z),
                                 normalizedTime);
                _leftLines.transform.position = leftChanging;
                _rightLines.transform.position = rightChanging;
                BOAW_SnakeCollapser.ReelChangedPosition(_rightLines.transform.position.x);
                _reel1.transform.position = reel1Changing;
                _reel2.transform.position = reel2Changing;
                _reel4.transform.position = reel4Changing;
                _reel5.transform.position = reel5Changing;

                // Shrinks the back panel in step with the right panel.
                _reelsBack.transform.localScale = new Vector3(rightChanging.x / _reelsBackScale, 1, 1);

                yield return new WaitForEndOfFrame();
            }

            _featherParticles.SetActive(true);
            // Picks a squash clip by a random index into _squashBirdsSounds.
            IGB_SoundManager.PlaySFX(_squashBirdsSounds[IG_Random.RandomInt(_squashBirdsSounds.Length)]);

            // Snaps every moved object to the crush x, so the end pose also holds when the loop
            // never ran, as with a _closeDuration of zero or less.
            _leftLines.transform.position = new Vector3(_crushTarget.position.x, _leftLines.transform.position.y, _leftLines.transform.position.z);
            _rightLines.transform.position = new Vector3(_crushTarget.position.x, _rightLines.transform.position.y, _rightLines.transform.position.z);
            BOAW_SnakeCollapser.ReelChangedPosition(_rightLines.transform.position.x);
            _reel1.transform.position = new Vector3(_crushTarget.position.x, _reel1.transform.position.y, _reel1.transform.position.z);
            _reel2.transform.position = new Vector3(_crushTarget.position.x, _reel2.transform.position.y, _reel2.transform.position.z);
            _reel4.transform.position = new Vector3(_crushTarget.position.x, _reel4.transform.position.y, _reel4.transform.position.z);
            _reel5.transform.position = new Vector3(_crushTarget.position.x, _reel5.transform.position.y, _reel5.transform.position.z);

            // Lets each bird reel's own coroutine move its symbols off screen and raise
            // ReelCanUpdate.
            for (int i = 0; i < _boawlReels.Length; i++)
            {
                _boawlReels[i].ReadyToFly();
            }

            // Set the sprites to their crushed version, then initiate idle bouncing...
            yield return new WaitForSeconds(_closeWaitDelay);
            _reelShakeAnimator.SetBool("Shaking", true);

            // The birds fly into place, then pause for the right amount of time to sync the timer reset...
            while(_isFlyingOnScreen == false)
            {
                yield return new WaitForEndOfFrame();
            }
            _reelShakeAnimator.SetBool("Shaking", false);

            Vector3 _leftOpenCurrentPos = _leftLines.transform.position;
            Vector3 _rightOpenCurrentPos = _rightLines.transform.position;

            // The reels jump straight back to their origins; only the two line panels animate
            // open.
            _reel1.transform.position = _reel1Origin.position;
            _reel2.transform.position = _reel2Origin.position;
            _reel4.transform.position = _reel4Origin.position;
            _reel5.transform.position = _reel5Origin.position;
  
            IGB_SoundManager.PlaySFX(_resultSound);

            time = 0;
            while (time < _openDuration)
            {
                time += Time.deltaTime;
                var normalizedTime = time / _openDuration;
                // Opens from wherever the panels stand toward the origins captured in Awake.
                var leftChanging = Vector3.Lerp(_leftOpenCurrentPos, _leftLinesOrigin.position,
                                 normalizedTime);
                var rightChanging = Vector3.Lerp(_rightOpenCurrentPos, _rightLinesOrigin.position,
                                 normalizedTime);
                _leftLines.transform.position = leftChanging;
                _rightLines.transform.position = rightChanging;
                BOAW_SnakeCollapser.ReelChangedPosition(_rightLines.transform.position.x);

                _reelsBack.transform.localScale = new Vector3(rightChanging.x / _reelsBackScale, 1, 1);

                yield return new WaitForEndOfFrame();
            }

            // Final snap to the exact open pose, also when _openDuration is zero or less.
            _leftLines.transform.position = _leftLinesOrigin.position;
            _rightLines.transform.position = _rightLinesOrigin.position;
            BOAW_SnakeCollapser.ReelChangedPosition(_rightLines.transform.position.x);
            _reel1.transform.position = _reel1Origin.position;
            _reel2.transform.position = _reel2Origin.position;
            _reel4.transform.position = _reel4Origin.position;
            _reel5.transform.position = _reel5Origin.position;
        }

        protected override void HandleReelCanUpdate(int reelIndex)
        {
            // Each reel index is filled once per stop. A repeat, such as a direct call from
            // StopReels followed by the event, skips straight to the completion check.
            if (!_reelsUpdated.Contains(reelIndex))
            {
                _reelsUpdated.Add(reelIndex);
                _reels[reelIndex].ReportUpdated();

                // A reel's symbols form a block starting at ReelHeight * reelIndex, and exactly
                // three are filled: with ReelHeight 3, reel 2 fills symbols 6, 7 and 8. Result
                // values are one-based, so a result of 5 uses symbol index 4.
                int index = ReelHeight * reelIndex;
                int endIndex = index + 3;
                int iterator = 0;
                for (int i = index; i < endIndex; i++)
                {
                    _symbols[i].Initialize(_reelResults[reelIndex][iterator] - 1, GetSymbol(ReelSymbolState.Static, _reelResults[reelIndex][iterator] - 1),
                       GetSymbol(ReelSymbolState.Idle, _reelResults[reelIndex][iterator] - 1),
                       GetSymbol(ReelSymbolState.Win, _reelResults[reelIndex][iterator] - 1),
                       GetWinSound(_reelResults[reelIndex][iterator] - 1),
                       GetWinAnimationTime());
                    _symbols[i].SetState(ReelSymbolState.Static, true);
                    iterator++;
                    CheckCoupling(i);                   
                }
            }

            // The stop routine starts only when ReelWidth distinct reels are filled and StopReels
            // has run. Unsubscribing first keeps late events from re-entering.
            if (_reelsUpdated.Count == ReelWidth && _isFlyingOnScreen == true)
            {
                IGB_SpinningReel.ReelCanUpdate -= HandleReelCanUpdate;
                _stoppingReelsCoroutine = StartCoroutine(StopRoutine());
            }
        }

        protected override void StopAnimationComplete()
        {
            // Turns the stored start time into elapsed seconds before the base completion runs.
            _timer = Time.time - _timer;
            base.StopAnimationComplete();
        }
    }
}
