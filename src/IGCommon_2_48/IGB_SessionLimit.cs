using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Responsible-gambling session limit. Initialize starts the session clock; once the player's
    /// limit (LobbyClient.player.sessionLimit, in minutes; -1 or 0 means none) has passed, the
    /// panel opens and SessionLimitTimeExpired stays set, so autospin is not resumed. Closing the
    /// panel raises OnPanelClosed.
    /// </summary>
    public class IGB_SessionLimit : MonoBehaviour
    {
        public static IGB_SessionLimit instance;

        public static bool SessionLimitTimeExpired = false;

        public bool _sessionLimitWindowOpen = false;

        public event Action OnPanelClosed;

        [SerializeField]
        protected GameObject _panel = null;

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

            if (OnPanelClosed != null)
            {
                OnPanelClosed();
            }
        }
    }
}
