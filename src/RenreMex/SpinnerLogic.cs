using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex 
{
    public class SpinnerLogic : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The spinners assigned to this button.")]
        protected ProceduralSpinner[] _spinners;
        [SerializeField]
        [Tooltip("How many seconds to spin for before stopping automatically.")]
        protected float _spinTime = 1f;
        [Tooltip("Turn on to output the debug information for this button.")]
        [SerializeField]
        protected bool _debug = false;

        /// <summary>
        /// Start spinning the spinner and schedule its stop
        /// </summary>
        public void StartSpin()
        {
            foreach (ProceduralSpinner spinner in _spinners) 
            {
                spinner.StartSpinning();
                // Each stop is scheduled after the spinner's own speed-up time plus _spinTime. If
                // speed-up runs long on slow frames, StopSpinning holds the stop until full speed.
                StartCoroutine(DelayedStop(spinner, spinner.speedUpTime + _spinTime));
            }
        }

        /// <summary>
        /// Delays the stoppage of the spinner based on the provided time
        /// </summary>
        protected IEnumerator DelayedStop(ProceduralSpinner spinner, float time)
        {
            yield return new WaitForSeconds(time);
            StopSpin(spinner);
        }

        /// <summary>
        /// Stop the spinner
        /// </summary>
        protected virtual void StopSpin(ProceduralSpinner spinner)
        {
            // Remove-then-add keeps one handler per spinner across repeated spins.
            // HandleSpinComplete unsubscribes again after each stop.
            spinner.OnStopSpin -= HandleSpinComplete;
            spinner.OnStopSpin += HandleSpinComplete;

            // The index must fall within anchors, or StopSpinning throws.
            int index = IG_Random.RandomInt(spinner.anchors.Length);
            spinner.StopSpinning(index);
        }

        /// <summary>
        /// Handle anything you need to when a spinner sends its complete event
        /// </summary>
        protected virtual void HandleSpinComplete(object sender, ProceduralSpinnerEventArgs evt)
        {
            if (_debug) 
            {
                Debug.Log("Spin stopped with result: " + evt.index);   
            }

            ((ProceduralSpinner)sender).OnStopSpin -= HandleSpinComplete;
        }
    }
}
