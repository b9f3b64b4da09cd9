/*
 * Shows one wheel segment. SetType picks a background and text colour by type index and hides the
 * text. PopUp shows the text with a scale-in, and Attract plays a win or loss sound and a larger
 * pop with hold. Dim and UnDim fade the background to and from a tint. Each of these first stops
 * all coroutines on this component, so a new call cancels whatever fade or pop was running.
 */
namespace LordeLix.GulliversReels {

    using System.Collections;

    using UnityEngine;

    using LordeLix.IGCommon_2_48;
    using LordeLix.GulliversReels.AppCommon;

    public class WheelSegment : MonoBehaviour {
        #region INTERNAL DEFINITIONS

        /// <summary>
        /// One entry per segment type: scolour tints the background and tcolour tints the
        /// multiplier text.
        /// </summary>
        [System.Serializable]
        protected class SegmentConfig {
            [Tooltip("Segment Colour.")]
            public Color scolour = Color.white;

            [Tooltip("Text Colour.")]
            public Color tcolour = Color.black;
        }

        #endregion INTERNAL DEFINITIONS

        #region MONOBEHAVIOUR COMPONENTS [SERIALIZABLE]

        [SerializeField]
        [Header(" -- CONFIG -- ")]
        [Tooltip("Multiplier text. [REQUIRED]")]
        protected TextMesh _multiplierTextMesh = null;

        [SerializeField]
        [Tooltip("Multiplier text renderer. [REQUIRED]")]
        protected Renderer _multiplierTextRenderer = null;

        [SerializeField]
        [Tooltip("Background image. [REQUIRED]")]
        protected SpriteRenderer _backgroundImageRenderer = null;

        [SerializeField]
        [Tooltip("Tinted color.")]
        protected Color _tintedColor;

        [SerializeField]
        protected AudioClip _winSound;

        [SerializeField]
        protected AudioClip _lossSound;

        [SerializeField]
        [Tooltip("Segment types. [REQUIRED]")]
        [Header(" -- SEGMENT TYPES -- ")]
        [Space(15f)]
        protected SegmentConfig[] _segments = new SegmentConfig[3];

        #endregion MONOBEHAVIOUR COMPONENTS [SERIALIZABLE]


        #region MONOBEHAVIOUR COMPONENTS [NON-SERIALIZEABLE]

        /// <summary>
        /// Kept so Dim can look up the text colour for this segment's type.
        /// </summary>
        protected byte _type;

        #endregion MONOBEHAVIOUR COMPONENTS [NON-SERIALIZEABLE]

        #region ANIMATION COMPONENTS [SERIALIZABLE]

        [SerializeField]
        [Header(" -- ANIM CONFIG -- ")]
        [Space(15f)]
        [Range(0f, 1f)]
        [Tooltip("Display animation time. [Default = 0.5f]")]
        protected float _animationTime = 0.5f;

        [SerializeField]
        [Tooltip("Expanded scale. [Default = (5f, 5f, 5f)]")]
        protected Vector3 _expandedScale = new Vector3(5f, 5f, 5f);

        [SerializeField]
        [Tooltip("Pop up expanded scale. [Default = (1.2f, 1.2f, 1.2f)]")]
        protected Vector3 _popUpExpandedScale = new Vector3(1.2f, 1.2f, 1.2f);

        [SerializeField]
        [Range(0f, 1f)]
        [Tooltip("Pop up animation time. [Default = 0.2f]")]
        protected float _popUpAnimationTime = 0.2f;

        [SerializeField]
        [Range(0f, 100f)]
        [Tooltip("Pop up offset time. [Default = 50f]")]
        protected float _popUpOffsetTime = 50f;

        [SerializeField]
        [Tooltip("Tint time. [Default = 0.3f]")]
        [Range(0f, 1f)]
        protected float _tintTime = 0.3f;

        /// <summary>
        /// Scales every channel of the text colour, alpha included. For example, white (1,1,1,1) ×
        /// 0.25 gives (0.25,0.25,0.25,0.25), so dimmed text also turns partly transparent.
        /// </summary>
        [SerializeField]
        protected float _darkenAmount = .25f;

        #endregion ANIMATION COMPONENTS [SERIALIZABLE]

        #region PUBLIC FUNCTIONS
        public virtual void Attract() {
            // The sound depends on the minigame's total amount won from MFCore, not on this
            // segment's own multiplier.
            if (MonoSingleton<MFCore>.instance.networkGameState.MinigameState_AmountWon > 0)
                IGB_SoundManager.PlaySFX(_winSound);
            else
                IGB_SoundManager.PlaySFX(_lossSound);
            StopAllCoroutines();
            StartCoroutine(DoDisplayAnimation());
        }

        public virtual void PopUp() {
            // SetType leaves the text renderer disabled, so it is re-enabled here before the
            // pop-in.
            _multiplierTextRenderer.enabled = true;
            StopAllCoroutines();
            StartCoroutine(DoPopupAnimation());
        }

        public virtual void SetType(byte type) {
            _type = type;

            _backgroundImageRenderer.color = _segments[type].scolour;

            var propertyBlock = new MaterialPropertyBlock();
            _multiplierTextRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetColor("_Color", _segments[type].scolour);
            _multiplierTextRenderer.SetPropertyBlock(propertyBlock);

            // After both blocks, the text renderer's _Color holds the type's text colour, which is
            // the value Dim fades from.
            var propertyBlockT = new MaterialPropertyBlock();
            _multiplierTextRenderer.GetPropertyBlock(propertyBlockT);
            propertyBlockT.SetColor("_Color", _segments[type].tcolour);
            _multiplierTextRenderer.SetPropertyBlock(propertyBlockT);

            _multiplierTextRenderer.enabled = false;
        }

        public virtual void SetText(string text) {
            _multiplierTextMesh.text = text;
        }

        public virtual void Dim() {
            SetPropertyBlock(Color.white, _tintedColor);
            // Started after SetPropertyBlock because that call stops all coroutines. In the other
            // order, the text fade would be cancelled at once.
            StartCoroutine(_multiplierTextRenderer.LerpColor("_Color", _segments[_type].tcolour, _segments[_type].tcolour*_darkenAmount, _tintTime));
        }

        public virtual void UnDim() {
            // Only the background fades back. The text keeps its dimmed colour until SetType sets
            // it again.
            SetPropertyBlock(_tintedColor, Color.white);
        }

        #endregion PUBLIC FUNCTIONS


        #region PRIVATE FUNCTIONS

        /// <summary>
        /// Cancels any running animation on this segment, then fades the background sprite's _Color
        /// from startColor to endColor over _tintTime.
        /// </summary>
        protected virtual void SetPropertyBlock(Color startColor, Color endColor) {
            StopAllCoroutines();

            StartCoroutine(_backgroundImageRenderer.LerpColor("_Color", startColor, endColor, _tintTime));
        }

        protected virtual IEnumerator DoDisplayAnimation() {
            yield return _multiplierTextMesh.transform.PopUpAnimateWithHold(Vector3.zero, _expandedScale, Vector3.one, _animationTime, _popUpOffsetTime, 2f);
        }

        protected virtual IEnumerator DoPopupAnimation() {
            yield return _multiplierTextMesh.transform.PopUpAnimate(Vector3.zero, _popUpExpandedScale, Vector3.one, _popUpAnimationTime, _popUpOffsetTime);
        }

        #endregion PRIVATE FUNCTIONS
    }
}
