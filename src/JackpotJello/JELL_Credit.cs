/*
 * Shows the credit. After each credit update, spin start request and QD credit update, it rescales
 * the text mesh with ScaleText, always once the base handler has run.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;
using IG_QD = LordeLix.IGCommon_2_48.IG_QD;

namespace LordeLix.JackpotJello
{
	public class JELL_Credit : IGB_CreditLabel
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
			// The per-character scale is base size over character count. The defaults give 0.005 /
			// 6 ≈ 0.00083, which replaces the 0.00055 initializer.
			_scale = _baseSize / _fittingCharacterCount;
		}
		

		protected override void HandleCreditUpdated (object sender, IG_Event_CreditUpdated evt)
		{
			// The base handler runs first, so ScaleText acts on the text mesh as the base update
			// left it.
			base.HandleCreditUpdated (sender, evt);
			JELL_ExtensionMethods.ScaleText(CreditLabelTextMesh, _baseSize, _minSize, _scale, _fittingCharacterCount );
		}
		
		protected override void HandleRequestStartSpin(object sender, IG_Event_ReelStartSpinArgs evt)
		{
			base.HandleRequestStartSpin (sender, evt);
			// Spin start requests refit the label in the same way as credit updates.
			JELL_ExtensionMethods.ScaleText(CreditLabelTextMesh, _baseSize, _minSize, _scale, _fittingCharacterCount );
		}
		protected override void HandleQDCreditUpdated(object sender, IG_QD.Event_CreditUpdated evt)
		{
			base.HandleQDCreditUpdated (sender, evt);
			JELL_ExtensionMethods.ScaleText(CreditLabelTextMesh, _baseSize, _minSize, _scale, _fittingCharacterCount );
		}
	}
}
