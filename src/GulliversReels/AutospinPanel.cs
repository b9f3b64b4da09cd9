/*
 * Extends the base autospin panel with a slide and fade, open and close sounds, staggered button
 * reveals and a repeating attract flash. OpenPanel activates the panel and starts the movement,
 * with PanelOpenComplete as its completion callback. PanelOpenButtonStates then starts the two
 * coroutines, but only in the autoplay panel state and only when no reveal is already running.
 * ClosePanel stops the attract loop and plays the close sound if the panel was open. It then
 * slides out, and the work finishes in SetUpCloseComplete, which hides every button and calls the
 * base close.
 */
using System.Collections;
using UnityEngine;

using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
	public class AutospinPanel : IGB_AutospinPanel
	{
		#region Attributes
		[Header(" -- EXTRA CONFIG -- ")]
		[Tooltip("Panel movement script. [REQUIRED]")]
		[SerializeField]
		protected PanelMovement _panelMovement;

		[SerializeField]
		[Tooltip("Panel fade script.")]
		protected FadeImage _fadeImage;

		[Tooltip("Amount buttons. (Used due to base class protection levels.)")]
		[SerializeField]
		protected AutospinAmountButton[] _buttonGameObjects;

		/// <summary>
		/// Both fields keep the running enumerators so that close can stop them, and null means not
		/// running.
		/// </summary>
		protected IEnumerator _displayCoroutine;
		protected IEnumerator _attractCoroutine;

		protected Vector3 _endPosition;

		protected Function _openDlg;
		protected Function _closeDlg;

		protected bool _opened;

		[SerializeField]
		protected AudioClip _openSound;
		[SerializeField]
		protected AudioClip _closeSound;

		[SerializeField]
		[Tooltip("Button display delay. [Default = 0.05f]")]
		protected float _buttonDisplayDelay = 0.05f;

		[Tooltip("Button flash interval. [Default = 4f]")]
		[SerializeField]
		protected float _buttonFlashInterval = 4.0f;
		#endregion


		#region MonoBehaviour Functions
		/// <summary>
		/// The delegates must exist before base.Start, in case the base opens the panel during
		/// start-up.
		/// </summary>
		protected override void Start()
		{
			// initialise
			_openDlg = new Function(PanelOpenComplete);
			_closeDlg = new Function(SetUpCloseComplete);

			// start
			base.Start();
		}
		#endregion


		#region IGB_AutospinPanel Functions
		protected override void PanelOpenButtonStates()
		{
			base.PanelOpenButtonStates();

			// chain display
			if (_displayCoroutine == null && IG_MainGame.GetCurrentState() == GameState.AUTOPLAY_PANEL)
			{
				// initialise coroutines
				_displayCoroutine = ChainDisplayButtons();
				_attractCoroutine = AttractButtons();

				// start coroutines
				StartCoroutine(_displayCoroutine);
				StartCoroutine(_attractCoroutine);
			}
		}

		public override void OpenPanel()
		{
			if (!(_autoPlayPanel.activeSelf))
			{
				_autoPlayPanel.SetActive(true);
			}

			_panelMovement.Display(_openDlg);
			_fadeImage.FadeIn(_panelMovement._movementTime);

			_opened = true;
			IGB_SoundManager.PlaySFX(_openSound, 0f, -1f, null);
		}

		/// <summary>
		/// The attract loop stops at once. The reveal chain is left to SetUpCloseComplete, after
		/// the slide-out finishes.
		/// </summary>
		public override void ClosePanel(bool hideCount)
		{
			// stop coroutines
			if (_attractCoroutine != null)
			{
				StopCoroutine(_attractCoroutine);
				_attractCoroutine = null;
			}

			// close sound
			if (_opened)
				IGB_SoundManager.PlaySFX(_closeSound, 0f, -1f, null);

			_opened = false;

			_panelMovement.Hide(_closeDlg);
			_fadeImage.FadeOut(_panelMovement._movementTime);
		}

		/// <summary>
		/// Runs as the hide movement's completion callback. It resets the buttons to inactive so
		/// that the next open reveals them again one by one.
		/// </summary>
		protected virtual void SetUpCloseComplete()
		{
			// stop coroutines
			if (_displayCoroutine != null)
			{
				StopCoroutine(_displayCoroutine);
				_displayCoroutine = null;
			}

			for (int i = 0; i < _buttonGameObjects.Length; i++)
				_buttonGameObjects[i].gameObject.SetActive(false);

			// close
			base.ClosePanel(false);
		}
		#endregion


		#region Chained Animation Functions
		/// <summary>
		/// Reveals the buttons in array order, one every _buttonDisplayDelay. With 4 buttons and a
		/// 0.05 s delay, the last one appears at 0.15 s. The field is cleared at the end so that a
		/// later open can start a new chain.
		/// </summary>
		protected virtual IEnumerator ChainDisplayButtons()
		{
			for (int i = 0; i < _buttonGameObjects.Length; i++)
			{
				_buttonGameObjects[i].gameObject.SetActive(true);

				yield return new WaitForSeconds(_buttonDisplayDelay);
			}
			_displayCoroutine = null;
		}

		/// <summary>
		/// Every _buttonFlashInterval seconds, this flashes each button that is not highlighted,
		/// one after another.
		/// </summary>
		protected virtual IEnumerator AttractButtons()
		{
			yield return new WaitForSeconds(_buttonFlashInterval);

			for (int i = 0; i < _buttonGameObjects.Length; i++)
			{
				// change sprites
				if (_buttonGameObjects[i].GetCurrentState() != AutospinAmountButton.State.Highlight)
				{
					_buttonGameObjects[i].SpriteChangeAttract();
					yield return new WaitForSeconds(_buttonDisplayDelay);
				}
			}
			// Restarts itself and stores the new enumerator, so ClosePanel's StopCoroutine always
			// targets the loop that is currently live.
			_attractCoroutine = AttractButtons();
			StartCoroutine(_attractCoroutine);
		}
		#endregion
	}
}
