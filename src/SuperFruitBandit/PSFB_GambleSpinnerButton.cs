/*
 * On release, each assigned spinner starts spinning, and a stop is scheduled after that spinner's
 * speed-up time plus _spinTime. The stop targets a random anchor index. The completion handler is
 * removed before it is added so repeated presses do not subscribe twice, and it unsubscribes
 * itself once the spinner reports its result, logging the index when _debug is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LordeLix.IGCommon_2_48;
using LordeLix.SuperFruitBandit;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleSpinnerButton : IGB_Button
    {
        [Tooltip("The spinners assigned to this button.")]
        [SerializeField]
        protected PSFB_Spinner[] _spinners;

        [Tooltip("Turn on to output the debug information for this button.")]
        [SerializeField]
        protected bool _debug;

        [Tooltip("How many seconds to spin for before stopping automatically.")]
        [SerializeField]
        protected float _spinTime = 1.0f;

        protected override void MouseReleased()
        {
            base.MouseReleased();

            foreach (PSFB_Spinner spinner in _spinners)
            {
                spinner.StartSpinning();
                // With a speed-up time of 0.5 and _spinTime 1.0, the stop is requested 1.5 s
                // later. If the spinner is still speeding up, StopSpinning defers the stop until
                // speed-up ends.
                StartCoroutine(DelayedStop(spinner, spinner.speedUpTime + _spinTime));
            }
        }

        protected IEnumerator DelayedStop(PSFB_Spinner spinner, float time)
        {
            yield return new WaitForSeconds(time);
            StopSpin(spinner);
        }

        protected virtual void StopSpin(PSFB_Spinner spinner)
        {
            spinner.OnStopSpin -= HandleSpinComplete;
            spinner.OnStopSpin += HandleSpinComplete;

            // The index must fall inside the anchors array or StopSpinning throws.
            int randomStop = IG_Random.RandomInt(spinner.anchors.Length);

            spinner.StopSpinning(randomStop);
        }

        protected virtual void HandleSpinComplete(object sender, PSFB_SpinnerEventArgs evt)
        {
            if (_debug)
                Debug.Log("Spin stopped with result: " + evt.index);

            (sender as PSFB_Spinner).OnStopSpin -= HandleSpinComplete;
        }
    }
}
