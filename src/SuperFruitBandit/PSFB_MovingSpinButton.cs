/*
 * Plays a short moving spin button in place of the real one. Each enable hides the real spin
 * button, then after _animationTime seconds shows it again and disables this object.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_MovingSpinButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject _spinButton;

        [SerializeField]
        private float _animationTime = 0.2f;

        private IEnumerator _deactivate;

        private void OnEnable()
        {
            // A fresh handle is stored each enable so that one run can be stopped by its handle.
            _deactivate = Deactivate();
            IG_MainGame.RemoteStartCoroutine(_deactivate);
            _spinButton.SetActive(false);
        }

        private void OnDisabled()
        {
            IG_MainGame.RemoteStopCoroutine(_deactivate);
        }

        private IEnumerator Deactivate()
        {
            yield return new WaitForSeconds(_animationTime);
            _spinButton.SetActive(true);
            // Disables itself, so the next enable starts a new cycle.
            gameObject.SetActive(false);
        }
    }
}
