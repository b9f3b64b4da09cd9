using UnityEngine;

/**
 *	BigWinListener that controls what happens when a Big Win is achieved in the game plugin. If you are just
 *	starting to develop your own game plugin, please keep this class and replace the content in the overridden
 *	functions with your own models for big wins. 
 *
 *	For more instructions, read the documentation on how to handle big wins.
 */

namespace LordeLix.IGCommon_2_48 {

	/// <summary>
	/// Maps each big-win stage to its own message controller and remembers which one is showing, so
	/// the end and dismiss handlers know what to turn off.
	/// </summary>
	public class Example_BigWinMessages : IGB_BigWinListener {

		#region Variables
		// ---------------------------------------------------------------
		// Store References
		// ---------------------------------------------------------------

		[SerializeField]
		[Header(" -- References -- ")]
		[Tooltip("The camera used to render the big wins.")]
		protected Camera _bigWinCamera;
		[SerializeField]
		[Tooltip("Any win game object")]
		protected Example_BigWinMessageController _anyWinObject;
		[SerializeField]
		[Tooltip("Any win game object")]
		protected Example_BigWinMessageController _smallWinObject;
		[SerializeField]
		[Tooltip("Any win game object")]
		protected Example_BigWinMessageController _mediumWinObject;
		[SerializeField]
		[Tooltip("Any win game object")]
		protected Example_BigWinMessageController _largeWinObject;
		[SerializeField]
		[Tooltip("Any win game object")]
		protected Example_BigWinMessageController _jackpotWinObject;
		 
		protected Example_BigWinMessageController _activeBigWinObject;
		
		#endregion Variables
		
		#region Main API
		/// <summary>
		/// Each stage starts its controller, records it as active and enables the big-win camera.
		/// An unknown stage clears the active controller, so a later end or dismiss call does
		/// nothing.
		/// </summary>
		protected override void TriggerWinAnimation( BigWinStages Win, int TotalWin, string TotalWinText ) {

			base.TriggerWinAnimation(Win, TotalWin, TotalWinText);

			switch ( Win ) {

			case BigWinStages.ANY_WIN :

				_anyWinObject.ActivateWinAnimation( TotalWinText, false );
				_activeBigWinObject = _anyWinObject;
				_bigWinCamera.enabled = true;
				break;
			case BigWinStages.SMALL_WIN :

				_smallWinObject.ActivateWinAnimation( TotalWinText, false );
				_activeBigWinObject = _smallWinObject;
				_bigWinCamera.enabled = true;
				break;
			case BigWinStages.MEDIUM_WIN :

				_mediumWinObject.ActivateWinAnimation( TotalWinText, false );
				_activeBigWinObject = _mediumWinObject;
				_bigWinCamera.enabled = true;
				break;
			case BigWinStages.LARGE_WIN :

				_largeWinObject.ActivateWinAnimation( TotalWinText, false );
				_activeBigWinObject = _largeWinObject;
				_bigWinCamera.enabled = true;
				break;
			case BigWinStages.JACKPOT_WIN :

				// If we want to play the countdown of the win, set this to true
				_jackpotWinObject.ActivateWinAnimation( TotalWinText, true );
				_activeBigWinObject = _jackpotWinObject;
				_bigWinCamera.enabled = true;
				break;
			default :

				// Just in case we are missing a state - log an error
				_activeBigWinObject = null;
				Debug.LogError( "Unknown " + Win + " type of big win! Animation will not be played!" );
				break;
			}
		}

		/// <summary>
		/// This is the only place the big-win camera is disabled again, and only when a controller
		/// is still recorded as active.
		/// </summary>
		protected override void OnWaitForAnimationEnded() {

			base.OnWaitForAnimationEnded();

			if( _activeBigWinObject != null ) {
				_activeBigWinObject.DeactivateWinAnimation();
				_activeBigWinObject = null;
				_bigWinCamera.enabled = false;
			}
		}

		/// <summary>
		/// Clears the active controller, so a following OnWaitForAnimationEnded finds nothing to
		/// deactivate and leaves the camera as it is.
		/// </summary>
		public override void DismissWinAnimation() {

			base.DismissWinAnimation();

			if( _activeBigWinObject != null ) {
				_activeBigWinObject.DeactivateWinAnimation();
				_activeBigWinObject = null;
			}
		}

		/**
		*	Helper function for removing the current win animation
		*/
		public static void DismissCurrentWinAnimation() {
			// Acts on the listener held in the inherited static _instance.
			_instance.DismissWinAnimation();
		}

		#endregion Main API
	}
}
