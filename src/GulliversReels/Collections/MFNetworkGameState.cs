/*
 * Serializable saved state for a minigame; each field name equals a YAML field string in
 * GUL_CONST. Byte fields hold values 0 to 255.
 */
namespace LordeLix.GulliversReels.Collections
{
    // Save Data
    [System.Serializable]
    public struct MFNetworkGameState
    {
        //Game state
        public byte MinigameOption_PickLocationIdx;

        //Minigame State
        public int[][] GulliversReels_Fight_Multipliers;
        /// <summary>
        /// Wheel index and picked guard are bytes; the picked guard uses 255 when no guard is
        /// picked.
        /// </summary>
        public byte GulliversReels_Fight_WheelIndex;
        public byte GulliversReels_Fight_PickedGuard;
        public int MinigameState_AmountWon;

        public int[] GulliversReels_Fight_WeakPaytable;
        public int[] GulliversReels_Fight_MediumPaytable;
        public int[] GulliversReels_Fight_StrongPaytable;

        /// <summary>
        /// Jagged arrays: each row may have its own length.
        /// </summary>
        public byte[][] GulliversReels_Fight_WheelStructure;
    }
}
