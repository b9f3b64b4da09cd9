/*
 * A demo-only button that cycles a forced outcome for the first mini game through None, Win and
 * Lose on each press. Its labels show the current choice, and the choice is read statically
 * through GetState.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame1ForceButton : IGB_Button
    {
        [SerializeField] private TextMesh[] _texts;

        private static BOAW_MiniGame1ForceButton _instance;
        private MiniGame1ForceState _state;
        private string _preText = "Force";

        protected override void Awake()
        {
            base.Awake();
            _instance = this;
            // The button survives only when demo mode and testing mode are both on. Otherwise it
            // destroys itself, although it has already been set as the instance.
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
            }
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();

            // The states wrap around, so the fourth press returns to None.
            switch (_state)
            {
                case MiniGame1ForceState.None:
                    _state = MiniGame1ForceState.Win;
                    break;
                case MiniGame1ForceState.Win:
                    _state = MiniGame1ForceState.Lose;
                    break;
                case MiniGame1ForceState.Lose:
                    _state = MiniGame1ForceState.None;
                    break;
            }

            for (int i = 0; i < _texts.Length; i++)
            {
                // Each label shows the prefix and the new state on two lines, for example "Force"
                // above "Win".
                _texts[i].text = _preText + "\n" + _state.ToString();
            }
        }

        public static MiniGame1ForceState GetState()
        {
            return _instance._state;
        }
    }
}
