/*
 * Plays the game's tiered win presentations (any, small, medium, large, jackpot) and hands control
 * back when they end. Awake hooks HandleRequestPlayBigWin onto
 * IGB_BigWinsManager.RequestPlayBigWin, and OnDestroy unhooks it. Each request stores its
 * callback, fills that stage's text controller, passes the stage to the base PrepareWinAnimation
 * and turns the scene's big-win camera on. TriggerWinAnimation records a per-stage object as
 * active. OnWaitForAnimationEnded or DismissWinAnimation later hide that object, and the end
 * handler then runs the callback and turns the camera off.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using System;

namespace LordeLix.RenreMex
{	
	public class CAAH_BigWinListener : IGB_BigWinListener
	{

		#region Inspector made references
		
		/// <summary>
		/// Inspector camera that OnWaitForAnimationEnded disables only when an active object was
		/// recorded; the camera switched by SetBigWinCameraState comes from CAAH_GlobalReferences
		/// instead.
		/// </summary>
		[Header(" -- References -- ")]
		[Tooltip("The camera used to render the big wins.")]
		[SerializeField]
		protected Camera _bigWinCamera;
		
		/// <summary>
		/// Per-stage objects that TriggerWinAnimation records in _activeBigWinObject; the recorded
		/// one is what gets deactivated when the animation ends or is dismissed.
		/// </summary>
		[Tooltip("Any win game object")]
		[SerializeField]
		protected CAAH_BigWinMessageController _anyWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        protected CAAH_BigWinMessageController _smallWinObject;

		[SerializeField]
        [Tooltip("Any win game object")]
        protected CAAH_BigWinMessageController _mediumWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        protected CAAH_BigWinMessageController _largeWinObject;

        [Tooltip("Any win game object")]
        [SerializeField]
        protected CAAH_BigWinMessageController _jackpotWinObject;

		/// <summary>
		/// Stage object currently shown, or null when none; it is cleared after deactivation, so a
		/// second end or dismiss leaves it alone.
		/// </summary>
		protected CAAH_BigWinMessageController _activeBigWinObject;

		[SerializeField]
		private BoxCollider2D _blockingCollider;

		/// <summary>
		/// Handle to the wait coroutine started by ForceBigWin, kept so that a repeated force can
		/// stop the earlier wait first.
		/// </summary>
		private Coroutine _delayCoroutine;

		/// <summary>
		/// Callback from the latest request; OnWaitForAnimationEnded invokes it, and a newer
		/// request replaces it.
		/// </summary>
		private Action _animationCallback;

		/// <summary>
		/// Text controllers, one per stage, that HandleRequestPlayBigWin activates and fills with
		/// the request's title and amount.
		/// </summary>
		[SerializeField]
		private CAAH_BigWinMessageController _anyWinsController;

		[SerializeField]
		private CAAH_BigWinMessageController _smallWinsController;

		[SerializeField]
		private CAAH_BigWinMessageController _mediumWinsController;

		[SerializeField]
		private CAAH_BigWinMessageController _largeWinsController;

		[SerializeField]
		private CAAH_BigWinMessageController _jackpotWinsController;
		
		#endregion

		/// <summary>
		/// Instance
		/// </summary>

		public static CAAH_BigWinListener instance = null;
		
		//====================================================================================
		//
		//    MonoBehaviour Callbacks
		//
		//====================================================================================
		
		#region MonoBehaviour Callbacks

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			// Static handle for other code; if several listeners wake, the last one to run Awake
			// is kept.
			instance = this;

			// Big win requested event subscriber

			IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
			// Removing before adding keeps a single subscription if Awake runs again on this
			// object.
			IGB_BigWinsManager.RequestPlayBigWin += HandleRequestPlayBigWin;

			base.Awake ();
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		
		protected override void OnDestroy()
		{
			base.OnDestroy();

			IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
		}

		/// <summary>
		/// Handles the request play big win event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>

		void HandleRequestPlayBigWin (object sender, IG_Event_RequestPlayBigWin args)
		{
			_animationCallback = args.callback;
			
			// args.animation is an int compared against the BigWinStages values. A value that
			// matches no case sets no text and prepares nothing, yet the camera below is still
			// turned on.
			switch(args.animation)
			{
				case (int)BigWinStages.ANY_WIN:
					SetTitleText( _anyWinsController, args.message, args.amountWon );
					PrepareWinAnimation( BigWinStages.ANY_WIN, args.amountWon, IG_CreditManager.FormatCurrency(args.amountWon) );
					break;
				
				case (int)BigWinStages.SMALL_WIN:
					SetTitleText( _smallWinsController, args.message, args.amountWon );
					PrepareWinAnimation( BigWinStages.SMALL_WIN, args.amountWon, IG_CreditManager.FormatCurrency(args.amountWon) );
					break;
				
				case (int)BigWinStages.MEDIUM_WIN:
					SetTitleText( _mediumWinsController, args.message, args.amountWon );
					PrepareWinAnimation( BigWinStages.MEDIUM_WIN, args.amountWon, IG_CreditManager.FormatCurrency(args.amountWon) );
					break;
				
				case (int)BigWinStages.LARGE_WIN:
					SetTitleText( _largeWinsController, args.message, args.amountWon );
					PrepareWinAnimation( BigWinStages.LARGE_WIN, args.amountWon, IG_CreditManager.FormatCurrency(args.amountWon) );
					break;
				
				case (int)BigWinStages.JACKPOT_WIN:
					SetTitleText( _jackpotWinsController, args.message, args.amountWon );
					PrepareWinAnimation( BigWinStages.JACKPOT_WIN, args.amountWon, IG_CreditManager.FormatCurrency(args.amountWon) );
					break;
			}

			SetBigWinCameraState(true);
		}

		/// <summary>
		/// The controller is activated before its text is written; SetAnimationText upper-cases the
		/// title and formats the raw int amount itself.
		/// </summary>
		void SetTitleText(CAAH_BigWinMessageController messageController, string titleText, int totalWinAmount)
		{
			messageController.gameObject.SetActive(true);

			messageController.SetAnimationText(totalWinAmount, titleText);
		}
		#endregion
		
		//====================================================================================
		//
		//    Public Functions
		//
		//====================================================================================
		
		#region Public Functions

		///<summary>
		///Forces a big win.
		///</summary>
		
		public void ForceBigWin( BigWinStages winState )
		{
			// Enters BIG_WIN_ANIMATION first, then restarts the wait and shows the stage with a
			// fixed amount of 999900.
			IG_MainGame.ActivateState(GameState.BIG_WIN_ANIMATION);

			if(_delayCoroutine != null)
			{
				IG_MainGame.RemoteStopCoroutine(_delayCoroutine);
			}
			
			// Started through IG_MainGame, so the stored handle must also be stopped through
			// IG_MainGame.RemoteStopCoroutine.
			_delayCoroutine = IG_MainGame.RemoteStartCoroutine( WaitForAnimation( winState ) );
			
			TriggerWinAnimation( winState, 999900, IG_CreditManager.FormatCurrency(999900) );
		}


		/// <summary>
		/// Handles the wait for animation ended event.
		/// </summary>

		protected override void OnWaitForAnimationEnded()
		{
			base.OnWaitForAnimationEnded();

			// Hides and forgets the active stage object before the callback runs, so the callback
			// starts with no win object shown.
			if(_activeBigWinObject != null)
			{
				_activeBigWinObject.DeactivateWinAnimation();
				_activeBigWinObject = null;

				_bigWinCamera.enabled = false;
			}

			if(_animationCallback != null)
			{
				_animationCallback();
			}

			// Turns off the scene big-win camera whether or not an active object existed.
			SetBigWinCameraState(false);
		}

		/// <summary>
		///Triggers the win animation.
		/// </summary>
		
		protected override void TriggerWinAnimation( BigWinStages Win, int TotalWin, string TotalWinText )
		{
			// The scene-referenced object for the stage is activated and given the win text, while
			// the inspector object for the same stage becomes the recorded active object.
			switch ( Win )	
			{
				case BigWinStages.ANY_WIN:
					CAAH_GlobalReferences.instance.sceneReferences.anyWins.gameObject.SetActive(true);
					CAAH_GlobalReferences.instance.sceneReferences.anyWins.GetComponent<CAAH_BigWinMessageController>().ActivateWinAnimation(TotalWinText);
					_activeBigWinObject = _anyWinObject;
					break;
				
				case BigWinStages.SMALL_WIN:
					CAAH_GlobalReferences.instance.sceneReferences.smallWins.gameObject.SetActive(true);
					CAAH_GlobalReferences.instance.sceneReferences.smallWins.GetComponent<CAAH_BigWinMessageController>().ActivateWinAnimation(TotalWinText);
					_activeBigWinObject = _smallWinObject;
					break;

                case BigWinStages.MEDIUM_WIN:
					CAAH_GlobalReferences.instance.sceneReferences.mediumWins.gameObject.SetActive(true);
					CAAH_GlobalReferences.instance.sceneReferences.mediumWins.GetComponent<CAAH_BigWinMessageController>().ActivateWinAnimation(TotalWinText);
					_activeBigWinObject = _mediumWinObject;
					break;
				
				case BigWinStages.LARGE_WIN:
					CAAH_GlobalReferences.instance.sceneReferences.largeWins.gameObject.SetActive(true);
					CAAH_GlobalReferences.instance.sceneReferences.largeWins.GetComponent<CAAH_BigWinMessageController>().ActivateWinAnimation(TotalWinText);
					_activeBigWinObject = _largeWinObject;
					break;

                case BigWinStages.JACKPOT_WIN:
					CAAH_GlobalReferences.instance.sceneReferences.jackpotWins.gameObject.SetActive(true);
					// Only the jackpot passes isJackpot as true, which makes its message
					// controller ignore clicks, so tapping cannot dismiss it.
					CAAH_GlobalReferences.instance.sceneReferences.jackpotWins.GetComponent<CAAH_BigWinMessageController>().ActivateWinAnimation(TotalWinText, true);
					_activeBigWinObject = _jackpotWinObject;
					break;
				
				default:

					// Unknown stages record no object, but the camera below is still enabled.
					break;
			}

			SetBigWinCameraState(true);
		}

		private void SetBigWinCameraState(bool state)
		{
			CAAH_GlobalReferences.instance.sceneReferences.bigWinsCamera.enabled = state;
		}

		/// <summary>
		/// Dismisses the win animation.
		/// </summary>

		public override void DismissWinAnimation()
		{
			base.DismissWinAnimation();
			
			if(_activeBigWinObject != null)
			{
				_activeBigWinObject.DeactivateWinAnimation();
				_activeBigWinObject = null;
			}
		}

		/// <summary>
		///Dismisses the current win animation.
		/// </summary>
		
		public static void DismissCurrentWinAnimation()
		{
			// Calls through the base class's _instance, not this class's instance field; because
			// the call is virtual, the override above runs when _instance is this listener.
			IGB_BigWinListener._instance.DismissWinAnimation();
		}
		
		#endregion
		
	}
}
