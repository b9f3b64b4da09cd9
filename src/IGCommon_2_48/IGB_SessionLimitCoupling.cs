using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Data object that couples the brand name with the panel objects that should be shown for a given brand.
    /// </summary>
    [System.Serializable]
    public class IGB_SessionLimitCoupling
    {
        /// <summary>
        /// The target brand.
        /// </summary>
        public LORVARENBrand._brand_ids brand;
        /// <summary>
        /// The GameObject of the limit setting panel.
        /// </summary>
        public GameObject limitStyleObject;
        /// <summary>
        /// The GameObject of the session history panel.
        /// </summary>
        public GameObject historyObject;
        /// <summary>
        /// Text that shows accumulated session time.
        /// </summary>
        public UnityEngine.UI.Text panelTextObject;

    }
}
