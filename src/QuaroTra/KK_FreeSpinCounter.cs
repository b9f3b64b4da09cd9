/*
 * Keeps a TextMesh showing the remaining free-spin count, updating it when enabled, after a resume
 * response, and on each free-spin change. The change handler uses the event's count, while the
 * other two read IG_FreeSpinManager.FreeSpins. Handlers are static-event subscriptions added in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KK_FreeSpinCounter : MonoBehaviour
    {
        [SerializeField]
        private TextMesh _freeSpinsCountText;

        protected void Awake()
        {
            // Removing first leaves a single subscription if Awake runs again.
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
            IG_SlotNetworker.ResumeResponded += HandleResumeResponded;

            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;
        }

        void OnEnable()
        {
            _freeSpinsCountText.text = IG_FreeSpinManager.FreeSpins.ToString();
        }

        protected virtual void HandleResumeResponded(object sender, IG_Event_ResumeResponded evt)
        {
            _freeSpinsCountText.text = IG_FreeSpinManager.FreeSpins.ToString();
        }

        private void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            _freeSpinsCountText.text = e.FreeSpins.ToString();
        }

        private void OnDestroy()
        {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_SlotNetworker.ResumeResponded -= HandleResumeResponded;
        }
    }
}
