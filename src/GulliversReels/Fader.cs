/*
 * Shows an overlay by fading the renderer's "_Color" from transparent to _fadedInColor over
 * _fadeTime, or hides it in one step. Both calls first stop any running coroutine, so an
 * unfinished FadeIn cannot overwrite FadeOutInstantly.
 */
using UnityEngine;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Full-screen overlay: fades in to _fadedInColor over _fadeTime, or clears at once.
    /// </summary>
    public class Fader : MonoBehaviour
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Overlay renderer. [REQUIRED]")]
        protected Renderer _renderer;

        [SerializeField]
        [Tooltip("Faded in colour. [Default = (0f, 0f, 0f, 0.5f)]")]
        protected Color _fadedInColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        [Tooltip("Fade time. [Default = 0.3f]")]
        protected float _fadeTime = 0.3f;

        public void FadeIn()
        {
            StopAllCoroutines();
            // The fade always starts from Clear() and not from the current colour, so calling
            // FadeIn during a fade restarts it from transparent.
            StartCoroutine(_renderer.LerpColor("_Color", Clear(), _fadedInColor, _fadeTime));
        }

        public void FadeOutInstantly()
        {
            StopAllCoroutines();
            _renderer.SetColor("_Color", Clear());
        }

        protected Color Clear()
        {
            // Same RGB with alpha 0, so the default (0,0,0,0.5) clears to (0,0,0,0).
            return new Color(_fadedInColor.r, _fadedInColor.g, _fadedInColor.b, 0f);
        }
    }
}
