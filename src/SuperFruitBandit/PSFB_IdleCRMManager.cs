using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    ///<summary>Shows or hides the deposit CRM pop-up (the object carrying PSFB_DepositCRMManager).</summary>
    public class PSFB_IdleCRMManager : MonoBehaviour
    {
        /// <summary>The PSFB Idle CRM Manager instance</summary>
        private static PSFB_IdleCRMManager _instance;

        /// <summary>The deposit CRM pop-up; enabling it raises PSFB_DepositCRMManager.DepositCRMChanged.</summary>
        [SerializeField] protected GameObject _depositCRM;

        protected virtual void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Forces the deposit CRM pop-up on (true) or takes it off (false).
        /// </summary>
        public static void ChangeCRMState(bool forceDuplicate)
        {
            _instance._depositCRM.SetActive(forceDuplicate);
        }
    }
}
