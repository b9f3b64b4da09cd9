/*
 * Runs a repeating paytable demo while enabled. After a wait, the fly is sent to the spinner; the
 * page's sprites and texts fade in, stay visible, then fade out, and the cycle starts over, while
 * the spinner turns every frame. The cycle is one coroutine held in _magnifyTimer. OnEnable and
 * RepeatTimer stop any running copy before starting a new one, and OnDisable stops it and hides
 * everything. Awake and OnDisable both set every alpha to 0, so each cycle starts from invisible.
 */
using System.Collections;
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class KK_Paytable_FlyKatcherPage : MonoBehaviour
    {
        [SerializeField]
        protected SpriteRenderer[] _sprites;
        [SerializeField]
        protected TextMesh[] _text;
        [SerializeField]
        protected GameObject _spinner;
        [SerializeField]
        protected float _timerLimit;
        [SerializeField]
        protected float _fadeInDuration;
        [SerializeField]
        protected float _fadeOutDuration;
        [SerializeField]
        protected float _magnifyActive;
        [SerializeField]
        protected float _spinnerSpeed;

        private float _timer;
        private Coroutine _magnifyTimer;

        [SerializeField]
        protected KK_InstructionFly _fly;

        private void Awake()
        {
            // Start hidden; only alpha is changed, and RGB keeps the inspector value.
            for (int i = 0; i < _sprites.Length; i++)
            {
                Color tempColor = _sprites[i].color;
                tempColor.a = 0f;
                _sprites[i].color = tempColor;
            }

            for (int i = 0; i < _text.Length; i++)
            {
                Color tempColor = _text[i].color;
                tempColor.a = 0f;
                _text[i].color = tempColor;
            }
        }

        protected void OnEnable()
        {
            if (_magnifyTimer != null)
            {
                StopCoroutine(_magnifyTimer);
            }

            _magnifyTimer = StartCoroutine(MagnifyTimer());
        }

        private IEnumerator MagnifyTimer()
        {
            // The fly is told the magnifier is gone at both the start and the end of every cycle.
            _fly.MagnifierGone();

            _timer = 0;

            // Waits _timerLimit seconds of scaled time before the fly moves.
            while (_timer < _timerLimit)
            {
                _timer += Time.deltaTime;
                yield return null;
            }

            _fly.FlyToTarget(_spinner.transform.position, true);

            float currentAlpha = 0f;
            float startTime = Time.time;

            while (Time.time < startTime + _fadeInDuration)
            {
                // Lerp clamps t to 0..1; with _fadeInDuration 0.5, a frame 0.25 s in sets alpha
                // 0.5. With a duration of 0, the loop is skipped entirely.
                float normalizedTime = (Time.time - startTime) / _fadeInDuration;
                float newAlpha = Mathf.Lerp(currentAlpha, 1f, normalizedTime);

                for (int i = 0; i < _sprites.Length; i++)
                {
                    Color newCol = _sprites[i].color;
                    newCol.a = newAlpha;
                    _sprites[i].color = newCol;
                }
                for (int i = 0; i < _text.Length; i++)
                {
                    Color newCol = _text[i].color;
                    newCol.a = newAlpha;
                    _text[i].color = newCol;
                }
                yield return null;

            }
            //remove small amount of alpha
            for (int i = 0; i < _sprites.Length; i++)
            {
                // The last fade frame stops short of t = 1 and leaves alpha just under full, so
                // this pass sets it to exactly 1.
                Color newCol = _sprites[i].color;
                newCol.a = 1f;
                _sprites[i].color = newCol;
            }
            for (int i = 0; i < _text.Length; i++)
            {
                Color newCol = _text[i].color;
                newCol.a = 1f;
                _text[i].color = newCol;
            }


            yield return new WaitForSeconds(_magnifyActive);

            float fadeOutAlpha = 1f;
            float fadeOutStart = Time.time;

            while (Time.time < fadeOutStart + _fadeOutDuration)
            {
                // Uses the same clamped lerp as the fade-in, from 1 down to 0.
                float normalizedTime = (Time.time - fadeOutStart) / _fadeOutDuration;
                float newAlpha = Mathf.Lerp(fadeOutAlpha, 0f, normalizedTime);

                for (int i = 0; i < _sprites.Length; i++)
                {
                    Color newCol = _sprites[i].color;
                    newCol.a = newAlpha;
                    _sprites[i].color = newCol;
                }
                for (int i = 0; i < _text.Length; i++)
                {
                    Color newCol = _text[i].color;
                    newCol.a = newAlpha;
                    _text[i].color = newCol;
                }
                yield return null;

            }
            //remove small amount of alpha
            for (int i = 0; i < _sprites.Length; i++)
            {
                // Forces alpha to exactly 0, for the same reason as the fade-in pass.
                Color newCol = _sprites[i].color;
                newCol.a = 0f;
                _sprites[i].color = newCol;
            }
            for (int i = 0; i < _text.Length; i++)
            {
                Color newCol = _text[i].color;
                newCol.a = 0f;
                _text[i].color = newCol;
            }
            _fly.MagnifierGone();
            // Called from inside the coroutine itself; it replaces this instance with a fresh one
            // that runs up to its first yield at once, so the cycle never ends while the component
            // is enabled.
            RepeatTimer();
        }

        private void RepeatTimer()
        {
            if (_magnifyTimer != null)
            {
                StopCoroutine(_magnifyTimer);
            }

            _magnifyTimer = StartCoroutine(MagnifyTimer());
        }

        private void Update()
        {
            // Spins around -Z by _spinnerSpeed degrees per second of scaled time, independent of
            // the coroutine.
            _spinner.transform.Rotate(-Vector3.forward * (Time.deltaTime * _spinnerSpeed));
        }

        protected void OnDisable()
        {
            // Stopping here means the next OnEnable restarts the cycle from the initial wait, with
            // everything hidden.
            if (_magnifyTimer != null)
            {
                StopCoroutine(_magnifyTimer);
            }
            for (int i = 0; i < _sprites.Length; i++)
            {
                Color tempColor = _sprites[i].color;
                tempColor.a = 0f;
                _sprites[i].color = tempColor;
            }

            for (int i = 0; i < _text.Length; i++)
            {
                Color tempColor = _text[i].color;
                tempColor.a = 0f;
                _text[i].color = tempColor;
            }
        }
    }
}
