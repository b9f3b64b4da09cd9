/*
 * Adds sounds and autoplay handling to the spin button's release. In the autoplay panel and in all
 * other states except autoplay, the base release runs first and a spin sound is picked at random.
 * During autoplay a press ends autospin without the base release, and the button is shown active
 * only if credit covers the total bet and the reels are not spinning.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
	public class SpinButton : IGB_SpinButtonSprites
	{
		[SerializeField] private AudioClip[] _spinSounds;

		protected override void MouseReleased()
		{
			switch (IG_MainGame.GetCurrentState())
			{
				case GameState.AUTOPLAY_PANEL:
					base.MouseReleased();

					if (IG_AutospinManager.AutospinActive)
					{
						IGB_SoundManager.PlaySFX(_spinSounds[IG_Random.RandomRangeInt(0, _spinSounds.Length)]);
					}
					else
					{
						IGB_SoundManager.PlaySFX(_soundReleased);
					}

					break;
				case GameState.AUTOPLAY:
					IG_AutospinManager.EndAutospin();

					if (IG_BetManager.TotalBet <= IG_CreditManager.Credit &&
						 !IG_MainGame.IsStateActive(GameState.SPINNING_REELS))
					{
						SpriteChangeActive();
					}
					else
					{
						SpriteChangeInactive();
					}

					MouseUp = false;
					MouseDown = false;

					IGB_SoundManager.PlaySFX(_soundReleased);

					break;
				default:
					base.MouseReleased();
					IGB_SoundManager.PlaySFX(_spinSounds[IG_Random.RandomRangeInt(0, _spinSounds.Length)], 0f, -1f, null);

					break;
			}
		}
	}
}
