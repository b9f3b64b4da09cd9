/*
 * Drives one reel's spin as a bird animation. StartSpin clears the flags and starts a coroutine
 * that plays the crushed animation on each symbol and waits until the reel set calls ReadyToFly.
 * It then sends the symbols off screen, marks the reel off screen and raises the can-update event.
 * StopSpin flies the symbols back into place, and the next Update raises the stopped event.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_ProceduralReel : IGB_ProceduralReel
    {
        [SerializeField]
        protected BOAW_ReelSymbol[] _BOAWSymbols;

        bool _flownIntoSpot = false;
        bool _readyToFly = false;
        bool _isOffScreen = false;

        public override void StartSpin()
        {        
            _flownIntoSpot = false;
            _readyToFly = false;
            _isOffScreen = false;

            StartCoroutine(StartRoutine());
        }

        public bool isOffScreen()
        {
            return _isOffScreen;
        }

        IEnumerator StartRoutine()
        {
            foreach(BOAW_ReelSymbol symbol in _BOAWSymbols)
            {
                symbol.PlayCrushed();
            }

            // Polls once per frame, so the reel stays crushed until ReadyToFly is called.
            while(_readyToFly == false)
            {
                yield return null;
            }

            foreach (BOAW_ReelSymbol symbol in _BOAWSymbols)
            {
                symbol.GoOffScreen();
            }

            // Set before raising the event, so the reel set can tell from isOffScreen whether this
            // reel has already reported.
            _isOffScreen = true;

            RaiseReelCanUpdateEvent();
        }

        public void ReadyToFly()
        {
            _readyToFly = true;
        }

        public override void StopSpin()
        {
            foreach (BOAW_ReelSymbol symbol in _BOAWSymbols)
            {
                symbol.FlyIntoSpot();
            }

            _flownIntoSpot = true;
        }

        protected override void Update()
        {
            if (_flownIntoSpot)
            {
                // Cleared before raising, so the stopped event fires once per StopSpin call.
                _flownIntoSpot = false;
                RaiseReelHasStoppedEvent();
            }
        }
    }
}
