using System;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Idle timer. While the game waits in the main game or free spins with no input, it raises
    /// OnIdleAnimationEvent for each idle event type in turn, _idleDelay seconds after the last
    /// action and then every _stageInterval seconds. A click or a state change raises
    /// OnIdleAnimationEnd for every type begun and starts the count again.
    /// </summary>
    public class IGB_IdleManager : MonoBehaviour
    {
        public static event Action<IG_Event_IdleAnimationEvent> OnIdleAnimationEvent;
        public static event Action<IG_Event_IdleAnimationEvent> OnIdleAnimationEnd;

        [SerializeField]
        protected float _idleDelay = 10f;
        [SerializeField]
        protected float _stageInterval = 5f;
        [SerializeField]
        protected IG_IdleEventType[] _idleEvents = { IG_IdleEventType.SPIN_FLASH, IG_IdleEventType.BUTTON_FLASH, IG_IdleEventType.LINE_MARKERS, IG_IdleEventType.IDLE_ANIMATION };

        protected float _idleTime;
        protected List<IG_IdleEventType> _begunEvents = new List<IG_IdleEventType>();

        protected virtual void Awake()
        {
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
            IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
        }

        protected virtual void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                ResetIdle();
                return;
            }

            if (!IG_MainGame.InitialisationFinised)
            {
                return;
            }
            GameState state = IG_MainGame.GetCurrentState();
            if (state != GameState.MAIN_GAME && state != GameState.FREE_SPIN)
            {
                return;
            }

            _idleTime += Time.deltaTime;
            // The next type begins once its time has passed: with the defaults at 10, 15, 20 and 25 s.
            if (_begunEvents.Count < _idleEvents.Length && _idleTime >= _idleDelay + _begunEvents.Count * _stageInterval)
            {
                IG_IdleEventType eventType = _idleEvents[_begunEvents.Count];
                _begunEvents.Add(eventType);
                if (OnIdleAnimationEvent != null)
                {
                    OnIdleAnimationEvent(new IG_Event_IdleAnimationEvent(eventType));
                }
            }
        }

        /// <summary>
        /// Ends every idle event begun, in the order they began, and restarts the count.
        /// </summary>
        protected virtual void ResetIdle()
        {
            _idleTime = 0;
            List<IG_IdleEventType> begunEvents = new List<IG_IdleEventType>(_begunEvents);
            _begunEvents.Clear();
            foreach (IG_IdleEventType eventType in begunEvents)
            {
                if (OnIdleAnimationEnd != null)
                {
                    OnIdleAnimationEnd(new IG_Event_IdleAnimationEvent(eventType));
                }
            }
        }

        protected virtual void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs e)
        {
            ResetIdle();
        }

        protected virtual void OnDestroy()
        {
            IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
        }
    }
}
