using System;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Which idle event began or ended.
    /// </summary>
    public class IG_Event_IdleAnimationEvent : EventArgs
    {
        public readonly IG_IdleEventType EventType;

        public IG_Event_IdleAnimationEvent(IG_IdleEventType eventType)
        {
            EventType = eventType;
        }
    }
}
