/*
 * A test-only button that cycles a forced gamble outcome, passes each new state to the gamble
 * object and shows it on every assigned label.
 */
namespace LordeLix.SuperFruitBandit
{
	using UnityEngine;
	using LordeLix.IGCommon_2_48;

	public class PSFB_ForceGamble : IGB_Button
	{
		[SerializeField]
		private PSFB_Gamble		_gamble;
		[SerializeField]
		private TextMesh[]		_texts;

		private static PSFB_ForceGamble	_forceGamble;

		private GambleForceState		_forceState;

		protected override void Awake()
		{
			// The object survives only when testing mode and demo mode are both on. Otherwise it
			// is destroyed and setup is skipped.
			if(!LORVARENGameAttributes.isTestingMode || !IG_MainGame.DemoMode)
			{
				GameObject.Destroy(this.gameObject);
				return;
			}

			base.Awake();

			_forceGamble	= this;
			_forceState		= GambleForceState.None;

			UpdateText();
		}

		protected override void MouseReleased()
		{
			base.MouseReleased();

			if(_forceState == GambleForceState.Bob)
			{
				_forceState	= GambleForceState.None;
			}
			else
			{
				// Moves to the next enum value; the branch above wraps from Bob back to None.
				_forceState	= _forceState + 1;
			}

			_gamble.SetForce(_forceState);
			UpdateText();
		}

		private void UpdateText()
		{
			string newText	= string.Empty;

			switch(_forceState)
			{
				case GambleForceState.None:
					newText	= "No\nForce";
					break;
				case GambleForceState.Win:
					newText	=  "Force\nWin";
					break;
				case GambleForceState.Lose:
					newText	= "Force\nLose";
					break;
				case GambleForceState.Bob:
					newText	= "Force\n50/50";
					break;
			}

			foreach(var text in _texts)
			{
				text.text = newText;
			}
		}
	}
}
