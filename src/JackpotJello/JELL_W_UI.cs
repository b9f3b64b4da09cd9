/*
 * Shows the wheel stake and counts it up to the win once a winning segment's animation ends. Stake
 * updates from JELL_W_Manager are handled from Awake until OnDestroy, even while the object is
 * disabled, but segment-end events are handled only while it is enabled. A stake update stops any
 * running count-up and makes the stake the starting value for the next one.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_W_UI : MonoBehaviour {

		#region Fields

		#region Serialized Fields

		[SerializeField]
		protected TextMesh _text;

		// size of text when using a single character 
		[SerializeField]
		protected float _baseSize = 0.005f;

		// size of text at minimum size 
		[SerializeField]
		protected float _minSize = 0.0033f;

		// number of characters that will (nearly) fit on the segment, Ie 2,500x = 5 characters 
		[SerializeField]
		protected int _fittingCharacterCount = 6;

		#endregion



		#region Protected Fields

		protected int _lastAmount;
		protected int _newAmount;
		protected float _scale = 0.00055f;
		protected float _tickTime = 0.3f;
		protected IEnumerator _tickLoop;

		#endregion

		#endregion



		#region Methods

		#region Unity Methods

		protected void Awake() {
			JELL_W_Manager.UpdateUI -= HandleUIUpdated;
			JELL_W_Manager.UpdateUI += HandleUIUpdated;

			// The defaults give 0.005 / 6, about 0.00083, for up to six characters.
			_scale = _baseSize / _fittingCharacterCount;
		}

		private void OnEnable() {

			JELL_W_Segment.AnimEneded -= HandleSegmentEnd;
			JELL_W_Segment.AnimEneded += HandleSegmentEnd;

		}

		private void OnDisable() {

			JELL_W_Segment.AnimEneded -= HandleSegmentEnd;

		}

		protected void HandleSegmentEnd(object sender, JELL_W_Event_SegmentAnimEnd evt) {
			_tickLoop = TickUpText();
			_newAmount = JELL_W_Manager.GetWinAmount;
			StartCoroutine(_tickLoop);
		}

		protected IEnumerator TickUpText() {
			float _time = 0f;
			do {
				_time += Time.deltaTime;
				// Lerps from the last stake to the win over _tickTime. With 100 and 500, at 0.15 s
				// of 0.3 s this shows 300.
				_text.text = IG_CreditManager.FormatCurrency(Mathf.FloorToInt(Mathf.Lerp(_lastAmount, _newAmount, (_time / _tickTime))), false);
				yield return new WaitForEndOfFrame();
			} while (_time < _tickTime);
			_text.text = IG_CreditManager.FormatCurrency(_newAmount, false);

			// The final amount stays for a short moment, then the text is cleared.
			yield return new WaitForSeconds(0.05f);
			_text.text = string.Empty;
		}

		protected void HandleUIUpdated(JELL_W_Event_UpdateUI evt) {
			_text.text = IG_CreditManager.FormatCurrency(evt.stake, false);
			
			_lastAmount = evt.stake;
			if (_tickLoop != null) {
				StopCoroutine(_tickLoop);
				_tickLoop = null;
			}

			// Logic for rescaling the text 
			_text.ScaleText(_baseSize, _minSize, _scale, _fittingCharacterCount);
		}

		protected void OnDestroy() {
			JELL_W_Manager.UpdateUI -= HandleUIUpdated;
		}

		#endregion

		#endregion

	}

}
