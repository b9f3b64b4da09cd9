/*
 * Loads a 5-by-14 table of wheel data from a networked field once the slot networker answers a
 * resume request, then hands out one row of it through a static accessor. Awake records the
 * instance and subscribes, and the handler unsubscribes itself so the table is read once per
 * instance.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_LoadWheelStructureData : MonoBehaviour
    {
        private const string WHEEL_STRUCTURE_FIELD = "BirdsOnAWinline_Lapper_WheelStructure";

        private const int WHEEL_STRUCTURE_ROWS = 5;
        private const int WHEEL_STRUCTURE_COLUMNS = 14;

        private static BOAW_LoadWheelStructureData _instance;

        private int[][] _wheelStructure;

        private void Awake()
        {
            _instance = this;
            // Removing before adding keeps the handler registered only once, even if Awake runs
            // again.
            IG_SlotNetworker.ResumeResponded -= SlotNetworkerResumeResponded;
            IG_SlotNetworker.ResumeResponded += SlotNetworkerResumeResponded;
        }

        private void SlotNetworkerResumeResponded(object sender, IG_Event_ResumeResponded e)
        {
            IG_SlotNetworker.ResumeResponded -= SlotNetworkerResumeResponded;

            LORVARENField field = LORVARENNetworker.GetField(WHEEL_STRUCTURE_FIELD);

            // If the field is missing, the table stays unset.
            if (field != null)
            {
                _wheelStructure = field.GetIntArray2d(WHEEL_STRUCTURE_ROWS, WHEEL_STRUCTURE_COLUMNS);
            }
        }

        public static int[] GetData()
        {
            // The row index is the number of bonus symbols won minus one, so one symbol selects
            // row 0 and five select row 4. This only works after the resume response has filled
            // the table.
            return _instance._wheelStructure[IGB_GameStageHandler.GetNumberOfBonusSymbolsWon() -1];
        }

        private void OnDestroy()
        {
            IG_SlotNetworker.ResumeResponded -= SlotNetworkerResumeResponded;
        }
    }
}
