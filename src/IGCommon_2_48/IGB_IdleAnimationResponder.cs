using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Base for anything that reacts to one idle event type of IGB_IdleManager. Derive from it and
    /// override IdleAnimationBegin and IdleAnimationEnd. A disabled responder ignores idle events.
    /// </summary>
    public abstract class IGB_IdleAnimationResponder : MonoBehaviour
    {
        [SerializeField]
        protected IG_IdleEventType _animationType = IG_IdleEventType.BUTTON_FLASH;

        /// <summary>
        /// True while the idle animation runs, between IdleAnimationBegin and IdleAnimationEnd.
        /// </summary>
        protected bool _idleAnimationRunning;

        protected virtual void Awake()
        {
            IGB_IdleManager.OnIdleAnimationEvent -= IdleAnimationEventReceived;
            IGB_IdleManager.OnIdleAnimationEvent += IdleAnimationEventReceived;

            IGB_IdleManager.OnIdleAnimationEnd -= IdleAnimationEndReceived;
            IGB_IdleManager.OnIdleAnimationEnd += IdleAnimationEndReceived;
        }

        private void IdleAnimationEventReceived(IG_Event_IdleAnimationEvent evt)
        {
            if (enabled && evt.EventType == _animationType)
            {
                _idleAnimationRunning = true;
                IdleAnimationBegin();
            }
        }

        private void IdleAnimationEndReceived(IG_Event_IdleAnimationEvent evt)
        {
            if (_idleAnimationRunning && evt.EventType == _animationType)
            {
                _idleAnimationRunning = false;
                IdleAnimationEnd();
            }
        }

        protected virtual void IdleAnimationBegin()
        {
        }

        protected virtual void IdleAnimationEnd()
        {
        }

        protected virtual void OnDestroy()
        {
            IGB_IdleManager.OnIdleAnimationEvent -= IdleAnimationEventReceived;
            IGB_IdleManager.OnIdleAnimationEnd -= IdleAnimationEndReceived;
        }
    }
}
