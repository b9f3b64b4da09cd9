/*
 * Keeps the assigned marker object active while this component is enabled and turns it off when
 * disabled.
 */
namespace LordeLix.QuaroTra {
    using UnityEngine;

    public class Win_Line_Handler : MonoBehaviour {
        [SerializeField]
        protected GameObject _winLineMarker;

        protected void OnEnable() {
            if (_winLineMarker != null) {
                _winLineMarker.SetActive(true);
            }
        }

        /// <summary>
        /// Reactivates the marker every frame, so other code cannot keep it hidden while this is
        /// enabled.
        /// </summary>
        void Update() {
            _winLineMarker.SetActive(true);
        }

        void OnDisable() {
            if (_winLineMarker != null) {
                _winLineMarker.SetActive(false);
            }
        }
    }
}
