using UnityEngine;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// Small helpers used across the game's components.
    /// </summary>
    public static class JELL_ExtensionMethods
    {
        /// <summary>
        /// Keeps baseSize while the longest line has no more than fittingCharacterCount characters,
        /// then shrinks by scale per extra character, never below minSize. E.g. base 0.005, scale
        /// 0.00083, fit 6: 7 characters give 0.00417.
        /// </summary>
        public static void ScaleText(this TextMesh text, float baseSize, float minSize, float scale, int fittingCharacterCount)
        {
            int length = 0;
            foreach (string line in text.text.Split('\n'))
            {
                length = Mathf.Max(length, line.Length);
            }

            float size = baseSize - scale * Mathf.Max(0, length - fittingCharacterCount);
            text.characterSize = Mathf.Max(size, minSize);
        }

        /// <summary>
        /// Puts the object on its parent's origin with no local rotation; the scale is kept.
        /// </summary>
        public static void ZeroOffLocal(this GameObject obj)
        {
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
        }

        public static void SetEmissionRate(this ParticleSystem particles, float rate)
        {
            particles.emissionRate = rate;
        }

        public static void SetLocalScale(this GameObject obj, float scale)
        {
            obj.transform.localScale = Vector3.one * scale;
        }
    }
}
