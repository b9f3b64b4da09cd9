/*
 * Plays coin particles when the end transition is shown. On enable the particle object is
 * activated and its particles start after _waitBeforePlayingParticles seconds; on disable the
 * object is hidden again. Each of these steps is skipped when no particles are assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {

        public class KK_FlyKatcher_EndTransition : MonoBehaviour {

            [SerializeField]
            protected KK_ObjectPooledParticles _coinParticles;

            [SerializeField]
            protected float _waitBeforePlayingParticles;

            private void OnEnable() {
	        StartCoroutine(WaitBeforeParticles(_waitBeforePlayingParticles));
            }

            private IEnumerator WaitBeforeParticles(float waitTime) {

	        if(_coinParticles != null) {
		    _coinParticles.gameObject.SetActive(true);
	        }

	        yield return new WaitForSeconds(waitTime);

	        if(_coinParticles != null) {
		    _coinParticles.StartParticles();
	        }
            }

            private void OnDisable() {
	        if(_coinParticles != null) {
		    _coinParticles.gameObject.SetActive(false);
	        }
            }
        }
    }
