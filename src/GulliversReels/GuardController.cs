using System;
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.GulliversReels.Collections;

namespace LordeLix.GulliversReels
{
    /// <summary>
    /// One Splat-a-Guard guard with its wheel. A click picks it: the pick is written as
    /// MinigameOption_PickLocationIdx, which chooses the paytable of the spin. MFCore then walks it
    /// to the display point, where its wheel pops up and spins; the wheel stops on the index of the
    /// spin response and, once the highlight is done, ResultDisplayed reports that index.
    /// </summary>
    public class GuardController : MonoBehaviour
    {
        public event Action<GuardController> UserClick;
        public event Action<byte, GuardController> ResultDisplayed;

        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Guard type: 0 soldier, 1 knight, 2 baron. [REQUIRED]")]
        protected byte _guardType;

        [SerializeField]
        [Tooltip("Wheel. [REQUIRED]")]
        protected Wheel _wheel;

        [SerializeField]
        [Tooltip("Animator. [REQUIRED]")]
        protected Animator _animator;

        [SerializeField]
        [Space(15)]
        [Tooltip("Walk time. [Default = 1f]")]
        protected float _walkTime = 1f;

        [SerializeField]
        [Tooltip("Hide time. [Default = 0.3f]")]
        protected float _hideTime = 0.3f;

        [SerializeField]
        [Tooltip("Kill time. [Default = 0.5f]")]
        protected float _killTime = 0.5f;

        protected bool _clickable;
        protected Vector3 _defaultScale;

        protected virtual void Awake()
        {
            _defaultScale = transform.localScale;
        }

        protected virtual void OnDestroy()
        {
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleRequestResponded;
        }

        /// <summary>
        /// Shows the guard at its spawn point with a fresh wheel, ready to be picked.
        /// </summary>
        public void Init(Transform spawnPoint, byte[] wheelStructure, int[] wheelMultipliers)
        {
            gameObject.SetActive(true);
            StopAllCoroutines();

            transform.position = spawnPoint.position;
            transform.rotation = spawnPoint.rotation;
            transform.localScale = _defaultScale;

            _wheel.Init(wheelStructure, wheelMultipliers);

            SetClickable(true);
        }

        public void SetClickable(bool clickable)
        {
            _clickable = clickable;
        }

        protected virtual void OnMouseDown()
        {
            if (!_clickable)
            {
                return;
            }

            // Written before MFCore hears of the click, so the spin request carries the pick.
            IG_MiniGameClient.SetData(GUL_CONST.YAML_FIELD_NAME_MINIGAME_OPTION_PICK_LOCATION_INDEX, _guardType);

            if (UserClick != null)
            {
                UserClick(this);
            }
        }

        public void Hide()
        {
            StopAllCoroutines();
            StartCoroutine(DoHide());
        }

        /// <summary>
        /// Walks to position, then pops the wheel up and spins it.
        /// </summary>
        public void MoveTo(Vector3 position)
        {
            StopAllCoroutines();
            StartCoroutine(DoMoveAndSpin(position));
        }

        /// <summary>
        /// Sends the guard flying to the kill point, turning once, then hides it.
        /// </summary>
        public void Kill(Vector3 killPoint)
        {
            StopAllCoroutines();
            StartCoroutine(DoKill(killPoint));
        }

        protected virtual IEnumerator DoHide()
        {
            yield return transform.ScaleAnimate(transform.localScale, Vector3.zero, _hideTime);

            gameObject.SetActive(false);
        }

        protected virtual IEnumerator DoMoveAndSpin(Vector3 position)
        {
            _animator.SetFloat(GUL_CONST.ANIMATOR_PARAMNAME_MOVEMENTMULTI_FLOAT, GUL_CONST.ANIMATOR_PARAM_MOVEMENTMULTI_FLOAT);
            _animator.SetBool(GUL_CONST.ANIMATOR_BOOL_WALKING_NAME, true);

            yield return transform.MoveToPosition(transform.position, position, _walkTime);

            _animator.SetBool(GUL_CONST.ANIMATOR_BOOL_WALKING_NAME, false);

            // Subscribed after MFCore, so MFCore has read the response's state before this runs.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleRequestResponded;

            _wheel.HighlightComplete -= HandleHighlightComplete;
            _wheel.HighlightComplete += HandleHighlightComplete;

            _wheel.PopUpMultipliersAndSpin();
        }

        protected virtual IEnumerator DoKill(Vector3 killPoint)
        {
            StartCoroutine(transform.ContantRotateOverTime(CONST.REVOLUTION, _killTime));

            yield return transform.MoveToPosition(transform.position, killPoint, _killTime);

            gameObject.SetActive(false);
        }

        protected virtual void HandleRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs args)
        {
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleRequestResponded;

            _wheel.StopSpin(MonoSingleton<MFCore>.instance.networkGameState.GulliversReels_Fight_WheelIndex);
        }

        /// <summary>
        /// The guard fights when the round pays (Gulliver wins) and celebrates when it does not.
        /// </summary>
        protected virtual void HandleHighlightComplete()
        {
            _wheel.HighlightComplete -= HandleHighlightComplete;

            MFNetworkGameState state = MonoSingleton<MFCore>.instance.networkGameState;

            if (state.MinigameState_AmountWon > 0)
            {
                _animator.SetTrigger(GUL_CONST.ANIMATOR_PARAMNAME_FIGHT_TRIGGER);
            }
            else
            {
                _animator.SetTrigger(GUL_CONST.ANIMATOR_PARAMNAME_CELEBRATE_TRIGGER);
            }

            if (ResultDisplayed != null)
            {
                ResultDisplayed(state.GulliversReels_Fight_WheelIndex, this);
            }
        }
    }
}
