/*
 * Drives one gamble-option button. When the gamble screen allows presses, releasing it sets the
 * gamble type, lights its linked cards, hands its multiplier to the gamble manager and leaves the
 * button highlighted as the current choice. The static OnButtonPressed event is raised on every
 * press before the base handling, and the idle flash cycle listens to it. Sprite changes on this
 * button are copied onto its linked card-select buttons and its own Animator's Pressed flag. A
 * gamble resume or a multiplier-selected event clears the highlight. State changes into or out of
 * _ignoreState are handled here instead of in the base class.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleButton : IGB_Button
    {
        /// <summary>
        /// Multiplier sent to the gamble manager on release. ForceCardPressed also multiplies the
        /// stake by it to show a preview amount.
        /// </summary>
        [SerializeField]
        protected float _gambleMultiplier;
        [SerializeField]
        protected GambleType _gambleType;

        /// <summary>
        /// Cards lit on release and by GlowAllCards. Entries are used without a null check, so each
        /// slot must be assigned.
        /// </summary>
        [SerializeField]
        protected PSFB_GambleCard[] _cards;
        /// <summary>
        /// Card-select buttons whose pressed/active look follows this button. The sprite methods
        /// skip null entries, but ForceCardPressed calls every entry directly.
        /// </summary>
        [SerializeField]
        protected PSFB_GambleCardSelect[] _selectedCards;
        
        [SerializeField]
        protected GameObject _normalActive;
        [SerializeField]
        protected GameObject _highlightActive;
        [SerializeField]
        protected GameObject _idleEffects;

        [SerializeField]
        protected PSFB_GambleIdleButtons _gambleIdleButtons;

        /// <summary>
        /// When true, a release leaves the button active so it can be pressed again, and leaving it
        /// with the pointer resets the pressed look.
        /// </summary>
        [SerializeField]
        protected bool _isLuckyPicker;
        /// <summary>
        /// Set by a release and cleared by any multiplier selection. StateChanged and MouseExit use
        /// it to choose between the highlighted look and the normal one.
        /// </summary>
        [SerializeField]
        protected bool _isCurrentlySelected;

        /// <summary>
        /// Last state received in StateChanged. HighlightActive reads it to choose the active or
        /// inactive sprite, so before the first state change it holds the enum's default value.
        /// </summary>
        protected GameState _currentState;

        public delegate void ButtonPressed();
        /// <summary>
        /// Static, so subscribers hear a press on any gamble button, including subclasses.
        /// </summary>
        public static event ButtonPressed OnButtonPressed;

        /// <summary>
        /// Transitions into or out of this state skip the base StateChanged and use the custom
        /// handling below.
        /// </summary>
        protected GameState _ignoreState = GameState.MINI_GAME_SPINNING;

        protected Animator _animator;

        protected override void Awake()
        {
            base.Awake();
            // Removing before adding keeps a single subscription even if Awake runs again. The
            // static events keep a reference to this object until OnDestroy removes it.
            PSFB_Gamble.OnResume -= HandleGambleResume;
            PSFB_Gamble.OnResume += HandleGambleResume;

            IG_GambleManager.GambleMutiplierSelected -= HandleGambleMultiplierSelected;
            IG_GambleManager.GambleMutiplierSelected += HandleGambleMultiplierSelected;

            _animator = GetComponent<Animator>();
            // Starts unhighlighted, with the active or inactive sprite chosen from the
            // still-default _currentState.
            HighlightActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PSFB_Gamble.OnResume -= HandleGambleResume;
            IG_GambleManager.GambleMutiplierSelected -= HandleGambleMultiplierSelected;
        }

        internal virtual void OnGambleButtonsAreFlashing(bool value)
        {
            _idleEffects.SetActive(value);
        }

        protected override void MousePressed()
        {
            // Raised before the base press handling, so listeners such as the idle flash stop
            // before the pressed visuals appear.
            if (OnButtonPressed != null)
                OnButtonPressed();

            base.MousePressed();
        }

        protected override void MouseReleased()
        {
            // When presses are not allowed, the whole release is ignored, including the base
            // button handling.
            if (PSFB_Gamble.CanPressButtons())
            {
                base.MouseReleased();

                // Order: the gamble type is set, this option's cards glow, the multiplier is
                // picked, then the setting-changed notification is sent.
                PSFB_Gamble.ChangeGambleType(_gambleType);
                for (int i = 0; i < _cards.Length; i++)
                {
                    _cards[i].ToggleGlow(true);
                }
                IG_GambleManager.PickGambleMultiplier(_gambleMultiplier);
                IGB_Gamble.GambleSettingChanged();

                // The multiplier-selected handler sets _isActive back to true and clears the
                // selection, so these flags are written after the pick call to mark this button as
                // the chosen one.
                if (!_isLuckyPicker)
                    _isActive = false;
                _isCurrentlySelected = true;
                HighlightActive(true);
            }
        }

        protected override void MouseExit()
        {
            // A lucky picker stays active after selection, so leaving it must clear the pressed
            // animation on it and on its linked cards.
            if (_isLuckyPicker && _isCurrentlySelected)
            {
                if (_animator != null)
                    _animator.SetBool("Pressed", false);

                for (int i = 0; i < _selectedCards.Length; i++)
                {
                    if (_selectedCards[i] != null)
                    { 
                        _selectedCards[i].SpriteChangeActive();
                    }
                }
            }
            // If the pointer leaves while held down, the gamble screen is asked to restart the
            // idle flash if it needs to.
            if (MouseDown)
            {
                PSFB_Gamble.RestartIdleIfRequired();
            }
            
            base.MouseExit();
        }

        public override void SpriteChangeActive()
        {
            base.SpriteChangeActive();
            // Linked cards copy the active look only while presses are allowed. The Animator's
            // Pressed flag is cleared in every case.
            if (PSFB_Gamble.CanPressButtons())
            {
                for (int i = 0; i < _selectedCards.Length; i++)
                {
                    if (_selectedCards[i] != null)
                    {
                        _selectedCards[i].SpriteChangeActive();
                    }
                }
            }
            if (_animator != null)
                _animator.SetBool("Pressed", false);
        }

        public override void SpriteChangePressed()
        {
            base.SpriteChangePressed();
            // Mirrors SpriteChangeActive: linked cards show pressed only while presses are
            // allowed, and the Animator's Pressed flag is always set.
            if (PSFB_Gamble.CanPressButtons())
            {
                for (int i = 0; i < _selectedCards.Length; i++)
                {
                    if (_selectedCards[i] != null)
                    {
                        _selectedCards[i].SpriteChangePressed();
                    }
                }
            }
            if (_animator != null)
                _animator.SetBool("Pressed", true);
        }

        public virtual void GlowAllCards(bool glow)
        {
            for (int i = 0; i < _cards.Length; i++)
            {
                _cards[i].ToggleGlow(glow);
            }
        }

        /// <summary>
        /// Used by the idle flash to preview this option. It fires the Force Pressed trigger on the
        /// button and on each linked card, then shows the stake times the multiplier rounded up.
        /// Example: stake 3 × multiplier 1.5 = 4.5, shown as 5.
        /// </summary>
        public void ForceCardPressed()
        {
            if (_animator != null)
                _animator.SetTrigger("Force Pressed");

            foreach (PSFB_GambleCardSelect card in _selectedCards)
            {
                card.ForcePressed();
            }

            int amount = (int)System.Math.Ceiling((IG_GambleManager.Stake * _gambleMultiplier));
            PSFB_GambleSpinToWin.UpdateText(amount);
        }

        private void HandleGambleResume()
        {
            HighlightActive(false);
        }

        /// <summary>
        /// Every gamble button receives this, so any selection returns all of them to
        /// unhighlighted, active and unselected before the chosen button marks itself again.
        /// </summary>
        private void HandleGambleMultiplierSelected(object sender, IG_Event_GambleMultiplierSelectedEventArgs e)
        {
            HighlightActive(false);
            _isActive = true;
            _isCurrentlySelected = false;
        }

        /// <summary>
        /// true hides all three base sprites and shows only the highlight object. false hides the
        /// highlight and shows the active or inactive sprite depending on whether _currentState
        /// passes CheckStates. The pressed sprite is left as it is.
        /// </summary>
        public void HighlightActive(bool isHighlighted)
        {
            bool allowedState = CheckStates(_currentState);

            if (_highlightActive != null)
                _highlightActive.SetActive(isHighlighted);

            if (isHighlighted)
            {
                if (_spriteInactive != null)
                    _spriteInactive.SetActive(false);
                if (_spritePressed != null)
                    _spritePressed.SetActive(false);
                if (_spriteActive != null)
                    _spriteActive.SetActive(false);
            }
            else
            {
                if (_spriteActive != null)
                    _spriteActive.SetActive(allowedState);
                if (_spriteInactive != null)
                    _spriteInactive.SetActive(!allowedState);
            }
        }

        /// <summary>
        /// The coroutine runs on IG_MainGame and waits until the end of the frame. The hide
        /// therefore takes effect after sprite changes made earlier in the same frame.
        /// </summary>
        public void HideActiveSprite()
        {
            IG_MainGame.RemoteStartCoroutine(DelayedHideActiveSprite());
        }

        private System.Collections.IEnumerator DelayedHideActiveSprite()
        {
            yield return new WaitForEndOfFrame();
            if (_spriteActive != null)
                _spriteActive.SetActive(false);
        }

        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            // A selected button is marked active first, so the branches below treat it as active.
            if (_isCurrentlySelected)
            {
                _isActive = true;
            }

            _currentState = evt.CurrentState;
            // Ordinary transitions go to the base handler. Transitions involving _ignoreState keep
            // the current look: a selected button keeps its highlight while the others switch
            // between active and inactive.
            if (evt.CurrentState != _ignoreState && evt.PreviousState != _ignoreState)
            {
                base.StateChanged(sender, evt);
            }
            else
            { 
                // Only buttons not already active reach here. A selected button was marked active
                // above, so it does not.
                if (CheckStates(evt.CurrentState) && !_isActive)
                {
                    _isActive = !_isCurrentlySelected;
                    if (_collider != null)
                        _collider.enabled = !_isCurrentlySelected;

                    if (_isCurrentlySelected)
                        HighlightActive(true);
                    else
                        SpriteChangeActive();
                }
                // Leaving the allowed states deactivates the button. The collider is turned off
                // only when _willDisableCollision is set, and a selected button keeps its
                // highlighted sprites.
                if (!CheckStates(evt.CurrentState) && _isActive)
                {
                    _isActive = false;
                    if (_willDisableCollision && _collider != null)
                        _collider.enabled = false;

                    if (!_isCurrentlySelected)
                        SpriteChangeInactive();
                }
            }
        }
    }
}
