using System.Collections.Generic;
using UnityEngine;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Keeps the copies made of each prefab and hands out an inactive one, making a new copy when
    /// all are in use.
    /// </summary>
    public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
    {
        protected Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();

        /// <summary>
        /// Returns an inactive copy of prefab; the caller activates it.
        /// </summary>
        public GameObject GetObject(GameObject prefab)
        {
            List<GameObject> pool;
            if (!_pools.TryGetValue(prefab, out pool))
            {
                pool = new List<GameObject>();
                _pools.Add(prefab, pool);
            }

            for (int i = 0; i < pool.Count; i++)
            {
                if (!pool[i].activeSelf)
                {
                    return pool[i];
                }
            }

            GameObject instance = Instantiate(prefab);
            instance.SetActive(false);
            pool.Add(instance);

            return instance;
        }
    }
}
