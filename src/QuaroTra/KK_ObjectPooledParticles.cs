/*
 * Animates falling sprites with a fixed pool of prefab instances. Each gets a random start
 * position, a random scale, and a fall speed scaled by that size. StartParticles marks every
 * object active and starts one Animate coroutine; while active, objects that drop below local y
 * -1.5 wrap back to the top band. StopParticles only clears the flag, so objects keep falling
 * until all pass -1.5 and the coroutine ends itself. Disabling stops the coroutine and, when no
 * free spins remain, destroys the pool so the next enable rebuilds it.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
    public class KK_ObjectPooledParticles : MonoBehaviour
    {
        /// <summary>
        /// Per-object state: velocity.y is the fall speed, and active marks objects not yet counted
        /// as finished after a stop.
        /// </summary>
        private class PoolObject
        {
            public GameObject gameObject;
            public Vector2 velocity;
            public bool active;
        }
        [SerializeField]
        private bool _autoStart;
        /// <summary>
        /// Number of instances made per Init; e.g. 50 with three prefabs gives prefab indices
        /// 0,1,2,0,1,2… by position.
        /// </summary>
        [SerializeField]
        private int _poolSize = 50;
        [SerializeField]
        private GameObject[] _prefab;
        [SerializeField]
        private float _minSpeed = 0.5f, _maxSpeed = 1.5f;	
        [SerializeField]
        private float _minScale = 1f, _maxScale = 3f;	
        /// <summary>
        /// Spawn x is picked in [-_xRange, _xRange] and y between the lower and upper values, both
        /// local to this transform.
        /// </summary>
        [SerializeField]
        private float _xRange = 2.0f;	
        [SerializeField]
        private float _yRangeLower = 1.5f;
        [SerializeField]
        private float _yRangeUpper = 3.5f;
        private PoolObject[] _obPool;	
        private bool _active;	
        /// <summary>
        /// Cleared when OnDisable destroys the pool, so the next OnEnable or StartParticles calls
        /// Init again.
        /// </summary>
        private bool _initComplete;
        /// <summary>
        /// Handle of the running Animate, null when none runs; used to keep at most one coroutine.
        /// </summary>
        private Coroutine _animateThread;

        //=================================================================================================================================//
        // API Methods =================================================================================================================//
        //=================================================================================================================================// 
        public void Awake()
        {
            Init();
        }

        // Initialise each component of the particle
        void Init()
        {
            // i steps through _prefab and wraps to 0 after its last entry.
            int i = 0;
            _obPool = new PoolObject[_poolSize];		
            for (int x = 0; x < _obPool.Length; x++)
            {
                _obPool[x] = new PoolObject();
                _obPool[x].gameObject = Instantiate(_prefab[i]);
                i++;
                if (i > _prefab.Length - 1)
                {
                    i = 0;
                }
                // Parenting first makes the random position and later movement relative to this
                // transform.
                _obPool[x].gameObject.transform.parent = transform;
                _obPool[x].gameObject.transform.localPosition = new Vector3(Random.Range(-_xRange, _xRange), Random.Range(_yRangeLower, _yRangeUpper), 0.0f);				
                if (_obPool[x].gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    // The sorting layer is set by name, and odd-indexed objects are mirrored
                    // horizontally.
                    _obPool[x].gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "WinAnimations";
                    if (x % 2 == 1)
                    {
                        _obPool[x].gameObject.GetComponent<SpriteRenderer>().flipX = true;
                    }
                }
                float scalar = Random.Range(_minScale, _maxScale);
                _obPool[x].gameObject.transform.localScale = new Vector3(scalar, scalar, scalar);
                // Example: scale 2 with speeds 0.5–1.5 gives a fall speed between 1 and 3 per
                // second, so larger objects fall faster.
                _obPool[x].velocity = new Vector2(0.0f, Random.Range(_minSpeed * scalar, _maxSpeed * scalar));	// Get a randomized falling speed scaled by size
                // Instances are made visible right away, so after Init they sit at their spawn
                // points before StartParticles moves them.
                if (!(_obPool[x].gameObject.activeInHierarchy))
                {
                    _obPool[x].gameObject.SetActive(true);
                }
            }
            _initComplete = true;
        }

        // Start the particle effect
        public void StartParticles()
        {
            if (!_initComplete)
            {
                Init();
            }
            _active = true;		
            for (int x = 0; x < _obPool.Length; x++)
            {
                // Re-randomises every position on each start, so a restart doesn't continue from
                // where objects stopped.
                _obPool[x].gameObject.transform.localPosition = new Vector3(Random.Range(-_xRange, _xRange), Random.Range(_yRangeLower, _yRangeUpper), 0.0f);		
                _obPool[x].active = true;	
            }
            // No coroutine can run on an inactive GameObject, so starting is skipped; OnEnable
            // starts it later if _active is still set.
            if ((object)_animateThread == null && transform.gameObject.activeInHierarchy)
            {
                _animateThread = StartCoroutine(Animate());
            }
        }

        // Stop the particle effect
        public void StopParticles()
        {
            _active = false;
        }
        //=================================================================================================================================//
        // Update Methods ==============================================================================================================//
        //=================================================================================================================================// 

        // Updates the position of the particles
        IEnumerator Animate()
        {
            // idleCount counts objects that finished falling after a stop; the loop ends when it
            // reaches the pool size.
            int idleCount = 0;
            bool running = true;
            while (running)
            {
                for (int x = 0; x < _obPool.Length; x++)
                {
                    // Local y -1.5 is the floor: active objects respawn there, and stopped ones
                    // are retired there.
                    if (_obPool[x].gameObject.transform.localPosition.y < -1.5f && _active == true)
                    {
                        _obPool[x].gameObject.transform.localPosition = new Vector3(Random.Range(-_xRange, _xRange), Random.Range(_yRangeLower, _yRangeUpper), 0.0f);		
                    }
                    else if (_active == true)
                    {
                        // Moves down by velocity.y × deltaTime this frame.
                        _obPool[x].gameObject.transform.Translate(Vector3.down * _obPool[x].velocity.y * Time.deltaTime);									
                    }
                    else if (_active == false && _obPool[x].gameObject.transform.localPosition.y > -1.5f)
                    {
                        _obPool[x].gameObject.transform.Translate(Vector3.down * _obPool[x].velocity.y * Time.deltaTime);
                    }
                    else if (_active == false && _obPool[x].gameObject.transform.localPosition.y < -1.5f)
                    {
                        // The per-object active flag makes sure each object is counted only once.
                        if (_obPool[x].active)
                        {
                            _obPool[x].active = false;		// Deactivate it
                            idleCount++;
                        }
                        if (idleCount == _obPool.Length)
                        {
                            running = false;
                            // Clearing the handle lets a later StartParticles start a fresh
                            // coroutine.
                            _animateThread = null;
                        }
                    }
                }
                // Each pass moves every object once, then waits one frame.
                yield return null;
            }
            yield return null;
        }

        void OnDisable()
        {
            // Disabling stops the coroutine, so the handle is cleared here to match.
            if ((object)_animateThread != null)
            {
                StopCoroutine(_animateThread);
                _animateThread = null;
                // While free spins remain the pool is kept for re-enabling; otherwise every
                // instance is destroyed and Init rebuilds on the next enable.
                if (IG_FreeSpinManager.FreeSpins == 0)
                {
                    for (int x = 0; x < _obPool.Length; x++)
                    {
                        Destroy(_obPool[x].gameObject);
                    }
                    _obPool = null;
                    _initComplete = false;
                }
            }
        }

        void OnEnable()
        {
            if (!_initComplete)
            {
                Init();
            }
            // Resumes a run that was active when disabled: positions are re-randomised and the
            // coroutine restarted.
            if (_obPool != null && _obPool.Length > 0 && _active)
            {
                for (int x = 0; x < _obPool.Length; x++)
                {
                    _obPool[x].gameObject.transform.localPosition = new Vector3(Random.Range(-_xRange, _xRange), Random.Range(_yRangeLower, _yRangeUpper), 0.0f);		
                    _obPool[x].active = true;	
                }
                _active = true;
                if ((object)_animateThread == null)
                {
                    _animateThread = StartCoroutine(Animate());
                }
            }
            // Auto-start applies only when no run is active, such as the first enable after
            // Awake's Init.
            if (!_active && _autoStart)
            {
                StartParticles();
            }
        }
    }
}
