/*
 * Drives the swamp-themed spin button: pressing plays leaf particles and a sound, and releasing
 * tilts the button to a pressed rotation and raises the static OnClick event. A responded flag,
 * cleared on release and set when a mini-game request response arrives outside stage 0, controls
 * when ActivateButtons lets the button return to rest and become active again. Once active, the
 * button starts an attention routine that waits a few seconds, then wobbles, repeats an idle sound
 * and replays the leaves until it is deactivated or disabled.
 */
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.ReelMonsters
{
    public class REMO_MF1_SwampThang_Button : IGB_Button
    {
        /// <summary>
        /// Single static instance used by the static methods; they need one button alive.
        /// </summary>
        private static REMO_MF1_SwampThang_Button _instance;
        public delegate void Click();
        public static event Click OnClick;

        [SerializeField]
        private Vector3 _pressedRotation;
        [SerializeField]
        private float _activateSpeed = 1f;

        [SerializeField]
        private ParticleSystem _leafParticles;

        private Coroutine _attractRoutine;

        /// <summary>
        /// Set by the request-response handler and cleared on release; ActivateButtons waits for
        /// it.
        /// </summary>
        public static bool responded { get; private set; }

        protected override void Awake()
        {
            _instance = this;
            _attractRoutine = null;
            base.Awake();

            // Removing before adding keeps the handler from being attached twice if Awake runs
            // again on this object.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
        }

        private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Responses arriving while the stage is 0 are ignored.
            if (IGB_GameStageHandler.CurrentStage != 0)
            {
                responded = true;
            }
        }

        protected override void MousePressed()
        {
            base.MousePressed();
            _leafParticles.Play();
            IGB_SoundManager.PlaySFX("RM_Mini_1_Spin_Button");
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            responded = false;
            transform.localRotation = Quaternion.Euler(_pressedRotation);
            if (OnClick != null)
            {
                OnClick();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _instance = null;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
        }

        /// <summary>
        /// Stops the attention routine and clears its handle so a later ActivateButton can start a
        /// new one.
        /// </summary>
        public static void DeactivateButtons()
        {
            _instance.DeactivateButton();
            if (_instance._attractRoutine != null)
            {
                _instance.StopCoroutine(_instance._attractRoutine);
                _instance._attractRoutine = null;
            }
        }

        public override void ActivateButton()
        {
            base.ActivateButton();
            // The handle guard keeps only one attention routine running, and the hierarchy check
            // avoids starting a coroutine on an inactive object.
            if (_attractRoutine == null && gameObject.activeInHierarchy)
            {
                _attractRoutine = StartCoroutine(AttractAttention());
            }
        }

        public static IEnumerator ActivateButtons()
        {
            float timer = 0f;
            // Keeps looping until a response has arrived and the timer has passed 1; Vector3.Lerp
            // clamps its factor, so the button holds at zero rotation while still waiting.
            while (!responded || timer <= 1f)
            {
                _instance.transform.localRotation = Quaternion.Euler(Vector3.Lerp(_instance._pressedRotation, Vector3.zero, timer));
                timer += Time.deltaTime * _instance._activateSpeed;
                yield return null;
            }
            _instance.ActivateButton();
        }

        public static void ResetButton()
        {
            _instance.transform.localRotation = Quaternion.Euler(Vector3.zero);
            _instance.ActivateButton();
        }

        public static IEnumerator AttractAttention()
        {
            float timer = 0f;
            while (timer <= 6f)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            timer = 0f;
            IGB_SoundManager.PlaySFX("RM_Mini_1_Spin_Button_Idle");
            while (true)
            {
                // PingPong over 8 at 20 per second swings the z rotation between 0 and -8 degrees,
                // one full swing every 0.4 seconds.
                Vector3 tempRot = new Vector3(0f, 0f, Mathf.PingPong(Time.time * 20f, 8f)) * -1;
                _instance.transform.localRotation = Quaternion.Euler(tempRot);
                // Replays the idle sound roughly every 0.75 seconds while the wobble runs.
                if (timer >= 0.75f)
                {
                    IGB_SoundManager.PlaySFX("RM_Mini_1_Spin_Button_Idle");
                    timer = 0f;
                }

                if (_instance._leafParticles.isStopped)
                {
                    _instance._leafParticles.Play();
                }

                timer += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Unity stops coroutines when the object is disabled, so the handle is cleared here to let
        /// ActivateButton start a fresh routine later.
        /// </summary>
        private void OnDisable()
        {
            if (_attractRoutine != null)
            {
                StopCoroutine(_attractRoutine);
                _attractRoutine = null;
            }
        }
    }
}
