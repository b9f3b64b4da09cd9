/*
 * Holds a copy of a symbol prefab as a hidden child and, once started, animates it falling. Each
 * frame the child drifts sideways, spins, shrinks along a curve and speeds up downwards.
 * Initialize must run before StartDrop, because StartDrop activates the child that Initialize
 * creates.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    public class JELL_DroppingObject : MonoBehaviour
    {
        protected const float _xFixSpeed = .5f;
        protected const float _shrinkSpeed = 2.2f;
        protected const float _rotateSpeed = 6.1f;

        protected GameObject _childSymbol;

        protected IEnumerator _dropLoop;

        [SerializeField]
        protected float _dropSpeed = 6.5f;
        [SerializeField]
        protected float _currentDrop;

        [SerializeField]
        protected AnimationCurve _shrinkCurve;
      
        /// <summary>
        /// Destroys any earlier copy and stops a running drop, so repeated calls leave one hidden
        /// child aligned to this transform at unit local scale.
        /// </summary>
        public void Initialize(GameObject symbol)
        {
            if (_childSymbol != null)
                Destroy(_childSymbol);
            if (_dropLoop != null)
                StopCoroutine(_dropLoop);

            _childSymbol = Instantiate(symbol);
            _childSymbol.transform.position = transform.position;
            _childSymbol.transform.rotation = transform.rotation;
            _childSymbol.transform.parent = transform;
            _childSymbol.transform.localScale = Vector3.one;
            _childSymbol.SetActive(false);
        }

        public void StartDrop()
        {
            _childSymbol.SetActive(true);

            if (_dropLoop != null)
                StopCoroutine(_dropLoop);

            _dropLoop = Drop();
            StartCoroutine(_dropLoop);
        }

        protected IEnumerator Drop()
        {
            float _time = 0;
            _currentDrop = -1;

            // Position is reduced by this vector, so y starting at -1 first lifts the symbol; at a
            // drop speed of 6.5 the y value turns positive after about 0.15 s and the fall begins,
            // while the random x sets the sideways drift.
            Vector3 movementVector = new Vector3(IG_Random.RandomRangeFloat(-1.5f, 1.5f), _currentDrop, 0);
            Vector3 rotationDirection = new Vector3(0, 0, IG_Random.RandomRangeFloat(-1, 1));

            while (true)
            {
                _time += Time.deltaTime;
                // Only x is eased towards zero, at 0.5 units per second, so the sideways drift
                // dies out while y stays under the drop's control.
                movementVector = Vector3.MoveTowards(movementVector, new Vector3(0, movementVector.y, 0), _xFixSpeed * Time.deltaTime);

                // The curve is sampled at time divided by 0.75, so its 0 to 1 span covers the
                // first 0.75 seconds of the drop.
                _childSymbol.SetLocalScale(_shrinkCurve.Evaluate(_time / .75f));

                _childSymbol.transform.position -= movementVector * Time.deltaTime;
                _childSymbol.transform.Rotate(rotationDirection * _rotateSpeed);

                // The loop has no exit; it runs until a later Initialize or StartDrop call stops
                // it.
                _currentDrop += Time.deltaTime * _dropSpeed;
                movementVector.y = _currentDrop;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
