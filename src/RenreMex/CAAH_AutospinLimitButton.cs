using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.RenreMex
{
    /// <summary>
    /// IGB_AutospinLimitButton. Override to add sound effect to non-animated button.
    /// </summary>
    public class CAAH_AutospinLimitButton : IGB_AutospinLimitsButton
    {
        // -- Expose on Inspector --
        [SerializeField][Header("Sound Effects")] private AudioClip _mouseHeldDownSound;

        // -- Protected Methods --
        protected override IEnumerator RepeatOnMouseHold(float WaitTime)
        {
            // Waits WaitTime seconds of continued holding before repeating starts; releasing or
            // deactivating ends the wait early.
            float InitialTimer = 0.0f;
            while (InitialTimer < WaitTime && (MouseHeldDown && _isActive))
            {
                yield return new WaitForEndOfFrame();
                InitialTimer += Time.deltaTime;
            }

            float StartTime = Time.time;
            // Repeats every _repeatHoldTime seconds while held, capped at 60 seconds per hold.
            while (Time.time - StartTime < MAXHOLDTIME && (MouseHeldDown && _isActive))
            {
                MouseBeingHeldDown();
                yield return new WaitForSeconds(_repeatHoldTime);
            }
            // Cleared whether the loops end by release, deactivation or the cap.
            _coroutineRunning = false;
        }
        // -- Private Methods --
        private void MouseBeingHeldDown()
        {
            // NOTE: This may have to be updated if the reference doesn't update fast enough.
            if (MouseHeldDown)
            {
                SpriteChangePressed();
            }
            else
            {
                SpriteChangeActive();
            }
            MouseUp = false;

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
            // Every repeat tick plays the hold sound and fires Press, so a hold of n ticks presses
            // n times.
            IGB_SoundManager.PlaySFX(_mouseHeldDownSound);
            // Reaching call of btn function
            Press();
        }

    }
}
