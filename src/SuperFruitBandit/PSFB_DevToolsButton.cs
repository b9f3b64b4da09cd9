using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// PSFB Dev tools button.
	/// </summary>
	[RequireComponent(typeof(TextMesh))]

	public class PSFB_DevToolsButton : IGB_Button
	{
		#region FIELDS

		// Is true when dev tools obects are active
		bool _enabled = false;
		[SerializeField]
		Transform _developerTools;
		[SerializeField]
		GameObject _devToolsParent;
		[SerializeField]
		// Black background object used for visual feedback of if dev tools is on or off
		SpriteRenderer _buttonBackground;

		// Text of what toggled state the dev tools are currently in (is ON/OFF)
		TextMesh _textMesh;

		// PSFB translucent debug colours
		Color _translucentWhite = new Color(1f, 1f, 1f, 0.15f);
		Color _translucentBlack = new Color(0f, 0f, 0f, 0.15f);

		#endregion

		#region METHODS

		#region ON AWAKE

		/// <summary>
		/// Init this class.
		/// </summary>
		protected override void Awake()
		{
			// base.Awake runs even when the object is about to be destroyed.
			base.Awake();

			// Deletes itself if not in testing mode
			// Checks if testing mode is enabled and in game
			if (!LORVARENGameAttributes.isTestingMode || !IG_MainGame.DemoMode)
			{
				// Destroys both this script and the dev tools graphic itself if testing mode is not active
				Destroy(_devToolsParent);
				Destroy(gameObject);
			}
			else
			{
				// Switches on toggle boolean and dev tools as active (thus negating on and off)
				_enabled = true;
				_developerTools.gameObject.SetActive(true);

				// Get Text Component
				_textMesh = GetComponent<TextMesh>();
			}
		}

		#endregion
		#region INPUT REACTION

		protected override void MousePressed()
		{
			base.MousePressed();
			// Toggles enabled and shows When enabled is switched
			_enabled = !_enabled;
			_developerTools.gameObject.SetActive(_enabled);
			// The label names what the next press will do: it reads OFF while the tools are shown.
			_textMesh.text = "DEV\nTOOLS\n" + (_enabled ? "OFF" : "ON");
			_textMesh.color = _enabled ? Color.black : _translucentBlack;
			// Sets button background as a visual indicator if dev tools are off
			_buttonBackground.color = _enabled ? Color.white : _translucentWhite;
		}
		#endregion
		#endregion
	}
}
