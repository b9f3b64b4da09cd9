using System.Collections;
using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Helpers that run on a MonoBehaviour.
    /// </summary>
    public static class MonoBehaviourExtension
    {
        /// <summary>
        /// Creates a copy of prefab under parent and returns its T component.
        /// </summary>
        public static T InstantiateObjectAndGetComponent<T>(this MonoBehaviour owner, GameObject prefab, Transform parent) where T : Component
        {
            GameObject instance = Object.Instantiate(prefab);
            instance.transform.SetParent(parent, false);

            return instance.GetComponent<T>();
        }

        /// <summary>
        /// Runs callback after delay seconds, as a coroutine of owner, so owner's StopAllCoroutines
        /// cancels it.
        /// </summary>
        public static void DelayedCallback(this MonoBehaviour owner, float delay, Function callback)
        {
            owner.StartCoroutine(DoDelayedCallback(delay, callback));
        }

        private static IEnumerator DoDelayedCallback(float delay, Function callback)
        {
            yield return new WaitForSeconds(delay);

            callback();
        }
    }
}
