/*
 * Drives the autospin button's close-sprite swap and idle flashing. In the autoplay panel state,
 * the close and close-pressed renderers show the close sprites. In other states they go back to
 * the sprites they held when Awake ran. Idle-animation events from IGB_IdleManager turn the
 * FlashingButton on, but only when the player can afford to play. An idle end turns it off and
 * resets it.
 */
using UnityEngine;

using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
	public class AutospinPanelButton : IGB_AutospinPanelButton
	{
		#region Attributes
		[Space(20f)]
		[SerializeField]
		[Tooltip("Active sprite flash script.")]
		protected FlashingButton _flashingButton;

		[SerializeField]
		[Tooltip("Close sprite.")]
		protected Sprite _closeSprite;
		[SerializeField]
		[Tooltip("Close renderer.")]
		protected SpriteRenderer _closeRenderer;
		[SerializeField]
		[Tooltip("Close pressed sprite.")]
		protected Sprite _closePressedSprite;
		[Tooltip("Close pressed renderer.")]
		[SerializeField]
		protected SpriteRenderer _closePressedRenderer;

		protected Sprite _defaultAutospinSprite;
		protected Sprite _defaultPressedSprite;
		#endregion


		#region MonoBehaviour Functions
		/// <summary>
		/// The defaults are captured before any state change can replace the sprites, and the flash
		/// starts off.
		/// </summary>
		protected override void Awake()
		{
			// initialise
			_defaultAutospinSprite = _closeRenderer.sprite;
			_defaultPressedSprite = _closePressedRenderer.sprite;

			_flashingButton.enabled = false;

			// detach delegates
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;

			IGB_IdleManager.OnIdleAnimationEvent -= HandleOnIdleAnimationEvent;
			IGB_IdleManager.OnIdleAnimationEnd -= HandleOnIdleAnimationEnd;

			// attach delegates
			IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;

			IGB_IdleManager.OnIdleAnimationEvent += HandleOnIdleAnimationEvent;
			IGB_IdleManager.OnIdleAnimationEnd += HandleOnIdleAnimationEnd;

			// awake
			base.Awake();
		}

		protected override void OnDestroy()
		{
			// detach delegates
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;

			IGB_IdleManager.OnIdleAnimationEvent -= HandleOnIdleAnimationEvent;
			IGB_IdleManager.OnIdleAnimationEnd -= HandleOnIdleAnimationEnd;

			// destroy
			base.OnDestroy();
		}
		#endregion


		#region Handle Functions
		protected virtual void HandleCurrentStateHasChanged(object sender, IG_Event_CurrentStateChangedEventArgs args)
		{
			// handle sprite change
			if (IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL)
			{
				_closeRenderer.sprite = _closeSprite;
				_closePressedRenderer.sprite = _closePressedSprite;
			}
			else
			{
				_closeRenderer.sprite = _defaultAutospinSprite;
				_closePressedRenderer.sprite = _defaultPressedSprite;
			}
		}

		protected virtual void HandleOnIdleAnimationEvent(IG_Event_IdleAnimationEvent args)
		{
			// Flashing requires a credit of at least 100 that also covers the total bet, or any
			// free spins. With a credit of 150 and a total bet of 200, the button stays still
			// unless free spins remain.
			if ((IG_CreditManager.Credit >= 100 && IG_CreditManager.Credit >= IG_BetManager.TotalBet) || IG_FreeSpinManager.FreeSpins > 0)
			{
				_flashingButton.enabled = true;
			}
		}

		protected virtual void HandleOnIdleAnimationEnd(IG_Event_IdleAnimationEvent args)
		{
			_flashingButton.enabled = false;
			// Reset is called after disabling, so the next idle event starts the flash from its
			// initial state.
			_flashingButton.Reset();
		}
		#endregion
	}
}
