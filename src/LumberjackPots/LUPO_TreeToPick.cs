/*
 * Makes each tree a pickable button that needs two counted releases on the same tree to confirm a
 * pick, and later plays its chop, idle and result animations for the controller. The press state
 * is static and shared by all trees: _canTreeBePressed locks every tree after a confirmation, and
 * _idOfTreePressed remembers which tree holds the first press. Every tree listens to the static
 * ResetTreeColor event, so raising it from one tree restores the normal colour on all the others.
 * A press with two or more fingers cancels the pending choice.
 */
using System;
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
	public class LUPO_TreeToPick : IGB_Button
	{
		[SerializeField] private byte _treeID;
		[SerializeField] private Color _treeColor = Color.white;
		[SerializeField] private Color _highlightTreeColor = Color.white;
		[SerializeField] private SpriteRenderer[] _treePartRenderer;
		[SerializeField] private Animator _treeAnimator;
		[SerializeField] private TextGameObject _wonMultiplier;
		[SerializeField] private TextGameObject _lostMultiplier;
		[SerializeField] private GameObject _leafParticles;
		[SerializeField] protected AudioClip _confirmedSoundPress;
		[SerializeField] protected AudioClip _multiplierExplosionSound;
		[SerializeField] protected AudioClip _treeFallSound;
		[SerializeField] protected AudioClip _awardAppearsSound;
		[SerializeField] protected AudioClip _minigameWinSound;

		/// <summary>
		/// Set when the pointer leaves the tree during a press, so the next release only restores
		/// colours instead of counting as a press.
		/// </summary>
		private bool _resetTreeColor = false;
		private GameObject _wonFreeSpins;
		private GameObject _lostFreeSpins;
		private Touch[] _touches;

		private string _treeChoppedAnim = "ChopTree";
		private string _startIdleTreeAnim = "IdleStart";
		private string _stopIdleTreeAnim = "IdleStop";

		private float _secondsBeforeShowLostMultiplier = 1.0f;
		private float _secondsBeforeHideWonMultiplier = 2.0f;
		protected float _secondsBeforePlayFallTreeSound = 4.0f;

		/// <summary>
		/// Shared by all trees, so each tree's OnEnable resets it and a confirmation on one tree
		/// locks every tree.
		/// </summary>
		private static bool _canTreeBePressed = true;
		private static int _idOfTreePressed = -1;
		private static event EventHandler<EventArgs> ResetTreeColor;

		protected override void Awake()
		{
			base.Awake();

			// Removing first keeps one subscription per tree on the shared static event.
			ResetTreeColor -= HandleResetTreeColor;
			ResetTreeColor += HandleResetTreeColor;


			//Grab Animator Reference
			if (_treeAnimator == null)
			{
				_treeAnimator = GetComponent<Animator>();
			}

			//Grab wonMultiplier child
			if (_wonMultiplier._transformComponent.childCount > 0)
			{
				_wonFreeSpins = _wonMultiplier._transformComponent.GetChild(0).gameObject;
			}
			//Grab lostMultiplier child
			if (_lostMultiplier._transformComponent.childCount > 0)
			{
				_lostFreeSpins = _lostMultiplier._transformComponent.GetChild(0).gameObject;
			}
		}

		private void ResetMultipliers()
		{
			_wonMultiplier._gameObjectComponent.SetActive(false);
			_wonMultiplier._textMeshComponent.text = string.Empty;
			_wonFreeSpins.SetActive(false);
			_lostMultiplier._gameObjectComponent.SetActive(false);
			_lostMultiplier._textMeshComponent.text = string.Empty;
			_lostFreeSpins.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			ChangeTreeColor(_treeColor);
			_canTreeBePressed = true;
			_idOfTreePressed = -1;
			ResetMultipliers();
			// Only the tree with ID 0 hides the leaf particles on enable.
			if (_treeID == 0)
				_leafParticles.SetActive(false);
		}

		private void HandleResetTreeColor(object sender, EventArgs evt)
		{
			// The tree holding the first press keeps its highlight; every other tree returns to
			// _treeColor.
			if (_idOfTreePressed != _treeID)
			{
				ChangeTreeColor(_treeColor);
			}
		}

		private void RaiseResetTreeColor()
		{
			if (ResetTreeColor != null)
			{
				ResetTreeColor(null, new EventArgs());
			}
			else
			{
				Debug.LogWarning("IG_MainGame > Warning: No listner for Current State Has Changed.");
			}
		}

		protected override void MousePressed()
		{

			if (_canTreeBePressed)
			{
				_touches = Input.touches;

				// One finger or a mouse highlights the tree; more fingers cancel the pending
				// choice.
				if (_touches.Length < 2)
				{
					ChangeTreeColor(_highlightTreeColor);
					_resetTreeColor = false;
					IGB_SoundManager.PlaySFX(_soundPressed);
				}
				else
				{
					ResetTreePress();
				}
			}
		}

		protected override void MouseHeld()
		{
			if (_canTreeBePressed)
			{
				base.MouseHeld();

				_touches = Input.touches;

				if (_touches.Length > 1)
				{
					ResetTreePress();
				}
			}
		}

		protected override void MouseReleased()
		{
			if (_canTreeBePressed)
			{
				_touches = Input.touches;

				//Check with how many fingers the player pressed
				if (_touches.Length < 2)
				{
					MouseUp = false;
					MouseDown = false;

					//This means that the stroke was too long
					if (_resetTreeColor && (!MouseHeldDown))
					{
						RaiseResetTreeColor();
						_resetTreeColor = false;
					}
					else
					{
						base.MouseReleased();

						// Every counted release switches the instruction to the confirm prompt.
						LUPO_Minigame1Controller.TreePressed(false);

						//The tree to pick was pressed at least two times
						if (_idOfTreePressed == _treeID)
						{
							// Locking first stops every tree from taking more presses while the
							// pick request runs.
							_canTreeBePressed = false;
							LUPO_Minigame1Controller.TreePicked(_treeID);
							IGB_SoundManager.PlaySFX(_confirmedSoundPress);
						}
						//The tree to pick was pressed only 1 time
						else
						{
							_idOfTreePressed = _treeID;
							// Recolouring the others leaves only this tree highlighted as the
							// pending choice.
							RaiseResetTreeColor();
						}
					}
				}
				else
				{
					ResetTreePress();
				}
			}
		}

		protected override void MouseExit()
		{
			if (_canTreeBePressed)
			{
				MouseUp = false;
				MouseHeldDown = false;
				_resetTreeColor = true;
			}
		}

		private void ChangeTreeColor(Color newColor)
		{
			//Change color for every renderer
			for (int RendererIndex = 0; RendererIndex < _treePartRenderer.Length; RendererIndex++)
			{
				_treePartRenderer[RendererIndex].color = newColor;
			}
		}

		private void ResetTreePress()
		{
			_idOfTreePressed = -1;
			RaiseResetTreeColor();
			// Restores the first instruction, then clears the base button flags so the cancelled
			// press leaves no state behind.
			LUPO_Minigame1Controller.TreePressed(true);
			MouseUp = false;
			MouseDown = false;
			MouseHeldDown = false;
			_resetTreeColor = false;
		}


		public void StartChopAnim()
		{
			_treeAnimator.SetTrigger(_treeChoppedAnim);
			IG_MainGame.RemoteStartCoroutine(PlayTreeFallSound());
		}

		public void StartIdleAnim()
		{
			_treeAnimator.SetTrigger(_startIdleTreeAnim);
		}

		public void StopsIdleAnim()
		{
			_treeAnimator.SetTrigger(_stopIdleTreeAnim);
		}

		public void ShowWonMultiplier(bool isWonMultiplier, int multiplierValue, int freeSpinValue)
		{
			// Runs the reveal as a coroutine so the controller's loop can start every tree at
			// once.
			IG_MainGame.RemoteStartCoroutine(StartMultiplierAnim(isWonMultiplier, multiplierValue, freeSpinValue));
		}

		private IEnumerator StartMultiplierAnim(bool wonMultiplier, int multiplierValue, int freeSpinValue)
		{
			if (wonMultiplier)
			{
				// A multiplier of 0 means the prize is free spins, e.g. (true, 0, 10) shows "10"
				// with the free-spins label, while (true, 5, 0) shows "X5".
				if (multiplierValue > 0)
				{
					_wonMultiplier._textMeshComponent.text = "X" + multiplierValue;
					_wonMultiplier._gameObjectComponent.SetActive(true);
				}
				else
				{
					_wonMultiplier._textMeshComponent.text = freeSpinValue.ToString();
					_wonMultiplier._gameObjectComponent.SetActive(true);
					_wonFreeSpins.SetActive(true);
				}
			}

			if (wonMultiplier)
			{
				IGB_SoundManager.PlaySFX(_awardAppearsSound);
				IGB_SoundManager.PlaySFX(_minigameWinSound);
			}

			// The won value stays up for _secondsBeforeHideWonMultiplier (2 s) and then bursts
			// into leaf particles; losing trees wait _secondsBeforeShowLostMultiplier (1 s) before
			// showing theirs.
			float WaitSec = wonMultiplier ? _secondsBeforeHideWonMultiplier : _secondsBeforeShowLostMultiplier;

			yield return new WaitForSeconds(WaitSec);

			if (wonMultiplier)
			{
				_leafParticles.transform.position = _wonMultiplier._gameObjectComponent.transform.position;
				_wonMultiplier._gameObjectComponent.SetActive(false);
				_wonFreeSpins.SetActive(false);
				_leafParticles.SetActive(true);
				IGB_SoundManager.PlaySFX(_multiplierExplosionSound);
			}
			else
			{
				if (multiplierValue > 0)
				{
					_lostMultiplier._textMeshComponent.text = "X" + multiplierValue;
					_lostMultiplier._gameObjectComponent.SetActive(true);
				}
				else
				{
					_lostMultiplier._textMeshComponent.text = freeSpinValue.ToString();
					_lostMultiplier._gameObjectComponent.SetActive(true);
					_lostFreeSpins.SetActive(true);
				}
			}
		}

		private IEnumerator PlayTreeFallSound()
		{
			// The fall sound comes _secondsBeforePlayFallTreeSound (4 s) after the chop trigger.
			yield return new WaitForSeconds(_secondsBeforePlayFallTreeSound);

			IGB_SoundManager.PlaySFX(_treeFallSound);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removes this tree from the static event, which outlives any single tree.
			ResetTreeColor -= HandleResetTreeColor;
		}
	}
}
