namespace LordeLix.GulliversReels {

    using System.Collections;

    using UnityEngine;
    using LordeLix.IGCommon_2_48;

    
    /// <summary>
    /// Test control. On release it starts every assigned spinner and stops each one on a random
    /// anchor after a delay.
    /// </summary>
    public class SpinnerButton : IGB_Button {

        [SerializeField]
        [Tooltip("Turn on to output the debug information for this button.")]
        protected bool              _debug              = false;
        [SerializeField]
        [Tooltip("The spinners assigned to this button.")]
        protected ProceduralSpinner[]     _spinners           = null;

        [SerializeField]
        [Tooltip("How many seconds to spin for before stopping automatically.")]     
        protected float _spinTime = 1f;

        // Called by the mouse release.
        protected override void MouseReleased () {

            base.MouseReleased();

            foreach (ProceduralSpinner spinner in _spinners) {

                spinner.StartSpinning();

                // The delay covers the speed-up plus _spinTime, so with the default curve and
                // _spinTime 1 the stop comes at 2 seconds.
                StartCoroutine(DelayedStop(spinner, spinner.speedUpTime + _spinTime));
            }
        }

        // Waits a given amount until stopping the spinners.
        protected IEnumerator DelayedStop (ProceduralSpinner spinner, float time) {
            yield return new WaitForSeconds(time);

            StopSpin(spinner);
        }


        // Stops the spin at a random point.
        protected virtual void StopSpin (ProceduralSpinner spinner) {

            // I like explicit ordering for delegates. So always remove and then add.
            spinner.OnStopSpin -= HandleSpinComplete;
            // Removing before adding leaves exactly one subscription, even across repeated
            // presses. Removing a handler that is not attached does nothing.
            spinner.OnStopSpin += HandleSpinComplete;

            // StopSpinning throws if this index falls outside the spinner's anchors.
            int randIndex = IG_Random.RandomInt(spinner.anchors.Length);

            spinner.StopSpinning(randIndex);
        }

        protected virtual void HandleSpinComplete (object sender, ProceduralSpinnerEventArgs evt) {

            if (_debug) { Debug.Log("Spin stopped with result: " + evt.index); }

            // Remove the event handler as we're getting away from it.
            ((ProceduralSpinner)sender).OnStopSpin -= HandleSpinComplete;
        }
    }
}
