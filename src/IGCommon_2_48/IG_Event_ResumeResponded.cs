/*
 * Immutable event data for a resume reply: the gamble index, last bet, lines used and three reel
 * rows. GetReelData regroups the rows per reel. The demo resume passes null rows, so reel data is
 * then unavailable.
 */
using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_ResumeResponded : EventArgs {

		public IG_Event_ResumeResponded(byte index, int bet, byte lines, byte[] topLine, byte[] middleLine, byte[] bottomLine) {
			gambleIndex = index;
			lastBet = bet;
			linesUsed = lines;
			this.topLine = topLine;
			this.middleLine = middleLine;
			this.bottomLine = bottomLine;
		}

		/// <summary>
		/// True only when all three rows are present. GetReelData returns null otherwise.
		/// </summary>
		public bool CanGetReelData() {
			return topLine != null && middleLine != null && bottomLine != null;
		}

		public int[][] GetReelData() {
			if(CanGetReelData()) {
				// Turns rows into per-reel columns, sized by topLine, so the other two rows must
				// be at least as long. For example, top [1,2], middle [3,4] and bottom [5,6] give
				// [[1,3,5],[2,4,6]].
				int[][] myArray = new int[topLine.Length][];

				for (int i = 0; i < myArray.Length; i++) {
			     	myArray[i] = new int[3];

			        for (int j = 0; j < myArray[i].Length; j++)
			        {
			        	switch (j) {
			        		case (0):
			        			myArray[i][j] = topLine[i];
			        			break;
			        		case (1):
			        			myArray[i][j] = middleLine[i];
			        			break;
			        		case (2):
			        			myArray[i][j] = bottomLine[i];
			        			break;
			        		default:
			        			break;
			        	}
			        } 
				} 
 				// Logs each row before the result is returned.
 				string log = "[ ";
                for(int i = 0; i < topLine.Length; i++) {
                    log += topLine[i] + " ";
                }
                Debug.Log(log + "]");
                log = "[ ";
                for (int i = 0; i < middleLine.Length; i++)
                {
                    log += middleLine[i] + " ";
                }
                Debug.Log(log + "]");
                log = "[ ";
                for (int i = 0; i < bottomLine.Length; i++)
                {
                    log += bottomLine[i] + " ";
                }
                Debug.Log(log + "]");
				return myArray;
			}
			else {
				return null;
			}
		}

		public readonly byte gambleIndex;
		public readonly int lastBet;
		public readonly byte linesUsed;

		public readonly byte[] topLine;
		public readonly byte[] middleLine;
		public readonly byte[] bottomLine;
	}
}
