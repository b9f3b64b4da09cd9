/*
 * Lucky-picker card-select button that draws four distinct random cards out of twelve on every
 * release and every flash. It rewrites the inherited card, card-select and position arrays before
 * the base logic reads them. Pressing and leaving also set the Pressed flag on all twelve
 * card-select animators, giving a whole-deck pressed look. On transitions into or out of the
 * ignored state, allowed states re-enable the button and collider; all other cases go to the
 * gamble-button handling.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_LuckyPickerGambleCardSelect : PSFB_GambleCardSelect
    {
        [SerializeField]
        private PSFB_GambleCard[] _allCards;
        [SerializeField]
        private PSFB_GambleCardSelect[] _allSelectedCards;

        protected override void Awake()
        {
            base.Awake();
            // Replaces the inspector arrays with four empty slots each, filled by PickRandomCards.
            // Until the first pick, the card slots hold nulls.
            _cards = new PSFB_GambleCard[4];
            _selectedCards = new PSFB_GambleCardSelect[4];
            _cardPositions = new int[4];
        }

        private void PickRandomCards()
        {
            // Positions are 1-based, hence the +1 here and the -1 when indexing below.
            _cardPositions[0] = IG_Random.RandomInt(12) + 1;
            
            // Each later draw repeats until it differs from every earlier one. Example: draws 5,
            // 5, 9 redraw the second 5, giving 5 and 9.
            do
            {
                _cardPositions[1] = IG_Random.RandomInt(12) + 1;
            }
            while (_cardPositions[0] == _cardPositions[1]);

            do
            {
                _cardPositions[2] = IG_Random.RandomInt(12) + 1;
            }
            while (_cardPositions[0] == _cardPositions[2] ||
                   _cardPositions[1] == _cardPositions[2]);

            do
            {
                _cardPositions[3] = IG_Random.RandomInt(12) + 1;
            }
            while (_cardPositions[0] == _cardPositions[3] ||
                   _cardPositions[1] == _cardPositions[3] ||
                   _cardPositions[2] == _cardPositions[3]);

            for (int i = 0; i < _cards.Length; i++)
            {

                // Needs at least twelve entries in _allCards and _allSelectedCards. Position 7
                // maps to index 6.
                _cards[i] = _allCards[_cardPositions[i] - 1];
                _selectedCards[i] = _allSelectedCards[_cardPositions[i] - 1];
            }
        }

        protected override void MousePressed()
        {
            base.MousePressed();

            // Shows the pressed look on every card, not just the four picked.
            for (int i = 0; i < _allSelectedCards.Length; i++)
            {
                _allSelectedCards[i].SetPressed(true);
            }
        }

        protected override void MouseExit()
        {
            base.MouseExit();

            for (int i = 0; i < _allSelectedCards.Length; i++)
            {
                _allSelectedCards[i].SetPressed(false);
            }
        }

        protected override void MouseReleased()
        {
            // New cards are drawn before the base release, so the glow, the gamble type and
            // SetSingleCards all use the new set.
            PickRandomCards();
            base.MouseReleased();
            // Clears the whole-deck pressed look left by MousePressed.
            for (int i = 0; i < _allSelectedCards.Length; i++)
            {
                _allSelectedCards[i].SetPressed(false);
            }
        }

        public override void GlowAllCards(bool glow)
        {
            //Pick random again so the button will appear to always change
            PickRandomCards();
            base.GlowAllCards(glow);
        }
        protected override void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
        {
            if (evt.CurrentState != _ignoreState && evt.PreviousState != _ignoreState)
            {
                base.StateChanged(sender, evt);
            }
            else
            {
                if (CheckStates(evt.CurrentState) && !_isActive)
                {
                    // Unlike the gamble-button version, this always becomes active and re-enables
                    // the collider when entering an allowed state.
                    _isActive = true;
                    if (_collider != null)
                        _collider.enabled = true;

                    if (_isCurrentlySelected)
                        HighlightActive(true);
                    else
                        SpriteChangeActive();
                }
                else
                {
                    // Any other case uses the gamble-button StateChanged, including its own
                    // handling of the ignored state.
                    base.StateChanged(sender, evt);
                }
            }
        }
    }
}
