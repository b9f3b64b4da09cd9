using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;
namespace LordeLix.SuperFruitBandit {
        //!! PSFB_BetDownButton
        public class PSFB_BetDownButton : IGB_BetDownButton {
          [Tooltip("Use this sound released variable rather than the default.")]
          protected AudioClip _newSoundReleased;
          [SerializeField]
          protected AudioClip _buttonHeldSFX;
          private float _lastReleasedTime;
          [SerializeField]
          private float _buttonSFXHeldDelay = 0.15f;
          [SerializeField]
          private float _buttonSFXRepeatDelay = 0.25f;
          /// <summary>
          /// Moves the base release clip into _newSoundReleased and clears _soundReleased, so only
          /// the throttle below plays it. A clip already in _newSoundReleased wins.
          /// </summary>
          protected override void Awake() {
            base.Awake();
            _lastReleasedTime = Time.time;
            if (_soundReleased != null) {
              if (_newSoundReleased == null) {
                _newSoundReleased = _soundReleased;
              }//..if
              _soundReleased = null;
            }//..if
          }//..fn Awake
          protected override void OnDestroy() {
            base.OnDestroy();
            // Restores the base field, undoing the Awake swap.
            _soundReleased = _newSoundReleased;
          }//..fn OnDestroy
          /// <summary>
          /// Holding waits WaitTime, plays the release sound once and the held sound after
          /// _buttonSFXHeldDelay, then repeats MouseReleased every _repeatHoldTime until release,
          /// deactivation or MAXHOLDTIME.
          /// </summary>
          protected override IEnumerator RepeatOnMouseHold(float WaitTime) {
            //! First we need to wait if we have a wait time
            float InitialTimer = 0f;
            while (InitialTimer < WaitTime && MouseHeldDown && _isActive) {
              yield return new WaitForEndOfFrame();
              InitialTimer += Time.deltaTime;
            }//..while
              //If after waiting we still have the mouse held down
            if (MouseHeldDown == true) {
              IGB_SoundManager.PlaySFX(_newSoundReleased);
              _lastReleasedTime = Time.time;
              IGB_SoundManager.PlaySFX(_buttonHeldSFX, _buttonSFXHeldDelay);
            }//..if
            float startTime = Time.time;
            //While the timer only goes for 60 seconds (just in case) and the mouse is still held down...
            //Carry out the default repeat time. This is useful for buttons where the user only needs to hold it.
            while (Time.time - startTime < MAXHOLDTIME && MouseHeldDown && _isActive) {
              // Stamping before MouseReleased makes the throttle silence the release sound on
              // every repeat; only the held sound plays.
              _lastReleasedTime = Time.time;
              MouseReleased();
              yield return new WaitForSeconds(_repeatHoldTime);
            }//..while
            IGB_SoundManager.StopSFX(_buttonHeldSFX);
            _coroutineRunning = false;
            yield break;
          }//..IE RepeatOnMouseHold
          protected override void MouseReleased() {
            // Plays only if more than _buttonSFXRepeatDelay has passed. At the default 0.25 s, a
            // release 0.1 s after the last sound is silent.
            if (Time.time - _lastReleasedTime > _buttonSFXRepeatDelay) {
              IGB_SoundManager.PlaySFX(_newSoundReleased);
              _lastReleasedTime = Time.time;
            }//..if
            base.MouseReleased();
          }//..fn MouseReleased
          protected override void MousePressed() {
            base.MousePressed();
            // Zero lets the first release after a press always sound, once game time is past the
            // delay.
            _lastReleasedTime = 0;
          }//..fn MousePressed
        }//..cl
}
