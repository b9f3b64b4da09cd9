/*
 * Swaps the spin button's three display objects for a per-state set whenever the game state
 * changes. ChangeButton is called by the spin button's StateChanged with the new state. It first
 * hides all twelve serialized objects. It then points _spriteInactive, _spriteActive and
 * _spritePressed at the set for autoplay, the autoplay panel, the main game or free spins. Finally
 * it reruns the credit check and calls the active or inactive sprite change to match _isActive.
 */
namespace LordeLix.IGCommon_2_48
{
    using UnityEngine;

    public class IGB_SpinButtonSprites : IGB_SpinButton
    {
        /// <summary>
        /// Each of the twelve objects below is optional; a null one is skipped when hiding and is
        /// never swapped in.
        /// </summary>
        [SerializeField]
        protected GameObject SpinInactive;

        [SerializeField]
        protected GameObject SpinActive;

        [SerializeField]
        protected GameObject SpinPress;

        [SerializeField]
        protected GameObject StartAutoInactive;

        [SerializeField]
        protected GameObject StartAutoActive;

        [SerializeField]
        protected GameObject StartAutoPress;

        [SerializeField]
        protected GameObject StopAutoInactive;

        [SerializeField]
        protected GameObject StopAutoActive;

        [SerializeField]
        protected GameObject StopAutoPress;

        [SerializeField]
        protected GameObject FreeSpinInactive;

        [SerializeField]
        protected GameObject FreeSpinActive;

        [SerializeField]
        protected GameObject FreeSpinPress;

        /// <summary>
        /// The previous state's set is turned off here because, once the fields are reassigned
        /// below, nothing else in this class refers to those objects.
        /// </summary>
        protected override void ChangeButton(GameState newState)
        {
            // turnoff all sprite
            if (SpinInactive != null)
                SpinInactive.SetActive(false);

            if (SpinActive != null)
                SpinActive.SetActive(false);

            if (SpinPress != null)
                SpinPress.SetActive(false);

            if (StartAutoInactive != null)
                StartAutoInactive.SetActive(false);

            if (StartAutoActive != null)
                StartAutoActive.SetActive(false);

            if (StartAutoPress != null)
                StartAutoPress.SetActive(false);

            if (StopAutoInactive != null)
                StopAutoInactive.SetActive(false);

            if (StopAutoActive != null)
                StopAutoActive.SetActive(false);

            if (StopAutoPress != null)
                StopAutoPress.SetActive(false);

            if (FreeSpinInactive != null)
                FreeSpinInactive.SetActive(false);

            if (FreeSpinActive != null)
                FreeSpinActive.SetActive(false);

            if (FreeSpinPress != null)
                FreeSpinPress.SetActive(false);

            // Display the correct sprite
            switch(newState)
            {
                // Any state not listed in this switch, such as PAYTABLE, leaves all three slots as
                // they were, even though every object has just been hidden.
                case GameState.AUTOPLAY:
                    // A slot is replaced only when the inherited field already holds an object and
                    // the new one is assigned. A button whose inherited field is null keeps it
                    // null in every state, and a missing new object leaves the slot as the
                    // previous state set it.
                    if (_spriteInactive != null && StopAutoInactive != null)
                        _spriteInactive = StopAutoInactive;

                    if (_spriteActive != null && StopAutoActive != null)
                        _spriteActive = StopAutoActive;

                    if (_spritePressed != null && StopAutoPress != null)
                        _spritePressed = StopAutoPress;
                    break;
                case GameState.AUTOPLAY_PANEL:
                    if (_spriteInactive != null && StartAutoInactive != null)
                        _spriteInactive = StartAutoInactive;

                    if (_spriteActive != null && StartAutoActive != null)
                        _spriteActive = StartAutoActive;

                    if (_spritePressed != null && StartAutoPress != null)
                        _spritePressed = StartAutoPress;
                    break;
                case GameState.MAIN_GAME:
                    if (_spriteInactive != null && SpinInactive != null)
                        _spriteInactive = SpinInactive;

                    if (_spriteActive != null && SpinActive != null)
                        _spriteActive = SpinActive;

                    if (_spritePressed != null && SpinPress != null)
                        _spritePressed = SpinPress;
                    break;
                case GameState.FREE_SPIN:
                    // FreeSpinActive alone picks the set: if it is assigned the free-spin objects
                    // are used, otherwise the plain spin objects.
                    if (FreeSpinActive != null)
                    {
                        if (_spriteInactive != null && FreeSpinInactive != null)
                            _spriteInactive = FreeSpinInactive;

                        if (_spriteActive != null && FreeSpinActive != null)
                            _spriteActive = FreeSpinActive;

                        if (_spritePressed != null && FreeSpinPress != null)
                            _spritePressed = FreeSpinPress;
                    }
                    else
                    {
                        if (_spriteInactive != null && SpinInactive != null)
                            _spriteInactive = SpinInactive;

                        if (_spriteActive != null && SpinActive != null)
                            _spriteActive = SpinActive;

                        if (_spritePressed != null && SpinPress != null)
                            _spritePressed = SpinPress;
                    }
                    break;
            }

            // Check if we can still spin
            CheckActive();

            // Make sure the sprite is correct
            if (_isActive)
            {
                // CheckActive only reaches the base check when the total bet fits the credit or
                // free spins remain. For example, a bet of 5 against credit of 3 with no free
                // spins leaves _isActive as StateChanged set it just before this call.
                SpriteChangeActive();
            }
            else
            {
                SpriteChangeInactive();
            }
        }
    }
}
