using System;

namespace LordeLix.SuperFruitBandit
{
    /// <summary>
    /// Raised when an animated int text has finished counting. G_EventArgs.cs names it as the
    /// argument type of TextValEvent.
    /// </summary>
    public class Event_AnimatedIntTextCompleteEventArgs : EventArgs
    {
    }
}
