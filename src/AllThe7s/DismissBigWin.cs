/*
 * Clicking this object's collider asks the current BigWinListener instance to dismiss its big win.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class DismissBigWin : MonoBehaviour
    {
        protected virtual void OnMouseDown()
        {
            BigWinListener.instance.DismissWinAnimation();
        }
    }
}
