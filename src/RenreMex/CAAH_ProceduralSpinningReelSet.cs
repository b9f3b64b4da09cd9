/*
 * Shows the reel set's extra symbols only while the reels spin, hiding them at start and whenever
 * a spin stops. It stops the reels one after another in the stop routine, and while wins animate
 * it tints a shared material, restoring the default colour on symbol reset and on destroy.
 * Leftover win symbol sounds are stopped at the start of each new spin.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_ProceduralSpinningReelSet : IGB_ProceduralSpinningReelSet
    {
        [SerializeField] Material _fadeoutmat;
        [SerializeField] Color _defaultColour = Color.white;
        [SerializeField] Color _tintColour = Color.grey;

        protected override void Start()
        {
            base.Start();
            // Set after base.Start so that this count is the one in effect once start-up has
            // finished.
            _winSoundPlayCount = 3f;	//play win sound 3 times 
            ChangeUnsceenReelState(false);
        }

        protected override void SpinStopped(object sender, IG_Event_ReelStopCompleteArgs args)
        {
            base.SpinStopped(sender, args);
            ChangeUnsceenReelState(false);
        }

        protected override void ResetAllSymbolStates(ReelSymbolState state)
        {
            base.ResetAllSymbolStates(state);
            _fadeoutmat.color = _defaultColour;
        }

        protected override void SpinReels(object sender, IG_Event_ReelStartSpinArgs evt)
        {
            base.SpinReels(sender, evt);
            StopWinningSymbolSounds();
            ChangeUnsceenReelState(true);
        }

        void StopWinningSymbolSounds()
        {
            foreach (var audioclip in _winSymbolSounds)
            {
                if (audioclip)
                {
                    IGB_SoundManager.StopSFX(audioclip);
                }
            }
        }

        void ChangeUnsceenReelState(bool state)
        {
            foreach (var symbol in _extraSymbols)
            {
                symbol.gameObject.SetActive(state);
            }
        }

        protected override IEnumerator StopRoutine()
        {
            // Removing the handler before adding it keeps it registered only once, even if the
            // routine runs again before the removal at its end.
            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;
            IGB_SpinningReel.ReelHasStopped += HandleReelHasStopped;

            // Dev wants a reel stop sound, so we play it here
            if (_reelStopAudioClip != null)
            {
                IGB_SoundManager.PlaySFX(_reelStopAudioClip);
            }

            // Reels stop strictly in array order: each reel's wait must end before the next one is
            // told to stop, and RaiseOnReelStop fires once per reel.
            for (int i = 0; i < _reels.Length; ++i)
            {
                _reels[i].StopSpin();

                _waitForReelStop = true;

                // Polls once per frame; the loop only ends when _waitForReelStop is cleared
                // outside this method, with HandleReelHasStopped subscribed for that purpose.
                while (_waitForReelStop)
                {
                    yield return new WaitForEndOfFrame();
                }

                RaiseOnReelStop();
            }            

            IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;

            // Win events wait until every reel has stopped and then _delayForWinEvents seconds
            // more.
            yield return new WaitForSeconds(_delayForWinEvents);
            StopAnimationComplete();
        }

        protected override void AnimateWinSymbols(int line, IG_WinResult win, int reelHeight, bool soundOnly = false, bool processSound = true)
        {
            base.AnimateWinSymbols(line, win, reelHeight, soundOnly, processSound);
            // Changes the colour on the referenced material itself, so every renderer using it
            // stays tinted until ResetAllSymbolStates or OnDestroy sets _defaultColour again.
            _fadeoutmat.color = _tintColour;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _fadeoutmat.color = _defaultColour;
        }

    }
}
