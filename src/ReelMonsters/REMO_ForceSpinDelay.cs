/*
 * Testing control that steps the reel set's forced spin delay through 0, 4, 8 and 10 seconds on
 * each release and shows it as "Delay: " text. Outside demo testing mode it removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_ForceSpinDelay : IGB_Button
	{
		public enum SpinDelay
		{
			None,
			FourSeconds,
			EightSeconds,
			TenSeconds
		}

		private SpinDelay _spinDelay;
		[SerializeField]
		private REMO_ReelSet _reelSet;
		[SerializeField]
		private TextMesh _forceText;

		protected override void Awake ()
		{
			// Unless both demo mode and testing mode are on, the object is destroyed; base Awake
			// still runs because Destroy takes effect later in the frame.
			if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
			{
				Destroy (this.gameObject);
			}

			base.Awake ();
		}

		protected override void MouseReleased ()
		{
			base.MouseReleased ();
			// TenSeconds wraps to None and a zero delay; otherwise the enum steps once, e.g. None
			// to FourSeconds and 4f.
			if (_spinDelay == SpinDelay.TenSeconds)
			{
				_spinDelay = SpinDelay.None;
				_reelSet.spinDelayValue = 0f;
				_forceText.text = "Delay: " + _reelSet.spinDelayValue;
			}
			else
			{
				_spinDelay++;
				switch (_spinDelay)
				{
					case SpinDelay.FourSeconds:
						_reelSet.spinDelayValue = 4f;
						_forceText.text = "Delay: " + _reelSet.spinDelayValue;
						break;
					case SpinDelay.EightSeconds:
						_reelSet.spinDelayValue = 8f;
						_forceText.text = "Delay: " + _reelSet.spinDelayValue;
						break;
					case SpinDelay.TenSeconds:
						_reelSet.spinDelayValue = 10f;
						_forceText.text = "Delay: " + _reelSet.spinDelayValue;
						break;
				}
			}
		}
	}
}
