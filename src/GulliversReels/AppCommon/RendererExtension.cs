using System.Collections;
using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Colour tweens on a Renderer, through its property block so a shared material is untouched.
    /// </summary>
    public static class RendererExtension
    {
        public static IEnumerator LerpColor(this Renderer renderer, string property, Color start, Color end, float time)
        {
            float elapsedTime = 0f;

            while (elapsedTime < time)
            {
                SetColor(renderer, property, Color.Lerp(start, end, elapsedTime / time));
                yield return null;
                elapsedTime += Time.deltaTime;
            }

            SetColor(renderer, property, end);
        }

        /// <summary>
        /// Writes one colour into the renderer's property block.
        /// </summary>
        public static void SetColor(this Renderer renderer, string property, Color color)
        {
            var propertyBlock = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor(property, color);
            renderer.SetPropertyBlock(propertyBlock);
        }
    }
}
