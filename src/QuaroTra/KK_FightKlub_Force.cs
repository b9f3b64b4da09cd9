/*
 * Test button that cycles a force setting through None, Loss and Win. Releasing the left mouse
 * button over it steps forward and the right steps back, both wrapping round. Each change updates
 * the label and writes the index to KK_FightKlub.ForceValue.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.QuaroTra
{
	public class KK_FightKlub_Force : IGB_Button
	{
		[SerializeField]
		protected TextMesh _textMesh;

		/// <summary>
		/// 0 is None, 1 Loss, 2 Win. It starts at 0 but reaches ForceValue only after the first
		/// click.
		/// </summary>
		protected int _activeIndex;

		protected string[] _forceText = { "None", "Loss", "Win" };

		protected override void Awake()
		{
			// Debug only - removed unless in demo testing mode
			if(!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
			{
				Destroy(gameObject);
			}
			base.Awake();
		}

		protected void OnMouseOver()
		{
			if(Input.GetMouseButtonUp(0))
			{
				_activeIndex++;
				if(_activeIndex == _forceText.Length)
				{
					_activeIndex = 0;
				}

				UpdateLabel();
			}
			if(Input.GetMouseButtonUp(1))
			{
				_activeIndex--;
				if(_activeIndex == -1)
				{
					_activeIndex = _forceText.Length - 1;
				}

				UpdateLabel();
			}
		}

		protected virtual void UpdateLabel()
		{
			_textMesh.text = "Force\n" + _forceText[_activeIndex];
			KK_FightKlub.ForceValue = _activeIndex;
		}
	}
} // namespace LordeLix.QuaroTra
