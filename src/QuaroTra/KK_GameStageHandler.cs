using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {

	/// <summary>
	/// Drives the wipes between the main reels and the two minigames. Its static entry points all
	/// reach the scene through _instance, so this component must exist and have woken before any of
	/// them is called.
	/// </summary>
	public class KK_GameStageHandler : IGB_GameStageHandler {

		/// <summary>
		/// Set in ExtraAwakeBehaviour; the last handler to wake is the one every static call uses.
		/// </summary>
		private static KK_GameStageHandler _instance;				// Enables this script to be accessed by other scripts.

		[SerializeField]
		[Header("Assign your info panel here")]
		protected	IGB_FeatureInstructions		_gambleInfoPanel;
		[SerializeField]
		protected	IGB_FeatureInstructions		_minigame1InfoPanel;
		[SerializeField]
		protected	IGB_FeatureInstructions		_minigame2InfoPanel;
	
		[SerializeField]
		[Header("Movement and Transitions")]
		private	float							_moveSpeed = 4.2f;							// How fast the camera moves between its two locations.

        [SerializeField]
        [Header("Allows you to choose whether or not the example stage handler changes to features:")]
		protected	bool[]			_changeToMinigames;								// Tells the GameStageHandler whether or not to change to the minigames.
		[SerializeField]
		protected	bool			_changeToGamble;							// Tells the GameStageHandler whether or not to change to gamble screen.

		[SerializeField]
		private	float							_moveOffScreenDuration;						// How long the screen wipe to the minigame takes.
		[SerializeField]
		private float							_moveOnScreenDuration;						// How long the screen wipe back to the main screen takes.

		/// <summary>
		/// At 0.5 seconds, a fade that is 0.25 seconds in has its normalized time at 0.5, so an
		/// alpha starting at 1 stands at 0.5.
		/// </summary>
		private	float							_materialChangeDuration = .5f;				// How long the material fades take.
		[SerializeField]
		private float							_kidMoveSpeed;
		[SerializeField]
		private	float							_kidTimeScale;
		[SerializeField]
		private		float						_jerkMoveSpeed;
		[SerializeField]
		private		float						_jerkTimeScale;
		[SerializeField]
		private		float						_whamDuration;

		[SerializeField]
		[Header("Transition States")]
		private	Vector3							_cameraPosition;							// Where the camera will be moved during associated transitions.
		[SerializeField]
		private	int								_miniGameNumber;							// The number associated with the chosen minigame.

		[SerializeField]
		private	bool							_toNonMainScreen;							// Tells the method whether we're transitioning to or from the minigame area.

		[SerializeField]
		private			bool					_fromGamble;								// Tells the method whether we're moving to or from the gamble screen.

		[SerializeField]
		[Header("Material")]
		private	Material						_staticSymbolsMat;							// The static symbols' materials, used during some transitions.
		[SerializeField]
		private Material						_reelLineMat;								// Materials associated with line display and reel backgrounds, used during some transitions.
		[SerializeField]
		private Material						_lineMarkerMat;

		[SerializeField]
		private	TextMesh						_alphaMessageText;							// Message text that is faded along with the materials.

		[SerializeField]
		[Header("Transition Objects")]
		private	Transform						_mainScreenLowerObject;						// The objects that will be moved during the screen wipe transition.
		[SerializeField]
		private	Transform						_mainScreenUpperObject;						// the game object that is moved to the target offscreen cue point above the main screen.
		[SerializeField]
		private	Transform						_upperOffScreenPos;							// Important locations for screen wipe.
		[SerializeField]
		private	Transform						_lowerOffScreenPos;							// the offscreen cue point below the main screen.
		[SerializeField]
		private	Transform						_upperOnScreenPos;							// the on screen cue point above the main screen.
		[SerializeField]
		private	Transform						_lowerOnScreenPos;							// the on screen cue point below the main screen.
		[SerializeField]
		private	Transform						_bonsaiTreeOffScreen;						// the offscreen cue point of the bonsai tree.
		[SerializeField]
		private	Transform						_bonsaiTreeOnScreen;						// the on screen cue point of the bonsai tree.

		[SerializeField]
		[Header("Mini-game transition Objects")]
		private	Transform[]						_minigameUpperObject;						// The objects that move during the minigame transition, top section.
		[SerializeField]
		private	Transform[]						_minigameLowerObject;						// The objects that move during the minigame transition, bottom section.

		[SerializeField]
		[Header("Fly Katcher transition objects")]
		private			Transform				_bonsaiTree;								// Track bonsai tree since it isn't part of the two halves of the screen above.

		[SerializeField]
		[Header("Fight Klub transition objects")]
		protected		Transform				_kidMiddle;									// Kid, JERK, and WHAM! objects.
		[SerializeField]
		protected		Transform				_jerkMiddle;
		[SerializeField]
		protected		Transform				_whamPivot;
		[SerializeField]
		protected		SpriteRenderer			_whamSprite;
		[SerializeField]
		protected		TextMesh				_fightKlubText;

		/// <summary>
		/// A return wipe waits on these flags; only ReadyToChange sets them true, and
		/// ChangeToMiniGame clears them on entry.
		/// </summary>
		private			bool					_changeBackFromM1;							// Bool that confirms Fly Katcher has been completed before we transition back
		private			bool					_changeBackFromM2;							// Bool that confirms Fight Klub has been completed before we transition back

		[SerializeField]
		protected	AudioClip			_gameIntro;									// Reference to the game intro sound effect.
		[SerializeField]
		protected	AudioClip			_ambienceMusic;								// Reference to the ambience music.

		// This is called after the universal game stage handler has woken up.
		protected override void	ExtraAwakeBehaviour() {						// Called after the universal game stage handler has woken up.
			_instance					= this;									// Set the static instance.
			_changeBackFromM1			= false;								// Initialize all bools.
			_changeBackFromM2			= false;

			IGB_SoundManager.StartTheme("MainGame");							// Start the main game theme.
			IGB_SoundManager.PlaySFX(_gameIntro, 0.0f, -1, null);				// Play the intro and the ambience as sound effects.
			IGB_SoundManager.PlaySFX(_ambienceMusic, 0.0f, -1, null);
		}

		/// <summary>
		/// Does nothing once the intro clip has stopped, so it can be called at any time.
		/// </summary>
		public static void FadeMainIntro(){//Audio Group is null here to simplify calls, feel free to tweak if you need one specific group
			if(IGB_SoundManager.IsSFXPlaying(_instance._gameIntro)){//Only fade the intro while it is still playing
				MixedAudioClip mAudioClip = IGB_SoundManager.GetMixedAudioClip(_instance._gameIntro);//Cache the playing clip
				// The fade time is set on the cached clip before StopSFX, so the stop fades over
				// half a second instead of cutting off.
				mAudioClip.fadeOutTime = 0.5f;//Smooth it
				IGB_SoundManager.StopSFX(mAudioClip);
			}
		}

		// Changes to the minigames as called by the free spin manager.
		protected override void	ChangeToMiniGame(int number) {
			// Enter the minigame state.
			IG_MainGame.ActivateState(GameState.MINI_GAME_SPINNING);

			// Both supported minigames use the same camera position and leave the main screen with
			// toNonMain true. Any other number logs an error, but the mini game state is already
			// active by then.
			if (number == 1)																						// Move camera to corresponding position, cache SetActive differences while making cases distinct
			{
				TransitionMovement(new Vector3(0.0f,0.0f,-10.0f),number,false,true);								// Start transition each way, 0,0,-10
				// Cleared after the transition starts, so a leftover true from an earlier round
				// cannot release the return wipe early.
				_changeBackFromM1	= false;																		// Don't exit until minigame is complete
			}
			else if (number == 2)
			{
				TransitionMovement(new Vector3(0.0f,0.0f,-10.0f),number,false,true);								// Start transition each way, 0,0,-10
				_changeBackFromM2	= false;																		// Don't exit until minigame is complete
			}
			else
				Debug.LogError("This minigame is currently not supported.");
		}
		
		// Extra action can take place here upon return to the main game.
		// FromGamble dictates whether the minigame has been completed or whether we are returning from the gamble screen.	
		public void Transition(bool FromGamble,bool ToScene,int MiniGameNumber)
		{
			// MiniGameNumber is 1-based, and -1 means no minigame screen is involved, as on the
			// gamble path.
			if (ToScene)																							// If we're going to the minigame...
			{
				if(MiniGameNumber != -1)																			// -1 is used when no minigame is involved
				{
					// Screen 1 is at index 0. Numbers above the array length are not checked here.
					_instance._miniGameScreens[MiniGameNumber-1].SetActive(true);									// Activate the screen of the minigame we'll be proceeding to.
				}
			}

			else																									// Otherwise we must be going from the minigame...
			{
				_instance._mainScreen.SetActive(true);																// Bring back the main screen.

				// Coming back from gamble leaves the minigame screens active, so an interrupted
				// minigame keeps its state.
				if (!FromGamble)																					// If we're not exiting via the gamble screen, deactivate all minigame screens.
				{
					for (int i = 0; i < _miniGameScreens.Length; i++)												// Deactivate every minigame screen
					{
						_miniGameScreens[i].gameObject.SetActive(false);
					}
				}
			}
		}

		// Activates the main screen and all minigame screens.
		public void TransitionAll() {
			
			_instance._mainScreen.SetActive (true);
			
			for (int i = 0; i < _miniGameScreens.Length; i++)
			{
				_miniGameScreens[i].gameObject.SetActive (true);
			}

		}
		
		/// <summary>
		/// Completes a transition. Going in, it resumes the chosen feature; coming back, it reports
		/// completion to the base class.
		/// </summary>
		public void TransitionEnding(bool FromGamble,bool ToScene,int MiniGameNumber)												// Finish the transition
		{
			if (ToScene)																														// If we're going to the minigame...
			{
			// Resume the chosen minigame.
				switch(MiniGameNumber)																											// Case check to make sure the game referenced is the input game
				{
					// -1 is the gamble screen and only shows its info panel.
					case	-1:																													// Gamble
						_instance._gambleInfoPanel.DisplayFeatureInfo(false);																	// Update Feature via IGB call
						break;
					case	1:																													// Flykatcher
						if (IG_MainGame.DebugMode)																				// Only displayed when turned on.
							Debug.Log("Resuming Trail Game");
						KK_FlyKatcher.ResumeMiniGame1();
						_instance._minigame1InfoPanel.DisplayFeatureInfo(false);																// Update and display features in Minigame1 via IGB 
						break;
					// No info panel is shown here for Fight Klub; WHAM shows it after the intro
					// hold.
					case	2:																													// Fightklub
						if (IG_MainGame.DebugMode)																				// Only displayed when turned on.
							Debug.Log("Resuming Picker Game");
						KK_FightKlub.ResumeMiniGame2();																							// Resume the karate fight
						break;

					default:
						Debug.LogError("This minigame is currently not supported.");
						break;
				}
			}
			else																																// Otherwise we must be going from the minigame...
			{
				IGB_GameStageHandler.ChangeToMainComplete();																					// Notify base class that we've completed the GameStageHandler's job.
			}
		}
		
		// Changes back to the main game.
		// FromGamble provides us with indication of whether the call is being made from a gamble round or finishing up the minigame it's being called from.
		protected override void	ChangeToMainGame(bool FromGamble,int MiniGameNumber)										// Changes back to the main screen.
		{
			// Only minigames 1 and 2 animate back. Any other number completes at once, with no
			// wipe or fade.
			if (MiniGameNumber == 1)																					// Based upon the Minigame number the appropriate transition will be triggered after the minigame confirms it is complete
			{
				StartCoroutine(WaitForM1Change(new Vector3(0.0f,0.0f,-10.0f), MiniGameNumber, FromGamble, false));		// Move camera to corresponding position
            }

			else if (MiniGameNumber == 2)
			{
				StartCoroutine(WaitForM2Change(new Vector3(0.0f,0.0f,-10.0f), MiniGameNumber, FromGamble, false));		// Move camera to corresponding position
			}

			else
			{
				IGB_GameStageHandler.ChangeToMainComplete();															// Notify base class that we've completed the GameStageHandler's job.
			}
		}

		// Sets the bool that confirms when the minigame has been completed and transition is ready
		public static void ReadyToChange(int minigameNumber, bool change)
		{
			// Numbers other than 1 and 2 are ignored.
			if (minigameNumber == 1)
				_instance._changeBackFromM1		= change;
			else if (minigameNumber == 2)
				_instance._changeBackFromM2		= change;
		}

	// Transition Quits

		private IEnumerator WaitForM1Change(Vector3 position, int miniGame, bool fromGamble, bool toNonMain)			// Pause transition until minigame is complete
		{
			// Polls once a frame until the minigame reports it is done. If it never does, the
			// return never starts.
			while (!_changeBackFromM1)
				yield return null;

			// Passing false as toNonMain starts the fade-in and the BackToMain wipe.
			TransitionBegin(position, miniGame, fromGamble, false);
		}
		
		private IEnumerator WaitForM2Change(Vector3 position, int miniGame, bool fromGamble, bool toNonMain)			// Pause transition until minigame is complete
		{
			while (!_changeBackFromM2)
				yield return null;

			TransitionBegin(position, miniGame, fromGamble, false);
		}

	
	// Transition Utilization
	
		// Called with buttons or callbacks before scene transitions to move the camera to its starting position.
		public static void	TransitionBegin(Vector3 position, int miniGame, bool fromGamble, bool toNonMain) {
			// Only the return direction starts coroutines. Going out, it just stores the state for
			// TransitionMiddle and TransitionOver. The coroutines take miniGame straight from the
			// argument, not from the stored field.
			if (!toNonMain)																	// Returning to the main screen
			{
				_instance.StartCoroutine	(_instance.MaterialFadeIn());				// Fade the reel materials back in
				_instance.StartCoroutine	(_instance.BackToMain(miniGame));			// Move the main screen back into place
			}
            // TransitionMiddle and TransitionOver read these four fields, so they must be set
            // before either is called.
            _instance._cameraPosition	= position;							// How far does the camera need to move to get to the minigame?
            _instance._fromGamble		= fromGamble;						// Are we transitioning from the gamble screen?
            _instance._toNonMainScreen	= toNonMain;						// Are we transitioning away from the main screen?
            _instance._miniGameNumber	= miniGame;							// The number of the minigame we'll transition to or from
        }

		// Called with buttons or callbacks during movement back or forth between splash and screen to handle visual transitions and cuts naturally.
		public static void	TransitionMiddle() {	
			// Uses the state stored by the last TransitionBegin or TransitionMovement call.
			Camera.main.gameObject.transform.position		= _instance._cameraPosition;    // Move the camera to the new position and act upon original arguments
			_instance.Transition(_instance._fromGamble, _instance._toNonMainScreen, _instance._miniGameNumber);
		}

		// Called with buttons or callbacks after the transition to finish it up.
		public static void	TransitionOver() {
			_instance.TransitionEnding(_instance._fromGamble, _instance._toNonMainScreen, _instance._miniGameNumber);			// Handle the end of the transition.
		}

		/// <summary>
		/// Runs the whole outbound transition in one call, with no middle or end callbacks needed.
		/// </summary>
		public static void TransitionMovement(Vector3 position, int miniGame, bool fromGamble, bool toNonMain)				// Stores the transition state and runs the whole transition to the minigame
		{
			_instance._cameraPosition	= position;					// How far does the camera need to move to get to the minigame?
			_instance._fromGamble		= fromGamble;				// Are we transitioning from the gamble screen?
			_instance._toNonMainScreen	= toNonMain;				// Are we transitioning away from the main screen?
			_instance._miniGameNumber	= miniGame;					// The number of the minigame we'll transition to or from
            // Transition and TransitionEnding run in the same frame, before any animation. The
            // minigame screen is therefore active and resumed while the reels are still on screen.
            _instance.Transition(_instance._fromGamble, _instance._toNonMainScreen, _instance._miniGameNumber);
			_instance.TransitionEnding(_instance._fromGamble, _instance._toNonMainScreen, _instance._miniGameNumber);
                                                                // Bring in the minigames
			if (miniGame == 1)
            {
                KK_FlyKatcher.BringInFlies(); // Play out markers
			}
			else if (miniGame == 2)
            {
				_instance.StartCoroutine(_instance.WHAM());			// Bring in KARATE KIDS
			}
			// The fade and the wipe run at the same time. The fade lasts _materialChangeDuration
			// and the wipe _moveOffScreenDuration, so the two may end at different times.
			_instance.StartCoroutine	(_instance.MaterialFadeOut());				// Fade out the reels and their related background items
			_instance.StartCoroutine	(_instance.MiniGameTransition(miniGame));	// Call the minigame transition, uses miniGame to determine which minigame is being transitioned to.
		}


	// Custom Coroutines

		protected IEnumerator MaterialFadeOut()											// Handle material fade transition
		{
			// Fades symbols, line markers, message text and reel line tint to zero alpha together.
			float	startTime		= Time.time;										// Used to determine fade strength.
			// Only the static symbols' alpha is read. All four targets fade from this one value,
			// whatever their own alpha was.
			float	startAlphaFloat	= _staticSymbolsMat.color.a;
			Color	reelLineColor	= _reelLineMat.GetColor("_TintColor");
			
			while	(Time.time < startTime + _materialChangeDuration) {					// Move until the start time + the needed lerp time is greater than the result of current game time
				// The loop exits before the normalized time reaches 1, so the values set after it
				// are what guarantee exactly zero.
				float		normalizedTime	= (Time.time - startTime)/_materialChangeDuration;		// Record the current time gap from start time and the move duration then normalize in the lerp function by dividing by move duration.
				float		newAlpha		= Mathf.Lerp(startAlphaFloat,0.0f,normalizedTime);		// pulling static symbols material alpha down to zero alpha from whatever the starting value is down to 0
				_staticSymbolsMat.color		= new Color(_staticSymbolsMat.color.r,_staticSymbolsMat.color.g,_staticSymbolsMat.color.b,newAlpha);		// set the alpha value to the lerped value
				_lineMarkerMat.color		= new Color(_lineMarkerMat.color.r,_lineMarkerMat.color.g,_lineMarkerMat.color.b,newAlpha);					// repeat with this one and below
				_alphaMessageText.color		= new Color(_alphaMessageText.color.r,_alphaMessageText.color.g,_alphaMessageText.color.b,newAlpha);
				_reelLineMat.SetColor		("_TintColor", new Color(reelLineColor.r,reelLineColor.g,reelLineColor.b,newAlpha));
				
				yield	return		new WaitForEndOfFrame();										// Wait to perform additional fade
			}																	// Loop only while there is time elapsed
			
			// Also the only values applied when the duration is zero and the loop never runs.
			_staticSymbolsMat.color		= new Color(_staticSymbolsMat.color.r,_staticSymbolsMat.color.g,_staticSymbolsMat.color.b,0.0f);
			_lineMarkerMat.color		= new Color(_lineMarkerMat.color.r,_lineMarkerMat.color.g,_lineMarkerMat.color.b,0.0f);
			_alphaMessageText.color		= new Color(_alphaMessageText.color.r,_alphaMessageText.color.g,_alphaMessageText.color.b,0.0f);
			_reelLineMat.SetColor		("_TintColor", new Color(reelLineColor.r,reelLineColor.g,reelLineColor.b,0.0f));			// Set each one of these to zero alpha at the end
		}
		
		protected IEnumerator MaterialFadeIn()											// Handle material fade transition
		{
			float	startTime		= Time.time;										// Used to determine fade strength.
			// After a full fade-out this is 0, and both the symbol alpha and the tint alpha rise
			// from it.
			float	startAlphaFloat	= _staticSymbolsMat.color.a;
			Color	reelLineColor	= _reelLineMat.GetColor("_TintColor");
			
			while	(Time.time < startTime + _materialChangeDuration) {					// Move until the start time + the needed lerp time is greater than the result of current game time
				float		normalizedTime	= (Time.time - startTime)/_materialChangeDuration;		// Record the current time gap from start time and the move duration then normalize in the lerp function by dividing by move duration.
				float		newAlpha		= Mathf.Lerp(startAlphaFloat,1.0f,normalizedTime);		// pulling static symbols material alpha up to full alpha
				// From 0, a fade 0.25 seconds into 0.5 gives symbols 0.5 and tint 0.25.
				float		newTintAlpha	= Mathf.Lerp(startAlphaFloat,.5f,normalizedTime);		// the reel line tint only goes up to half alpha
                _staticSymbolsMat.color		= new Color(_staticSymbolsMat.color.r,_staticSymbolsMat.color.g,_staticSymbolsMat.color.b,newAlpha);		// set the alpha value to the lerped value
				_lineMarkerMat.color		= new Color(_lineMarkerMat.color.r,_lineMarkerMat.color.g,_lineMarkerMat.color.b,newAlpha);					// repeat with this one and below
				_alphaMessageText.color		= new Color(_alphaMessageText.color.r,_alphaMessageText.color.g,_alphaMessageText.color.b,newAlpha);
				_reelLineMat.SetColor		("_TintColor", new Color(reelLineColor.r,reelLineColor.g,reelLineColor.b,newTintAlpha));
				
				yield	return		new WaitForEndOfFrame();										// Wait to perform additional fade
			}			// Loop only while there is time elapsed
			
			// Snaps to the resting palette: full alpha, and half alpha for the reel line tint.
			_staticSymbolsMat.color		= new Color(_staticSymbolsMat.color.r,_staticSymbolsMat.color.g,_staticSymbolsMat.color.b,1.0f);
			_lineMarkerMat.color		= new Color(_lineMarkerMat.color.r,_lineMarkerMat.color.g,_lineMarkerMat.color.b,1.0f);
			_alphaMessageText.color		= new Color(_alphaMessageText.color.r,_alphaMessageText.color.g,_alphaMessageText.color.b,1.0f);
			_reelLineMat.SetColor		("_TintColor", new Color(reelLineColor.r,reelLineColor.g,reelLineColor.b,0.5f));
		}																			// This restores them to the standard palette and line reel tint
		
		// This method handles the minigame screen wipe
		protected IEnumerator MiniGameTransition(int minigame) {
			// Any number other than 1 takes the Fight Klub path. minigame - 1 indexes the object
			// arrays, so it must be 1 or 2.
			if (minigame == 1)
				KK_FlyKatcher.DisplayBet();
			else
			{// Deactivate wheels for fight klub
				KK_FightKlub.DisplayBet();
				KK_FightKlub.DeactivateWheels();
			}
			// Move all the items to starting point
			_minigameUpperObject[minigame-1].position			= _upperOffScreenPos.position;
			_minigameLowerObject[minigame-1].position			= _lowerOffScreenPos.position;
			if (minigame == 1)
				_bonsaiTree.position							= _bonsaiTreeOffScreen.position;

			// Grab current object positions
			Vector3		mainScreenUpperPos		= _mainScreenUpperObject.position;
			Vector3		mainScreenLowerPos		= _mainScreenLowerObject.position;
			// Read after the minigame halves were placed at the off-screen cue points, so their
			// wipe always starts there.
			Vector3		flyLowerPos				= _minigameLowerObject[minigame-1].position;
			Vector3		flyUpperPos				= _minigameUpperObject[minigame-1].position;
			Vector3		bonsaiPos				= new Vector3();
			if (minigame == 1)
				bonsaiPos							= _bonsaiTree.position;

			// Gather time stamp
			float		startTime		= Time.time;
			// Main halves move outward while the minigame halves move inward over the same
			// duration, so the two screens stay in step.
			while (Time.time < startTime + _moveOffScreenDuration) {
				float newTimeGap	= (Time.time - startTime)/_moveOffScreenDuration;															// Normalized time of the move
				Vector3 newRaisePos	= Vector3.Lerp(mainScreenUpperPos, _upperOffScreenPos.position, newTimeGap);
				Vector3 newDropPos	= Vector3.Lerp(mainScreenLowerPos, _lowerOffScreenPos.position, newTimeGap);
				Vector3 newFlyLowerPos	= Vector3.Lerp(flyLowerPos,_lowerOnScreenPos.position,newTimeGap);
				Vector3 newFlyUpperPos	= Vector3.Lerp(flyUpperPos,_upperOnScreenPos.position,newTimeGap);
				if (minigame == 1) {
					Vector3 newBonsaiPos	= Vector3.Lerp(bonsaiPos,_bonsaiTreeOnScreen.position,newTimeGap);
					_bonsaiTree.position	= newBonsaiPos;
				}

				_mainScreenUpperObject.position	= newRaisePos;															// Setting these with the current settings gathered above
                _mainScreenLowerObject.position	= newDropPos;
				_minigameLowerObject[minigame-1].position	= newFlyLowerPos;
                _minigameUpperObject[minigame-1].position	= newFlyUpperPos;
				
				yield	return		new WaitForEndOfFrame();																// Loop while the time remains from start time and the transition time added
			}

			// Now that we're out of the loop, set the positions manually.
			_mainScreenUpperObject.position			= _upperOffScreenPos.position;
            _mainScreenLowerObject.position			= _lowerOffScreenPos.position;

			_minigameLowerObject[minigame-1].position	= _lowerOnScreenPos.position;
            _minigameUpperObject[minigame-1].position	= _upperOnScreenPos.position;
			if (minigame == 1)
				_bonsaiTree.position					= _bonsaiTreeOnScreen.position;
				
			// Hidden only after the final positions are set. For minigame 2, WHAM also hides it
			// once the burst has grown.
			_instance._mainScreen.SetActive				(false);	// Hide the main screen
		}

		// Moves the minigame screen away and brings the main screen back to its center position.
		protected IEnumerator BackToMain(int minigame) {

			IG_AlphaManager.ClearCurrentAlphaMessage(true);																							// Clear any message that is on screen
			_mainScreen.SetActive(true);																											// Activate before any moves so they occur at the same starting time

			// Place the main screen at its off screen positions
			_mainScreenUpperObject.position			= _upperOffScreenPos.position;
			_mainScreenLowerObject.position			= _lowerOffScreenPos.position;
			// Runs for either minigame; the tree is put on screen and then slid off with the rest.
			_bonsaiTree.position					= _bonsaiTreeOnScreen.position;
				
			// grab the current positions of for lerping to use.
			Vector3		mainScreenUpperPos			= _mainScreenUpperObject.position;
			Vector3		mainScreenLowerPos			= _mainScreenLowerObject.position;
			// Captured wherever the minigame halves currently are, so no snap happens before they
			// leave.
			Vector3		flyLowerPos					= _minigameLowerObject[minigame-1].position;
			Vector3		flyUpperPos					= _minigameUpperObject[minigame-1].position;
			Vector3		bonsaiPos					= _bonsaiTree.position;
			
			float		startTime					= Time.time;															// TIMESTAMP Gathering

			while (Time.time < startTime + _moveOnScreenDuration) {
				float newTimeGap		= (Time.time - startTime)/_moveOnScreenDuration;


				// Lerp between the updated values
				Vector3		newMainScreenUpper		= Vector3.Lerp(mainScreenLowerPos, _lowerOnScreenPos.position, newTimeGap);
				// newMainScreenUpper carries the lower half and newMainScreenLower the upper half,
				// so each half still travels to its matching on-screen point.
				Vector3		newMainScreenLower		= Vector3.Lerp(mainScreenUpperPos, _upperOnScreenPos.position, newTimeGap);
				Vector3		newFlyUpper				= Vector3.Lerp(flyUpperPos, _upperOffScreenPos.position, newTimeGap);
				Vector3		newFlyLower				= Vector3.Lerp(flyLowerPos, _lowerOffScreenPos.position, newTimeGap);
				Vector3		newBonsaiPos			= Vector3.Lerp(bonsaiPos, _bonsaiTreeOffScreen.position, newTimeGap);

				// Place all thos objects where they need to be
				_mainScreenUpperObject.position			= newMainScreenLower;
				_mainScreenLowerObject.position			= newMainScreenUpper;
				_minigameLowerObject[minigame-1].position	= newFlyLower;
				_minigameUpperObject[minigame-1].position	= newFlyUpper;
				_bonsaiTree.position						= newBonsaiPos;
				
				yield	return		new WaitForEndOfFrame();										// Loop while the time remains from start time and the transition time added
			}

			// After the loop, place everything in the center -- Now that we're out of the loop, set the positions manually
			_mainScreenUpperObject.position			= _upperOnScreenPos.position;
			_mainScreenLowerObject.position			= _lowerOnScreenPos.position;
			
			_minigameLowerObject[minigame-1].position	= _lowerOffScreenPos.position;
			_minigameUpperObject[minigame-1].position	= _upperOffScreenPos.position;
			_bonsaiTree.position						= _bonsaiTreeOffScreen.position;

			// Turn off screen
			_instance._miniGameScreens[minigame-1].SetActive(false);

			// Write a message if the player did not win during the minigame.
			if (_amountWonOnFeature <= 0) {
				// Shown only when the feature paid nothing: two seconds at high priority.
				IG_AlphaManager.SetNewAlphaMessage("Better luck next time.",
					AlphaAnimationType.ALPHA_STATIC,AlphaPriority.PRIORITY_HIGH,2.0f);
			}
			
			// Notify base class that we've completed the GameStageHandler's job.
			IGB_GameStageHandler.ChangeToMainComplete();																								// All done with reset		
		}

		// This handles all the WHAM! transition visuals.
		protected IEnumerator	WHAM() {
			// Scale and colours are reset first, so a repeat run starts from an invisible but
			// fully opaque burst.
			_whamPivot.localScale										= Vector3.zero;																	// Start from nothing and activate the WHAM! objects
			_whamSprite.color											= Color.white;
			_fightKlubText.color										= Color.white;
			_whamPivot.gameObject.SetActive								(true);

			Vector3 currentScale										= _whamPivot.localScale;														// Required values for the lerp

			float	startTime											= Time.time;

			// The grow and the fade each take _whamDuration, with two half-second holds on top. At
			// 0.5 seconds, the wheels come back about 2 seconds after the start.
			while	(Time.time < startTime + _whamDuration) {																						// Add additional seconds to speculated start time.
				float		newTimeGap									= (Time.time - startTime)/_whamDuration;										// Adjust time with Lerp function between current points and the desired location at the game move time.
				Vector3		newScale									= Vector3.Lerp(	currentScale, Vector3.one, newTimeGap);								// Scale the WHAM! up
				_whamPivot.localScale									= newScale;
				
				yield	return		new WaitForEndOfFrame();																						// Loop while the time remains from start time and the transition time added
			}
																																				// Now that we're out of the loop, set the scale manually.
			_whamPivot.localScale										= Vector3.one;
			// The main screen is hidden only once the burst covers the middle of the screen.
			_instance._mainScreen.SetActive(false);																								// Hide the main screen
			KK_Kid_CharacterHandler.MoveKid			(_instance._kidMiddle, _instance._kidMoveSpeed);											// Move KIDS in on a per-call basis
			KK_Kid_CharacterHandler.ChangeTimeScale	(_instance._kidTimeScale);
			KK_Jerk_CharacterHandler.MoveJerk		(_instance._jerkMiddle, _instance._jerkMoveSpeed);
			KK_Jerk_CharacterHandler.ChangeTimeScale(_instance._jerkTimeScale);

			KK_Kid_CharacterHandler.ChangeSortingLayer	("Layer 7", 100);										// Change the sorting layer of the Kid as well as the Jerk so they're drawn during the screenwipe.
			KK_Jerk_CharacterHandler.ChangeSortingLayer	("Layer 7", 100);	

			// The info panel waits until the characters have started moving.
			yield	return	new WaitForSeconds(0.5f);																								// Hold the intro a little longer.
			_instance._minigame2InfoPanel.DisplayFeatureInfo(false);																				// Update and display features.

			float	currentCol											= _whamSprite.color.a;															// Required values for the lerp

			float	fadeStartTime										= Time.time;

			while	(Time.time < fadeStartTime + _whamDuration) {																					// Add additional seconds to speculated start time.
				float		normalizedTime								= (Time.time - fadeStartTime)/_whamDuration;									// Adjust time with Lerp function between current points and the desired location at the game move time
				float		newCol										= Mathf.Lerp(currentCol, 0.0f, normalizedTime);

				_whamSprite.color										= new Color(_whamSprite.color.r,_whamSprite.color.g,_whamSprite.color.b	,newCol);
				_fightKlubText.color									= new Color(_fightKlubText.color.r,_fightKlubText.color.g,_fightKlubText.color.b,newCol);

				yield	return		new WaitForEndOfFrame();																					// Loop while the time remains from start time and the transition time added
			}
																																			// Now that we're out of the loop, set the colors manually.
			_whamSprite.color											= new Color(_whamSprite.color.r,_whamSprite.color.g,_whamSprite.color.b,0.0f);
			_fightKlubText.color										= new Color(_fightKlubText.color.r,_fightKlubText.color.g,_fightKlubText.color.b,0.0f);

			_whamPivot.gameObject.SetActive(false);																							// Remove the WHAM assets in the middle of the screen

			yield	return	new WaitForSeconds(0.5f);																								// Give the animations more time to complete
			// Wheels were switched off in MiniGameTransition; they return only after the burst has
			// gone.
			KK_FightKlub.ActivateWheels();																									// Activate the karate kards
		}
	}
}
