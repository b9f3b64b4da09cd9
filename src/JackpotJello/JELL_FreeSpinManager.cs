/*
 * Turns the free-spin count from IG_FreeSpinManager into three static events: free spins starting,
 * free spins ending, and a plain spin. It checks the count again when initialisation finishes and
 * whenever the count changes. Its own flag makes the start and end events fire only on a change of
 * state. Listeners such as JELL_FreeSpins subscribe to the static delegates.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello {
    public class JELL_FreeSpinManager : MonoBehaviour {

        //==================================== Delegates ========================================

        public delegate void HasFreeSpinsEvent();
        public delegate void EndFreeSpinsEvent();
        public delegate void NoFreeSpinsEvent();


        //==================================== DECLARE VARIABLES ========================================

        protected bool _freeSpinsActive;

        /// <summary>
        /// These are static, so every subscriber hears the events from any manager instance.
        /// </summary>
        public static HasFreeSpinsEvent _hasFreeSpinsEvent;
        public static EndFreeSpinsEvent _endFreeSpinsEvent;
        public static NoFreeSpinsEvent _noFreeSpinsEvent;


        //==================================== OVERRIDES ========================================

        protected virtual void Awake() {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeChanged;
            // Removing before adding keeps a single subscription. OnDestroy removes both handlers
            // again.
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeChanged;

            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
            IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;
        }

        protected void HandleInitializationHasFinished(object sender, System.EventArgs evt) {
            FreeSpinCheck();
        }

        private void HandleFreeChanged(object sender, IG_Event_FreeSpinChangedArgs changed) {
            FreeSpinCheck();
        }

        protected void FreeSpinCheck() {
            //  Free Spins not active
            if (IG_FreeSpinManager.FreeSpins > 0 && !_freeSpinsActive) {
                _freeSpinsActive = true;

                //  Check if event is not null
                if (_hasFreeSpinsEvent != null) {
                    _hasFreeSpinsEvent();
                }

            } else if (_freeSpinsActive && IG_FreeSpinManager.FreeSpins <= 0) {   //  Free Spins ended
                _freeSpinsActive = false;

                //  Check if event is not null
                if (_endFreeSpinsEvent != null) {
                    _endFreeSpinsEvent();
                }

            } else if (IG_FreeSpinManager.FreeSpins <= 0) {        //  Normal Spin
                // Reached only when inactive with no spins left, so the flag is already false
                // here.
                _freeSpinsActive = false;

                //  Check if event is not null
                if (_noFreeSpinsEvent != null) {
                    _noFreeSpinsEvent();
                }
            }
        }

        protected virtual void OnDestroy() {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeChanged;
            IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
        }
    }
}
