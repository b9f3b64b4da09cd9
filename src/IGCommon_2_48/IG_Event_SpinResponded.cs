/*
 * Immutable event data for a spin result: the reel results, lines, bet, and the bonus symbol with
 * its count.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_SpinResponded : EventArgs {

		public IG_Event_SpinResponded(int[][] results, int lines, int bet, byte bsymbol, byte bsymbolCount){
			winResults = results;
			linesUsed = lines;
			betAmount = bet;

            bonusSymbol = bsymbol;
            bonusSymbolCount = bsymbolCount;

			//save the spin
			if(IG_MainGame.DemoMode == false) {
				// Outside demo mode, building this event passes the results to
				// IG_ReelsLoader.Save.
				IG_ReelsLoader.Save(winResults);
			}
		}

		public readonly int[][] winResults;
		public readonly int linesUsed;
		public readonly byte bonusSymbol;
        public readonly byte bonusSymbolCount;
		public readonly int betAmount;
	}
}
