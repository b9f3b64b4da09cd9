using UnityEngine;
using UnityEngine.Audio;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Muffles the sound with a low-pass mixer snapshot while a panel covers the free spins, and
    /// brings the normal snapshot back. The static calls reach the instance set in Awake.
    /// </summary>
    public class LUPO_FilterManager : MonoBehaviour
    {
        [SerializeField]
        private AudioMixerSnapshot _normalSnapshot;

        [SerializeField]
        private AudioMixerSnapshot _lowPassSnapshot;

        [SerializeField]
        private float _transitionTime = 0.5f;

        private static LUPO_FilterManager _instance;

        private void Awake()
        {
            _instance = this;
        }

        public static void AddLowPassFilter()
        {
            _instance._lowPassSnapshot.TransitionTo(_instance._transitionTime);
        }

        public static void RemoveLowPassFilter()
        {
            _instance._normalSnapshot.TransitionTo(_instance._transitionTime);
        }

        private void OnDestroy()
        {
            _instance = null;
        }
    }
}
