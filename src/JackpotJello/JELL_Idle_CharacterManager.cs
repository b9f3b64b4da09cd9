using System;
using System.Collections;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// Attract run of the idle character: when its idle stage begins it moves through _locations
    /// one every _stepTime seconds and raises CharacterMove for each. Hills slide at their own
    /// location; location 7 starts the splatting jello men.
    /// </summary>
    public class JELL_Idle_CharacterManager : JELL_Idle_Stages
    {
        public static event EventHandler<JELL_Event_CharacterTrigger> CharacterMove;

        [SerializeField]
        protected int[] _locations = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
        [SerializeField]
        protected float _stepTime = 0.5f;

        protected IEnumerator _moveLoop;

        protected override void IdleAnimationBegin()
        {
            if (_moveLoop != null)
                StopCoroutine(_moveLoop);

            _moveLoop = MoveCharacter();
            StartCoroutine(_moveLoop);
        }

        protected override void IdleAnimationEnd()
        {
            if (_moveLoop != null)
                StopCoroutine(_moveLoop);

            _moveLoop = null;
        }

        protected IEnumerator MoveCharacter()
        {
            for (int i = 0; i < _locations.Length && _animationRunning; i++)
            {
                yield return new WaitForSeconds(_stepTime);

                if (CharacterMove != null)
                {
                    CharacterMove(this, new JELL_Event_CharacterTrigger(_locations[i]));
                }
            }

            _moveLoop = null;
        }
    }
}
