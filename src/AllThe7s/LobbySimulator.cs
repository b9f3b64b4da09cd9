/*
 * Removes this component as soon as it awakes, while the GameObject stays.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class LobbySimulator : MonoBehaviour
    {
        protected void Awake()
        {
            Destroy(this);
        }
    }
}
