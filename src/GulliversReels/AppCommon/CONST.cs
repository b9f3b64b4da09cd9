/*
 * Shared constants: a game-state protocol name and value, animator parameter names, a shader
 * property name, the degrees in a full turn, percentage bounds, and a message with its display
 * time.
 */
namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// 定数
    /// </summary>
    public struct CONST
    {
        public const string PROTOCOL_GAMESTATE_NAME_STAGE = "GameState_Stage";
        /// <summary>
        /// The value paired with the stage name above; 0 is the main game stage.
        /// </summary>
        public const int PROTOCOL_GAMESTATE_VALUE_STAGE_MAINGAME = 0;

        public const string ERROR_STRING_CHECK_EDITOR = " Check Editor Settings!";

        public const string ENVIRONMENT_EDITOR = "UNITY_EDITOR";

        public const string ANIMATOR_PARAM_IRSAS = "iSymbolAnimStatus";

        /// <summary>
        /// The state and substate integer names here are the same "iState" and "iSubstate" strings
        /// that animators must declare.
        /// </summary>
        public const string ANIMATOR_PARAM_STATE_INT = "iState";
        public const string ANIMATOR_PARAM_SUBSTATE_INT = "iSubstate";

        public const int ANIMATOR_STATE_NULL = -1;

        public const float APPX_FOUR_BY_THREE_RATIO = 1.5f;

        public const string SHADER_SF_COLOR_PROPERTY_NAME = "_Color";
        /// <summary>
        /// Degrees in one full turn, so a fraction of a turn times 360 gives an angle: 0.25 gives
        /// 90.
        /// </summary>
        public const float REVOLUTION = 360f;

        /// <summary>
        /// Both percentages are floats, so ratios computed from them avoid integer division.
        /// </summary>
        public const float PERCENT_100 = 100.0f;
        public const float PERCENT_50 = 50.0f;

        public const float MESSAGE_BETTER_LUCK_TIME = 6.0f;
        public const string MESSAGE_BETTER_LUCK = "Better Luck Next Time!";
    }
}
