/*
 * Tints a sky sprite between a base colour and a free-spins colour in response to its base class's
 * free-spins hooks. It fades over one second when free spins begin or end and snaps to the base
 * colour when there are none. Any fade still running is stopped before a new one starts.
 */
using UnityEngine;
using System.Collections;

namespace LordeLix.JackpotJello
{
    public class JELL_FreeSpins_Sky : JELL_FreeSpins
    {
        [SerializeField]
        protected Color _base;
        [SerializeField]
        protected Color _free;
        [SerializeField]
        protected SpriteRenderer _renderer;

        protected IEnumerator Loop;
        protected float _switchTime = 1.0f;

        /// <summary>
        /// Lerps by elapsed time over the switch time; the do-while always runs at least one frame,
        /// and the final assignment sets the end colour exactly.
        /// </summary>
        protected IEnumerator SwapColour(Color start, Color end)
        {
            float time = 0.0f;

            do
            {
                time += Time.deltaTime;
                _renderer.color = Color.Lerp(start, end, time / _switchTime);
                yield return null;
            }
            while (time < _switchTime);

            _renderer.color = end;
        }

        protected override void HasFreeSpins()
        {
            if (Loop != null)
                StopCoroutine(Loop);

            Loop = null;
            Loop = SwapColour(_base, _free);
            StartCoroutine(Loop);
        }

        /// <summary>
        /// Sets the base colour at once, with no fade.
        /// </summary>
        protected override void NoFreeSpins()
        {
            _renderer.color = _base;
        }

        protected override void FreeSpinsEnd()
        {
            if (Loop != null)
                StopCoroutine(Loop);

            Loop = null;
            Loop = SwapColour(_free, _base);
            StartCoroutine(Loop);
        }
    }
}
