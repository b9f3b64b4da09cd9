/*
 * Updates the spin button's sprites and label overlays to match the game state. ChangeButton is
 * the override that receives state changes, and it also runs whenever the free-spin count changes.
 * It hides the nine base sprite objects, then for the new state picks which objects fill the
 * active, pressed and inactive slots and which labels show. Free-spin variants take over when
 * spins remain. It ends by applying the active or inactive sprite according to CheckActive. When
 * the button ends up inactive, it also stops the symbol sound effects. The free-spin subscription
 * is added in OnEnable and removed in OnDestroy.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;


namespace LordeLix.ReelMonsters
{
    public class REMO_SpinButton : IGB_SpinButtonSprites
    {
        /// <summary>
        /// The panel's SwitchAutoSpinText runs at the start of every ChangeButton call.
        /// </summary>
        [SerializeField]
        private REMO_OpenAutoplayPanel _openAutoplayPanel;

        [SerializeField]
        private UnityEngine.Audio.AudioMixerSnapshot _mainSnapshot;

        /// <summary>
        /// Each label object overlays one sprite variant: auto start, auto stop, free, free start
        /// or free stop, each in active, inactive and pressed form. ChangeButton hides a group of
        /// these, then shows the ones that match the sprites it picks.
        /// </summary>
        [SerializeField]
        private GameObject _autoStartTextActive;

        [SerializeField]
        private GameObject _autoStartTextInactive;

        [SerializeField]
        private GameObject _autoStartTextPressed;

        [SerializeField]
        private GameObject _autoStopTextActive;

        [SerializeField]
        private GameObject _autoStopTextInactive;

        [SerializeField]
        private GameObject _autoStopTextPressed;

        [SerializeField]
        private GameObject _freeTextActive;

        [SerializeField]
        private GameObject _freeTextInactive;

        [SerializeField]
        private GameObject _freeTextPressed;

        [SerializeField]
        private GameObject _freeStartTextActive;

        [SerializeField]
        private GameObject _freeStartTextInactive;

        [SerializeField]
        private GameObject _freeStartTextPressed;

        [SerializeField]
        private GameObject _freeStopTextActive;

        [SerializeField]
        private GameObject _freeStopTextInactive;

        [SerializeField]
        private GameObject _freeStopTextPressed;

        protected override void ChangeButton(GameState newState)
        {
            // Refreshes the autoplay panel text before any sprite change, for every state
            // including the default case.
            _openAutoplayPanel.SwitchAutoSpinText();

            // Hides each base sprite object, so the state picked below starts from a blank button.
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

            if (FreeSpinInactive != null)
                FreeSpinInactive.SetActive(false);

            if (FreeSpinActive != null)
                FreeSpinActive.SetActive(false);

            if (FreeSpinPress != null)
                FreeSpinPress.SetActive(false);

            switch (newState)
            {
                // Autoplay running: the slots take the stop-auto sprites and the matching stop
                // labels. A slot is replaced only when both it and the new sprite are non-null, so
                // an empty slot stays empty.
                case GameState.AUTOPLAY:
                    _autoStopTextActive.SetActive(false);
                    _autoStopTextPressed.SetActive(false);
                    _autoStopTextInactive.SetActive(false);
                    _autoStartTextActive.SetActive(false);
                    _autoStartTextPressed.SetActive(false);
                    _autoStartTextInactive.SetActive(false);

                    if (_spriteActive != null && StopAutoActive != null)
                    {
                        _spriteActive = StopAutoActive;
                        _autoStopTextActive.SetActive(true);
                    }
                    if (_spritePressed != null && StopAutoPress != null)
                    {
                        _spritePressed = StopAutoPress;
                        _autoStopTextPressed.SetActive(true);
                    }
                    if (_spriteInactive != null && StopAutoInactive != null)
                    {
                        _spriteInactive = StopAutoInactive;
                        _autoStopTextInactive.SetActive(true);
                    }

                    // With free spins left during autoplay, the free-spin sprites replace the
                    // stop-auto ones in each slot and the free-stop labels are turned on. The
                    // stop-auto labels enabled above stay on.
                    if (IG_FreeSpinManager.FreeSpins > 0)
                    {
                        _freeTextActive.SetActive(false);
                        _freeTextInactive.SetActive(false);
                        _freeTextPressed.SetActive(false);

                        _freeStartTextActive.SetActive(false);
                        _freeStartTextInactive.SetActive(false);
                        _freeStartTextPressed.SetActive(false);

                        _freeStopTextActive.SetActive(false);
                        _freeStopTextInactive.SetActive(false);
                        _freeStopTextPressed.SetActive(false);

                        if(_spriteInactive != null && FreeSpinInactive != null)
                        {
                            _spriteInactive = FreeSpinInactive;
                            _freeStopTextInactive.SetActive(true);
                        }
                        if(_spriteActive != null && FreeSpinActive != null)
                        {
                            _spriteActive = FreeSpinActive;
							_freeStopTextActive.SetActive(true);
                        }
                        if(_spritePressed != null && FreeSpinPress != null)
                        {
                            _spritePressed = FreeSpinPress;
                            _freeStopTextPressed.SetActive(true);
                        }                                                                     
                    }
                    // Returns the audio mixer to the main snapshot.
                    IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);
                    break;

                // Autoplay panel open: the slots take the start-auto sprites and labels. This case
                // changes no mixer snapshot.
                case GameState.AUTOPLAY_PANEL:
                    _autoStopTextActive.SetActive(false);
                    _autoStopTextPressed.SetActive(false);
                    _autoStopTextInactive.SetActive(false);
                    _autoStartTextActive.SetActive(false);
                    _autoStartTextPressed.SetActive(false);
                    _autoStartTextInactive.SetActive(false);

                    if (_spriteActive != null && StartAutoActive != null)
                    {
                        _spriteActive = StartAutoActive;
                        _autoStartTextActive.SetActive(true);
                    }
                    if (_spritePressed != null && StartAutoPress != null)
                    {
                        _spritePressed = StartAutoPress;
                        _autoStartTextPressed.SetActive(true);
                    }
                    if (_spriteInactive != null && StartAutoInactive != null)
                    {
                        _spriteInactive = StartAutoInactive;
                        _autoStartTextInactive.SetActive(true);
                    }

                    // With free spins left, only the active and pressed slots switch to free-spin
                    // sprites with free-start labels; the inactive slot keeps StartAutoInactive.
                    if (IG_FreeSpinManager.FreeSpins > 0)
                    {
                        _freeTextActive.SetActive(false);
                        _freeTextInactive.SetActive(false);
                        _freeTextPressed.SetActive(false);

                        _freeStartTextActive.SetActive(false);
                        _freeStartTextInactive.SetActive(false);
                        _freeStartTextPressed.SetActive(false);

                        _freeStopTextActive.SetActive(false);
                        _freeStopTextInactive.SetActive(false);
                        _freeStopTextPressed.SetActive(false);

                        if (_spriteActive != null && FreeSpinActive != null)
                        {
                            _spriteActive = FreeSpinActive;
                            _freeStartTextActive.SetActive(true);
                        }
                        if (_spritePressed != null && FreeSpinPress != null)
                        {
                            _spritePressed = FreeSpinPress;
                            _freeStartTextPressed.SetActive(true);
                        }

                    }
                    break;

                // Normal play uses the plain spin sprites, and no labels are changed here.
                case GameState.MAIN_GAME:
                    if (_spriteInactive != null && SpinInactive != null)
                        _spriteInactive = SpinInactive;

                    if (_spriteActive != null && SpinActive != null)
                        _spriteActive = SpinActive;

                    if (_spritePressed != null && SpinPress != null)
                        _spritePressed = SpinPress;

                    IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);
                    break;

                // When FreeSpinActive is assigned, the free-spin sprites and plain free labels are
                // used. Otherwise the plain spin sprites are used and the labels are left alone.
                case GameState.FREE_SPIN:
                    if (FreeSpinActive != null)
                    {
                        _freeTextActive.SetActive(false);
                        _freeTextInactive.SetActive(false);
                        _freeTextPressed.SetActive(false);

                        _freeStartTextActive.SetActive(false);
                        _freeStartTextInactive.SetActive(false);
                        _freeStartTextPressed.SetActive(false);

                        _freeStopTextActive.SetActive(false);
                        _freeStopTextInactive.SetActive(false);
                        _freeStopTextPressed.SetActive(false);

                        if (_spriteInactive != null && FreeSpinInactive != null)
                        {
                            _spriteInactive = FreeSpinInactive;
                            _freeTextInactive.SetActive(true);
                        }

                        if (_spriteActive != null && FreeSpinActive != null)
                        {
                            _spriteActive = FreeSpinActive;
                            _freeTextActive.SetActive(true);
                        }

                        if (_spritePressed != null && FreeSpinPress != null)
                        {
                            _spritePressed = FreeSpinPress;
                            _freeTextPressed.SetActive(true);
                        }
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
                    IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);
                    break;

                // Any other state keeps the current sprite slots but still runs the active check
                // below.
                default:
                    break;
            }

            // _isActive is read after CheckActive, so it reflects the state just applied.
            CheckActive();

            if (_isActive)
            {
                SpriteChangeActive();
            }
            else
            {
                // The button is inactive here, so each listed symbol sound effect is stopped.
                SpriteChangeInactive();
                // Stop all symbol sounds
                IGB_SoundManager.StopSFX("9");
                IGB_SoundManager.StopSFX("10");
                IGB_SoundManager.StopSFX("Jack");
                IGB_SoundManager.StopSFX("Queen");
                IGB_SoundManager.StopSFX("King");
                IGB_SoundManager.StopSFX("Ace");
                IGB_SoundManager.StopSFX("FreeSpins");
                IGB_SoundManager.StopSFX("Wild");
                IGB_SoundManager.StopSFX("Jackpot");
                IGB_SoundManager.StopSFX("Special_1");
                IGB_SoundManager.StopSFX("Special_2");
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Removing before adding keeps the handler registered once across repeated enables.
            IG_FreeSpinManager.FreeSpinsChanged -= IG_FreeSpinManager_FreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += IG_FreeSpinManager_FreeSpinsChanged;
        }

        private void IG_FreeSpinManager_FreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            // Re-runs the button update for the current state, so the free-spin sprites and labels
            // follow every change in the count.
            ChangeButton(IG_MainGame.GetCurrentState());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes from the static free-spin event, so the manager no longer calls this
            // object after it is destroyed.
            IG_FreeSpinManager.FreeSpinsChanged -= IG_FreeSpinManager_FreeSpinsChanged;
        }
    }
}
