/*
 * Mirrors this object's active state inversely onto the linked object: enabling this hides it, and
 * disabling this shows it.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class KK_PaytableHighlightButton : MonoBehaviour
    {
        [SerializeField]
        protected GameObject _active;

        private bool _hideActive;
        protected void OnEnable()
        {
            _active.SetActive(false);
        }

        protected void OnDisable()
        {
            _active.SetActive(true);
        }

    }
}
