/*
 * Tells listeners whether the gamble panel has been opened or closed.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
    public class IG_Event_GamblePanelOpenCloseEventArgs : EventArgs
    {
        public readonly bool GambleIsOpen;

        public IG_Event_GamblePanelOpenCloseEventArgs(bool isOpen)
        {
            GambleIsOpen = isOpen;
        }
    }
}
