/// <summary>
/// PSFB_SpinButtonSprites.cs
/// Description: Manages the appearance and activation of the spin button for a slot machine. Handles the changing of button sprites between different game states: Normal Spin, Free Spin, Auto Spin (Start and Stop).
/// </summary>

using System;
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// Picks which spin button art is live for each game state and animates the button faces on
	/// press. Each state has up to four objects (inactive, active, press, activated); only the
	/// current set is shown.
	/// </summary>
	public class PSFB_SpinButtonSprites : IGB_SpinButton
	{
		#region FIELDS

		#region Non - Serialized Fields

		// Stores if bonus game is currently active or not
		bool _freeSpinsActive = false;

		/// <summary>
		/// Shown by SpriteChangeActivated. It is swapped between sets only if it is already
		/// assigned.
		/// </summary>
		[SerializeField]
		protected GameObject _spriteActivated;

		#endregion
		
		#region Serialized Fields

		#region Normal Spin Buttons

		[SerializeField]
		protected GameObject SpinInactive;
		[SerializeField]
		protected GameObject SpinActive;
		[SerializeField]
		protected GameObject SpinPress;
		[SerializeField]
		protected GameObject SpinActivated;

		#endregion

		#region Autoplay Buttons

		[SerializeField]
		protected GameObject StartAutoInactive;
		[SerializeField]
		protected GameObject StartAutoActive;
		[SerializeField]
		protected GameObject StartAutoPress;
		
		[SerializeField]
		protected GameObject StartAutoFreeSpinsInactive;
		[SerializeField]
		protected GameObject StartAutoFreeSpinsActive;
		[SerializeField]
		protected GameObject StartAutoFreeSpinsPress;
		[SerializeField]
		protected GameObject StartAutoFreeSpinsActivated;
		
		[SerializeField]
		protected GameObject StopAutoInactive;
		[SerializeField]
		protected GameObject StopAutoActive;
		[SerializeField]
		protected GameObject StopAutoPress;
		[SerializeField]
		protected GameObject StopAutoActivated;
		[SerializeField]
		protected GameObject StopAutoFreeSpinsInactive;
		[SerializeField]
		protected GameObject StopAutoFreeSpinsActive;
		[SerializeField]
		protected GameObject StopAutoFreeSpinsPress;
		[SerializeField]
		protected GameObject StopAutoFreeSpinsActivated;

		#endregion

		#region Free Spin Buttons

		[SerializeField]
		protected GameObject FreeSpinInactive;
		[SerializeField]
		protected GameObject FreeSpinActive;
		[SerializeField]
		protected GameObject FreeSpinPress;
		[SerializeField]
		protected GameObject FreeSpinActivated;

		#endregion

		#region Button Press Controller Settings

		[SerializeField]
		[Header("Button Press Controller Settings")]
		protected GameObject[] _buttonFaces; //Objects that represent the button faces
		/// <summary>
		/// In seconds. Speed is the curve's end-to-end distance divided by this, so the travel
		/// always takes this long.
		/// </summary>
		[SerializeField]
		protected float _buttonPressDuration;
		[SerializeField]
		protected float _buttonReleaseDuration;

		//References to the coroutines in use
		protected Coroutine _buttonMovementCoroutine;

		//Holds the Vector3 values for the position changes each frame
		protected Vector3 _changingPosition;

		/// <summary>
		/// Evaluate(0) is the rest Y and Evaluate(1) is the pressed Y. Only the two end values are
		/// read; the shape in between is not used.
		/// </summary>
		[SerializeField]
		[Header(" -- Use the local Y position of the faces as values in these curves -- ")]
		protected AnimationCurve _buttonPressAnimation;

		/// <summary>
		/// Checked in order; the first one active in the hierarchy is the marker the faces snap to.
		/// </summary>
		[SerializeField]
		PSFB_IdleAnimations[] _buttonPressIdleAnimations;
		
		#endregion
		
		[SerializeField]
		AudioClip _stopAutoSpinSFX;
		
		#endregion

		#endregion

		#region METHODS

		#region SLOT GAME SPECIFIC BUTTON SPRITES

		/// <summary>
		/// Everything is switched off first, so the only objects left on are the ones re-enabled at
		/// the end. States not listed here, and MAIN_GAME during free spins, keep whatever set was
		/// assigned last.
		/// </summary>
		protected override void ChangeButton(GameState newState)
		{
			// Switches off all spin sprites
			SwitchOffAllButtons();

			// Stores if currently on a FREE SPIN or not
			bool isFreeSpin = 0 < IG_FreeSpinManager.FreeSpins;

			// Changes the buttons sprites
			switch (newState)
			{
				#region AUTOPLAY

				case GameState.AUTOPLAY:
					if (isFreeSpin)
						ChangeToStopAutoFreeSpinSprites();
					else
						ChangeToStopAutoSpinSprites();
					break;

				#endregion

				#region AUTOPLAY_PANEL

				case GameState.AUTOPLAY_PANEL:
					if (isFreeSpin)
						ChangeToStartAutoFreeSpinSprites();
					else
						ChangeToStartAutoSpinSprites();
					break;

				#endregion

				#region MAIN_GAME

				case GameState.MAIN_GAME:
					if (!isFreeSpin)
					{
						ChangeToStandardSpinSprites();
					}
					break;

				#endregion

				#region SPINNING REELS

				case GameState.SPINNING_REELS:
					if (!isFreeSpin)
						ChangeToStandardSpinSprites();
					else
						ChangeToFreeSpinSprites();
					break;
					
				#endregion

				#region FREE SPIN

				case GameState.FREE_SPIN:
					ChangeToFreeSpinSprites();
					break;

				#endregion
			}

			// Checks if this button is active
			CheckActive();

			// Updates sprite for button being active or inactive
			if (_isActive)
			{
				SpriteChangeActive();
			} else
			{
				SpriteChangeInactive();
			}
		}

		/// <summary>
		/// Each slot is swapped only when both the current reference and the new object are set. An
		/// unassigned slot stays null, and a missing variant keeps the previous set's object. The
		/// other ChangeTo methods follow the same rule.
		/// </summary>
		void ChangeToStopAutoFreeSpinSprites()
		{
			// Changes Inactive Sprite
			if (_spriteInactive != null && StopAutoFreeSpinsInactive != null)
			{
				_spriteInactive = StopAutoFreeSpinsInactive;
			}
			// Changes Active Sprite
			if (_spriteActive != null && StopAutoFreeSpinsActive != null)
			{
				_spriteActive = StopAutoFreeSpinsActive;
			}
			// Changes Press Sprite
			if (_spritePressed != null && StopAutoFreeSpinsPress != null)
			{
				_spritePressed = StopAutoFreeSpinsPress;
			}
			// Changes Activated Sprite
			if (_spriteActivated != null && StopAutoFreeSpinsActivated != null)
			{
				_spriteActivated = StopAutoFreeSpinsActivated;
			}
		}

		void ChangeToStopAutoSpinSprites()
		{
			// Changes Inactive Sprite
			if (_spriteInactive != null && StopAutoInactive != null)
			{
				_spriteInactive = StopAutoInactive;
			}
			// Changes Active Sprite
			if (_spriteActive != null && StopAutoActive != null)
			{
				_spriteActive = StopAutoActive;
			}
			// Changes Press Sprite
			if (_spritePressed != null && StopAutoPress != null)
			{
				_spritePressed = StopAutoPress;
			}
			// Changes Activated Sprite
			if (_spriteActivated != null && StopAutoActivated != null)
			{
				_spriteActivated = StopAutoActivated;
			}
		}

		void ChangeToStartAutoFreeSpinSprites()
		{
			// Changes Inactive Sprite
			if (_spriteInactive != null && StartAutoFreeSpinsInactive != null)
			{
				_spriteInactive = StartAutoFreeSpinsInactive;
			}
			// Changes Active Sprite
			if (_spriteActive != null && StartAutoFreeSpinsActive != null)
			{
				_spriteActive = StartAutoFreeSpinsActive;
			}
			// Changes Press Sprite
			if (_spritePressed != null && StartAutoFreeSpinsPress != null)
			{
				_spritePressed = StartAutoFreeSpinsPress;
			}
			// Changes Activated Sprite
			if (_spriteActivated != null && StartAutoFreeSpinsActivated != null)
			{
				_spriteActivated = StartAutoFreeSpinsActivated;
			}
		}

		void ChangeToStartAutoSpinSprites()
		{
			// Changes Inactive Sprite
			if (_spriteInactive != null && StartAutoInactive != null)
			{
				_spriteInactive = StartAutoInactive;
			}
			// Changes Active Sprite
			if (_spriteActive != null && StartAutoActive != null)
			{
				_spriteActive = StartAutoActive;
			}
			// Changes Press Sprite
			if (_spritePressed != null && StartAutoPress != null)
			{
				_spritePressed = StartAutoPress;
			}
			// Changes Activated Sprite
			if (_spriteActivated != null && SpinActivated != null)
			{
				_spriteActivated = SpinActivated;
			}
		}

		void ChangeToStandardSpinSprites()
		{
			// Changes Inactive Sprite
			if (_spriteInactive != null && SpinInactive != null)
			{
				_spriteInactive = SpinInactive;
			}
			// Changes Active Sprite
			if (_spriteActive != null && SpinActive != null)
			{
				_spriteActive = SpinActive;
			}
			// Changes Press Sprite
			if (_spritePressed != null && SpinPress != null)
			{
				_spritePressed = SpinPress;
			}
			// Changes Activated Sprite
			if (_spriteActivated != null && SpinActivated != null)
			{
				_spriteActivated = SpinActivated;
			}
		}

		/// <summary>
		/// During autoplay, free spins show the stop-auto free spin set instead of the plain free
		/// spin set.
		/// </summary>
		void ChangeToFreeSpinSprites()
		{
			// Changes FreeSpin Auto Spin buttons
			if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
			{
				ChangeToStopAutoFreeSpinSprites();
			} else
			{
				// Changes Inactive Sprite
				if (_spriteInactive != null && FreeSpinInactive != null)
				{
					_spriteInactive = FreeSpinInactive;
				}
				// Changes Active Sprite
				if (_spriteActive != null && FreeSpinActive != null)
				{
					_spriteActive = FreeSpinActive;
				}
				// Changes Press Sprite
				if (_spritePressed != null && FreeSpinPress != null)
				{
					_spritePressed = FreeSpinPress;
				}
				// Changes Activated Sprite
				if (_spriteActivated != null && FreeSpinActivated != null)
				{
					_spriteActivated = FreeSpinActivated;
				}
			}
		}

		/// <summary>
		/// Switches off all of the sprites for the different button states and changes
		/// </summary>
		void SwitchOffAllButtons()
		{
			// Switches off current normal spin sprites
			if (SpinInactive != null)
			{
				SpinInactive.SetActive(false);
			}
			if (SpinActive != null)
			{
				SpinActive.SetActive(false);
			}
			if (SpinPress != null)
			{
				SpinPress.SetActive(false);
			}
			if (SpinActivated != null)
			{
				SpinActivated.SetActive(false);
			}
			
			// Switches off Auto Spin buttons
			if (StartAutoInactive != null)
			{
				StartAutoInactive.SetActive(false);
			}
			if (StartAutoActive != null)
			{
				StartAutoActive.SetActive(false);
			}
			if (StartAutoPress != null)
			{
				StartAutoPress.SetActive(false);
			}
			if (StartAutoFreeSpinsInactive != null)
			{
				StartAutoFreeSpinsInactive.SetActive(false);
			}
			if (StartAutoFreeSpinsActive != null)
			{
				StartAutoFreeSpinsActive.SetActive(false);
			}
			if (StartAutoFreeSpinsPress != null)
			{
				StartAutoFreeSpinsPress.SetActive(false);
			}
			if (StartAutoFreeSpinsActivated != null)
			{
				StartAutoFreeSpinsActivated.SetActive(false);
			}
			
			if (StopAutoInactive != null)
			{
				StopAutoInactive.SetActive(false);
			}
			if (StopAutoActive != null)
			{
				StopAutoActive.SetActive(false);
			}
			if (StopAutoPress != null)
			{
				StopAutoPress.SetActive(false);
			}
			if (StopAutoActivated != null)
			{
				StopAutoActivated.SetActive(false);
			}
			if (StopAutoFreeSpinsInactive != null)
			{
				StopAutoFreeSpinsInactive.SetActive(false);
			}
			if (StopAutoFreeSpinsActive != null)
			{
				StopAutoFreeSpinsActive.SetActive(false);
			}
			if (StopAutoFreeSpinsPress != null)
			{
				StopAutoFreeSpinsPress.SetActive(false);
			}
			if (StopAutoFreeSpinsActivated != null)
			{
				StopAutoFreeSpinsActivated.SetActive(false);
			}
			
			// Switches off Free spin buttons
			if (FreeSpinInactive != null)
			{
				FreeSpinInactive.SetActive(false);
			}
			if (FreeSpinActive != null)
			{
				FreeSpinActive.SetActive(false);
			}
			if (FreeSpinPress != null)
			{
				FreeSpinPress.SetActive(false);
			}
			if (FreeSpinActivated != null)
			{
				FreeSpinActivated.SetActive(false);
			}
		}

		#endregion
		#region BUTTON SPRITE SWITCHING

		/// <summary>
		/// Changes the button to be in the ACTIVATED state
		/// </summary>
		public virtual void SpriteChangeActivated()
		{
			// Switches off active sprite
			if (_spriteActive != null)
			{
				_spriteActive.SetActive(false);
			}

			// Switches off press sprite
			if (_spritePressed != null)
			{
				_spritePressed.SetActive(false);
			}

			// Switches off inactive sprite
			if (_spriteInactive != null)
			{
				_spriteInactive.SetActive(false);
			}
			
			// Switches on activated sprite
			if (_spriteActivated != null)
			{
				_spriteActivated.SetActive(true);
			}
		}
		
		#endregion
		
		#region BONUS GAME RELATED FUNCTIONS
		
		/// <summary>
		/// Rebuilds the sprite set when free spins start or end. AUTOPLAY is checked before
		/// AUTOPLAY_PANEL, so if both are active the stop-auto set wins.
		/// </summary>
		public void FreeSpinsActive(bool freeSpinsActive)
		{
			_freeSpinsActive = freeSpinsActive;
			// Switches off all spin sprites
			SwitchOffAllButtons();
			
			if (freeSpinsActive)
			{
				// Without a FreeSpinActive object, free spins keep the standard spin art.
				if (FreeSpinActive != null)
				{
					ChangeToFreeSpinSprites();
				} else
				{
					// Continues using the original spin button
					ChangeToStandardSpinSprites();
				}
			} else if (IG_MainGame.IsStateActive(GameState.AUTOPLAY))
			{
				ChangeToStopAutoSpinSprites();
			} else if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
			{
				ChangeToStartAutoSpinSprites();
			} else
			{
				ChangeToStandardSpinSprites();
			}
			
			// Checks if this button is active
			CheckActive();
			
			// Updates sprite for button being active or inactive
			if (_isActive)
			{
				SpriteChangeActive();
			} else
			{
				SpriteChangeInactive();
			}
		}
		#endregion
		#region BUTTON PRESS CONTROLLER

		protected override void MousePressed()
		{
			base.MousePressed();

			//Stops the coroutine if it has not been completed yet
			if (_buttonMovementCoroutine != null)
			{
				IG_MainGame.RemoteStopCoroutine(_buttonMovementCoroutine);
			}

			//Moves the button face forwards
			_buttonMovementCoroutine = IG_MainGame.RemoteStartCoroutine(MoveButtonCoroutine());
		}

		/// <summary>
		/// Example: a curve from 0 to -0.1 with a press duration of 0.05 gives a speed of 0.1 /
		/// 0.05 = 2 units per second.
		/// </summary>
		protected virtual IEnumerator MoveButtonCoroutine()
		{
			float distance = Mathf.Abs(_buttonPressAnimation.Evaluate(1) - _buttonPressAnimation.Evaluate(0));
			float speed = distance / _buttonPressDuration;

			//@NOTE:
			//Button will 'jump' when swithcing sprites from inactive to press sprites
			//A way to prevent this is to offset the sprite position to the corret value before changing sprites (player never sees the transition)

			Transform spinButtonMarker = GetSpinButtonMarker();
			for (int i = 0; i < _buttonFaces.Length; ++i)
			{
				if (_buttonFaces[i] != null)
				{
					// All faces start from the marker's full local position, not just its Y, so
					// they move in step.
					_buttonFaces[i].transform.localPosition = spinButtonMarker.localPosition;
				}
			}

			// MoveTowards lands exactly on its target, so the exact comparison ends the loop once
			// the marker reaches the pressed Y.
			while (spinButtonMarker.localPosition.y - _buttonPressAnimation.Evaluate(1) != 0)
			{
				//Moves the button faces up/forwards by moving them towards 1
				//@NOTE: This only works for 2D sprites, not for complex models (then it needs to move towards another setting)
				for (int i = 0; i < _buttonFaces.Length; ++i)
				{
					if (_buttonFaces[i] != null)
					{
						Vector3 target = _buttonFaces[i].transform.localPosition;
						target.y = _buttonPressAnimation.Evaluate(1);

						_buttonFaces[i].transform.localPosition = Vector3.MoveTowards(_buttonFaces[i].transform.localPosition, target, speed * Time.deltaTime);
					}
				}

				yield return null;

				//Notifies that the 'movement' to press is complete and awaits the player to release the mouse
				if (!MouseDown)
					break;
			}

			//Waits until the player releases the mouse
			while (MouseDown)
			{
				yield return null;
			}

			// Release may run at a different speed from the press, over the same distance.
			speed = distance / _buttonReleaseDuration;

			while (spinButtonMarker.localPosition.y - _buttonPressAnimation.Evaluate(0) != 0)
			{
				//Moves the button faces down/backwards by moving them towards 0				
				for (int i = 0; i < _buttonFaces.Length; ++i)
				{
					if (_buttonFaces[i] != null)
					{
						Vector3 target = _buttonFaces[i].transform.localPosition;
						target.y = _buttonPressAnimation.Evaluate(0);

						_buttonFaces[i].transform.localPosition = Vector3.MoveTowards(_buttonFaces[i].transform.localPosition, target, speed * Time.deltaTime);
					}
				}

				yield return null;
			}
		}



		/// <summary>
		/// If no idle animation is active, or the array is null, the first button face is used.
		/// This requires at least one entry in _buttonFaces.
		/// </summary>
		private Transform GetSpinButtonMarker()
		{
			if (_buttonPressIdleAnimations != null)
			{
				//Test to see which marker is the currently active used
				for (int i = 0; i < _buttonPressIdleAnimations.Length; ++i)
				{
					//Checks if current spin button marker is active
					if (_buttonPressIdleAnimations[i].gameObject.activeInHierarchy)
					{
						return _buttonPressIdleAnimations[i].transform;
					}
				}
			}

			//Backup in case spin marker objects are not set in the inspector or set incorrectly
			return _buttonFaces[0].transform;
		}

		#endregion

		/// <summary>
		/// Controls whether the button can be activated or not
		/// </summary>
		public override void ActivateButton()
		{
			// Checks if this sprite is already activated
			if (_isActive)
			{
				// Stops code from continuing if already active
				return;
			} else
			{
				// Continues with original IGB_SpinButton.ActivateButton() code
				base.ActivateButton();
				
				return;
			}
		}
		#region MOUSE INPUT

		/// <summary>
		/// Code for what to do when the mouse is released.
		/// </summary>
		protected override void MouseReleased()
		{
			// The state is read before the base release handling runs, so the sound follows the
			// state at the moment of release.
			if (IG_MainGame.GetCurrentState().Equals(GameState.AUTOPLAY))
			{
				IGB_SoundManager.PlaySFX(_stopAutoSpinSFX);
			}
			
			base.MouseReleased();
		}

		#endregion

		#endregion
	}
}
