/*
 * Lets one button raise or lower either the loss limit or the win limit on the autospin panel, and
 * lets the panel make it flash. Highlight starts or stops a coroutine that swaps the active and
 * pressed sprites every 0.3 seconds. When the highlight ends, the button fades in or out to match
 * its active flag.
 */
using System.Collections;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	public class IGB_AutospinLimitsButton : IGB_Button 
	{
		public IGB_AutospinPanel _autoPanelScript;
		/// <summary>
		/// True sends presses to the loss limit and false to the win limit; _increase is the
		/// direction passed to the panel.
		/// </summary>
		public bool _lossLimit;
		public bool _increase;

		protected bool _highlight;
		protected Coroutine flashCoroutine;

		protected override void MouseReleased()
		{
			base.MouseReleased ();

			Press();
		}

		protected virtual void Press()
		{
			if (_lossLimit) {
				_autoPanelScript.ChangeLossLimit (_increase);
			} else {
				_autoPanelScript.ChangeWinLimit (_increase);
			}
		}

		public virtual void Highlight(bool highlight)
		{
			if (flashCoroutine != null) {
				StopCoroutine (flashCoroutine);
			}

			_highlight = highlight;
			if (highlight) {
				flashCoroutine = StartCoroutine (Flash ());
			} else {
				if (flashCoroutine != null) {
					StopCoroutine (flashCoroutine);
				}

				if (_isActive) {
					FadeInButton ();
				} else {
					FadeOutButton ();
				}
				SpriteChangeActive ();
			}
		}

		protected virtual IEnumerator Flash(float timer = 0.3f)
		{
			while (_highlight) {
				SpriteChangeActive ();
				yield return new WaitForSeconds (timer);
				// Checked again after the wait, so clearing _highlight skips the pressed sprite at
				// once instead of showing it for one more half-cycle.
				if (_highlight) {
					SpriteChangePressed ();
				}
				yield return new WaitForSeconds (timer);
			}

			SpriteChangeActive ();

			if (_isActive) {
				FadeInButton ();
			} else {
				FadeOutButton ();
			}
		}

		public virtual void ButtonActive(bool active)
		{
			if(active) {
				ActivateButton();
			} else {
				DeactivateButton();
			}
		}
	}
}
