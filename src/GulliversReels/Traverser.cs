using UnityEngine;
using LordeLix.GulliversReels.AppCommon;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Places this transform on a path at t, from 0 (the start of the path) to 1 (its end).
    /// Without a path only t is kept.
    /// </summary>
    public class Traverser : MonoBehaviour
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Path.")]
        protected Traversable _path;

        [SerializeField]
        [Range(0f, 1f)]
        protected float _t;

        public float t
        {
            get { return _t; }
            set
            {
                _t = value;

                if (_path != null)
                {
                    transform.position = _path.GetPoint(_t);
                }
            }
        }
    }
}
