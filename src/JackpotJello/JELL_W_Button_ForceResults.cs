/*
 * A test-only button that picks a forced wheel result for the demo server. Left click steps
 * forward and right click steps back through -1 (no force) to 7, wrapping at each end, and the
 * label shows the matching colour name.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
	public class JELL_W_Button_ForceResults : IGB_Button
	{
		#region Protected Constants
		protected const int MAX_WHEEL_INDEX = 7;
		#endregion

		#region Inspector Variables
		[SerializeField] protected TextMesh[] _textMesh;
		#endregion

		#region Protected Variables
		protected int _forceAmount;

		/// <summary>
		/// One name for each wheel index from 0 to 7, matching MAX_WHEEL_INDEX.
		/// </summary>
		protected string[] _forceNames = new string[8] { "Pink", "Orange", "Pink", "Green", "Yellow", "Green", "Yellow", "Green" };
		#endregion

		#region Unity Functions
		protected override void Awake()
		{
			// The button is kept only when demo mode and testing mode are both on.
			if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode) {
				Destroy(gameObject);
			}

			base.Awake();
		}

		protected override void OnEnable()
		{
			_forceAmount = -1;
			UpdateLabel();

			base.OnEnable();
		}
		#endregion

		#region Protected Functions
		protected virtual void UpdateLabel()
		{
            // Every label change also pushes the value to the demo server, so the next demo spin
            // uses it.
            JELL_W_DemoServer.ForceDieResult(_forceAmount);

			for (int i = 0; i < _textMesh.Length; i++) {
				_textMesh[i].text = "Force\n" + (_forceAmount == -1 ? "None" : _forceNames[_forceAmount]);
			}
		}

		protected void OnMouseOver()
		{
			if (Input.GetMouseButtonUp(0)) {
				_forceAmount++;
				// Example: 7 plus one gives 8, which wraps to -1.
				_forceAmount = _forceAmount > MAX_WHEEL_INDEX ? -1 : _forceAmount;

				UpdateLabel();
			}

			if (Input.GetMouseButtonUp(1)) {
				_forceAmount--;
				_forceAmount = _forceAmount < -1 ? MAX_WHEEL_INDEX : _forceAmount;

				UpdateLabel();
			}
		}
		#endregion
	}
}
