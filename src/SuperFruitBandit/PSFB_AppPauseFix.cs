using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
	/// <summary>
	/// Class which purpose is to handle pausing/unpausing issues:
	/// - making sure time scale stays the same before and after pausing
	/// - setting the time scale to minimally possible value (1e-08)
	/// </summary>
	public class PSFB_AppPauseFix : MonoBehaviour
	{
		#region CONSTANTS

		/// <summary>
		/// A tiny positive scale is used instead of zero, so paused time barely advances but the
		/// scale stays above zero.
		/// </summary>
		public const float MINIMAL_SCALE = 1e-08f;

		#endregion
		/// <summary>
		/// -1 means nothing has been stored yet. Restores and the reset in OnDestroy only happen
		/// once a positive scale has been saved.
		/// </summary>
		protected static float _storedTimeScale = -1;
		protected virtual void OnApplicationPaused(bool appPaused)
		{
			if (appPaused)
			{
				_storedTimeScale = Time.timeScale;
				Time.timeScale = MINIMAL_SCALE;
			}
			else if (_storedTimeScale > 0 && Time.timeScale < _storedTimeScale)
			{
				Time.timeScale = _storedTimeScale;
			}
		}

		protected virtual void OnApplicationFocus(bool appFocus)
		{
			if (appFocus)
			{
				if (_storedTimeScale > 0 && Time.timeScale < _storedTimeScale)
				{
					Time.timeScale = _storedTimeScale;
				}
			}
			else
			{
				_storedTimeScale = Time.timeScale;
				Time.timeScale = MINIMAL_SCALE;
			}
		}

		protected virtual void OnDestroy()
		{
			// Resets to normal speed only if this class ever stored a scale.
			if (_storedTimeScale > 0)
			{
				Time.timeScale = 1;
			}
		}
	}
}
