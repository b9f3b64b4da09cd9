using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_ExitPayTable.cs
	/// Exits the Payatble.
	/// </summary>
	public class IGB_ExitPayTable : IGB_Button
	{
		#region Members

		[SerializeField] protected GameObject _mainScreen;						///< Main Screen that we're going to show when exiting from the pay table
		[SerializeField] protected GameObject _payTableScreen;					///< Pay table screen

		[SerializeField][Header("-- These are used to move the camera to the main screen --")]
		protected bool _moveCameraToMainScreen = true;							///< Tells us whether or not to move the camera to the main screen
		[SerializeField] protected bool _turnOnMainScreen = true;				///< Tells us whether or not to turn on the main screen
		[SerializeField] protected Vector3 _mainScreenCameraPosition = new Vector3(0f, 0f, -10f);	///< the position that we're going to set the camera to
		#endregion

		#region Protected Methods

		/// <summary>
		/// On mouse released
		/// </summary>
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			ExitPayTable();
		}

		/// <summary>
		/// Exits the pay table.
		/// </summary>
		protected virtual void ExitPayTable()
		{
			// PAYTABLE is deactivated before MAIN_GAME is activated.
			IG_MainGame.DeactivateState(GameState.PAYTABLE);
			IG_MainGame.ActivateState(GameState.MAIN_GAME);
			if (_moveCameraToMainScreen)
			{
				// Camera.main needs a camera tagged MainCamera in the scene.
				Camera.main.transform.position = _mainScreenCameraPosition;
			}
			if (_turnOnMainScreen)
			{
				// _mainScreen only has to be assigned when _turnOnMainScreen is set.
				// _payTableScreen is always used.
				_mainScreen.SetActive(true);
			}
			_payTableScreen.SetActive(false);
			// Autospin resumes only if it is still active and was paused.
			if(IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
				IG_AutospinManager.ResumeAutospin(0);
		}
		#endregion
	}
}
