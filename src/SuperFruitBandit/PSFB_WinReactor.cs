namespace LordeLix.SuperFruitBandit
{
    using UnityEngine;
    using LordeLix.IGCommon_2_48;
    using System.Collections;

    /// <summary>
    /// Animates a symbol fullscreen.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class PSFB_WinReactor : IGB_IdleAnimationResponder
    {
        /// <summary>
        /// The length of the animation clip.
        /// </summary>
        private const float IDLE_ANIMATION_LOOP_DURATION = 1.5f;

        /// <summary>
        /// The symbol that triggers this behaviour.
        /// </summary>
        [Tooltip("The symbol to use for the reaction.")]
        [SerializeField]
        protected PSFB_ReelSet.Symbol _symbol;

        /// <summary>
        /// The name of the animation that plays when the symbol wins.
        /// </summary>
        [Tooltip("The animation name to play when the win animation plays.")]
        [SerializeField]
        protected string _animationName;

        /// <summary>
        /// Cached animator component for optimisation.
        /// </summary>
        protected Animator _animator;

        /// <summary>
        /// The amount of time to wait before the idle animation plays. If cancelled, the idle animation won't play.
        /// </summary>
        [Range(0, 1.5f)]
        [SerializeField]
        private float _idleAnimationDelay;

        /// <summary>
        /// The idle loop animation coroutine handle.
        /// </summary>
        private Coroutine _idleAnimation;

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();

            // The event is static: removing before adding keeps this instance subscribed at most
            // once.
            PSFB_ReelSet.ReactToWin -= ReactToWin;
            PSFB_ReelSet.ReactToWin += ReactToWin;
        }

        /// <summary>
        /// Cleanup.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Without this, the static event would call into the destroyed component.
            PSFB_ReelSet.ReactToWin -= ReactToWin;
        }

        /// <summary>
        /// Trigger the animation from input.
        /// </summary>
        protected void OnMouseDown()
        {
            PlayAnimation();
        }

        /// <summary>
        /// Play the animation if the reel set says this symbol won.
        /// </summary>
        /// <param name="symbol">The symbol to check against.</param>
        protected void ReactToWin(PSFB_ReelSet.Symbol symbol)
        {
            // The symbol received is the first win symbol ID minus one.
            if (symbol == _symbol)
            {
                PlayAnimation();
            }
        }

        /// <summary>
        /// Animator utility function.
        /// </summary>
        private void PlayAnimation()
        {
            if (_animator == null)
            {
                // Fetched on first use. RequireComponent makes sure an Animator is present.
                _animator = GetComponent<Animator>();
            }

            _animator.Play(_animationName);
        }

        /// <inheritdoc />
        protected override void IdleAnimationBegin()
        {
            base.IdleAnimationBegin();
            // The guard prevents a second loop from starting while one is already running.
            if (_idleAnimation == null)
            {
                // The loop is hosted on IG_MainGame, so IdleAnimationEnd has to stop it through
                // the saved handle.
                _idleAnimation = IG_MainGame.RemoteStartCoroutine(FreeSpinsLoop());
            }
        }

        /// <inheritdoc />
        protected override void IdleAnimationEnd()
        {
            base.IdleAnimationEnd();
            if (_idleAnimation != null)
            {
                IG_MainGame.RemoteStopCoroutine(_idleAnimation);
                _idleAnimation = null;
            }
        }

        /// <summary>
        /// The idle loop animation.
        /// </summary>
        /// <returns>Returns the next wait to call.</returns>
        private IEnumerator FreeSpinsLoop()
        {
            while (true)
            {
                // If idle ends during this delay, the animation for this pass never plays.
                yield return new WaitForSeconds(_idleAnimationDelay);

                PlayAnimation();

                // Each pass lasts exactly IDLE_ANIMATION_LOOP_DURATION. With a delay of 0.4 s, the
                // animation plays at 0.4 s and then waits 1.1 s, so the next play is at 1.9 s. The
                // range limit of 1.5 keeps this wait from going negative.
                yield return new WaitForSeconds(IDLE_ANIMATION_LOOP_DURATION - _idleAnimationDelay);
            }
        }
    }
}
