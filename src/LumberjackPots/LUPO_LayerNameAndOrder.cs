using UnityEngine;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Moves this object's renderer to another sorting layer and order, so it draws above the
    /// elements it would otherwise be covered by.
    /// </summary>
    public class LUPO_LayerNameAndOrder : MonoBehaviour
    {
        [SerializeField]
        private Renderer _renderer;

        public void SetLayering(string sortingLayerName, int orderInLayer)
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }

            _renderer.sortingLayerName = sortingLayerName;
            _renderer.sortingOrder = orderInLayer;
        }
    }
}
