using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// A TextMesh that counts up to each new value, shown as currency or as the prefix and the
    /// number (e.g. "X12").
    /// </summary>
    public class LUPO_LerpTextValue : MonoBehaviour
    {
        [SerializeField]
        private TextMesh _textMesh;

        [SerializeField]
        private bool _isCurrency = true;

        [SerializeField]
        private string _prefix = "X";

        [SerializeField]
        private float _lerpTime = 1f;

        private int _startValue;
        private int _targetValue;
        private float _timer;

        private void Awake()
        {
            if (_textMesh == null)
            {
                _textMesh = GetComponent<TextMesh>();
            }

            // Update runs only while the value counts up.
            enabled = false;
        }

        /// <summary>
        /// Shows the value at once.
        /// </summary>
        public void ResetValues(int value)
        {
            enabled = false;
            _startValue = value;
            _targetValue = value;
            ShowValue(value);
        }

        /// <summary>
        /// Counts up from the value shown to the new one over _lerpTime.
        /// </summary>
        public void SetNewValue(int value)
        {
            _startValue = _targetValue;
            _targetValue = value;
            _timer = 0f;
            enabled = true;
        }

        private void Update()
        {
            _timer += Time.deltaTime;
            float t = Mathf.Clamp01(_timer / _lerpTime);
            ShowValue((int)Mathf.Lerp(_startValue, _targetValue, t));

            if (t >= 1f)
            {
                enabled = false;
            }
        }

        private void ShowValue(int value)
        {
            _textMesh.text = _isCurrency ? IG_CreditManager.FormatCurrency(value, false) : _prefix + value;
        }
    }
}
