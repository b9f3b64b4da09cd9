using UnityEngine;

namespace LordeLix.QuaroTra
{
    /// <summary>
    /// Turns the object on all three axes at speeds picked once in Start.
    /// </summary>
    public class KK_3D_SpinningCoin : MonoBehaviour
    {	
        [SerializeField]
        private float _minSpeed = 0.5f, _maxSpeed = 1.5f;	

        private float _speedX, _speedY, _speedZ;

        // Use this for initialization
        void Start()
        {
            // Get randomized speeds for each axis
            _speedX = Random.Range(_minSpeed, _maxSpeed);	
            _speedY = Random.Range(_minSpeed, _maxSpeed);	
            _speedZ = Random.Range(_minSpeed, _maxSpeed);	
        }

        // Update is called once per frame
        void Update()
        {
            // Speeds are degrees per second, so 1.5 turns the object 1.5 degrees each second on
            // that axis.
            this.transform.Rotate(new Vector3(_speedX * Time.deltaTime, _speedY * Time.deltaTime, _speedZ * Time.deltaTime));		
        }
    }
}
