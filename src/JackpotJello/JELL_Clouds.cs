/*
 * Scrolls a set of cloud objects to the right each frame and wraps each one back to the left edge
 * once it passes x 2.1. A two-second cooldown spaces the wraps apart, and it only counts down on
 * frames where some cloud is waiting past the edge. Awake starts each cloud's bounce animation at
 * a random point so the clouds do not bob in step.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    public class JELL_Clouds : MonoBehaviour
    {
        [SerializeField]
        private float _moveSpeed = 3;

        [SerializeField]
        private GameObject[] _clouds;

        [SerializeField]
        private AnimationClip _cloudBounce;

        /// <summary>
        /// Seconds left before another cloud may wrap, so a cloud can drift beyond 2.1 while it
        /// waits; several clouds past the edge in one frame still reduce it only once.
        /// </summary>
        private float _timeSinceLast = 0;

        private const float OFF_SCREEN_POSITION = 2.1f;
        private bool _reduceTime = false;

        void Awake()
        {
            for (int i = 0; i < _clouds.Length; i++)
            {
                // A random start time within the clip length gives each cloud a different phase of
                // the same bounce.
                _clouds[i].GetComponent<Animator>().Play(_cloudBounce.name, 0, IG_Random.RandomRangeFloat(0, _cloudBounce.length));
            }
        }

        void Update()
        {
            _reduceTime = false;

            for (int i = 0; i < _clouds.Length; i++)
            {
                _clouds[i].transform.position += new Vector3(_moveSpeed * Time.deltaTime, 0, 0);

                if (_clouds[i].transform.position.x > OFF_SCREEN_POSITION && _timeSinceLast <= 0)
                {
                    _timeSinceLast = 2;
                    _clouds[i].transform.position = new Vector3(-OFF_SCREEN_POSITION, _clouds[i].transform.position.y, _clouds[i].transform.position.z);
                }
                else if (_clouds[i].transform.position.x > OFF_SCREEN_POSITION)
                {
                    _reduceTime = true;
                }
            }

            if (_reduceTime)
            {
                _timeSinceLast -= Time.deltaTime;
            }
        }
    }
}
