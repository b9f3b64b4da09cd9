/*
 * Drops Time.timeScale to a near-zero value when the app pauses or loses focus, and restores the
 * saved scale when it returns. The saved value is static, so every instance shares it.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_AppPauseFix : MonoBehaviour
	{
		public const float MINIMAL_SCALE = 0.00000001f;
		/// <summary>
		/// -1 means no scale has been stored yet, so the restore branches and OnDestroy do nothing
		/// until a pause or focus loss.
		/// </summary>
		protected static float _storedTimeScale = -1f;

		protected virtual void OnApplicationPaused (bool appPaused)
		{
			if (appPaused) {
				_storedTimeScale = Time.timeScale;
				Time.timeScale = MINIMAL_SCALE;
			} else if (_storedTimeScale > 0f && Time.timeScale < _storedTimeScale) {
				Time.timeScale = _storedTimeScale;
			}
		}

		protected virtual void OnApplicationFocus (bool appFocus)
		{
			if (appFocus) {
				if (_storedTimeScale > 0f && Time.timeScale < _storedTimeScale) {
					Time.timeScale = _storedTimeScale;
				}
			} else {
				_storedTimeScale = Time.timeScale;
				Time.timeScale = MINIMAL_SCALE;
			}
		}

		protected virtual void OnDestroy ()
		{
			if (_storedTimeScale > 0f) {
				Time.timeScale = 1f;
			}
		}
	}
}
