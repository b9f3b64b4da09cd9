/*
 * Drives an Animator from a small state machine. Each state is written to the integer parameter
 * "iState" and remembered, and the sprite-change overrides map onto states. Enabling the object
 * replays the remembered state, or the pop-up if there is none.
 */
namespace LordeLix.GulliversReels {

    using UnityEngine;
    using LordeLix.IGCommon_2_48;

    [RequireComponent(typeof(Animator))]
    public class AutospinAmountButton : IGB_AutospinSelectButton {
        public enum State {
            Inactive    = -1,
            PopUp       = 0,
            Idle        = 1,
            Pressed     = 2,
            Highlight   = 3
        }

        [Header(" -- EXTRA CONFIG -- ")]
        [SerializeField]
        [Tooltip("Animation controller. [REQUIRED]")]
        protected Animator _animationController = null;

        protected State _buttonState = State.Inactive;

        protected virtual void OnEnable () {
            
            // Disabling resets the state to Inactive, so each fresh enable pops the button up
            // again. A state set through a sprite-change call while disabled is replayed instead.
            if(_buttonState == State.Inactive) {
                SetState(State.PopUp);
            }
            else {
                SetState(_buttonState);
            }
        }

        protected virtual void OnDisable () {

            _buttonState = State.Inactive;
        }

        public virtual State GetCurrentState () { return _buttonState; }

        protected virtual void SetState (State state) {
            // Inactive is written as -1, so the animator sees values from -1 to 3.
            _animationController.SetInteger("iState", (int)state);
            _buttonState = state;
        }

        protected virtual void Attract () {
            // Attract skips the trigger while highlighted, whereas SpriteChangeAttract fires it in
            // any state.
            if (_buttonState != State.Highlight) {
                _animationController.SetTrigger("tAttract");
            }
        }
        
        public override void SpriteChangeActive () { SetState(State.Idle); }

        public override void SpriteChangeInactive () { SetState(State.Inactive); }

        public override void SpriteChangePressed () { SetState(State.Pressed); }

        public override void SpriteChangeHighlight () { SetState(State.Highlight); }
        
        public virtual void SpriteChangeAttract () {
            _animationController.SetTrigger("tAttract");
        }
    }
}
