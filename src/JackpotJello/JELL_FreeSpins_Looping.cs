/*
 * Adds a per-frame loop to the free-spin base class. Starting free spins launches FreeSpinLoop
 * through IG_MainGame, which calls OnLoop at the end of every frame while _freeSpinsActive is
 * true. Ending free spins, or having none, stops the loop.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;
using System.Collections;

namespace LordeLix.JackpotJello {
    public abstract class JELL_FreeSpins_Looping : JELL_FreeSpins {

        //================================= DECLARED VARIABLES =================================//
        protected IEnumerator _looper;

        //================================= OVERRIDES ================================//

        protected virtual void Awake() {
            base.Awake();
            // The single enumerator made here is the one started and stopped later, so the stop
            // calls refer to the running loop.
            _looper = FreeSpinLoop();
        }

        protected virtual IEnumerator FreeSpinLoop() {
            // The do-while calls OnLoop at least once, even if the flag is already false.
            do {
                OnLoop();
                yield return new WaitForEndOfFrame();
            } while (_freeSpinsActive);
        }

        protected virtual void OnLoop() { }

        protected override void HasFreeSpins() {
            IG_MainGame.RemoteStartCoroutine(_looper);
        }

        protected override void FreeSpinsEnd() {
            IG_MainGame.RemoteStopCoroutine(_looper);
        }

        protected override void NoFreeSpins() {
            IG_MainGame.RemoteStopCoroutine(_looper);
        }
    }
}
