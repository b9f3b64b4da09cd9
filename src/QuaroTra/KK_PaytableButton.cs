/*
 * Paytable button that, on release, moves the paytable one page forward, one page back, or to a
 * fixed page, then plays a bob animation on its button faces. The bob is a coroutine that samples
 * three curves over _bobDuration for local X, local Y and Z rotation. A new press stops the
 * running bob and restarts it from the mirrored point in time.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class KK_PaytableButton : IGB_Button
    {
        [SerializeField]
        protected int _pageNumber;
        [SerializeField]
        protected bool _moveArrow;
        [SerializeField]
        protected bool _moveArrowNext;
        [SerializeField]
        protected AnimationCurve _bobYCurve;
        [SerializeField]
        protected AnimationCurve _bobXCurve;
        [SerializeField]
        protected AnimationCurve _bobZRotationCurve;

        private Coroutine _bobCoroutine;
        [SerializeField]
        protected float _bobDuration;
        [SerializeField]
        protected GameObject[] _buttonFaces;
        private float _timer;
        private Vector3 _changingPosition;
        private Vector3 _changingRotation;

        protected override void MouseReleased()
        {
            base.MouseReleased();
            // _moveArrow selects relative paging, with _moveArrowNext choosing the direction;
            // otherwise _pageNumber is an absolute target.
            if (_moveArrow)
            {
                if (_moveArrowNext)
                {
                    IGB_Paytable.NextPage();
                }
                else
                {
                    IGB_Paytable.LastPage();
                }
            }
            else
            {
                IGB_Paytable.GoToPage(_pageNumber);
            }

            // Stopping the previous coroutine first keeps two bobs from writing to the same
            // transforms.
            if (_bobCoroutine != null)
            {
                StopCoroutine(_bobCoroutine);
            }
            _bobCoroutine = StartCoroutine(LanternBob());
        }

        private IEnumerator LanternBob()
        {
            // A finished bob restarts from zero; an interrupted one resumes from the mirrored
            // time, so with duration 1 and timer 0.3 it restarts at 0.7.
            if (_timer >= _bobDuration)
            {
                _timer = 0f;
            }
            else if (_timer != 0)
            {
                _timer = _bobDuration - _timer;
            }

            while (_timer <= _bobDuration)
            {
                for (int i = 0; i < _buttonFaces.Length; i++)
                {
                    _changingRotation = _buttonFaces[i].transform.localEulerAngles;
                    _changingPosition = _buttonFaces[i].transform.localPosition;
                    // The curves replace local X, Y and Z rotation outright rather than offsetting
                    // them.
                    _changingPosition.x = _bobXCurve.Evaluate(_timer / _bobDuration);
                    _changingPosition.y = _bobYCurve.Evaluate(_timer / _bobDuration);
                    _changingRotation.z = _bobZRotationCurve.Evaluate(_timer / _bobDuration);
                    _buttonFaces[i].transform.localPosition = _changingPosition;
                    _buttonFaces[i].transform.localEulerAngles = _changingRotation;
                    // Yielding inside the face loop updates one face per frame, and _timer
                    // advances only after all faces are done, so more faces make the bob slower.
                    yield return null;
                }
                _timer += Time.deltaTime;
            }
        }
    }
}
