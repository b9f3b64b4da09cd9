/*
 * Controls one field's multiplier label on the board. It sets the text and colour, plays the win
 * animation, hides the label with a dust effect and, for the big multiplier, runs its animator and
 * reports back to the controller when the animation ends. The controller calls it by field index.
 * Trap fields skip component lookup in Awake, so most methods check _isTrap before touching the
 * text mesh or renderer.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// With ExecuteInEditMode, Awake also runs in the editor and fills in missing references there.
    /// </summary>
    [ExecuteInEditMode]
    public class LUPO_MultiplierManager : MonoBehaviour
    {
        [SerializeField]
        LUPO_AnimateText _animateTextComponent;

        /// <summary>
        /// Sorting layer the big multiplier moves to when it is landed on.
        /// </summary>
        [SerializeField]
        string _bigMultiplierAnimLayerName = "Layer 2";

        [SerializeField]
        Color _colorWhenWon;

        [SerializeField]
        Color _colorIfNotCollected;

        /// <summary>
        /// Captured from the text mesh in Awake; SetText and MoveBigMultiplier restore it.
        /// </summary>
        Color _initialColor;

        [SerializeField]
        TextMesh _textMeshComponent;

        [SerializeField]
        MeshRenderer _renderer;

        [SerializeField]
        bool _isTrap;

        [SerializeField]
        bool _isBigMultiplier;

        [SerializeField]
        Transform _transform;

        [SerializeField]
        GameObject _dustParticles;

        [SerializeField]
        Transform _dustParticlesTransform;

        [SerializeField]
        Animator _bigMultiplierAnimator;

        [SerializeField]
        private AudioClip _winMultiplierSound;

        string _bigMultiplierAnim = "StartAnim";

        string _bigMultiplierBeforeCollectAnim = "StartIdleBeforeCollect";

        void Awake()
        {
            if (_isTrap == false)
            {
                if(_animateTextComponent == null)
                {
                    _animateTextComponent = GetComponent<LUPO_AnimateText>();
                }

                if(_textMeshComponent == null)
                {
                    _textMeshComponent = GetComponent<TextMesh>();
                }

                if(_renderer == null)
                {
                    _renderer = GetComponent<MeshRenderer>();
                }

                if (_transform == null)
                {
                    _transform = transform;
                }

                // Must follow the lookups above, since the text mesh may have just been found with
                // GetComponent.
                _initialColor = _textMeshComponent.color;
            }
        }

        #region Set the text and activate the animation if won

        /// <summary>
        /// Puts the label back into its default state: initial colour, no text animation, unit
        /// scale and visible renderer.
        /// </summary>
        public void SetText(string newMultiplier)
        {
            if (_isTrap == false)
            {
                _textMeshComponent.text = newMultiplier;

                _textMeshComponent.color = _initialColor;

                _animateTextComponent.enabled = false;

                transform.localScale = Vector3.one;

                _renderer.enabled = true;
            }
        }

        /// <summary>
        /// A regular multiplier takes the won colour and animates its text. The big multiplier
        /// switches sorting layer and triggers its pre-collect idle. A trap that is not the big
        /// multiplier does nothing.
        /// </summary>
        public void AnimateMultiplierWon()
        {
            if (_isTrap == false && _isBigMultiplier == false)
            {
                _textMeshComponent.color = _colorWhenWon;

                _animateTextComponent.enabled = true;
            }
            else if(_isBigMultiplier)
            {
                _renderer.sortingLayerName = _bigMultiplierAnimLayerName;
                _bigMultiplierAnimator.SetTrigger(_bigMultiplierBeforeCollectAnim);
            }
        }

        #endregion

        #region Move the big multiplier in the center of the screen

        public void MoveBigMultiplier()
        {
            if (_isBigMultiplier == true)
            {
                _textMeshComponent.color = _initialColor;
                _bigMultiplierAnimator.SetTrigger(_bigMultiplierAnim);
                IGB_SoundManager.PlaySFX(_winMultiplierSound);
                IG_MainGame.RemoteStartCoroutine(WaitForAnim());
            }
        }

        /// <summary>
        /// Waits one frame so the animator has entered the triggered state before its length is
        /// read. It then waits that length and notifies the controller through
        /// BigMultiplierStopped.
        /// </summary>
        IEnumerator WaitForAnim()
        {
            yield return new WaitForEndOfFrame();

            float animLength = _bigMultiplierAnimator.GetCurrentAnimatorStateInfo(0).length;

            yield return new WaitForSeconds(animLength);

            LUPO_Minigame2Controller.BigMultiplierStopped();
        }

        #endregion

        #region Hide the multiplier if won

        public void HideTheMultiplier()
        {
            if(_isTrap == false)
            {
                // Turning the dust off and on restarts the effect after it is placed at this
                // multiplier's position.
                _dustParticles.SetActive(false);
                _dustParticlesTransform.localPosition = _transform.localPosition;
                _dustParticles.SetActive(true);

                // The big multiplier skips the sound here because MoveBigMultiplier plays it.
                if(_isBigMultiplier == false)
                {
                    IGB_SoundManager.PlaySFX(_winMultiplierSound);
                }

                _animateTextComponent.enabled = false;
                _renderer.enabled = false;
            }
        }

        #endregion

        #region Activate multiplier if collected

        public void EnableMultiplierAfterCollection(string newValue = "")
        {
            if (_isTrap == false)
            {
                // An empty argument keeps the current text and only restores visibility and the
                // won colour.
                if (newValue != string.Empty)
                {
                    _textMeshComponent.text = newValue;
                }

                _renderer.enabled = true;
                _textMeshComponent.color = _colorWhenWon;
            }
        }

        #endregion

        #region Change the color if not collected

        public void ChangeColorIfNotCollected()
        {
            if (_isTrap == false)
            {
                _textMeshComponent.color = _colorIfNotCollected;
            }
        }

        #endregion

        #region Multiplier state getters

        public Vector3 GetMultiplierPosition(bool local = true)
        {
            if(local == true)
            {
                return _transform.localPosition;
            }
            else
            {
                return _transform.position;
            }
        }

        public bool IsTrap()
        {
            return _isTrap;
        }

        #endregion
    }
}
