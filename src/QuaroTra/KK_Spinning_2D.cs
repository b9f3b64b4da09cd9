/*
 * Rotates its object about the Z axis at a speed picked once in Start between _minSpeed and
 * _maxSpeed, scaled by frame time.
 */
namespace LordeLix.QuaroTra {
    using UnityEngine;

    public class KK_Spinning_2D : MonoBehaviour {
        [SerializeField]
        private float _minSpeed = 0.5f;
        [SerializeField]
        private float _maxSpeed = 1.5f;

        private float _speedZ;

        void Start() {
            _speedZ = Random.Range(_minSpeed, _maxSpeed);
        }

        void Update() {
            transform.Rotate(new Vector3(0, 0, _speedZ * Time.deltaTime));
        }
    }
}
