/*
 * Fades in the highlight at the position the bird moves to and fades out the one lit before. The
 * highlights are the child SpriteRenderers, indexed by the position the bird reports. Each fade
 * runs as its own coroutine, so a fade-out and a fade-in can overlap.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2Highlights : MonoBehaviour 
	{
        #region Variables

        [SerializeField] private float _fadeInSpeed = 0.1f;
        [SerializeField] private float _fadeOutSpeed = 0.2f;

        private SpriteRenderer[] _highlights = null;

        /// <summary>
        /// Index of the lit highlight. After OnEnable it holds int.MinValue, meaning nothing is
        /// lit, so the first move only fades in.
        /// </summary>
        private int _currentHighlightedIndex = 0;

        #endregion // Variables


        #region Setup

        private void Awake ()
        {
            _highlights = GetComponentsInChildren<SpriteRenderer>();

            BOAW_MiniGame2Bird.OnMovedPosition -= SetCurrentHighlight;
            BOAW_MiniGame2Bird.OnMovedPosition += SetCurrentHighlight;
        }

        private void OnEnable ()
        {
            _currentHighlightedIndex = int.MinValue;

            for (int i = 0; i < _highlights.Length; i++)
            {
                // Every highlight starts fully transparent each time the object is enabled.
                SetAlpha(i, 0);
            }
        }

        #endregion // Setup


        #region Game Controls

        private void SetCurrentHighlight (int positionIndex)
        {
            if (_currentHighlightedIndex > int.MinValue)
            {
                IG_MainGame.RemoteStartCoroutine(FadeAlpha(_currentHighlightedIndex, true));
            }

            IG_MainGame.RemoteStartCoroutine(FadeAlpha(positionIndex, false));

            _currentHighlightedIndex = positionIndex;
        }

        private IEnumerator FadeAlpha (int positionIndex, bool fadeOut)
        {
            float time = 0;
            // These "speed" values are durations in seconds: with _fadeInSpeed at 0.1, alpha
            // reaches 0.5 after 0.05 seconds.
            float fadeSpeed = fadeOut ? _fadeOutSpeed : _fadeInSpeed;
            float fadeFrom = fadeOut ? 1 : 0;
            float fadeTo = fadeOut ? 0 : 1; ;

            while (time < fadeSpeed)
            {
                time += Time.deltaTime;
                SetAlpha(positionIndex, Mathf.Lerp(fadeFrom, fadeTo, time / fadeSpeed));
                yield return new WaitForEndOfFrame();
            }

            // Also sets the end value when the duration is zero or less, in which case the loop
            // never runs.
            SetAlpha(positionIndex, fadeTo);
        }

        private void SetAlpha (int highlightIndex, float alphaValue)
        {
            // The tint stays white, so only the alpha changes how the sprite looks.
            _highlights[highlightIndex].color = new Color(1, 1, 1, alphaValue);
        }

        #endregion // Game Controls

        private void OnDestroy ()
        {
            BOAW_MiniGame2Bird.OnMovedPosition -= SetCurrentHighlight;
        }
    }
}
