/*
 * Animates a row of lilypads that bob up and down in a swamp scene, together with their waypoints
 * and ripple sprites, and toggles glow, vine and broken-vine objects for each pad. Awake caches
 * rest positions and ripple renderers and publishes the component as a static instance, and every
 * static method works through it. MoveLillypads is a looping coroutine that raises a random subset
 * of pads, or one chosen pad, while their ripples spread and fade, then snaps the ripples back and
 * lowers the pads. Reset restores the visibility of pads, glows and vines but not their positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.ReelMonsters
{
    public class REMO_MF1_LillypadBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static instance set in Awake and cleared in OnDestroy; the static methods have no null
        /// check, so they need a live instance in the scene.
        /// </summary>
        private static REMO_MF1_LillypadBehaviour _instance;

        [SerializeField]
        private Transform[] _lillypads;
        [SerializeField]
        private Transform[] _ripples;
        [SerializeField]
        private float _lillypadSpeed = 0.5f;
        [SerializeField]
        private Transform[] _waypoints;
        [SerializeField]
        private float _rippleScalar = 0.25f;

        /// <summary>
        /// Per-ripple vector pointing from the ripple back to its parent's origin, used to push
        /// each ripple outward along its own direction.
        /// </summary>
        private Vector3[] _rippleDirections;
        /// <summary>
        /// Rest positions cached once, so each animation cycle lerps from the same fixed pose
        /// instead of from wherever the last frame left an object.
        /// </summary>
        private Vector3[] _lillypadInitialPositions;
        private Vector3[] _waypointInitialPositions;
        private Vector3[] _rippleInitialPositions;
        private SpriteRenderer[] _rippleSpriteRenderer;
        [SerializeField]
        private float _lillypadOffset;
        [SerializeField]
        private GameObject[] _lillypadGlow;
        [SerializeField]
        private GameObject[] _vines;
        [SerializeField]
        private GameObject[] _brokenVines;

        /// <summary>
        /// White with zero alpha, so ripples start hidden and fade in without changing their tint.
        /// </summary>
        private Color _zeroAlpha = new Color(1f, 1f, 1f, 0f);
        private Color _fullAlpha = new Color(1f, 1f, 1f, 1f);

        /// <summary>
        /// Ripples per lilypad: pad i owns the ripples starting at i * this value, so with 2, pad 3
        /// uses ripples 6 and 7.
        /// </summary>
        [SerializeField]
        private int _rippleIndexScale = 2;

        /// <summary>
        /// Stride into _brokenVines per lilypad, used the same way as _rippleIndexScale.
        /// </summary>
        [SerializeField]
        private int _brokenVineIndexScale = 2;

        private void Awake()
        {
            _instance = this;

            _rippleDirections = new Vector3[_ripples.Length];
            _lillypadInitialPositions = new Vector3[_lillypads.Length];
            _waypointInitialPositions = new Vector3[_waypoints.Length];
            _rippleInitialPositions = new Vector3[_ripples.Length];
            _rippleSpriteRenderer = new SpriteRenderer[_ripples.Length];

            // The bound is the waypoint count, so pads and waypoints are paired index by index.
            for (int i = 0; i < _instance._waypoints.Length; i++)
            {
                _lillypadInitialPositions[i] = _lillypads[i].localPosition;
                _waypointInitialPositions[i] = _waypoints[i].localPosition;
            }

            for (int i = 0; i < _rippleDirections.Length; i++)
            {
                // For a ripple resting at (2, 0, 0) this stores (-2, 0, 0); the animation target
                // is initial minus direction times _rippleScalar, so with 0.25 the ripple moves
                // out to (2.5, 0, 0).
                _rippleDirections[i] = -_ripples[i].localPosition;
                _rippleSpriteRenderer[i] = _ripples[i].GetComponent<SpriteRenderer>();
                _rippleSpriteRenderer[i].color = _zeroAlpha;
                _rippleInitialPositions[i] = _ripples[i].localPosition;
            }
        }

        /// <summary>
        /// Runs an endless raise-and-lower cycle; index -1 animates every pad, any other value
        /// animates only that pad, and only a single index combined with "FINITE" stops after one
        /// cycle.
        /// </summary>
        public static IEnumerator MoveLillypads(int index = -1, string loopType = "CONSTANT")
        {
            List<int> lillypadMovingIndex = new List<int>();
            int loopStart = 0;
            int loopEnd;

            if (index == -1)
            {
                loopStart = 0;
                loopEnd = _instance._lillypads.Length;
            }
            else
            {
                loopStart = index;
                loopEnd = index + 1;
            }

            while (true)
            {
                lillypadMovingIndex.Clear();

                // One shared threshold per cycle: each pad moves if its own draw is at most this
                // value, so a high threshold moves most pads and a low one moves few.
                int randChance = IG_Random.RandomRangeInt(0, 101);
                int _rippleIndex = 0;

                if (index != -1)
                {
                    _rippleIndex = index * _instance._rippleIndexScale;
                }

                for (int i = loopStart; i < loopEnd; i++)
                {
                    // With a single index the random test is bypassed and the pad always moves.
                    if (IG_Random.RandomRangeInt(0, 101) <= randChance || index != -1)
                    {
                        lillypadMovingIndex.Add(i);
                    }
                }

                float timer = 0f;
                // Rise phase; timer grows by deltaTime * _lillypadSpeed, so with 0.5 it lasts
                // about two seconds.
                while (timer <= 1f)
                {
                    _rippleIndex = 0;

                    if (index != -1)
                    {
                        _rippleIndex = index * _instance._rippleIndexScale;
                    }

                    for (int i = loopStart; i < loopEnd; i++)
                    {
                        if (lillypadMovingIndex.Contains(i))
                        {
                            _instance._lillypads[i].localPosition = Vector3.Lerp(_instance._lillypadInitialPositions[i], _instance._lillypadInitialPositions[i] + new Vector3(0f, _instance._lillypadOffset, 0f), timer);
                            _instance._waypoints[i].localPosition = Vector3.Lerp(_instance._waypointInitialPositions[i], _instance._waypointInitialPositions[i] + new Vector3(0f, _instance._lillypadOffset, 0f), timer);

                            // Ripple indices come from the pad index, not from _rippleIndex's
                            // earlier value, and two ripples per pad are animated here.
                            _rippleIndex = i * _instance._rippleIndexScale;
                            for (int j = 0; j < 2; j++)
                            {
                                _instance._ripples[_rippleIndex].localPosition = Vector3.Lerp(_instance._rippleInitialPositions[_rippleIndex], _instance._rippleInitialPositions[_rippleIndex] - (_instance._rippleDirections[_rippleIndex] * _instance._rippleScalar), timer);

                                // Alpha rises from 0 to 1 over the first half; in the second half
                                // it restarts from Lerp(full, zero, timer), so at 0.75 alpha is
                                // 0.25 and at 1 it reaches 0.
                                if (timer <= 0.5f)
                                {
                                    _instance._rippleSpriteRenderer[_rippleIndex].color = Color.Lerp(_instance._zeroAlpha, _instance._fullAlpha, timer * 2f);
                                }
                                else
                                {
                                    _instance._rippleSpriteRenderer[_rippleIndex].color = Color.Lerp(_instance._fullAlpha, _instance._zeroAlpha, timer);
                                }

                                _rippleIndex++;
                            }
                        }
                    }

                    timer += Time.deltaTime * _instance._lillypadSpeed;
                    yield return null;
                }

                _rippleIndex = 0;

                if (index != -1)
                {
                    _rippleIndex = index * _instance._rippleIndexScale;
                }

                // Ripples jump back to rest once they have faded, so the next cycle starts from
                // their cached positions.
                for (int i = loopStart; i < loopEnd; i++)
                {
                    for (int j = 0; j < _instance._rippleIndexScale; j++)
                    {
                        _instance._ripples[_rippleIndex].localPosition = _instance._rippleInitialPositions[_rippleIndex];
                        _rippleIndex++;
                    }
                }

                timer = 0f;
                // Fall phase, mirroring the rise with the same duration; ripples stay still and
                // hidden.
                while (timer <= 1f)
                {
                    for (int i = loopStart; i < loopEnd; i++)
                    {
                        if (lillypadMovingIndex.Contains(i))
                        {
                            _instance._lillypads[i].localPosition = Vector3.Lerp(_instance._lillypadInitialPositions[i] + new Vector3(0f, _instance._lillypadOffset, 0f), _instance._lillypadInitialPositions[i], timer);
                            _instance._waypoints[i].localPosition = Vector3.Lerp(_instance._waypointInitialPositions[i] + new Vector3(0f, _instance._lillypadOffset, 0f), _instance._waypointInitialPositions[i], timer);
                        }
                    }

                    timer += Time.deltaTime * _instance._lillypadSpeed;
                    yield return null;
                }

                yield return null;

                if (index != -1 && loopType == "FINITE")
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Starts one finite cycle for a single pad through the shared coroutine runner and does
        /// not return the coroutine, so it cannot be stopped from here.
        /// </summary>
        public static void MoveSingleLillypad(int index)
        {
            IG_MainGame.RemoteStartCoroutine(MoveLillypads(index, "FINITE"));
        }

        public static Vector3 GetLillypadScale(int index)
        {
            return _instance._lillypads[index].localScale;
        }

        public static int GetLillypadSortOrder(int index)
        {
            // Returns the sorting order of the pad's first ripple plus 3, so something drawn at
            // this order appears above that ripple.
            return _instance._rippleSpriteRenderer[index * _instance._rippleIndexScale].sortingOrder + 3;
        }

        public static void LillypadGlow(int index)
        {
            IGB_SoundManager.PlaySFX("RM_Mini_1_Lily_Result_Pop");
            // Wraps an index past the end back once: with 5 glow objects, index 6 lights glow 1;
            // every other glow is switched off.
            if (index >= _instance._lillypadGlow.Length) index -= _instance._lillypadGlow.Length;
            for (int i = 0; i < _instance._lillypadGlow.Length; i++)
            {
                if (i == index)
                {
                    _instance._lillypadGlow[i].SetActive(true);
                }
                else
                {
                    _instance._lillypadGlow[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the pad and its vine, hides the vine before it and shows two broken-vine pieces.
        /// With index 2 and stride 2 it shows _brokenVines[5], sets brokenVineIndex to 4, hides
        /// _vines[1] and shows _brokenVines[2].
        /// </summary>
        public static void SwapBrokenVines(int index)
        {
            _instance._lillypads[index].gameObject.SetActive(false);
            _instance._vines[index].SetActive(false);
            _instance._brokenVines[(index * _instance._brokenVineIndexScale) + 1].SetActive(true);
            int brokenVineIndex = (index * _instance._brokenVineIndexScale);
            if (index < 0)
            {
                brokenVineIndex += _instance._lillypads.Length;
            }
            else if (index > _instance._lillypads.Length)
            {
                brokenVineIndex -= _instance._lillypads.Length;
            }

            _instance._vines[index -1].SetActive(false);
            _instance._brokenVines[brokenVineIndex - 2].SetActive(true);
        }

        /// <summary>
        /// Restores only active states; positions and ripple colours are left as they are.
        /// </summary>
        public static void Reset()
        {
            for (int i = 0; i < _instance._lillypads.Length; i++)
            {
                _instance._lillypads[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < _instance._lillypadGlow.Length; i++)
            {
                _instance._lillypadGlow[i].SetActive(false);
            }

            for (int i = 0; i < _instance._vines.Length; i++)
            {
                _instance._vines[i].SetActive(true);
            }

            for (int i = 0; i < _instance._brokenVines.Length; i++)
            {
                _instance._brokenVines[i].SetActive(false);
            }
        }

        /// <summary>
        /// Clears the static instance so static calls made after destruction do not reach a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _instance = null;
        }
    }
}
