using UnityEngine;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// Sets a TextMesh's text and shrinks it when the text is longer than _fitCharacters, so longer
    /// texts fill the same width: 4 characters with _fitCharacters 2 draw at half scale.
    /// </summary>
    public class TextScaler : MonoBehaviour
    {
        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Text mesh. [REQUIRED]")]
        protected TextMesh _textMesh;

        [SerializeField]
        [Tooltip("Characters that fit at full scale. [Default = 2]")]
        protected int _fitCharacters = 2;

        protected Vector3 _defaultScale;
        protected bool _hasDefaultScale;

        public string text
        {
            get { return _textMesh.text; }
            set
            {
                // Read on first use: the owner may set the text before this object has woken.
                if (!_hasDefaultScale)
                {
                    _defaultScale = _textMesh.transform.localScale;
                    _hasDefaultScale = true;
                }

                _textMesh.text = value;

                float scale = Mathf.Min(1f, (float)_fitCharacters / Mathf.Max(1, value.Length));
                _textMesh.transform.localScale = _defaultScale * scale;
            }
        }
    }
}
