using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Marks a sticky symbol prefab; Sticky.currentStickyPrefab refers to the one in use.
    /// </summary>
    public class ValidSticky : MonoBehaviour
    {
    }
}
