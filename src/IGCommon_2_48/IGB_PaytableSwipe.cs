using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Lets the player swipe between paytable pages: a drag longer than a ninth of the screen width
    /// turns the page, leftward (or downward) for the next one.
    /// </summary>
    public class IGB_PaytableSwipe : MonoBehaviour
    {
        protected const int SCREEN_SECTION = 9;

        [SerializeField]
        protected bool _verticalSwiping = false;
        /// <summary>
        /// States in which swiping works; an empty list allows every state.
        /// </summary>
        [SerializeField]
        protected List<GameState> _validStates = new List<GameState>();

        protected Vector2 _startPos = Vector2.zero;
        protected bool _isActive = true;

        protected virtual void OnEnable()
        {
            IG_MainGame.CurrentStateHasChanged -= StateChanged;
            IG_MainGame.CurrentStateHasChanged += StateChanged;
        }

        protected virtual void OnMouseDown()
        {
            if (_isActive)
            {
                _startPos = Input.mousePosition;
            }
        }

        protected virtual void OnMouseUp()
        {
            if (_isActive && (Vector2.Distance(_startPos, Input.mousePosition) > (Screen.width / SCREEN_SECTION)))
            {
                float start = _verticalSwiping ? _startPos.y : _startPos.x;
                float end = _verticalSwiping ? Input.mousePosition.y : Input.mousePosition.x;
                if (start > end)
                {
                    IGB_Paytable.NextPage();
                }
                else if (start < end)
                {
                    IGB_Paytable.LastPage();
                }
            }
        }

        protected virtual void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            _isActive = _validStates.Count == 0 || _validStates.Contains(evt.CurrentState);
        }

        protected virtual void OnDestroy()
        {
            IG_MainGame.CurrentStateHasChanged -= StateChanged;
        }
    }
}
