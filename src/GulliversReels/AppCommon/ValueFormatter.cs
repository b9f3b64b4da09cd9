using UnityEngine;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// Interface that can be used to format values.
    /// </summary>
    [System.Serializable]
    public abstract class ValueFormatter : MonoBehaviour, IValueFormatter
    {
        #region Functions

        /// <summary>
        /// Format the specified integer value to a readable string value
        /// </summary>
        /// <param name="value">Value.</param>
        public abstract string FormatValue(int value);
  
        #endregion Functions
    }
}
