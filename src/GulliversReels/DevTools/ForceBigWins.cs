/*
 * A debug menu toggle that exists only when debug mode, demo mode and testing mode are all on, and
 * otherwise destroys itself in Awake. Pressing it swaps between an opened and a closed child
 * object, and the force-big-win buttons call Close after they fire.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using _MainGame = LordeLix.IGCommon_2_48.IG_MainGame;

namespace LordeLix.GulliversReels.DevTools
{
    [RequireComponent(typeof(Collider2D))]
    public class ForceBigWins : IGB_Button
    {
        [SerializeField]
        [Tooltip("Opened state. [REQUIRED]")]
        [Header(" -- CONFIG -- ")]
        protected GameObject _openedState = null;

        [Tooltip("Closed state. [REQUIRED]")]
        [SerializeField]
        protected GameObject _closedState = null;

        protected override void Awake()
        {
            // If any one of the three flags is off, the object is removed, and the return skips
            // base initialisation.
            if (!_MainGame.DebugMode ||
                !_MainGame.DemoMode ||
                !LORVARENGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
                return;
            }

            base.Awake();
        }

        protected override void MousePressed()
        {
            // The opened object's own active flag is the only record of whether the menu is open.
            if (_openedState.activeSelf)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        public virtual void Open()
        {
            _openedState.SetActive(true);
            _closedState.SetActive(false);
        }

        public virtual void Close()
        {
            _closedState.SetActive(true);
            _openedState.SetActive(false);
        }

        public override void DeactivateButton()
        {
            Close();
            base.DeactivateButton();
        }
    }
}
