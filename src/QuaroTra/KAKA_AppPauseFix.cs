/*
 * Shrinks Unity's global Time.timeScale to a near-zero value when the app loses focus or is
 * reported paused, and restores the earlier scale when it returns. One static stored value is
 * shared by every instance.
 */
namespace LordeLix.QuaroTra {
    using LordeLix.IGCommon_2_48;
    using UnityEngine;

    public class KAKA_AppPauseFix : MonoBehaviour {

        public const float MINIMAL_SCALE = 0.00000001f;

        #region PUBLIC_PROPERTIES

        /// <summary>
        /// TimeScale prior to app being paused
        /// </summary>
        protected static float _storedTimeScale = -1;
        #endregion

        protected virtual void OnApplicationPaused(bool appPaused) {
            if (appPaused) {
                _storedTimeScale = Time.timeScale;
                Time.timeScale = MINIMAL_SCALE;
            } else {
                // Restores only if a scale was stored (the -1 start value fails the check) and the
                // current scale is below it, so a higher scale set meanwhile is kept.
                if (_storedTimeScale > 0 && Time.timeScale < _storedTimeScale) {
                    Time.timeScale = _storedTimeScale;
                }
            }
        }

        protected virtual void OnApplicationFocus(bool appFocus) {
            if (appFocus) {
                if (_storedTimeScale > 0 && Time.timeScale < _storedTimeScale) {
                    Time.timeScale = _storedTimeScale;
                }
            } else {
                _storedTimeScale = Time.timeScale;
                Time.timeScale = MINIMAL_SCALE;

            }
        }

        protected virtual void OnDestroy() {
            // Any stored scale resets time to 1, not to the stored value.
            if (_storedTimeScale > 0) {
                Time.timeScale = 1;
            }
        }
    }
}
