/*
 * Fades the material colours of the background sprites toward a free-spin tint while free spins
 * remain, and back to white when they run out, switching the music theme at the same time. Awake,
 * using the starting free-spin count, and HandleFreeSpinsChanged set the target colour and enable
 * the component. Update then blends every renderer toward that target each frame. It disables
 * itself once the first renderer's blue channel is close enough to the target.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    public class LUPO_FreeSpinBackgroundManager : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] _backgroundRenderer;

        [SerializeField]
        private float _changeColorSpeed = 2f;

        [SerializeField]
        private Color _freeSpinTint;
        private Color _targetColor = Color.white;

        /// <summary>
        /// Largest gap in the blue channel that still counts as having reached the target.
        /// </summary>
        private const float MIN_VALUE = 0.005f;
        /// <summary>
        /// Stops the switch from running again while the count changes within the same phase, for
        /// example from 5 to 4 free spins.
        /// </summary>
        private bool _isFreeSpinState;
        void Awake()
        {
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
            IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;

            // Stays disabled so Update does nothing until a fade is needed.
            this.enabled = false;

            if (IG_FreeSpinManager.FreeSpins > 0)
            {
                _targetColor = _freeSpinTint;
                _isFreeSpinState = true;
                this.enabled = true;
                LUPO_GameStageHandler.StartFreeSpinTheme();
            }
        }

        protected virtual void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
        {
            if (e.FreeSpins > 0 && !_isFreeSpinState)
            {
                _targetColor = _freeSpinTint;
                _isFreeSpinState = true;
                this.enabled = true;
                // Here the free-spin theme is not started while in the MINI_GAME state, although
                // the tint still fades in.
                if (IG_MainGame.GetCurrentState() != GameState.MINI_GAME)
                {
                    LUPO_GameStageHandler.StartFreeSpinTheme();
                }
            }
            else if (e.FreeSpins == 0 && _isFreeSpinState)
            {
                _targetColor = Color.white;
                _isFreeSpinState = false;
                this.enabled = true;

                LUPO_GameStageHandler.StartMainGameTheme();
                IGB_SoundManager.PlaySFX(LUPO_GameStageHandler.FreeSpinMusicEnd);
            }
        }

        private void Update()
        {
            for (int i = 0; i < _backgroundRenderer.Length; i++)
            {
                // Each frame moves a fraction of the remaining gap: with speed 2 and a 0.016 s
                // frame, that is about 3.2%. The colour slows as it approaches and never lands
                // exactly, which is why the threshold check below exists.
                _backgroundRenderer[i].material.color = Color.Lerp(_backgroundRenderer[i].material.color,
                            _targetColor, 
                            Time.deltaTime * _changeColorSpeed);
            }
           
            // Only the first renderer's blue channel is tested, so at least one renderer must be
            // assigned.
            if (Mathf.Abs(_backgroundRenderer[0].material.color.b - _targetColor.b) < MIN_VALUE)
            {
				for (int i = 0; i < _backgroundRenderer.Length; i++)
				{
					// Sets the exact target through "_Color" before the component turns itself
					// off.
					_backgroundRenderer[i].material.SetColor("_Color", _targetColor);
				}
                this.enabled = false;
            }
        }

        protected virtual void OnDestroy()
        {
            // The event is static, so the handler must be removed when this object is destroyed.
            IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
        }
    }
}
