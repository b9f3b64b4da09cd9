/*
 * Clicking this collider asks the big-win listener to dismiss the current win.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
public class KK_DismissBigWin : MonoBehaviour
{
    protected virtual void OnMouseDown()
    {
        KK_BigWinListener._instance.DismissWinAnimation();
    }
}}
