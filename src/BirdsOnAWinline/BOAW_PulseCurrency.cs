using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    /// <summary>
    /// A TextMesh that shows an amount as money, or as a multiplier such as "X8". A pulsed update
    /// counts up from the shown amount while the text swells and settles back; otherwise the
    /// amount is shown at once.
    /// </summary>
    public class BOAW_PulseCurrency : MonoBehaviour
    {
        private const string X_TEXT = "X";

        [SerializeField] private TextMesh _text = null;
        [SerializeField] private bool _isMultiplier = false;
        [SerializeField] private float _pulseTime = 0.5f;
        [SerializeField] private float _pulseScale = 1.2f;

        private int _shownAmount;
        private Vector3 _startScale;
        private Coroutine _pulse;

        private void Awake()
        {
            _startScale = transform.localScale;
        }

        public void UpdateAmount(int amount, bool pulse)
        {
            if (_pulse != null)
            {
                StopCoroutine(_pulse);
                _pulse = null;
                transform.localScale = _startScale;
            }

            if (pulse)
            {
                _pulse = StartCoroutine(Pulse(_shownAmount, amount));
            }
            else
            {
                ShowAmount(amount);
            }
        }

        private IEnumerator Pulse(int from, int to)
        {
            float time = 0;
            while (time < _pulseTime)
            {
                time += Time.deltaTime;
                float normalizedTime = Mathf.Clamp01(time / _pulseTime);
                ShowAmount((int)Mathf.Lerp(from, to, normalizedTime));
                // Swells to _pulseScale halfway through and is back to its size at the end.
                transform.localScale = _startScale * (1f + (_pulseScale - 1f) * Mathf.Sin(normalizedTime * Mathf.PI));
                yield return null;
            }

            transform.localScale = _startScale;
            ShowAmount(to);
            _pulse = null;
        }

        private void ShowAmount(int amount)
        {
            _shownAmount = amount;
            _text.text = _isMultiplier ? X_TEXT + amount : IG_CreditManager.FormatCurrency(amount, false);
        }
    }
}
