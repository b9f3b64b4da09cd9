/*
 * Event delegate types for animated-text completion, wheel stops and spin requests.
 */
using LordeLix.SuperFruitBandit;

namespace LordeLix.GulliversReels.Collections
{
    // Events
    public delegate void TextValEvent<T> (T param) where T : Event_AnimatedIntTextCompleteEventArgs;
    /// <summary>
    /// Carries one integer, such as the index where the wheel stopped.
    /// </summary>
    public delegate void WheelStopEvent (int param);
    public delegate void MFSpinRequestEvent ();
}
