/*
 * Each time this component is enabled, copies the parent TextMesh's text into the shadow TextMesh.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
    public class DropShadowText : MonoBehaviour
    {
        [SerializeField]
        protected TextMesh _parentText;
        [SerializeField]
        protected TextMesh _shadowText;

        protected void OnEnable()
        {
            _shadowText.text = _parentText.text;
        }
    }
}
