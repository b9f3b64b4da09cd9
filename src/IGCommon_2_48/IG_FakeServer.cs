/*
 * Imitates server replies in demo play by handing each request to a fabricator that writes dummy
 * fields and raises events. Resume and gamble replies happen at once. A spin reply waits
 * IG_DemoClient.reelSpinTime seconds in a coroutine run through IG_MainGame.
 */
using System.Collections;

using UnityEngine;

namespace LordeLix.IGCommon_2_48 {

	public static class IG_FakeServer {

		public static IG_ResumeFabricator _resumeFabricator = new IG_ResumeFabricator();
		public static IG_SpinFabricator _spinFabricator = new IG_SpinFabricator();
		public static IG_GambleFabricator _gambleFabricator = new IG_GambleFabricator();

		private static Coroutine _spinCoroutine = null;

		public static void SetupResume () {
			_resumeFabricator.SetupResponse();
		}

		public static void SetupSpin () {
			// Starting a new spin stops any pending one, so only the latest spin reply is
			// fabricated.
			if(_spinCoroutine != null){
				IG_MainGame.RemoteStopCoroutine(_spinCoroutine);
			}
			_spinCoroutine = IG_MainGame.RemoteStartCoroutine(DelayedSpin());
		}

		private static IEnumerator DelayedSpin() {
			yield return new WaitForSeconds(IG_DemoClient.reelSpinTime);
			_spinFabricator.SetupResponse();
		}

		public static void SetupGambleSpin (int AmountWon) {
			_gambleFabricator.SetUpDemoGambleSpin(AmountWon);
		}

		public static void SetupGambleCollect () {
			_gambleFabricator.SetUpDemoGambleCollect();
		}

	}
}
