/*
 * Scales the pointer in and out. Display pops it from its current scale past _maxScale and settles
 * at unit scale. Hide shrinks it to zero and then deactivates the GameObject.
 */
namespace LordeLix.GulliversReels {

    using System.Collections;

    using UnityEngine;
    using LordeLix.GulliversReels.AppCommon;

    public class WheelPointer : MonoBehaviour {
        #region MONOBEHAVIOUR COMPONENTS [SERIALIZABLE]

        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Max scale. Default = [1.4f, 1.4f, 1.4f]")]
        protected Vector3 _maxScale = new Vector3(1.4f, 1.4f, 1.4f);

        [SerializeField]
        [Range(0f, 1f)]
        [Tooltip("Display animation time. [Default = 0.15f]")]
        protected float _animationTime = 0.15f;

        [SerializeField]
        [Range(0f, 100f)]
        [Tooltip("Pop up offset time. [Default = 70f]")]
        protected float _popUpOffsetTime = 70f;

        #endregion MONOBEHAVIOUR COMPONENTS [SERIALIZABLE]


        #region PUBLIC FUNCTIONS

        public virtual void Display() {
            // Stopping first means Display and Hide never animate the scale at the same time, and
            // the newest call wins.
            StopAllCoroutines();
            StartCoroutine(DoDisplayAnimation());
        }

        public virtual void Hide() {
            StopAllCoroutines();
            StartCoroutine(DoHideAnimation());
        }

        #endregion PUBLIC FUNCTIONS


        #region PRIVATE FUNCTIONS

        protected virtual IEnumerator DoDisplayAnimation() {
            yield return TransformExtension.PopUpAnimate(transform, transform.localScale, _maxScale, Vector3.one, _animationTime, _popUpOffsetTime);
        }

        protected virtual IEnumerator DoHideAnimation() {
            yield return TransformExtension.ScaleAnimate(transform, transform.localScale, Vector3.zero, _animationTime);

            // The object is left inactive, and Unity cannot start coroutines on an inactive
            // object, so it must be reactivated before Display is called again.
            gameObject.SetActive(false);
        }

        #endregion PRIVATE FUNCTIONS
    }
}
