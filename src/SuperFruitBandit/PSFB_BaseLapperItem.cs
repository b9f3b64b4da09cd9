/*
 * A trail item that carries a code and an integer multiplier, shown as "X<n>" on a text mesh with
 * a matching shadow text. When an agent selects it, OnSelect plays the Win animation and reveals a
 * hidden multiplier. A non-permanent item then goes through the agent's OnAvailableToCollect,
 * which calls OnCollect and OnCollectComplete and so passes the multiplier back. A permanent item
 * passes its multiplier directly. The item also fades a darkening overlay through LightUp,
 * SemiLightUp, Darken and ForceDarkenedState, and fades in optional collect texts, with both
 * coroutines started through IG_MainGame.RemoteStartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperItem : MonoBehaviour
    {
        public enum Hidden
        {
            NO,
            YES
        }

        public enum Permanent
        {
            NO,
            YES
        }

        [SerializeField]
        [Header(" -- CONFIG --")]
        [Tooltip("Item code. [Default = 0]")]
        protected byte _code;

        [SerializeField]
        [Tooltip("Multiplier text mesh.")]
        protected TextMesh _textMesh;

        [SerializeField]
        protected TextMesh _shadowText;

        [Tooltip("Is the item permanent. [Default = NO]")]
        [SerializeField]
        protected Permanent _permanent;

        [Tooltip("Is the item hidden? [Default = NO]")]
        [SerializeField]
        protected Hidden _hidden;

        protected bool _hasInit;
        protected int _multiplier;
       
        /// <summary>
        /// Fade tuning: the delay before darkening, the darkening time in seconds, the overlay
        /// alpha when fully darkened, and the collect-text fade-in time.
        /// </summary>
        private float _fadeToDarkDelay = 0.0f;
        private float _fadeToDarkDuration = 0.5f;
        private float _darkenedValue = 0.5f;
        private float _collectFadeInDuration = 0.5f;

        [SerializeField] private SpriteRenderer _darkenedOverlay;

        /// <summary>
        /// Stops Darken from starting a second fade. Init sets it, so Darken does nothing until
        /// LightUp or SemiLightUp clears it.
        /// </summary>
        private bool _isDarkened;
        /// <summary>
        /// Makes the next darkening fade start halfway, matching the half-dark alpha SemiLightUp
        /// sets.
        /// </summary>
        private bool _semiLit;

        [SerializeField]
        private TextMesh[] _collectTexts;

        internal virtual void Init(int multiplier)
        {
            SetMultiplier(multiplier);
            _hasInit = true;
            _isDarkened = true;
        }

        public virtual byte GetItemType()
        {
            return _code;
        }

        public virtual int GetItemMultiplier()
        {
            return _multiplier;
        }

        public virtual void SetMultiplier(int multiplier)
        {
            _multiplier = multiplier;
            // A multiplier of 3 shows "X3" and 0 shows a single space. A hidden item then replaces
            // the text with "?" but keeps _multiplier.
            SetText(multiplier == 0 ? " " : ("X" + multiplier.ToString()));

            if (_hidden == Hidden.YES)
            {
                HideMultiplier();
            }
        }

        public void SetText(string text)
        {
            if (_textMesh != null)
            {
                _textMesh.text = text;
                // The shadow always copies the main text; only the main mesh is checked for null.
                _shadowText.text = _textMesh.text;
            }
        }

        /// <summary>
        /// Returns the previous size so the caller can restore it; sizes are floored, so 33 scaled
        /// by 1.5 gives 49.
        /// </summary>
        public float SetTextSizeByScale(float scale)
        {
            float oldSize = _textMesh.fontSize;
            SetTextSize(oldSize * scale);
            return oldSize;
        }

        public void SetTextSize(float size)
        {
            _textMesh.fontSize = Mathf.FloorToInt(size);
            _shadowText.fontSize = _textMesh.fontSize;
        }

        public void SetTextAlpha(float alpha)
        {
            // Only alpha changes; each mesh keeps its own RGB.
            _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, alpha);
            _shadowText.color = new Color(_shadowText.color.r, _shadowText.color.g, _shadowText.color.b, alpha);
        }

        protected virtual void HideMultiplier()
        {
            if (_textMesh != null)
            {
                _textMesh.text = "?";
                _shadowText.text = _textMesh.text;
            }
            // Recording the hidden state lets OnSelect reveal the multiplier exactly once.
            _hidden = Hidden.YES;
        }

        protected virtual void DisplayMultiplier()
        {
            if (_textMesh != null)
            {
                _textMesh.text = "X" + _multiplier.ToString();
                _shadowText.text = _textMesh.text;
            }
            _hidden = Hidden.NO;
        }

        //
        // Events
        //
        internal virtual void OnSelect(PSFB_BaseLapperCollectorAgent agent)
        {
            AnimateItem();

            if (_hidden == Hidden.YES)
            {
                DisplayMultiplier();
            }

            // Permanent items skip the collect steps and hand their multiplier to the agent
            // straight away.
            switch (_permanent)
            {
                case Permanent.NO:
                    agent.OnAvailableToCollect(this);
                    break;

                case Permanent.YES:
                    agent.PassMultiplier(_multiplier);
                    break;
            }
        }

        internal virtual void OnCollect(PSFB_BaseLapperCollectorAgent agent)
        {

        }

        internal virtual void OnCollectComplete(PSFB_BaseLapperCollectorAgent agent)
        {
            // Hands the multiplier to the agent, whose base PassMultiplier raises the completion
            // event.
            agent.PassMultiplier(_multiplier);
        }

        //
        // Visuals
        //
        private void AnimateItem()
        {
            // Requires an Animator on the same object with a "Win" trigger.
            this.GetComponent<Animator>().SetTrigger("Win");
        }

        public void LightUp()
        {
            // Alpha 0 removes the overlay entirely, so the item appears fully lit.
            _darkenedOverlay.color = new Color(_darkenedOverlay.color.r, _darkenedOverlay.color.g, _darkenedOverlay.color.b, 0f);
            _isDarkened = false;
        }

        public void Darken()
        {
            if (!_isDarkened)
            {
                IG_MainGame.RemoteStartCoroutine(DarkenOverTime());
            }
        }

        IEnumerator DarkenOverTime()
        {
            // Set before the delay so repeated Darken calls during the wait start no further fade.
            _isDarkened = true;
            yield return new WaitForSeconds(_fadeToDarkDelay);
            float timer = 0f;
            float percent = 0f;

            if (_semiLit)
            {
                // With duration 0.5 the fade starts at 0.25 s, giving alpha 0.5 times 0.5, which
                // equals the 0.25 SemiLightUp already set.
                timer = _fadeToDarkDuration * 0.5f;
                percent = 0.5f;
            }

            while (timer < _fadeToDarkDuration)
            {
                // Ends the fade if the overlay is destroyed partway through.
                if (_darkenedOverlay == null)
                {
                    break;
                }
                timer += Time.deltaTime;
                percent = timer / _fadeToDarkDuration;
                if (percent > 1f)
                {
                    percent = 1f;
                }
                // Alpha climbs to _darkenedValue, 0.5, when percent reaches 1.
                _darkenedOverlay.color = new Color(_darkenedOverlay.color.r, _darkenedOverlay.color.g, _darkenedOverlay.color.b, percent * _darkenedValue);
                yield return null;
            }
            _semiLit = false;
            yield return null;
        }
        public void ForceDarkenedState()
        {
            _isDarkened = true;
            // Sets alpha to 1 minus _darkenedValue, which is 0.5 with the current values, the same
            // as the end of a fade, and skips the animation.
            _darkenedOverlay.color = new Color(_darkenedOverlay.color.r, _darkenedOverlay.color.g, _darkenedOverlay.color.b, 1f - _darkenedValue);
        }
        public void SemiLightUp()
        {
            _isDarkened = false;
            _semiLit = true;
            // Half-dark alpha 0.25; the next Darken resumes from this point.
            _darkenedOverlay.color = new Color(_darkenedOverlay.color.r, _darkenedOverlay.color.g, _darkenedOverlay.color.b, _darkenedValue * 0.5f);
        }

        public void DisplayCollectText(bool display = true)
        {
            if (_collectTexts != null)
            {
                if (display)
                {
                    // Showing fades the texts in; hiding just disables their renderers, since the
                    // fade resets alpha to 0 first.
                    IG_MainGame.RemoteStartCoroutine(FadeInDisplayCollectText());
                }

                else
                {
                    for (int i = 0; i < _collectTexts.Length; i++)
                    {
                        _collectTexts[i].GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }

        IEnumerator FadeInDisplayCollectText()
        {
            float timer = 0f;
            for (int i = 0; i < _collectTexts.Length; i++)
            {
                _collectTexts[i].GetComponent<MeshRenderer>().enabled = true;
                _collectTexts[i].color = new Color(_collectTexts[i].color.r, _collectTexts[i].color.g, _collectTexts[i].color.b, 0f);
            }
            // The loop uses <= with a clamped percent, so the final frame always leaves alpha at
            // exactly 1.
            while (timer <= _collectFadeInDuration)
            {
                timer += Time.deltaTime;
                float percent = Mathf.Min(timer / _collectFadeInDuration, 1f);
                for (int i = 0; i < _collectTexts.Length; i++)
                {
                    _collectTexts[i].color = new Color(_collectTexts[i].color.r, _collectTexts[i].color.g, _collectTexts[i].color.b, percent);
                }
                yield return null;
            }
        }
    }
}
