/*
 * Tells AutospinStartStop listeners whether autospin started (true) or stopped (false).
 */
using System;

namespace LordeLix.IGCommon_2_48
{
    public class IG_Event_AutospinStartStopEventArgs : EventArgs
    {
        public readonly bool AutospinStartPressed;

        public IG_Event_AutospinStartStopEventArgs(bool StartPressed)
        {
            AutospinStartPressed = StartPressed;
        }
    }
}
