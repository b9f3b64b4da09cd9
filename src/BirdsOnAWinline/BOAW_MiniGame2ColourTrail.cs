/*
 * Tracks one colour trail of five multiplier stages in the second mini game. On initialise it
 * loads the multipliers and stored index for its colour, labels each stage and sets the stage
 * states without announcing a multiplier. IncreaseStage sends an arrow from the bird's lap
 * position to the next stage and advances the position at once. When the arrow finishes, it
 * recomputes currentMultiplier and the stage states, which shows the won multiplier.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGame2ColourTrail : MonoBehaviour
    {
        private enum TrailColour { Green, Purple };

        private const int STAGE_COUNT = 5;

        private const string GREEN_TRAIL_MULTIPLIERS_FIELD = "BirdsOnAWinline_Lapper_GreenTrailMultipliers";
        private const string PURPLE_TRAIL_MULTIPLIERS_FIELD = "BirdsOnAWinline_Lapper_PurpleTrailMultipliers";
        private const string GREEN_INDEX_FIELD = "BirdsOnAWinline_Lapper_CurrentGreenIndex";
        private const string PURPLE_INDEX_FIELD = "BirdsOnAWinline_Lapper_CurrentPurpleIndex";

        [SerializeField] private TrailColour _colour;

        private BOAW_MiniGame2ColourTrailStages[] _stages;

        [System.NonSerialized]
        public int currentMultiplier;

        private int[] _multipliers;
        /// <summary>
        /// Counts the stages won: 0 means none, and n means stage n-1 holds the current win. It
        /// equals STAGE_COUNT when the trail has ended.
        /// </summary>
        private int _stagePosition;

        private void Awake()
        {
            _stages = GetComponentsInChildren<BOAW_MiniGame2ColourTrailStages>();
            BOAW_MiniGame2.OnInitialised -= Initialise;
            BOAW_MiniGame2.OnInitialised += Initialise;
        }

        private void Initialise()
        {
            switch (_colour)
            {
                case TrailColour.Green:
                    _multipliers = IG_MiniGameClient.GetData<int[]>(GREEN_TRAIL_MULTIPLIERS_FIELD);
                    _stagePosition = IG_MiniGameClient.GetData<byte>(GREEN_INDEX_FIELD);
                    break;

                case TrailColour.Purple:
                    _multipliers = IG_MiniGameClient.GetData<int[]>(PURPLE_TRAIL_MULTIPLIERS_FIELD);
                    _stagePosition = IG_MiniGameClient.GetData<byte>(PURPLE_INDEX_FIELD);
                    break;
            }

            // A stored index of 255 means no stage yet; it becomes -1, so the increment gives 0.
            // Any other stored index i becomes i+1. For example, 2 gives position 3, with stage 2
            // as the win.
            if (_stagePosition == byte.MaxValue)
            {
                _stagePosition = -1;
            }

            _stagePosition++;

            // One multiplier is read per child stage, so the loaded array needs at least as many
            // entries as there are stages.
            for (int i = 0; i < _stages.Length; i++)
            {
                _stages[i].SetMultiplier(_multipliers[i]);
            }

            UpdateStages(false);
        }

        public bool isPastFirstPosition()
        {
            return _stagePosition > 0;
        }

        private void UpdateStages(bool showMultiplier = true)
        {
            // For example, multipliers {2,3,5,10,20} at position 3 give a currentMultiplier of 5.
            // Position 0 gives 0.
            currentMultiplier = _stagePosition > 0 ? _multipliers[_stagePosition - 1] : 0;

            // Stages before the current win become Inactive, the current one becomes Win, and
            // later ones become Active.
            for (int i = 0; i < _stages.Length; i++)
            {
                if (_stagePosition - 1 < i)
                {
                    _stages[i].SetState(BOAW_MiniGame2ColourTrailStages.State.Active, showMultiplier);
                }

                if (_stagePosition - 1 == i)
                {
                    _stages[i].SetState(BOAW_MiniGame2ColourTrailStages.State.Win, showMultiplier);
                }

                if (_stagePosition - 1 > i)
                {
                    _stages[i].SetState(BOAW_MiniGame2ColourTrailStages.State.Inactive, showMultiplier);
                }
            }
        }

        public void IncreaseStage(int lapPosition)
        {
            // The arrow targets the stage at the old position, which is the stage being won,
            // before the position advances.
            BOAW_MiniGame2MoveArrow.StartMoving(BOAW_MiniGame2Lap.GetPosition(lapPosition), _stages[_stagePosition].gameObject.transform.position, BOAW_MiniGame2Lap.GetSegment(lapPosition));
            _stagePosition++;

            // Removing before adding keeps a single subscription, and the handler drops it after
            // the first arrow finish.
            BOAW_MiniGame2MoveArrow.OnFinishedMoving -= WaitForMovingIcon;
            BOAW_MiniGame2MoveArrow.OnFinishedMoving += WaitForMovingIcon;
        }

        private void WaitForMovingIcon()
        {
            BOAW_MiniGame2MoveArrow.OnFinishedMoving -= WaitForMovingIcon;
            UpdateStages();
        }

        /// <summary>
        /// BOAW_MiniGame2 checks this right after IncreaseStage, so it already reflects the
        /// advanced position before the arrow lands.
        /// </summary>
        public bool HasTrailEnded()
        {
            return _stagePosition == STAGE_COUNT;
        }

        private void OnDestroy()
        {
            BOAW_MiniGame2.OnInitialised -= Initialise;
        }
    }
}
