/*
 * Animates a trail arrow from one point to another and announces when it arrives. StartMoving
 * shows the arrow, picks its sprite from the segment type and runs Moving. Moving plays a whoosh,
 * slides the arrow linearly over _moveTime seconds, plays an impact, raises OnFinishedMoving and
 * then hides the arrow again.
 */
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2MoveArrow : MonoBehaviour 
	{
        #region Variables

        public delegate void FinishedMoving ();
        /// <summary>
        /// Raised once per move, after the impact sound and before the arrow hides.
        /// </summary>
        public static event FinishedMoving OnFinishedMoving = null;

        private static BOAW_MiniGame2MoveArrow _instance = null;

        [SerializeField] private float _moveTime = 0.2f;

        [SerializeField] private AnimationCurve _moveCurve = null;

        [SerializeField] private Sprite _greenTrailSprite = null;
        [SerializeField] private Sprite _purpleTrailSprite = null;

        [SerializeField] private AudioClip _whooshSound = null;
        [SerializeField] private AudioClip _impactSound = null;

        private SpriteRenderer _spriteRenderer = null;

        #endregion // Variables

        #region Setup

        private void Awake ()
        {
            _instance = this;

            _spriteRenderer = GetComponent<SpriteRenderer>();

            // The arrow stays hidden until StartMoving shows it.
            gameObject.SetActive(false);
        }

        #endregion // Setup

        #region Game Controls

        public static void StartMoving (Vector3 startPosition, Vector3 endPosition, Segment segmentType)
        {
            _instance.gameObject.SetActive(true);

            // Only green and purple trails change the sprite; any other segment type keeps the
            // sprite from the previous move.
            switch (segmentType)
            {
                case Segment.GreenTrail:
                    _instance._spriteRenderer.sprite = _instance._greenTrailSprite;
                    break;
                case Segment.PurpleTrail:
                    _instance._spriteRenderer.sprite = _instance._purpleTrailSprite;
                    break;
            }

            IG_MainGame.RemoteStartCoroutine(_instance.Moving(startPosition, endPosition));
        }

        private IEnumerator Moving (Vector3 startPosition, Vector3 endPosition)
        {
            float time = 0;

            IGB_SoundManager.PlaySFX(_whooshSound);

            while (time < _moveTime)
            {
                time += Time.deltaTime;
                // Lerp clamps its fraction, so the frame that passes _moveTime lands exactly on
                // endPosition; with 0.2 seconds the arrow is halfway along after 0.1.
                transform.position = Vector3.Lerp(startPosition, endPosition, time / _moveTime);
                yield return new WaitForEndOfFrame();
            }

            IGB_SoundManager.PlaySFX(_impactSound);

            // Skips the call when nothing is subscribed.
            if (OnFinishedMoving != null)
            {
                OnFinishedMoving();
            }

            gameObject.SetActive(false);
        }

        #endregion // Game Controls
    }
}
