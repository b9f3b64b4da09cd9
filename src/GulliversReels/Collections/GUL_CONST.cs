/*
 * Constants for one game: animator parameter and state names, camera-shake tuning, shadow
 * thresholds, minigame wheel and guard identifiers, YAML field names, and sound names. The YAML
 * field strings are spelled exactly like the fields of MFNetworkGameState, so a name here can look
 * up or label the matching saved field. The guard type ids 0 to 2 and the segment type ids 0 to 2
 * form small index ranges. Changing any string breaks the link to the animator, shader, YAML
 * document or sound it names.
 */
namespace LordeLix.GulliversReels.Collections
{
    public struct GUL_CONST
    {
        public const string ANIMATOR_PARAMNAME_INT_IDLE_GAME_STATE = "iIdleGameState";
        /// <summary>
        /// Same "iState" string as CONST.ANIMATOR_PARAM_STATE_INT, so both refer to one animator
        /// parameter.
        /// </summary>
        public const string ANIMATOR_STATE_INTEGER_NAME = "iState";
        public const string ANIMATOR_ATTRACT_TRIGGER_NAME = "tAttract";

        /// <summary>
        /// The four shake values are tuning numbers only; the code that combines them is not in
        /// this file.
        /// </summary>
        public const float SHAKE_DURATION = 0.02f;
        public const float SHAKE_DAMPER = 0.3f;
        public const float SHAKE_DURATION_TOLERANCE = 0.01f;
        public const float SHAKE_MULTIPLIER = 10f;

        public const float DEGREES_SHADOW_DISAPPEAR = 110.0f;
        public const float DISTANCE_FACTOR_SHADOW_DISAPPEAR = 4f;

        /// <summary>
        /// Counts of idle and attract substates; valid substate indices would run from 0 to the
        /// count minus one, such as 0, 1, 2 for idle.
        /// </summary>
        public const int ANIMATOR_SUBSTATE_IDLE_AMOUNT = 3;
        public const int ANIMATOR_SUBSTATE_ATTRACT_AMOUNT = 2;

        public const string ANIMATOR_SPINRESPONSE_STATE_NAME = "SPIN_RESPONSE_STATE";

        public const string ANIMATOR_BOOL_WALKING_NAME = "bIsWalking";

        public const float ANIMATOR_DROP_STATE_LENGTH = 0.33f;
        public const float GRAVITY = 3f;

        public const string ANIMATOR_PARAMNAME_SPINSUBSTATE_INT = "iSpinSubstate";
        /// <summary>
        /// The float parameter named here is the one ANIMATOR_PARAM_MOVEMENTMULTI_FLOAT below gives
        /// the value 4.
        /// </summary>
        public const string ANIMATOR_PARAMNAME_MOVEMENTMULTI_FLOAT = "fMovementMultiplier";
        public const string ANIMATOR_PARAMNAME_FIGHT_TRIGGER = "tFight";
        public const string ANIMATOR_PARAMNAME_CELEBRATE_TRIGGER = "tCelebrate";

        public const float ANIMATOR_PARAM_MOVEMENTMULTI_FLOAT = 4f;

        public const float SCALE_STEP = 0.01f;

        /// <summary>
        /// Same "_Color" string as CONST.SHADER_SF_COLOR_PROPERTY_NAME.
        /// </summary>
        public const string SHADER_TINT_PROPERTY_NAME = "_Color";

        public const string ANIMATION_LINEMARKER_IDLE = "Idle";
        public const string ANIMATION_LINEMARKER_SWAY = "Idle Sway";
        public const string ANIMATION_LINEMARKER_SPIN = "Move";

        // Minigame State Consts
        public const byte MF_SEGMENT_COLOUR_RED = 0;
        public const byte MF_SEGMENT_COLOUR_BLUE = 1;
        public const byte MF_SEGMENT_COLOUR_ORANGE = 2;
        public const byte MF_SEGMENT_COLOUR_YELLOW = 3;
        /// <summary>
        /// 255 is the largest byte value, so it cannot collide with guard types 0 to 2 and marks
        /// that no guard is picked.
        /// </summary>
        public const byte MF_GUARD_NO_PICK = 255;
        public const int MF_GUARD_TYPE_SOLIDER = 0;
        public const int MF_GUARD_TYPE_KNIGHT = 1;
        public const int MF_GUARD_TYPE_BARON = 2;
        /// <summary>
        /// Equals the count of the segment type ids below, which run 0, 1, 2.
        /// </summary>
        public const int MF_SEGMENT_TYPES_AMOUNT = 3;
        public const int MF_SEGMENT_FIGHT_TYPE_ID = 0;
        public const int MF_SEGMENT_BONUS_TYPE_ID = 1;
        public const int MF_SEGMENT_MULTIPLIER_TYPE_ID = 2;

        public const float MF_END_MESSAGE_WIN_LENGTH = 5.0f;
        public const float MF_END_MESSAGE_LOSS_LENGTH = 1.4f;
        public const string MF_MULTIPLIER_LOSS_STR = "LOSS";
        public const string MF_MULTIPLIER_PREFIX = "x";

        // Yaml Field Const
        public const string YAML_FIELD_NAME_MINIGAME_OPTION_PICK_LOCATION_INDEX = "MinigameOption_PickLocationIdx";
        public const string YAML_FIELD_NAME_MINIGAME_STATE_AMOUNT_WON = "MinigameState_AmountWon";
        public const string YAML_FIELD_NAME_FIGHT_MULTIPLIERS = "GulliversReels_Fight_Multipliers";
        /// <summary>
        /// The constant names differ from their strings: LANDED_INDEX maps to "…_WheelIndex", and
        /// the SOLDIER, KNIGHT and BARON paytables below map to the Weak, Medium and Strong fields.
        /// </summary>
        public const string YAML_FIELD_NAME_FIGHT_LANDED_INDEX = "GulliversReels_Fight_WheelIndex";
        public const string YAML_FIELD_NAME_FIGHT_PICKED_GUARD = "GulliversReels_Fight_PickedGuard";
        /// <summary>
        /// Soldier, knight and baron pair with guard types 0, 1 and 2 above, and with the weak,
        /// medium and strong paytable arrays of the saved state.
        /// </summary>
        public const string YAML_FIELD_NAME_FIGHT_SOLDIER_PAYTABLE = "GulliversReels_Fight_WeakPaytable";
        public const string YAML_FIELD_NAME_FIGHT_KNIGHT_PAYTABLE = "GulliversReels_Fight_MediumPaytable";
        public const string YAML_FIELD_NAME_FIGHT_BARON_PAYTABLE = "GulliversReels_Fight_StrongPaytable";
        public const string YAML_FIELD_NAME_FIGHT_WHEELSTRUCTURE = "GulliversReels_Fight_WheelStructure";

        // Audio
        public const string SOUND_NAME_GR_MG_WHEEL_SELECT = "GR_MG_WHEEL_SELECT";
        public const string SOUND_NAME_GR_MG_WHEEL_RESULT_MULTI = "GR_MG_WHEEL_RESULT_MULTI";
        public const string SOUND_NAME_GR_MG_WHEEL_ROTATE_CLICK_LOOP = "GR_MG_WHEEL_ROTATE_CLICK_LOOP";
        public const string SOUND_NAME_GR_MG_WHEEL_ROTATE_CLICK_SLOW_DOWN = "GR_MG_WHEEL_ROTATE_CLICK_SLOW_DOWN";
    }
}
