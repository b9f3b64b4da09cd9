/*
 * Shows a single impact sprite at a preset pose for each fight move, plays a hit sound and fades
 * it out. Awake stores the component in a static field and hides the sprite, so the static
 * MoveWham works only after Awake has run. MoveWham copies the chosen preset's position, rotation
 * and scale onto _whamNULL, sets _playingSFX through SetHitSound, shows the object, plays the clip
 * and starts TurnOffWham. TurnOffWham waits, fades the sprite to transparent, hides it and
 * restores full opacity for the next hit.
 */
using System.Collections;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.Audio;

namespace LordeLix.QuaroTra {
    
    public class KK_FK_WhamHandler : MonoBehaviour {
        private static KK_FK_WhamHandler _instance;
        [SerializeField] protected Transform       _punchPos;
        [SerializeField] protected Transform       _smashPos;
        [SerializeField] protected Transform       _dragonPos;
        [SerializeField] protected Transform       _furyPos;
        [SerializeField] protected Transform       _spiderPos;
        [SerializeField] protected Transform       _losePos;
        [SerializeField] protected Transform       _whamNULL;
        [SerializeField] protected float           _visibleDuration;
        [SerializeField] protected float           _fadeDuration;
        [SerializeField] protected SpriteRenderer  _whamSprite;
        [SerializeField] protected AudioClip[]     _punchSFXs;

        protected AudioClip _playingSFX;

        Color _noAlpha = new Color(1,1,1, 0);

        //==============================================================================
        private void Awake() {
            _instance = this;
            _instance._whamNULL.gameObject.SetActive(false);
        }


        //==============================================================================
        public static void MoveWham(byte MoveID) {
            // IDs 0 to 4 get the clip at that index, so _punchSFXs needs at least five entries,
            // and ID 5 uses the lose pose with a random clip. Any other ID matches no case and
            // leaves the previous pose and clip in place, yet the sprite is still shown and the
            // sound played.
            switch (MoveID) {
                case 0: 
                    _instance.SetHitSound(0);
                    _instance._whamNULL.position    = _instance._punchPos.position;
                    // eulerAngles copies the world rotation, while localScale is copied as a local
                    // value and matches only if both objects get the same scale from their
                    // parents.
                    _instance._whamNULL.eulerAngles = _instance._punchPos.eulerAngles;
                    _instance._whamNULL.localScale  = _instance._punchPos.localScale;
                break;

                case 1: 
                    _instance.SetHitSound(1);
                    _instance._whamNULL.position    = _instance._smashPos.position;
                    _instance._whamNULL.eulerAngles = _instance._smashPos.eulerAngles;
                    _instance._whamNULL.localScale  = _instance._smashPos.localScale;
                break;

                case 2: 
                    _instance.SetHitSound(2);
                    _instance._whamNULL.position    = _instance._dragonPos.position;
                    _instance._whamNULL.eulerAngles = _instance._dragonPos.eulerAngles;
                    _instance._whamNULL.localScale  = _instance._dragonPos.localScale;
                break;

                case 3: 
                    _instance.SetHitSound(3);
                    _instance._whamNULL.position    = _instance._furyPos.position;
                    _instance._whamNULL.eulerAngles = _instance._furyPos.eulerAngles;
                    _instance._whamNULL.localScale  = _instance._furyPos.localScale;
                break;

                case 4: 
                    _instance.SetHitSound(4);
                    _instance._whamNULL.position    = _instance._spiderPos.position;
                    _instance._whamNULL.eulerAngles = _instance._spiderPos.eulerAngles;
                    _instance._whamNULL.localScale  = _instance._spiderPos.localScale;
                break;

                case 5: 
                    _instance.SetHitSound(-1);
                    _instance._whamNULL.position    = _instance._losePos.position;
                    _instance._whamNULL.eulerAngles = _instance._losePos.eulerAngles;
                    _instance._whamNULL.localScale  = _instance._losePos.localScale;
                break;
            }
            _instance._whamNULL.gameObject.SetActive(true);
            IGB_SoundManager.PlaySFX(_instance._playingSFX, 0, -1, null);
            _instance.StartCoroutine(_instance.TurnOffWham());
        }


        //==============================================================================
        private void SetHitSound(int pick = -1) {
            // -1 picks a random index from IG_Random.RandomInt over the clip count; any other
            // value indexes the array directly.
            if (pick == -1) {
                _playingSFX = _punchSFXs[IG_Random.RandomInt(_punchSFXs.Length)];
            } else {
                _playingSFX = _punchSFXs[pick];
            }
        }


        //==============================================================================
        private IEnumerator TurnOffWham() {
            yield return new WaitForSeconds(_visibleDuration);
            float   startTime  = Time.time;
            Color   currentCol = _whamSprite.color;

            while (Time.time < startTime + _fadeDuration) {
                // The colour is lerped toward _noAlpha, which is transparent white; with
                // _fadeDuration 1, at 0.5 s a white sprite is at half alpha.
                float   normalizedTime = (Time.time - startTime) / _fadeDuration;
                Color newCol           = Color.Lerp(currentCol, _noAlpha, normalizedTime);

                _whamSprite.color = newCol;
                yield return null;
            }
            _whamNULL.gameObject.SetActive(false);
            // Resetting to opaque white after hiding means the next MoveWham shows the sprite
            // fully visible.
            _whamSprite.color = Color.white;
        }
    }
}
