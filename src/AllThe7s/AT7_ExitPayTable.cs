/*
 * Button that closes the pay table screen after base release handling, passing true to
 * ClosePayTable.
 */
using UnityEngine;

namespace LordeLix.AllThe7s
{
    public class AT7_ExitPayTable : LordeLix.IGCommon_2_48.IGB_Button
    {
        [SerializeField]
        protected AT7_PayTable _payTableScreen;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            _payTableScreen.ClosePayTable(true);
        }
    }
}
