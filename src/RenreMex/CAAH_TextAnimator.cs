/*
 * Counts a multiplier label and a win label up to new values over a set duration, while the
 * multiplier text swells along an animation curve. At the end it writes the exact final values and
 * resets the scale. The sound object is switched on when counting starts.
 */
using LordeLix.IGCommon_2_48;
using System.Collections;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_TextAnimator : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        AnimationCurve _animationCurve;
        [SerializeField]
        TextMesh _multiplierTextMesh;
        [SerializeField]
        TextMesh _currentWinTextMesh;
        [SerializeField]
        float _duration;
        [SerializeField]
        GameObject _soundToPlay;
        int _multiplierValue;
        int _currentWinValue;

        #endregion Variables


        #region Properties

        public float duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        #endregion Properties


        public void StartAnimatingTextToValue(int currentMultiplier, int currentWinValue, int multiplier)
        {
            _soundToPlay.SetActive(true);
            IG_MainGame.RemoteStartCoroutine(InterpolateValue(currentMultiplier, currentWinValue, multiplier));

            IG_MainGame.RemoteStopCoroutine(InterpolateValue(currentMultiplier, currentWinValue, multiplier));
        }

        IEnumerator InterpolateValue(int currentMultiplier, int currentWinValue, int multiplier)
        {

            int multStart = currentMultiplier;
            int winStart = currentWinValue;
            int multTarget = multiplier;
            // The win target is the new multiplier times the current bet. The currentWinValue
            // argument only sets where the count starts. Example: multiplier 5 and bet 20 give a
            // target of 100.
            int winTarget = multiplier * IG_BetManager.CurrentBet;
            byte arbitaryAmountToMakeLerpHappenFaster = 2;
            float yScaleOffset = 1.5f;
            string tempWinText = string.Empty;

            // i runs from 0 to 1 over _duration seconds, but the text lerps use 2·i, which
            // Mathf.Lerp clamps. The numbers therefore reach their targets at half the duration,
            // while the scale curve uses the full span. Example: with a duration of 2 s, the
            // numbers settle at 1 s.
            for (float i = 0; i < 1; i += Time.deltaTime / _duration)
            {
                int tempMult = Mathf.RoundToInt(Mathf.Lerp(multStart, multTarget, i * arbitaryAmountToMakeLerpHappenFaster));
                int tempWin = Mathf.RoundToInt(Mathf.Lerp(winStart, winTarget, i * arbitaryAmountToMakeLerpHappenFaster));

                _multiplierTextMesh.text =  "x" + tempMult.ToString();
                _currentWinTextMesh.text = IG_CreditManager.FormatCurrency(tempWin);

                _multiplierTextMesh.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * yScaleOffset, _animationCurve.Evaluate(i));
                yield return null;
			}

			_multiplierValue = multTarget;
            _currentWinValue = winTarget;
			_multiplierTextMesh.text = "x" + _multiplierValue.ToString();
            _currentWinTextMesh.text = IG_CreditManager.FormatCurrency(_currentWinValue);

            _multiplierTextMesh.transform.localScale = Vector3.one;
        }
    }
}
