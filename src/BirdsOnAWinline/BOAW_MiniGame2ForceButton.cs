/*
 * A test button that cycles a forced dice result, which the dice reads when it generates a demo
 * result. Each release advances the state through None, One, Two, Three, Four and back to None,
 * and rewrites every text mesh to show the new state.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline 
{
 	public class BOAW_MiniGame2ForceButton : IGB_Button 
	{
        #region Variables

        private const string FORCE_TEXT = "Force";

        [SerializeField] private TextMesh[] _texts = null;

        private static BOAW_MiniGame2ForceButton _instance = null;

        private MiniGame2ForceState _state = MiniGame2ForceState.None;

        #endregion // Variables

        protected override void Awake ()
        {
            base.Awake();

            _instance = this;

            // The button stays only when both demo mode and testing mode are on; otherwise it
            // destroys its own object.
            if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
            }
        }

        protected override void MouseReleased ()
        {
            base.MouseReleased();

            switch (_state)
            {
                case MiniGame2ForceState.None:
                    _state = MiniGame2ForceState.One;
                    break;
                case MiniGame2ForceState.One:
                    _state = MiniGame2ForceState.Two;
                    break;
                case MiniGame2ForceState.Two:
                    _state = MiniGame2ForceState.Three;
                    break;
                case MiniGame2ForceState.Three:
                    _state = MiniGame2ForceState.Four;
                    break;
                case MiniGame2ForceState.Four:
                    _state = MiniGame2ForceState.None;
                    break;
            }

            for (int i = 0; i < _texts.Length; i++)
            {
                // Shows the word and the state name on separate lines, for example "Force" above
                // "Two".
                _texts[i].text = FORCE_TEXT + "\n" + _state.ToString();
            }
        }

        /// <summary>
        /// Read by the dice's GenerateResult; None leaves the rolled result unchanged.
        /// </summary>
        public static MiniGame2ForceState GetState ()
        {
            return _instance._state;
        }
    }
}
