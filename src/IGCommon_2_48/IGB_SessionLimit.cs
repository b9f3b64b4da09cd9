using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Responsible-gambling session limit. Initialize starts the session clock; once the player's
    /// limit (LobbyClient.player.sessionLimit, in minutes; -1 or 0 means none) has passed, the
    /// panel opens with the objects coupled to the brand, the session time written in its text,
    /// and play is held (in-game UI state, autospin paused). SessionLimitTimeExpired stays set, so
    /// big wins do not resume autospin. Closing the panel ends the hold and raises OnPanelClosed.
    /// </summary>
    public class IGB_SessionLimit : MonoBehaviour
    {
        public static IGB_SessionLimit instance;

        public static bool SessionLimitTimeExpired = false;

        public bool _sessionLimitWindowOpen = false;

        public event Action OnPanelClosed;

        [SerializeField]
        protected GameObject _panel = null;

        [SerializeField]
        protected IGB_SessionLimitCoupling[] _couplings;

        protected float _sessionStartTime = -1f;

        protected void Awake()
        {
            instance = this;
        }

        public void Initialize()
        {
            _sessionStartTime = Time.time;
            SessionLimitTimeExpired = false;
        }

        protected void Update()
        {
            if (_sessionStartTime < 0f || SessionLimitTimeExpired || LobbyClient.player == null || LobbyClient.player.sessionLimit <= 0)
            {
                return;
            }

            if (Time.time - _sessionStartTime >= LobbyClient.player.sessionLimit * 60f)
            {
                SessionLimitTimeExpired = true;
                _sessionLimitWindowOpen = true;
                if (_panel != null)
                {
                    _panel.SetActive(true);
                }
                foreach (IGB_SessionLimitCoupling coupling in _couplings)
                {
                    bool brand = coupling.brand == LORVARENGameAttributes.brandID;
                    coupling.limitStyleObject.SetActive(brand);
                    coupling.historyObject.SetActive(brand);
                    if (brand)
                    {
                        coupling.panelTextObject.text = TimeSpan.FromSeconds(Time.time - _sessionStartTime).ToString(@"hh\:mm\:ss");
                    }
                }

                IG_MainGame.ActivateState(GameState.IN_GAME_UI);
                if (IG_AutospinManager.AutospinActive && !IG_AutospinManager.AutospinPaused)
                {
                    IG_AutospinManager.PauseAutospin();
                }
            }
        }

        /// <summary>
        /// Called by the panel's close button.
        /// </summary>
        public void ClosePanel()
        {
            _sessionLimitWindowOpen = false;
            if (_panel != null)
            {
                _panel.SetActive(false);
            }
            IG_MainGame.DeactivateState(GameState.IN_GAME_UI);

            if (OnPanelClosed != null)
            {
                OnPanelClosed();
            }
        }
    }
}
