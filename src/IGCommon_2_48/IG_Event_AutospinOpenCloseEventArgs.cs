/*
 * Carries whether the autospin panel was opened or closed to AutospinOpenClose listeners.
 */
using System;

namespace LordeLix.IGCommon_2_48
{
    public class IG_Event_AutospinOpenCloseEventArgs : EventArgs
    {
        public readonly bool AutospinisOpen;

        public IG_Event_AutospinOpenCloseEventArgs(bool isOpen)
        {
            AutospinisOpen = isOpen;
        }
    }
}
