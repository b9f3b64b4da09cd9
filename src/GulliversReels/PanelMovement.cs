using System.Collections;
using UnityEngine;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Slides this panel between its hidden and display local positions in _movementTime seconds,
    /// then runs the callback.
    /// </summary>
    public class PanelMovement : GUIElement
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Hidden position.")]
        protected Vector3 _hiddenPosition = Vector3.zero;

        [SerializeField]
        [Tooltip("Display position.")]
        protected Vector3 _displayPosition = Vector3.zero;

        [SerializeField]
        [Tooltip("Movement curve.")]
        protected AnimationCurve _curve = null;

        [Tooltip("Movement time. [Default = 0.3f]")]
        public float _movementTime = 0.3f;

        public override void Display()
        {
            Display(null);
        }

        public override void Display(Function callback)
        {
            StopAllCoroutines();
            StartCoroutine(DoMove(_displayPosition, callback));
        }

        public override void Hide()
        {
            Hide(null);
        }

        public override void Hide(Function callback)
        {
            StopAllCoroutines();
            StartCoroutine(DoMove(_hiddenPosition, callback));
        }

        protected virtual IEnumerator DoMove(Vector3 endPosition, Function callback)
        {
            // Starts from where the panel is, so a reversed slide does not jump.
            yield return transform.MoveToLocalPosition(transform.localPosition, endPosition, _movementTime, _curve);

            if (callback != null)
            {
                callback();
            }
        }
    }
}
