/*
 * Shows the current bet. After the base class handles each bet update, it rescales the text mesh
 * with ScaleText using the configured base size, minimum size and character count.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    public class JELL_Bet : IGB_CurrentBetLabel
	{
		//adjustable font scales
		[SerializeField]
		protected float _baseSize = 0.005f;
		[SerializeField]
		protected float _minSize = 0.0033f;
		protected float _scale = 0.00055f;
		[SerializeField]
		protected int _fittingCharacterCount = 6;
		
		protected void Start()
		{
			// The per-character scale is the base size divided by the character count. With the
			// defaults, 0.005 / 6 ≈ 0.00083, which replaces the 0.00055 initializer.
			_scale = _baseSize / _fittingCharacterCount;
		}
		
		protected override void HandleBetUpdated(object sender, IG_Event_BetUpdatedEventArgs evt)
		{
			base.HandleBetUpdated(sender, evt);
			JELL_ExtensionMethods.ScaleText(CurrentBetValueTextMesh, _baseSize, _minSize, _scale, _fittingCharacterCount );
		}
		
	}
}
