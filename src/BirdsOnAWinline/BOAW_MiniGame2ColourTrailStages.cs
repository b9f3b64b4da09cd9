/*
 * One stage of a colour trail. It shows the stage's multiplier on its labels as X followed by the
 * number and drives its animator through an integer state parameter. Setting the Win state with
 * showMultiplier asks the multiplier display to show this stage's value from this stage's
 * position.
 */
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame2ColourTrailStages : MonoBehaviour
    {
        public enum State { Active, Win, Inactive }

        private const string X_TEXT = "X";
        private const string ANIMATION_STATE = "State";

        [SerializeField] private TextMesh[] _texts;
        [SerializeField] private bool _isLastTrail;

        private Animator _animator;
        private int _multiplier;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void SetMultiplier(int multiplier)
        {
            _multiplier = multiplier;

            // For example, a multiplier of 5 shows as "X5".
            string multiplierText = X_TEXT + _multiplier.ToString();

            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i].text = multiplierText;
            }
        }

        public void SetState(State state, bool showMultiplier)
        {
            // The enum's values 0, 1 and 2 are sent straight to the animator parameter.
            _animator.SetInteger(ANIMATION_STATE, (int)state);
            
            if (state == State.Win && showMultiplier)
            {
                BOAW_MiniGame2ShowMultiplier.ShowMultiplier(_multiplier, transform.position, _isLastTrail);
            }
        }

        private void OnEnable()
        {
            // int.MinValue matches no State value, so each enable leaves the parameter matching no
            // state until SetState is called.
            _animator.SetInteger(ANIMATION_STATE, int.MinValue);
        }
    }
}
