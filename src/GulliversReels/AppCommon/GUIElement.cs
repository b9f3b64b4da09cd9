using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{

    /// <summary>
    /// An abstract class (interface) used for creating GUI elements as part of an app's GUI
    /// </summary>
    [System.Serializable]
    public abstract class GUIElement : MonoBehaviour
    {

        #region Functions

        /// <summary>
        /// Display this instance.
        /// </summary>
        public abstract void Display ();

        /// <summary>
        /// Display element with a callback
        /// </summary>
        public abstract void Display (Function callback);

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public abstract void Hide ();

        /// <summary>
        /// Hide element and callback action
        /// </summary>
        public abstract void Hide (Function callback);

        #endregion Functions

    }
}
