/*
 * Shows the muted or unmuted look of a mute button by switching two lists of objects on and off
 * whenever the base class asks for an update.
 */
using LordeLix.IGCommon_2_48;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    public class JELL_MuteButton : IGB_MuteButton
    {
        [SerializeField]
        protected List<GameObject> _offStates;
        [SerializeField]
        protected List<GameObject> _onStates;
        
        protected override void UpdateMuteButton()
        {
            // While muted, the on-state objects are hidden and the off-state objects shown;
            // otherwise the reverse, so one list is active and the other inactive.
            if (IG_MainGame.Mute)
            {
                SwitchOn(false);
                SwitchOff(true);
            }
            else
            {
                SwitchOn(true);
                SwitchOff(false);
            }
        }

        /// <summary>
        /// Sets each object in the list to the given active state; an empty list does nothing.
        /// </summary>
        protected void SwitchOn(bool state)
        {
            for (int i = 0; i < _onStates.Count; i++)
            {
                _onStates[i].SetActive(state);
            }
        }

        protected void SwitchOff(bool state)
        {
            for (int i = 0; i < _offStates.Count; i++)
            {
                _offStates[i].SetActive(state);
            }
        }
    }
}
