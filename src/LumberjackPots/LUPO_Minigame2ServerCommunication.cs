/*
 * Holds the minigame 2 state and moves it to and from IG_MiniGameClient, using the inspector
 * strings as data keys. UpdateAllFields loads everything, including the paytable row, on resume;
 * UpdateFields refreshes only the per-spin values after a response. In demo mode the component
 * writes its own values into the client data before each read, so the same read path works without
 * a server.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_Minigame2ServerCommunication : MonoBehaviour
    {
        [SerializeField]
        string _multipliersField = string.Empty;

        [SerializeField]
        string _currentFieldIndex = string.Empty;

        [SerializeField]
        string _amountWonField = string.Empty;

        [SerializeField]
        string _wheel = string.Empty;

        [SerializeField]
        string _pickedMultiplier = string.Empty;

        [SerializeField]
        public string _multipliersPaytableField = string.Empty;

        /// <summary>
        /// Written only by UpdateAllFields, so the spin response does not change the board.
        /// </summary>
        public int[] Multipliers { get; private set; }

        public int[] MultipliersPaytable { get; private set; }

        public sbyte FieldIndex { get; set; }

        public int AmountWon { get; set; }

        public sbyte Wheel { get; set; }

        public int Pick { get; set; }

        void Awake()
        {
            FieldIndex = 0;
            AmountWon = 0;
            Wheel = 0;
            Pick = 0;
        }

        public void UpdateAllFields()
        {
            // Used as a 1-based row into the paytable; for example, 3 bonus symbols select row 2.
            int numberOfBonusesWon = IGB_GameStageHandler.GetNumberOfBonusSymbolsWon();

            if (IG_MainGame.DemoMode == true)
            {
                // In demo mode the paytable comes from client data, and the board is seeded with
                // that same row, so Multipliers equals the paytable row.
                LUPO_GameStageHandler.LumberjackPots_Trap_Paytable = IG_MiniGameClient.GetData<int[][]>(_multipliersPaytableField);

                SetDummyResumeRequest(numberOfBonusesWon);
            }

            MultipliersPaytable = LUPO_GameStageHandler.LumberjackPots_Trap_Paytable[numberOfBonusesWon - 1];
            Multipliers = IG_MiniGameClient.GetData<int[]>(_multipliersField);
            FieldIndex = IG_MiniGameClient.GetData<sbyte>(_currentFieldIndex);
            AmountWon = IG_MiniGameClient.GetData<int>(_amountWonField);
            Wheel = IG_MiniGameClient.GetData<sbyte>(_wheel);
            Pick = IG_MiniGameClient.GetData<int>(_pickedMultiplier);
        }

        public void UpdateFields()
        {
            FieldIndex = IG_MiniGameClient.GetData<sbyte>(_currentFieldIndex);
            AmountWon = IG_MiniGameClient.GetData<int>(_amountWonField);
            Wheel = IG_MiniGameClient.GetData<sbyte>(_wheel);
            Pick = IG_MiniGameClient.GetData<int>(_pickedMultiplier);
        }

        /// <summary>
        /// In demo mode the locally fabricated state is written to the client first, so the
        /// response handler reads it back as if the server had sent it.
        /// </summary>
        public void RequestSpin()
        {
            if(IG_MainGame.DemoMode == true)
            {
                SetDummySpinRequest();
            }

            IG_MiniGameClient.RequestSpin();
        }

        private void SetDummyResumeRequest(int numberOfBonusSymbolsWon)
        {
            IG_MiniGameClient.SetData(_multipliersField, LUPO_GameStageHandler.LumberjackPots_Trap_Paytable[numberOfBonusSymbolsWon - 1]);
        }

        private void SetDummySpinRequest()
        {
            IG_MiniGameClient.SetData(_currentFieldIndex, FieldIndex);
            IG_MiniGameClient.SetData(_amountWonField, AmountWon);
            IG_MiniGameClient.SetData(_wheel, Wheel);
            IG_MiniGameClient.SetData(_pickedMultiplier, Pick);
        }
    }
}
