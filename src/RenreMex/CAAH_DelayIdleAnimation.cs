/*
 * Each time the object is enabled, restarts the idle animation at a random normalized time, so
 * copies that are enabled together do not play in step.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
    public class CAAH_DelayIdleAnimation : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private Animator _idleAnimator;
        #endregion Variables


        #region Functions

        private void OnEnable()
        {
            _idleAnimator.Play("Mini game idle", -1, Random.Range(0,1f));
        }
        #endregion Functions

    }
}
