using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// IGB_FlashDepositButton.cs
	/// Toggles forcing the quick deposit highlight for testing.
	/// </summary>
	public class IGB_FlashDepositButton : IGB_Button
	{
		#region Members

		[SerializeField] protected TextMesh[] _textMesh;			///< We need to update the label with text
		protected bool _isForcing = false;							///< Tells us whether or not we're forcing the deposit highlight
		[SerializeField] protected IGB_QuickDepositButton _quickDepositButton;			///< Quick Deposit button
		#endregion

		#region Unity Methods

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			// Unlike the other test buttons, base.Awake runs before the destroy check.
			if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
			{
				Destroy(gameObject);
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// On mouse released
		/// </summary>
		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			// Each press flips the forced state. The labels and the quick deposit sprite both
			// follow it.
			_isForcing = !_isForcing;
			string displayText = _isForcing ? "<color=blue>Force\nDeposit\nCRM</color>" : "Force\nQD";
			for (int i = 0; i < _textMesh.Length; i++)
			{
				_textMesh[i].text = displayText;
			}

			if (_isForcing)
			{
				// Only the sprite is changed, so a later CheckHighlight on the quick deposit
				// button can override it.
				_quickDepositButton.SpriteChangeHighlight();
			}
			else
			{
				_quickDepositButton.SpriteChangeActive();
			}
		}
		#endregion
	}
}
