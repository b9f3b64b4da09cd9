using UnityEngine;
using System.Collections.Generic;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Inherit from this base class to keep a static collection of all live instances.
    /// e.g. public class MyClassName : MonoCollection<MyClassName> {}
    /// </summary>
    [System.Serializable]
    public abstract class MonoCollection<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance of one T across scenes. It holds objects from Awake until
        /// OnDestroy, in Awake order. Subclasses overriding either method must call base or the
        /// list goes stale.
        /// </summary>
        public static List<T> collection = new List<T>();

        #region Functions

        protected virtual void Awake () 
        {
            collection.Add (this as T);
        }

        protected virtual void OnDestroy () 
        {
            collection.Remove (this as T);
        }
  
        #endregion Functions
    }
}
