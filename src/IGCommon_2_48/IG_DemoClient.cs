/*
 * Static state for demo play. The setup methods store the configuration and each spin's set
 * outcome. The demo fabricators read these values to build fake server fields, and they update
 * credit, free spins and the held gamble stake as they go. SetDefaultValues and SetupServerResume
 * set the starting balances. SetupServerSpin stores the values that the spin fabricator reads
 * next.
 */
namespace LordeLix.IGCommon_2_48 {
	public class IG_DemoClient {

            public static byte bonusSymbol;
            public static byte bonusSymbolCount;            
            public static byte miniGame;

		//Setup Methods

			public static void SetDefaultValues (byte MaxWinLines, int StartingCurrentBet)
			{				
                bet = StartingCurrentBet;
                // A stored setting replaces the starting credit. If none is stored, the current
                // _defaultCredit, initially 1000000, is kept.
                _defaultCredit = UnityEngine.PlayerPrefs.GetInt("Config_Demo_Starting_Credit", _defaultCredit);
                bonusCredit = _defaultCredit;
                freeSpins = 0;
				gambleStakeHeld = 0;

				maxWinLines = MaxWinLines;
			}

			public static void SetupServerResume (
				int[] gambleThresholds,
				int[][] payTable,
				byte maxWinLines
			)
			{
				IG_DemoClient.gambleThresholds = gambleThresholds;
				IG_DemoClient.payTable = payTable;
				IG_DemoClient.maxWinLines = maxWinLines;

				activeWinLines = maxWinLines;	
				
				// This check runs before the reset below, so it sees the balance left over from
				// earlier play.
				if(bonusCredit < IG_BetManager.MinimumBet) {
					IG_MainGame.ShowFirstTimeDemoMessage = true;
				}

                bonusCredit = _defaultCredit;
                cashCredit = 0;
			}

            public static void SetupServerSpin
            (
                int bet,
                byte lines,
                int[][] reelResults,
                int amountWonOnReels,
                float reelSpinTime,
                int freeSpins,
                byte bonusSymbol,
                byte bonusCount,
                byte miniGame
            )
            {
                spinBet = bet;
                activeWinLines = lines;
                IG_DemoClient.amountWonOnReels = amountWonOnReels;
                IG_DemoClient.reelResults = reelResults;
                IG_DemoClient.reelSpinTime = reelSpinTime;
                IG_DemoClient.bonusSymbol = bonusSymbol;
                bonusSymbolCount = bonusCount;
                IG_DemoClient.miniGame = miniGame;

                // Caps the total at 255 so it fits the byte field. With 250 held and 10 awarded,
                // tempFreeSpins becomes 5.
                if(freeSpins + IG_DemoClient.freeSpins > 255) {
                    tempFreeSpins = 255 - IG_DemoClient.freeSpins;
                }
                else {
                    tempFreeSpins = 0;
                    tempFreeSpins = freeSpins;
                }
            }

		public static int bet = 100;
		public static int cashCredit = 0;
		public static int bonusCredit = 1000000;
		public static int freeSpins = 0;

		public static byte gambleIndex = 0;

		public static ITGMoney._currency currencySymbol = ITGMoney._currency.CURR_POUND;
		/// <summary>
		/// A win held while gamble is offered. The next fabricated spin adds it to bonus credit.
		/// </summary>
		public static int gambleStakeHeld = 0;
		public static int[] gambleThresholds = new int[0];
		public static int[][] payTable = new int[0][];
		public static byte maxWinLines = 15;

        ///=====================================================================
        //Set Server Spin Data
        public static int spinBet = 0;
        public static byte activeWinLines = 255;
        /// <summary>
        /// The win as a multiple of the bet; the credit paid is this times spinBet.
        /// </summary>
        public static int amountWonOnReels = 0;
        /// <summary>
        /// One entry per reel, each read at indexes 0 to 2 for the top, middle and bottom rows.
        /// </summary>
        public static int[][] reelResults = new int[0][];
        public static float reelSpinTime = 2.0f;
        public static int tempFreeSpins = 0;
        public static int _defaultCredit = 1000000;
		protected static bool FirstRun = true;
        ///=====================================================================
	}
}
