using System;
using UnityEngine;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// A text on its own GameObject, set in the inspector as one bundle so the owner can show,
    /// hide and change it.
    /// </summary>
    [Serializable]
    public class TextGameObject
    {
        public Transform _transformComponent;
        public GameObject _gameObjectComponent;
        public TextMesh _textMeshComponent;

        /// <summary>
        /// Sets the text, then shows or hides the object.
        /// </summary>
        public void EnableDisableTextGameObject(string text, bool enable)
        {
            _textMeshComponent.text = text;
            _gameObjectComponent.SetActive(enable);
        }

        public void SetText(string text)
        {
            _textMeshComponent.text = text;
        }

        public bool IsEnabled()
        {
            return _gameObjectComponent.activeSelf;
        }
    }
}
