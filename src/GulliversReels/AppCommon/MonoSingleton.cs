/*
 * Gives each subclass T one shared instance that is found or made only when first needed. Reading
 * instance calls GetInstance, which under a lock returns the cached component, or else looks for
 * an existing T in the loaded scenes. Only when none exists does it build a new GameObject named
 * after the type and add T to it.
 */
using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Inherit from this base class to create a singleton.
    /// e.g. public class MyClassName : MonoSingleton<MyClassName> {}
    /// </summary>
    [System.Serializable]
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Cached result. A static field in a generic class is separate for each T, so every
        /// subclass has its own slot.
        /// </summary>
        private static T _instance = null;
        public static T instance
        {
            get
            {
                return GetInstance();
            }
        }

        #endregion Properties


        #region Variables

        private static System.Object _lock = new System.Object();

        #endregion Variables


        #region Functions

        private static T GetInstance ()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();

                    if (_instance == null)
                    {
                        _instance = CreateSingletonInstance();
                    }
                }

                return _instance;
            }
        }

        private static T CreateSingletonInstance () 
        {
            var go = new GameObject(typeof(T).ToString());
            return go.AddComponent<T>();
        }
  
        #endregion Functions
    }
}
