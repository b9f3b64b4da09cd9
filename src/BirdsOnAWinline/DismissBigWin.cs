/*
 * Clicking this object's collider asks BigWinListener to dismiss the current big win.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LordeLix.BirdsOnAWinline
{
    public class DismissBigWin : MonoBehaviour
    {
        protected virtual void OnMouseDown()
        {
            BigWinListener.instance.DismissWinAnimation();
        }
    }
}
