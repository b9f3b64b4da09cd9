using UnityEngine;
using System;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Serves as the base class for IGB_ReelColumn
    /// </summary>
    public class IGB_SpinningReel : MonoBehaviour
    {
        #region Event Declaration
        /// <summary>
        /// Event will be triggered when a reel can be updated.
        /// </summary>
        public static event Action<int> ReelCanUpdate;
        /// <summary>
        /// Event will be triggered when a reel has stopped spinning.
        /// </summary>
        public static event Action ReelHasStopped;
        /// <summary>
        /// Event will be triggered when a symbol change can happen.
        /// </summary>
        public static event Action<int> SymbolCanUpdate;
        #endregion

        #region Protected Variables
        /// <summary>
        /// Sent with ReelCanUpdate so reel sets can pick this reel's result column and symbol
        /// slice.
        /// </summary>
        [SerializeField]
        protected int _reelIndex;
        #endregion

        public virtual void         RaiseReelCanUpdateEvent()   { if (ReelCanUpdate != null) ReelCanUpdate(_reelIndex); }
        public virtual void         RaiseReelHasStoppedEvent()  { if (ReelHasStopped != null) ReelHasStopped(); }

        public virtual int          GetReelIndex()              { return _reelIndex; }
        /// <summary>
        /// The base versions return null and Vector3.zero; only subclasses provide real symbols or
        /// positions.
        /// </summary>
        public virtual T            GetSymbolObject<T>(int index) where T : IGB_ReelSymbol { return null; }
        public virtual Vector3      GetSymbolStartPosition(int index) { return Vector3.zero; }

        /// <summary>
        /// These events are static, so destroying any single reel clears every subscriber,
        /// including those of other reels and reel sets.
        /// </summary>
        protected virtual void      OnDestroy()
        {
            ReelCanUpdate = null;
            ReelHasStopped = null;
            SymbolCanUpdate = null;
        }
    }
}
