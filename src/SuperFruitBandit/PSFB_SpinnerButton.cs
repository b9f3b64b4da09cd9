/*
 * Button that starts every assigned procedural spinner on release and schedules each to stop on a
 * random anchor. Each stop is requested after that spinner's speed-up time plus _spinTime.
 * StopSpin subscribes HandleSpinComplete to the spinner's OnStopSpin. The handler logs the result
 * when _debug is on and then unsubscribes.
 */
using System.Collections;
using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit {
    public class PSFB_SpinnerButton : IGB_Button {

        [Tooltip("The spinners assigned to this button.")]
        [SerializeField]
        protected PSFB_ProceduralSpinner[] _spinners = null;

        [Tooltip("Turn on to output the debug information for this button.")]
        [SerializeField]
        protected bool _debug = false;

        [Tooltip("How many seconds to spin for before stopping automatically.")]
        [SerializeField]
        protected float _spinTime = 1.0f;

        protected override void MouseReleased() {
            base.MouseReleased();

            //Start the spin on all spinners
            foreach (var item in _spinners) {
                item.StartSpinning();
                // For example, a speed-up curve ending at 0.5 s with _spinTime 1 requests the stop
                // at 1.5 s, after the ramp-up has finished.
                StartCoroutine(DelayedStop(item, item.speedUpTime + _spinTime));
            }
        }

        protected IEnumerator DelayedStop(PSFB_ProceduralSpinner spinner, float time) {
            yield return new WaitForSeconds(time);

            //Stop the spinner
            StopSpin(spinner);
        }

        protected virtual void StopSpin(PSFB_ProceduralSpinner spinner) {

            //Listen for when the spin event is complete
            spinner.OnStopSpin -= HandleSpinComplete;
            // Remove-then-add keeps a single subscription if the same spinner is stopped again
            // before its last stop completed.
            spinner.OnStopSpin += HandleSpinComplete;
            // The anchor index is random over the spinner's anchors. StopSpinning throws for an
            // index outside that array.
            int index = IG_Random.RandomInt(spinner.anchors.Length);
            spinner.StopSpinning(index);
        }

        protected virtual void HandleSpinComplete(object sender, PSFB_ProceduralSpinnerEventArgs evt) {
            if (_debug) {
                Debug.Log("Spin stopped with result: " + evt.index);
            }

            //Remove the handle once we are done
            ((PSFB_ProceduralSpinner)sender).OnStopSpin -= HandleSpinComplete;
        }
    }
}
