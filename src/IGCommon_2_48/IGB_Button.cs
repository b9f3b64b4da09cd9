using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Base of every button. It turns the mouse messages of its collider into MousePressed,
	/// MouseHeld, MouseReleased, MouseExit and InactiveMouseReleased, is active only in its valid
	/// GameStates, and shows the active, pressed or inactive sprite object for its phase.
	/// </summary>
	public abstract class IGB_Button : MonoBehaviour
	{
		/// <summary>
		/// Upper bound in seconds of one hold-repeat loop.
		/// </summary>
		protected const float MAXHOLDTIME = 60f;

		/// <summary>
		/// Seconds a press must be held before the repeats of a hold-down button start.
		/// </summary>
		protected const float HOLDWAITTIME = 0.5f;

		/// <summary>
		/// Alpha of the sprites of a faded button.
		/// </summary>
		protected const float FADEDALPHA = 0.5f;

		[SerializeField]
		protected GameObject _spriteActive;
		[SerializeField]
		protected GameObject _spritePressed;
		[SerializeField]
		protected GameObject _spriteInactive;

		[SerializeField]
		protected AudioClip _soundPressed;
		[SerializeField]
		protected AudioClip _soundReleased;

		/// <summary>
		/// When set, holding the button repeats its release every _repeatHoldTime seconds.
		/// </summary>
		[SerializeField]
		protected bool _canHoldDown;
		[SerializeField]
		protected float _repeatHoldTime = 0.3f;

		/// <summary>
		/// When set, a deactivated button also turns its collider off, so it gets no release at all.
		/// </summary>
		[SerializeField]
		protected bool _willDisableCollision;

		/// <summary>
		/// The states in which the button can be used. Empty means every state.
		/// </summary>
		protected List<GameState> _validStates = new List<GameState>();

		protected Collider2D _collider;
		protected bool _isActive;
		protected bool _coroutineRunning;

		protected bool MouseDown;
		protected bool MouseHeldDown;
		protected bool MouseUp;

		protected virtual void Awake()
		{
			_collider = GetComponent<Collider2D>();

			IG_MainGame.CurrentStateHasChanged -= StateChanged;
			IG_MainGame.CurrentStateHasChanged += StateChanged;
			IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
			IG_MainGame.InitializationHasFinished += HandleInitializationHasFinished;

			CheckActive();
		}

		/// <summary>
		/// For subclasses: the button's state is already set by Awake and OnEnable.
		/// </summary>
		protected virtual void Start()
		{
		}

		/// <summary>
		/// A button shown again starts from its resting phase, active only in a valid state.
		/// </summary>
		protected virtual void OnEnable()
		{
			_coroutineRunning = false;
			ResetButtonPhase();

			if (CheckStates(IG_MainGame.GetCurrentState()))
			{
				CheckActive();
			}
			else
			{
				DeactivateButton();
			}
		}

		protected virtual void OnDestroy()
		{
			IG_MainGame.CurrentStateHasChanged -= StateChanged;
			IG_MainGame.InitializationHasFinished -= HandleInitializationHasFinished;
		}

		/// <summary>
		/// Handler of IG_MainGame.InitializationHasFinished: the button is checked again once the
		/// managers exist.
		/// </summary>
		protected virtual void HandleInitializationHasFinished(object sender, EventArgs evt)
		{
			CheckActive();
		}

		/// <summary>
		/// Handler of IG_MainGame.CurrentStateHasChanged.
		/// </summary>
		protected virtual void StateChanged(object sender, IG_Event_CurrentStateChangedEventArgs evt)
		{
			if (CheckStates(evt.CurrentState))
			{
				ActivateButton();
			}
			else
			{
				DeactivateButton();
			}
		}

		/// <summary>
		/// Activates the button when the current state is valid. It never deactivates.
		/// </summary>
		protected virtual void CheckActive()
		{
			if (CheckStates(IG_MainGame.GetCurrentState()))
			{
				ActivateButton();
			}
		}

		protected virtual bool CheckStates(GameState CurrentState)
		{
			return _validStates == null || _validStates.Count == 0 || _validStates.Contains(CurrentState);
		}

		public virtual void ActivateButton()
		{
			_isActive = true;
			if (_collider != null)
			{
				_collider.enabled = true;
			}
			SpriteChangeActive();
		}

		public virtual void DeactivateButton()
		{
			_isActive = false;
			MouseDown = false;
			MouseHeldDown = false;
			if (_willDisableCollision && _collider != null)
			{
				_collider.enabled = false;
			}
			SpriteChangeInactive();
		}

		#region Mouse messages

		void OnMouseDown()
		{
			if (_isActive)
			{
				MousePressed();
			}
		}

		/// <summary>
		/// Unity sends OnMouseUp to the pressed collider even when the pointer has left it.
		/// </summary>
		void OnMouseUp()
		{
			MouseHeldDown = false;
			if (_isActive)
			{
				MouseUp = true;
				MouseReleased();
			}
			else
			{
				InactiveMouseReleased();
			}
		}

		void OnMouseExit()
		{
			if (_isActive && MouseDown)
			{
				MouseExit();
			}
		}

		/// <summary>
		/// Every frame of a press on an active button is a MouseHeld.
		/// </summary>
		void Update()
		{
			if (_isActive && MouseDown && !MouseUp)
			{
				MouseHeld();
			}
		}

		protected virtual void MousePressed()
		{
			MouseDown = true;
			MouseUp = false;
			SpriteChangePressed();
			IGB_SoundManager.PlaySFX(_soundPressed);
		}

		protected virtual void MouseHeld()
		{
			MouseHeldDown = true;
			if (_canHoldDown && !_coroutineRunning)
			{
				_coroutineRunning = true;
				StartCoroutine(RepeatOnMouseHold(HOLDWAITTIME));
			}
		}

		/// <summary>
		/// Also called by the hold-repeat loop while the press lasts, when the pressed sprite stays.
		/// </summary>
		protected virtual void MouseReleased()
		{
			if (MouseHeldDown)
			{
				SpriteChangePressed();
			}
			else
			{
				SpriteChangeActive();
			}

			MouseUp = false;

			if (_canHoldDown)
			{
				if (!MouseHeldDown || !_isActive)
				{
					MouseDown = false;
					CheckActive();
				}
			}
			else
			{
				MouseDown = false;
			}

			IGB_SoundManager.PlaySFX(_soundReleased);
		}

		/// <summary>
		/// The pointer left the button during a press: the press is dropped.
		/// </summary>
		protected virtual void MouseExit()
		{
			MouseDown = false;
			MouseHeldDown = false;
			MouseUp = false;
			SpriteChangeActive();
		}

		/// <summary>
		/// A release on an inactive button; subclasses show why it cannot be used.
		/// </summary>
		protected virtual void InactiveMouseReleased()
		{
			MouseDown = false;
			MouseUp = false;
		}

		/// <summary>
		/// Waits WaitTime while the press lasts, then repeats the release every _repeatHoldTime
		/// seconds until the release, a deactivation or MAXHOLDTIME.
		/// </summary>
		protected virtual IEnumerator RepeatOnMouseHold(float WaitTime)
		{
			float InitialTimer = 0f;
			while (InitialTimer < WaitTime && MouseHeldDown && _isActive)
			{
				yield return new WaitForEndOfFrame();
				InitialTimer += Time.deltaTime;
			}

			float startTime = Time.time;
			while (Time.time - startTime < MAXHOLDTIME && MouseHeldDown && _isActive)
			{
				MouseReleased();
				yield return new WaitForSeconds(_repeatHoldTime);
			}
			_coroutineRunning = false;
		}

		/// <summary>
		/// Clears the press flags and shows the active sprite.
		/// </summary>
		protected void ResetButtonPhase()
		{
			MouseDown = false;
			MouseHeldDown = false;
			MouseUp = false;
			SpriteChangeActive();
		}

		#endregion

		#region Sprites

		public virtual void SpriteChangeActive()
		{
			ShowOnlySprite(_spriteActive);
		}

		public virtual void SpriteChangeInactive()
		{
			ShowOnlySprite(_spriteInactive);
		}

		public virtual void SpriteChangePressed()
		{
			ShowOnlySprite(_spritePressed);
		}

		/// <summary>
		/// Hides the other sprite objects, then shows this one.
		/// </summary>
		void ShowOnlySprite(GameObject shown)
		{
			foreach (GameObject sprite in new GameObject[] { _spriteActive, _spritePressed, _spriteInactive })
			{
				if (sprite != null && sprite != shown)
				{
					sprite.SetActive(false);
				}
			}
			if (shown != null)
			{
				shown.SetActive(true);
			}
		}

		/// <summary>
		/// Dims the sprites; the button stays usable.
		/// </summary>
		protected void FadeOutButton()
		{
			SetSpritesAlpha(FADEDALPHA);
		}

		/// <summary>
		/// Restores the full alpha of the sprites.
		/// </summary>
		protected void FadeInButton()
		{
			SetSpritesAlpha(1f);
		}

		void SetSpritesAlpha(float alpha)
		{
			foreach (GameObject sprite in new GameObject[] { _spriteActive, _spritePressed, _spriteInactive })
			{
				if (sprite == null)
				{
					continue;
				}
				foreach (SpriteRenderer spriteRenderer in sprite.GetComponentsInChildren<SpriteRenderer>(true))
				{
					Color colour = spriteRenderer.color;
					colour.a = alpha;
					spriteRenderer.color = colour;
				}
			}
		}

		#endregion
	}
}
