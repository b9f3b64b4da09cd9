/*
 * Re-runs CheckActive each time the free spin count changes, and once on enable so the sprites are
 * correct before any change arrives.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
    /// <summary>
    /// This script will refresh the spin button sprites whenever the free spins change.
    /// </summary>
    public class CAAH_SpinButtonSprites : IGB_SpinButtonSprites
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Removing the handler before adding it means repeated enables register it only once;
            // OnDisable and OnDestroy both remove it.
            IG_FreeSpinManager.FreeSpinsChanged -= FreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += FreeSpinsChanged;

            CheckActive();
        }

        void OnDisable()
        {
            IG_FreeSpinManager.FreeSpinsChanged -= FreeSpinsChanged;
        }
               
        protected override void OnDestroy()
        {
            base.OnDestroy();
            IG_FreeSpinManager.FreeSpinsChanged -= FreeSpinsChanged;
        }

        void FreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs args)
        {
            CheckActive();
        }

    }
}
