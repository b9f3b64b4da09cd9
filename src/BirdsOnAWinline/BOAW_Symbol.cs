/*
 * Wraps an Animator so callers set animation states by BOAW_Anim_States value. SetStateWithTrigger
 * writes the enum's integer to the "State" parameter and fires "ChangeTrigger", while OnlySetState
 * writes the integer without firing the trigger.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_Symbol : MonoBehaviour
    {
        [SerializeField]
        protected Animator _symbolAnimator;
        const string STATE = "State";
        const string TRIGGER = "ChangeTrigger";

        public void SetStateWithTrigger(BOAW_Anim_States State)
        {
            _symbolAnimator.SetInteger(STATE, (int)State);
            _symbolAnimator.SetTrigger(TRIGGER);
        }

        public void OnlySetState(BOAW_Anim_States State)
        {
            _symbolAnimator.SetInteger(STATE, (int)State);
        }
    }
}
