/*
 * Base class for visuals that react to free spins. Awake subscribes to the three static
 * JELL_FreeSpinManager events and OnDestroy unsubscribes. Each handler sets _freeSpinsActive
 * before calling its matching virtual hook, so subclasses see the updated flag inside the hook.
 */
using UnityEngine;

namespace LordeLix.JackpotJello {
    public abstract class JELL_FreeSpins : MonoBehaviour {

        //================================ DECLARED VARIABLES =================================//

        protected bool _freeSpinsActive;

        //================================ OVERRIDES ================================//

        protected virtual void Awake() {
            JELL_FreeSpinManager._hasFreeSpinsEvent -= HasFreeSpinsEvent;
            // Removing before adding keeps one subscription per handler if Awake runs again.
            JELL_FreeSpinManager._hasFreeSpinsEvent += HasFreeSpinsEvent;

            JELL_FreeSpinManager._endFreeSpinsEvent -= FreeSpinsEndEvent;
            JELL_FreeSpinManager._endFreeSpinsEvent += FreeSpinsEndEvent;

            JELL_FreeSpinManager._noFreeSpinsEvent -= NoFreeSpinsEvent;
            JELL_FreeSpinManager._noFreeSpinsEvent += NoFreeSpinsEvent;
        }

        protected void HasFreeSpinsEvent() {
            // The flag is set before the hook, so a loop started from the hook keeps running.
            _freeSpinsActive = true;
            HasFreeSpins();
        }

        protected void NoFreeSpinsEvent() {
            _freeSpinsActive = false;
            NoFreeSpins();
        }

        protected void FreeSpinsEndEvent() {
            _freeSpinsActive = false;
            FreeSpinsEnd();
        }

        protected virtual void HasFreeSpins() { }
        protected virtual void NoFreeSpins() { }
        protected virtual void FreeSpinsEnd() { }

        protected virtual void OnDestroy() {
            JELL_FreeSpinManager._hasFreeSpinsEvent -= HasFreeSpinsEvent;
            JELL_FreeSpinManager._endFreeSpinsEvent -= FreeSpinsEndEvent;
            JELL_FreeSpinManager._noFreeSpinsEvent -= NoFreeSpinsEvent;
        }
    }
}
