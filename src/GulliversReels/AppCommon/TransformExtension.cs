using System.Collections;
using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Tweens on a Transform, each an IEnumerator to yield or to start as a coroutine. Every tween
    /// ends exactly on its end value. A null curve means linear.
    /// </summary>
    public static class TransformExtension
    {
        public static IEnumerator MoveToPosition(this Transform transform, Vector3 start, Vector3 end, float time, AnimationCurve curve = null)
        {
            float elapsedTime = 0f;

            while (elapsedTime < time)
            {
                transform.position = Vector3.LerpUnclamped(start, end, Evaluate(curve, elapsedTime / time));
                yield return null;
                elapsedTime += Time.deltaTime;
            }

            transform.position = end;
        }

        public static IEnumerator MoveToLocalPosition(this Transform transform, Vector3 start, Vector3 end, float time, AnimationCurve curve = null)
        {
            float elapsedTime = 0f;

            while (elapsedTime < time)
            {
                transform.localPosition = Vector3.LerpUnclamped(start, end, Evaluate(curve, elapsedTime / time));
                yield return null;
                elapsedTime += Time.deltaTime;
            }

            transform.localPosition = end;
        }

        public static IEnumerator ScaleAnimate(this Transform transform, Vector3 start, Vector3 end, float time)
        {
            float elapsedTime = 0f;

            while (elapsedTime < time)
            {
                transform.localScale = Vector3.Lerp(start, end, elapsedTime / time);
                yield return null;
                elapsedTime += Time.deltaTime;
            }

            transform.localScale = end;
        }

        /// <summary>
        /// Scales from start past expanded and back to end. offsetPercent is the share of time
        /// spent growing: 70 with 0.15 s grows for 0.105 s and settles for 0.045 s.
        /// </summary>
        public static IEnumerator PopUpAnimate(this Transform transform, Vector3 start, Vector3 expanded, Vector3 end, float time, float offsetPercent)
        {
            float growTime = time * offsetPercent / CONST.PERCENT_100;

            yield return transform.ScaleAnimate(start, expanded, growTime);
            yield return transform.ScaleAnimate(expanded, end, time - growTime);
        }

        /// <summary>
        /// As PopUpAnimate, holding at expanded for holdSeconds before settling.
        /// </summary>
        public static IEnumerator PopUpAnimateWithHold(this Transform transform, Vector3 start, Vector3 expanded, Vector3 end, float time, float offsetPercent, float holdSeconds)
        {
            float growTime = time * offsetPercent / CONST.PERCENT_100;

            yield return transform.ScaleAnimate(start, expanded, growTime);
            yield return new WaitForSeconds(holdSeconds);
            yield return transform.ScaleAnimate(expanded, end, time - growTime);
        }

        /// <summary>
        /// Turns about z by degrees, at a constant rate, over time seconds.
        /// </summary>
        public static IEnumerator ContantRotateOverTime(this Transform transform, float degrees, float time)
        {
            float elapsedTime = 0f;

            while (elapsedTime < time)
            {
                float step = Mathf.Min(Time.deltaTime, time - elapsedTime);
                transform.Rotate(0f, 0f, degrees * step / time);
                yield return null;
                elapsedTime += Time.deltaTime;
            }
        }

        private static float Evaluate(AnimationCurve curve, float t)
        {
            return curve != null ? curve.Evaluate(t) : t;
        }
    }
}
