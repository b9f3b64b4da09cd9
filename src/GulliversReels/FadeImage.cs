/*
 * Fades the renderer's "_Color" between a transparent copy of _displayColor and _displayColor
 * itself by running LerpColor as a coroutine. Each call first stops any running coroutine, so the
 * latest FadeIn or FadeOut is the only one that runs.
 */
using UnityEngine;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Fades a background image between clear and _displayColor.
    /// </summary>
    public class FadeImage : MonoBehaviour
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Image renderer. [REQUIRED]")]
        protected Renderer _renderer;

        [SerializeField]
        [Tooltip("Displayed colour.")]
        protected Color _displayColor = Color.white;

        public void FadeIn(float time)
        {
            StopAllCoroutines();
            StartCoroutine(_renderer.LerpColor("_Color", Clear(), _displayColor, time));
        }

        public void FadeOut(float time)
        {
            StopAllCoroutines();
            StartCoroutine(_renderer.LerpColor("_Color", _displayColor, Clear(), time));
        }

        protected Color Clear()
        {
            // Keeps the RGB of _displayColor and sets alpha to 0, so only transparency changes:
            // white (1,1,1,1) fades from (1,1,1,0).
            return new Color(_displayColor.r, _displayColor.g, _displayColor.b, 0f);
        }
    }
}
