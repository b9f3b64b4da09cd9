/*
 * Flashes a sprite's alpha back and forth for _flashingDuration seconds after it is enabled. It
 * then deactivates its own GameObject, which leaves the sprite fully transparent.
 */
using UnityEngine;
using System.Collections;

namespace LordeLix.QuaroTra
{
	/// <summary>
	/// Winning flash.
	/// Show a flashing win on the given SpriteRenderer.
	/// </summary>
	public class WinningFlash : MonoBehaviour 
	{
		[SerializeField]
		private SpriteRenderer _flashingSprite;
		[SerializeField]
		private float _speed;

		Color _noAlpha = new Color(1, 1, 1, 0);

		[SerializeField]
		private float _flashingDuration = 3f;

		private void Awake()
		{
			// Falls back to the SpriteRenderer on this object when none is assigned.
			if(_flashingSprite == null)
			{
				_flashingSprite = GetComponent<SpriteRenderer>();
			}
			_flashingSprite.color = _noAlpha;
		}

		private void OnEnable()
		{
			StartCoroutine(TurnOffAfterDelay());
		}

		private void Update()
		{
			// Alpha rises from 0 to 1 and back every 2/_speed seconds. It is driven by global
			// time, so it does not restart from zero on enable.
			_flashingSprite.color = new Color(1, 1, 1, Mathf.PingPong(Time.time*_speed, 1));
		}

		private IEnumerator TurnOffAfterDelay()
		{
			yield return new WaitForSeconds(_flashingDuration);
			gameObject.SetActive(false);
		}

		private void OnDisable()
		{
			_flashingSprite.color = _noAlpha;
		}
	}
} // namespace LordeLix.QuaroTra
