using UnityEngine;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// The sorting order set on this object for its renderers; win lines read it for their line.
    /// </summary>
    public class LayerNameAndOrder : MonoBehaviour
    {
        public int orderInLayer;
    }
}
