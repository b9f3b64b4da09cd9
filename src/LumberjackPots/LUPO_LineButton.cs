/*
 * Payline button that, when released in the main game or in free spins, shows its line's wins and
 * pulses the pressed sprite for _timerDuration seconds before restoring it. The pulse runs in
 * AnimatePressedAfterPress. While _animatePressed is set, SpriteChangeActive is suppressed. The
 * pulse is cut short when the button goes inactive or a spin is requested, and every path ends in
 * AfterMouseReleased, which resets the mouse flags.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LordeLix.LumberjackPots
{
    public class LUPO_LineButton : IGB_LineButton
    {
        [SerializeField]
        private float _pulseSpeed = 15.0f;

        protected Transform _spritePressedTransform;

        /// <summary>
        /// Seconds elapsed in the current pulse; reset when each pulse starts.
        /// </summary>
        protected float _timer;

        [SerializeField]
        protected float _timerDuration = 2.0f;

        [SerializeField]
        protected float _pulseOffset = 3.0f;

        [SerializeField]
        protected float _pulseSize = 0.3f;

        /// <summary>
        /// Set during the pulse; blocks the base active-sprite change until the pulse ends.
        /// </summary>
        protected bool _animatePressed = false;

        /// <summary>
        /// The running pulse coroutine; while it is not null, a new release cannot start another
        /// pulse.
        /// </summary>
        protected System.Collections.IEnumerator _animatePressedAfterPress;

        protected override void Awake()
        {
            base.Awake();
            _spritePressedTransform = _spritePressed.transform;
            IG_ReelManager.RequestStartSpin -= HandleRequestStartSpin;
            IG_ReelManager.RequestStartSpin += HandleRequestStartSpin;

            // Presses themselves act only in MAIN_GAME and FREE_SPIN; see MousePressed and
            // MouseReleased.
            _validStates = new List<GameState>
            { 
                GameState.MAIN_GAME,
                GameState.FREE_SPIN,
                GameState.SPINNING_REELS,
                GameState.AUTOPLAY_PANEL,
                GameState.AUTOPLAY
            };
        }

        protected override void MousePressed()
        {
            if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME ||
                IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
            {
                base.MousePressed();
            }
        }

        protected override void MouseReleased()
        {
            if (_animatePressedAfterPress == null)
            {
                if (IG_MainGame.GetCurrentState() == GameState.MAIN_GAME ||
                    IG_MainGame.GetCurrentState() == GameState.FREE_SPIN)
                {
                    MouseDown = false;

                    _animatePressed = true;

                    _animatePressedAfterPress = AnimatePressedAfterPress();
                    IG_MainGame.RemoteStartCoroutine(_animatePressedAfterPress);
                    // check if reel spinning is not active - case when player presses free spin before clicking to collect the reward (then we should not call the update win lines)
                    if (!IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
                    {
                        IG_LineManager.UpdateWinLines(false, _line.GetID(), true, false);
                    }
                    IGB_SoundManager.PlaySFX(_soundReleased);
                }
            }
        }

        protected void AfterMouseReleased()
        {
            _animatePressedAfterPress = null;
            // because mouse up wasn't called
            MouseUp = false;
            // A hold-down button stays down only while it is still held and active; otherwise the
            // pressed state is cleared and CheckActive re-evaluates the button.
            if (_canHoldDown)
            {
                if (!MouseHeldDown || !_isActive)
                {
                    MouseDown = false;
                    CheckActive();
                }
            }
            else
            {
                MouseDown = false;
            }
        }

        protected System.Collections.IEnumerator AnimatePressedAfterPress()
        {
            _timer = 0;
            float scale = 0;
            while (_timer < _timerDuration)
            {
                _timer += Time.deltaTime;
                // The scale is (sin + offset) * size clamped to 1 to 1 + size; with the defaults
                // (sin + 3) * 0.3 spans 0.6 to 1.2, so the pulse runs between 1 and 1.2 at 15
                // radians per second.
                scale = Mathf.Clamp((Mathf.Sin(Time.time * _pulseSpeed) + _pulseOffset) * _pulseSize, 1, _pulseSize + 1);
                _spritePressedTransform.localScale = new Vector3(scale, scale, 0);
                yield return null;
            }
            // Normal scale is restored before the flags are cleared.
            _spritePressedTransform.localScale = Vector3.one;

            _animatePressed = false;
            // Called after _animatePressed is cleared so the override lets the base sprite change
            // through.
            SpriteChangeActive();
            AfterMouseReleased();
        }

        public override void SpriteChangeActive()
		{
            if (!_animatePressed)
            {
                base.SpriteChangeActive();
            }
        }

        public override void SpriteChangeInactive()
		{
            if (_animatePressed)
            {
                // Stops the pulse early, before the base class switches to the inactive sprite.
                IG_MainGame.RemoteStopCoroutine(_animatePressedAfterPress);
                _animatePressedAfterPress = null;
                _animatePressed = false;
                AfterMouseReleased();
            }
            base.SpriteChangeInactive();
        }

        protected void HandleRequestStartSpin(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            // A new spin cancels the pulse and restores the active sprite at once.
            if (_animatePressed)
            {
                IG_MainGame.RemoteStopCoroutine(_animatePressedAfterPress);
                _animatePressedAfterPress = null;
                _animatePressed = false;
                SpriteChangeActive();
                AfterMouseReleased();
            }
        }

        protected override void OnDestroy()
		{
            IG_ReelManager.RequestStartSpin -= HandleRequestStartSpin;
        }
    }
}
