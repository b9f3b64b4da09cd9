/*
 * MoveTrees is an endless static coroutine. Each cycle it moves the creature to a different random
 * waypoint, applies that waypoint's scale and fades the sprites in. It then sets Climb, waits for
 * the "Creature Climb" state to play, fades everything out, clears Climb, waits for "Creature
 * Idle" and pauses 1 to 3 seconds. The Blink coroutine runs alongside it and is started once per
 * enable. Awake must run first, because it sets the instance and builds each waypoint's colour.
 * OnDisable stops blinking and hides every sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// Per-waypoint settings edited in the inspector. colour is not serialized and stays default
    /// until Init builds it from alpha.
    /// </summary>
    [System.Serializable]
    public class REMO_CreatureWaypoint
    {
        public Transform waypoint;
        public Vector3 scale;

        [Range(0, 1)]
        public float alpha;

        [System.NonSerialized]
        public Color colour;

        public REMO_CreatureWaypoint(Transform waypoint, Vector3 scale, float alpha)
        {
            this.waypoint = waypoint;
            this.scale = scale;
            this.alpha = alpha;
        }

        /// <summary>
        /// Must run before colour is used; Awake calls it for every waypoint.
        /// </summary>
        public void Init()
        {
            colour = new Color(1, 1, 1, alpha);
        }
    }

    public class REMO_MF1_LapperCreature : MonoBehaviour
    {
        private static REMO_MF1_LapperCreature _instance;

        [SerializeField]
        private Transform _creature;

        [SerializeField]
        private Transform _creatureScalableChild;

        [SerializeField]
        private Animator _creatureAnimator;

        [SerializeField]
        private SpriteRenderer[] _creatureRenderer;

        [SerializeField]
        private REMO_CreatureWaypoint[] _creatureWaypoints;

        [SerializeField]
        private int _currentWaypoint;

        [SerializeField]
        private float _fadeSpeed = 0.5f;

        private Coroutine _blinkRoutine;

        private void Awake()
        {
            _instance = this;

            for(int i = 0; i < _creatureWaypoints.Length; i++)
            {
                _creatureWaypoints[i].Init();
            }
        }

        public static IEnumerator MoveTrees()
        {
            // The handle guards against a second Blink; OnDisable clears it so a later MoveTrees
            // can restart blinking.
            if(_instance._blinkRoutine == null)
            {
                _instance._blinkRoutine = _instance.StartCoroutine(_instance.Blink());
            }

            while (true)
            {
                // Rerolls once per frame until the waypoint differs from the current one, so at
                // least two waypoints are needed for this loop to finish.
                int newWaypoint = IG_Random.RandomInt(_instance._creatureWaypoints.Length);

                while(newWaypoint == _instance._currentWaypoint)
                {
                    newWaypoint = IG_Random.RandomInt(_instance._creatureWaypoints.Length);
                    yield return null;
                }
                _instance._currentWaypoint = newWaypoint;

                _instance._creature.position = _instance._creatureWaypoints[_instance._currentWaypoint].waypoint.position;
                _instance._creatureScalableChild.localScale = _instance._creatureWaypoints[_instance._currentWaypoint].scale;

                float timer = 0;

                // Lerping from the current colour with a growing t makes the fade converge faster
                // than linear. It takes about 1/_fadeSpeed seconds, so about 2 seconds at 0.5.
                while (timer <= 1)
                {
                    // Outer textures
                    for (int i = 0; i < _instance._creatureRenderer.Length - 2; i++)
                    {
                        _instance._creatureRenderer[i].color = Color.Lerp(_instance._creatureRenderer[i].color, _instance._creatureWaypoints[_instance._currentWaypoint].colour, timer);
                    }

                    // Two inner textures
                    for (int i = _instance._creatureRenderer.Length - 2; i < _instance._creatureRenderer.Length; i++)
                    {
                        _instance._creatureRenderer[i].color = Color.Lerp(_instance._creatureRenderer[i].color, new Color(1,1,1,1), timer);
                    }

                    timer += Time.deltaTime * _instance._fadeSpeed;
                    yield return new WaitForSeconds(0.01f);
                }

                _instance._creatureAnimator.SetBool("Climb", true);

                // The state length is read only once layer 0 is in the climb state; reading it
                // earlier would return the previous state's length.
                while(!_instance._creatureAnimator.GetCurrentAnimatorStateInfo(0).IsName("Creature Climb"))
                {
                    yield return null;
                }

                yield return new WaitForSeconds(_instance._creatureAnimator.GetCurrentAnimatorStateInfo(0).length);

                timer = 0;
                while (timer <= 1)
                {
                    // Outer textures
                    for (int i = 0; i < _instance._creatureRenderer.Length - 2; i++)
                    {
                        // Fade-out sends both the outer and inner renderers to alpha 0.
                        _instance._creatureRenderer[i].color = Color.Lerp(_instance._creatureRenderer[i].color, new Color(1,1,1,0), timer);
                    }

                    // Two inner textures
                    for (int i = _instance._creatureRenderer.Length - 2; i < _instance._creatureRenderer.Length; i++)
                    {
                        _instance._creatureRenderer[i].color = Color.Lerp(_instance._creatureRenderer[i].color, new Color(1,1,1,0), timer);
                    }

                    timer += Time.deltaTime * _instance._fadeSpeed;
                    yield return null;
                }

                _instance._creatureAnimator.SetBool("Climb", false);
                // Waits for the idle state so the next cycle starts from idle.
                while(!_instance._creatureAnimator.GetCurrentAnimatorStateInfo(0).IsName("Creature Idle"))
                {
                    yield return null;
                }

                yield return new WaitForSeconds(IG_Random.RandomRangeFloat(1,3));
            }
        }



        private IEnumerator Blink()
        {
            // Each pass blinks when a fresh roll is at most randChance, so a higher randChance
            // blinks more often. randChance is redrawn after every blink.
            int randChance = IG_Random.RandomInt(101);

            while (true)
            {
                if (IG_Random.RandomInt(101) <= randChance)
                {
                    _creatureAnimator.SetTrigger("Blink");

                    // Waits for the current state length on layer 1, not layer 0.
                    yield return new WaitForSeconds(_creatureAnimator.GetCurrentAnimatorStateInfo(1).length);

                    randChance = IG_Random.RandomInt(101);
                }

                // The pause is a random fraction times a random whole number, so it can be zero.
                yield return new WaitForSeconds(IG_Random.RandomFloat() * IG_Random.RandomInt(10));
                // Clearing the trigger stops a Blink that was never consumed from firing later.
                _creatureAnimator.ResetTrigger("Blink");
            }
        }

        private void OnDisable()
        {
            if(_blinkRoutine != null)
            {
                StopCoroutine(_blinkRoutine);
                _blinkRoutine = null;
            }

            for (int i = 0; i < _creatureRenderer.Length; i++)
            {
                // Leaves every sprite transparent, so the next fade-in starts from invisible.
                _creatureRenderer[i].color = new Color(1,1,1,0);
            }
        }

        private void OnDestroy()
        {
            _instance = null;
        }
    }
}
