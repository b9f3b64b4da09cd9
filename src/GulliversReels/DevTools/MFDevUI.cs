/*
 * Logs the fight data held in IG_MiniGameClient each time a minigame request is answered, for use
 * while debugging. MFCore calls Create when IG_MainGame.DebugMode is set. Create registers for
 * request responses and game-state changes, then logs the current data at once. The instance
 * destroys its own game object when the state leaves both minigame states, and OnDestroy removes
 * both static subscriptions.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels;
using LordeLix.GulliversReels.AppCommon;
using UnityEngine;

namespace LordeLix.GulliversReels.DevTools
{
	public class MFDevUI : MonoSingleton<MFDevUI>
	{
		protected virtual void OnDestroy()
		{
			// The events are static and hold a reference to this instance, so they must be
			// detached here or they would keep calling a destroyed object.
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MainGame.CurrentStateHasChanged -= HandleGameStateHasChanged;
		}

		public virtual void Create()
		{
			// Create the game UI and subscribe to events.
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			// Removing before adding keeps one handler per event even if Create is called more
			// than once.
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
			IG_MainGame.CurrentStateHasChanged -= HandleGameStateHasChanged;
			IG_MainGame.CurrentStateHasChanged += HandleGameStateHasChanged;
			// Logs the data already stored before any new response arrives; the handler never
			// reads its arguments, so passing nulls is fine.
			HandleMiniGameRequestResponded(null, null);
		}

		protected virtual void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs args)
		{
			var wheelMults = IG_MiniGameClient.GetData<int[][]>("GulliversReels_Fight_Multipliers");
			var wheelStructures = IG_MiniGameClient.GetData<byte[][]>("GulliversReels_Fight_WheelStructure");
			var landedIndex = IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_WheelIndex");
			var pickedGuard = IG_MiniGameClient.GetData<byte>("GulliversReels_Fight_PickedGuard");

			// Builds text such as " Guard0=1,2,3, Guard1=4,5," with a comma after every value; an
			// empty outer array leaves the string empty.
			string wheel_mult = string.Empty;
			for (int i = 0; i < wheelMults.Length; i++)
			{
				wheel_mult += " Guard" + i + "=";
				for (int j = 0; j < wheelMults[i].Length; j++)
				{
					wheel_mult += wheelMults[i][j] + ",";
				}
			}

			string wheel_structure = string.Empty;
			for (int i = 0; i < wheelStructures.Length; i++)
			{
				wheel_structure += " Wheel" + i + "=";
				for (int j = 0; j < wheelStructures[i].Length; j++)
				{
					wheel_structure += wheelStructures[i][j] + ",";
				}
			}

			XDebug.WriteLine(" ----------------------------------- ");
			XDebug.WriteLine(" Splat-a-Guard Server Response Begin ");
			XDebug.WriteLine("Wheel Multipliers:" + wheel_mult);
			XDebug.WriteLine("Wheel structure=" + wheel_structure);
			XDebug.WriteLine("Picked Guard=" + pickedGuard);
			XDebug.WriteLine("Landed index=" + landedIndex);
			XDebug.WriteLine(" Splat-a-Guard Server Response End ");
			XDebug.WriteLine(" ----------------------------------- ");
		}

		protected virtual void HandleGameStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs args)
		{
			// Self destruct when the minigame is over
			if (args.CurrentState != GameState.MINI_GAME &&
				args.CurrentState != GameState.MINI_GAME_SPINNING)
			{
				// Destroying the game object runs OnDestroy, which unsubscribes both handlers.
				Destroy(gameObject);
			}
		}
	}
}
