using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// Monster Munch spin button with a single static instance. It tilts when released and comes
    /// back when ActivateButtons is called.
    /// </summary>
    public class REMO_MF2_SpinnerButton : IGB_Button
    {
        private static REMO_MF2_SpinnerButton _instance;
        public delegate void Click();
        public static event Click OnClick;

        [SerializeField]
        private Vector3 _pressedRotation;

        protected override void Awake()
        {
            _instance = this;
            base.Awake();
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            // The button stays tilted until ActivateButtons rotates it back.
            transform.localRotation = Quaternion.Euler(_pressedRotation);
            if (OnClick != null)
            {
                OnClick();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _instance = null;
        }

        public static void DeactivateButtons()
        {
            _instance.DeactivateButton();
        }

        /// <summary>
        /// Called as a statement, so it acts at once rather than as a coroutine.
        /// </summary>
        public static void ActivateButtons()
        {
            _instance.transform.localRotation = Quaternion.Euler(Vector3.zero);
            _instance.ActivateButton();
        }
    }
}
