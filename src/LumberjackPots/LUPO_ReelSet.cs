using System;
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// The main reel set: Jack swings his axe before the reels start, and listeners are told when
    /// the win symbol animations stop.
    /// </summary>
    public class LUPO_ReelSet : IGB_ProceduralSpinningReelSet
    {
        /// <summary>
        /// Static, raised with a null sender each time the win symbol animations stop.
        /// </summary>
        public static event EventHandler StopWinSymbolAnimationsEvent;

        [SerializeField]
        private LUPO_JackCharacterManager _jackCharacterManager;

        /// <summary>
        /// The reels start once Jack's spin animation has played; on small aspect ratios he returns
        /// 0 and the reels start at once.
        /// </summary>
        protected override IEnumerator StartRoutine(bool Autospin)
        {
            if (_jackCharacterManager != null)
            {
                yield return new WaitForSeconds(_jackCharacterManager.StartSpin());
            }

            yield return StartCoroutine(base.StartRoutine(Autospin));
        }

        protected override void StopWinSymbolAnimations()
        {
            base.StopWinSymbolAnimations();

            if (StopWinSymbolAnimationsEvent != null)
            {
                StopWinSymbolAnimationsEvent(null, EventArgs.Empty);
            }
        }
    }
}
