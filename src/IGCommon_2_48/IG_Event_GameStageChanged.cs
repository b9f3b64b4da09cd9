/*
 * Immutable event data carrying the new game stage as a byte.
 */
using System;

namespace LordeLix.IGCommon_2_48 {
	public class IG_Event_GameStageChanged : EventArgs {

		public IG_Event_GameStageChanged(byte gs) {
			gameStage = gs;
		}

		public readonly byte gameStage;
	}
}
