/*
 * Customises the procedural reel set. When a spin starts, it stops symbol sounds and rearms the
 * once-per-spin line win sound. It stops reels one at a time after a configurable delay. Win
 * animations dim a win symbol material and cycle through the wins, unless a Mini Game 1 win is
 * present. It also finds the last winning symbol on lines containing a given symbol. Free spins
 * changes switch music, ambience and a coloured overlay, with start and exit fades that wait on
 * each other through two flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_ReelSet : IGB_ProceduralSpinningReelSet
	{
		#region Inspector Variables
		[SerializeField] private GameObject[] _runningSymbolPrefabs = null;
		/// <summary>
		/// The dimming tint is applied to the win symbol material while wins animate; the undimmed
		/// tint restores it on every symbol state reset.
		/// </summary>
		[SerializeField] protected Color _dimmingTint;
		[SerializeField] protected Color _undimmedTint;
		/// <summary>
		/// Setting the colour on this Material changes it for every renderer that uses the same
		/// material.
		/// </summary>
		[SerializeField] private Material _winSymbolMaterial = null;

		/// <summary>
		/// Seconds that StopRoutine waits before it stops the first reel.
		/// </summary>
		public float spinDelayValue = 0f;

		#region Free Spins Effects
		[SerializeField] private GameObject _freeSpinGameObject = null;
		[SerializeField] private SpriteRenderer _freeSpinsBackgroundSpriteRenderer = null;
		[SerializeField] private SpriteRenderer[] _freeSpinsSpriteRenderers = null;
		[SerializeField] private Color _freeSpinsBackgroundColour;
		[SerializeField] private Color _freeSpinsColour;
		#endregion

		// Sound
		[SerializeField] private AudioClip _lineWinSound  = null;
		/// <summary>
		/// Set when the line win sound plays, so the sound plays once per spin; SpinStarted clears
		/// it.
		/// </summary>
		private bool _lineWinPlayed = false;

		/// <summary>
		/// Values follow declaration order from Nine = 0, so MiniGame1 is 11 when cast to int in
		/// CycleWinAnimation.
		/// </summary>
		public enum SymbolIDs
		{
			Nine,
			Ten,
			Jack,
			Queen,
			King,
			Ace,
			FreeSpins,
			Wild,
			Special1,
			Special2,
			Jackpot,
			MiniGame1,
			MiniGame2
		};

		#endregion

		#region private Variables

		// These are for the showing of free spins
		public bool inFreeSpins = false;
		/// <summary>
		/// The start and exit fades each wait while the other's flag is set, so one fade finishes
		/// before the other begins changing colours.
		/// </summary>
		private bool _isFreeSpinsStarting = false;
		private bool _isFreeSpinsEnding = false;

		#endregion

		#region Editor Variables
		[SerializeField][Tooltip("Serialized for debug purposes. The last symbol in a line will be used for transitioning to Mini Game 1")]
		private Transform _miniGameWinningSymbol;

		#endregion

		#region Public Methods
		/// <summary>
		/// Every reset also returns the win symbol material to the undimmed tint.
		/// </summary>
		protected override void ResetAllSymbolStates(ReelSymbolState state)
		{
			base.ResetAllSymbolStates (state);
			RemoveSymbolTint ();
		}

		protected override void HandleCurrentStateHasChanged (object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			base.HandleCurrentStateHasChanged (sender, e);
		}
		#endregion

		#region Protected Methods
		protected override void SpinStarted(object sender, IG_Event_ReelStartSpinArgs args)
		{
			// Stops the symbol sounds left over from the previous spin and rearms the line win
			// sound for this spin.
			base.SpinStarted(sender, args);
			// Wild is special so it needs stopping
			IGB_SoundManager.StopSFX ("9");
			IGB_SoundManager.StopSFX ("10");
			IGB_SoundManager.StopSFX ("Jack");
			IGB_SoundManager.StopSFX ("Queen");
			IGB_SoundManager.StopSFX ("King");
			IGB_SoundManager.StopSFX ("Ace");
			IGB_SoundManager.StopSFX ("FreeSpins");
			IGB_SoundManager.StopSFX ("Wild");
			IGB_SoundManager.StopSFX ("Jackpot");
			IGB_SoundManager.StopSFX ("Special_1");
			IGB_SoundManager.StopSFX ("Special_2");
			_lineWinPlayed = false;
		}

		protected override IEnumerator StopRoutine ()
		{
			// The delay passes before the stop handler is attached.
			yield return new WaitForSeconds(spinDelayValue);

			// Removing before adding avoids a duplicate subscription if this routine runs again.
			IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;
			IGB_SpinningReel.ReelHasStopped += HandleReelHasStopped;
			
			int i = 0;

			// go through the other reels
			while (i < _reels.Length)
			{
				// Tell the reel to stop spinning
				_reels[i].StopSpin();

				// The loop below polls once per frame until the flag is cleared, so each reel must
				// report stopped before the next one is told to stop.
				_waitForReelStop = true;

				while (_waitForReelStop)
				{
					yield return new WaitForEndOfFrame();
				}

				// If the sound is known, play it
				if (_reelStopAudioClip != null && !IGB_SoundManager.IsSFXPlaying(_reelStopAudioClip))
				{
					IGB_SoundManager.StopSFX (_reelStart);
					IGB_SoundManager.PlaySFX(_reelStopAudioClip);
				}
				RaiseOnReelStop();
				++i;
			}

			// The handler is detached before the win delay, so later reel-stopped events are not
			// handled by this routine.
			IGB_SpinningReel.ReelHasStopped -= HandleReelHasStopped;

			// Allow a delay after the final reel has stopped before showing the wins.
			yield return new WaitForSeconds(_delayForWinEvents);
			StopAnimationComplete();
		}

		protected override void AnimateWinSymbols(int line, IG_WinResult win, int reelHeight, bool soundOnly = false, bool processSound = true)
		{
			base.AnimateWinSymbols(line, win, reelHeight, soundOnly, processSound);

			// Only the first win animation in a spin plays the line win sound, while every call
			// dims the win material.
			if(!_lineWinPlayed)
			{
				_lineWinPlayed = true;
				IGB_SoundManager.PlaySFX (_lineWinSound);
			}

			TintStaticSymbol(_dimmingTint);
		}

		protected override IEnumerator CycleWinAnimation(Dictionary<int, IG_WinResult> wins, int reelHeight, bool soundOnly = false)
		{
			// Make sure we are not waiting for any monster bonus triggers
			if (!CheckForWinOfType((int)REMO_ReelSet.SymbolIDs.MiniGame1))
			{
				// With a Mini Game 1 win, the routine ends at once and no wins cycle. Otherwise it
				// waits one animation time, then loops without end over the wins, so it runs until
				// it is stopped from outside.
				yield return new WaitForSeconds(_winAnimationTime);

				while (true)
				{
					foreach (KeyValuePair<int, IG_WinResult> win in wins)
					{
						// Resetting to idle also restores the undimmed tint before
						// AnimateWinSymbols dims it again.
						ResetAllSymbolStates(ReelSymbolState.Idle);

						if (!soundOnly)
						{
							IG_LineManager.HideWinLines();
						}

						for (int i = 0; i < _symbols.Length; i++)
						{
							_symbols[i].SetState(ReelSymbolState.Idle, true);
						}

						// The counter rises before the comparison. Example: starting from 0 with a
						// play count of 3, only the first two wins shown process sound.
						_playedWinSoundCount++;

						// The dictionary key is passed plus one as the line argument.
						AnimateWinSymbols(win.Key + 1, win.Value, reelHeight, soundOnly, (_playedWinSoundCount < _winSoundPlayCount));
						yield return new WaitForSeconds(_winAnimationTime);
					}
				}
			}
		}

		protected void TintStaticSymbol (Color newTint)
		{
			_winSymbolMaterial.color = newTint;
		}
			
		protected void RemoveSymbolTint ()
		{
			_winSymbolMaterial.color = _undimmedTint;
		}
		#endregion

		#region IMiniGame Custom Methods
		/// <summary>
		/// Returns the last winning symbol on the last line in the list that contains the symbol.
		/// When no line is found, the previously stored transform is returned, which starts as
		/// whatever the inspector holds.
		/// </summary>
		public Transform GetLastWinningSymbol(int symbolID)
		{
			List<int> lines = GetLinesContainingWinSymbol(symbolID);

			if (lines != null)
			{
				for (int i = 0; i < lines.Count; i++)
				{
					_miniGameWinningSymbol = GetLastWinSymbolGameObjectNoStateChange(lines [i]).transform;
				}
			}

			return _miniGameWinningSymbol;
		}

		public GameObject GetLastWinSymbolGameObjectNoStateChange(int winLine)
		{
			GameObject obj = null;

			if (reelData != null)
			{
				// check for wins and add the winline data to the
				winDetails = IG_WinManager.CheckForWins<IG_WinResult>(IG_LineManager.GetActiveWinLines(), reelData);

				foreach (KeyValuePair<int, IG_WinResult> win in winDetails)
				{
					if (win.Key == winLine)
					{
						int[] symbolIndexes = winDetails [winLine].GetSymbolIndexes (ReelHeight);
						// Put the context for how many of each symbol should be displayed inside a list
						for (int i = 0; i < win.Value.winSymbols.Count; i++)
						{
							// take a copy of the winning symbols
							int symbolCount = win.Value.nSymbols [i];

							// loop through all of the symbol indexes and check for matching symbol indexes.
							for (int j = 0; j < symbolIndexes.Length; j++)
							{
								// Monster Bonus Trigger must be last in the line
								if (win.Value.winSymbols [i] == (_symbols [symbolIndexes [j]].GetSymbolIndex () + 1) && symbolCount > 0)
								{
									obj = _symbols [symbolIndexes [j]].gameObject;
								}
								else if (symbolCount > 0)
								{
									obj = _symbols [symbolIndexes [j]].gameObject;
								}

								// Counting down means only the first nSymbols[i] positions of the
								// line can be picked, and obj ends on the last of them. Example: a
								// 3-symbol win on a 5-reel line yields the third position; the
								// last winSymbols entry decides the result.
								symbolCount--;
							}
						}
					}
				}
			}

			return obj;
		}

		#endregion

		/// <summary>
		/// Fades the background and overlay sprites from white to the free spins colours over about
		/// one second, after any exit fade has finished.
		/// </summary>
		private IEnumerator FreeSpinsStartTransition()
		{
			yield return new WaitWhile (() => _isFreeSpinsEnding);

			_isFreeSpinsStarting = true;
			float timer = 0f;
			// The timer advances by frame time, so the fade lasts about one second whatever the
			// frame rate.
			while (timer <= 1f)
			{
				_freeSpinsBackgroundSpriteRenderer.color = Color.Lerp (Color.white, _freeSpinsBackgroundColour, timer);
				for (int i = 0; i < _freeSpinsSpriteRenderers.Length; i++)
				{
					_freeSpinsSpriteRenderers [i].color = Color.Lerp (Color.white, _freeSpinsColour, timer);
				}
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			yield return null;
			_isFreeSpinsStarting = false;
		}

		/// <summary>
		/// Reverse fade from the free spins colours back to white, which first waits for any start
		/// fade to finish.
		/// </summary>
		private IEnumerator FreeSpinsExitTransition()
		{
			yield return new WaitWhile (() => _isFreeSpinsStarting);

			_isFreeSpinsEnding = true;

			float timer = 0f;
			while (timer <= 1f)
			{
				_freeSpinsBackgroundSpriteRenderer.color = Color.Lerp (_freeSpinsBackgroundColour, Color.white, timer);
				for (int i = 0; i < _freeSpinsSpriteRenderers.Length; i++)
				{
					_freeSpinsSpriteRenderers [i].color = Color.Lerp (_freeSpinsColour, Color.white, timer);
				}
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			yield return null;
			_isFreeSpinsEnding = false;
		}

		protected void OnEnable()
		{
			IG_FreeSpinManager.FreeSpinsChanged -= IG_FreeSpinManager_FreeSpinsChanged;
			IG_FreeSpinManager.FreeSpinsChanged += IG_FreeSpinManager_FreeSpinsChanged;
		}

		private void IG_FreeSpinManager_FreeSpinsChanged (object sender, IG_Event_FreeSpinChangedArgs e)
		{
			// A positive count enters free spins. The intro sound, overlay and fade run only on
			// the first change into the mode, while the theme and ambience are reapplied on every
			// positive change, the ambience only if it is not already playing.
			if(e.FreeSpins > 0)
			{
				// only play if not already there
				if (!inFreeSpins)
				{
					IGB_SoundManager.PlaySFX("RM_FreeSpins_Intro_Outro");
					inFreeSpins = true;
					_freeSpinGameObject.SetActive (true);
					IG_MainGame.RemoteStartCoroutine(FreeSpinsStartTransition ());
				}
				IGB_SoundManager.StopSFX("RM_Main_Ambience");
				IGB_SoundManager.StartTheme ("FreeSpins");
				if(!IGB_SoundManager.IsSFXPlaying("RM_FreeSpins_Ambience"))
				{
					IGB_SoundManager.PlaySFX("RM_FreeSpins_Ambience");
				}
			}
			else
			{
				// Any count of zero or below takes this path even when free spins were not active,
				// so the exit fade and theme change run on each such event.
				inFreeSpins = false;
				_freeSpinGameObject.SetActive (false);
				IG_MainGame.RemoteStartCoroutine(FreeSpinsExitTransition ());
				IGB_SoundManager.StartTheme ("MainGame");
				IGB_SoundManager.StopSFX("RM_FreeSpins_Ambience");

				IGB_SoundManager.instance.StartAndFadeInSFX("RM_Main_Ambience", 5);
			}
		}

		/// <summary>
		/// Disabling hides the overlay and detaches the handler, so free spins changes are missed
		/// until OnEnable subscribes again.
		/// </summary>
		private void OnDisable()
		{
			_freeSpinGameObject.SetActive (false);
			IG_FreeSpinManager.FreeSpinsChanged -= IG_FreeSpinManager_FreeSpinsChanged;
		}
	}
}
