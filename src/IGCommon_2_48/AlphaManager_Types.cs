using System;
using LordeLix.GulliversReels.AppCommon;
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Different types of animation/display
    /// </summary>
    public enum AlphaAnimationType {
        ALPHA_SCROLL,
        ALPHA_FLASH,
        ALPHA_STATIC
    }

    /// <summary>
    /// Should be only low, than medium, than high, then super, then highest
    /// </summary>
    public enum AlphaPriority {
        /// <summary>
        /// The numbers rise with priority, so priorities can be compared with &lt; and &gt;. A
        /// default value is PRIORITY_NONE.
        /// </summary>
        PRIORITY_NONE = 0,
        PRIORITY_LOW = 1,
        PRIORITY_MEDIUM = 2,
        PRIORITY_HIGH = 3,
        PRIORITY_MAX = 4
    }

    public enum GameState {
        /// <summary>
        /// 000 is just 0. Apart from MAIN_GAME, the states are spaced by 25 or more, which leaves
        /// room to insert new ones.
        /// </summary>
        INTRO = 000,
        MAIN_GAME = 1,
        FREE_SPIN = 200,
        SPINNING_REELS = 300,
        AUTOPLAY_PANEL = 400,
        AUTOPLAY = 500,
        BIG_WIN_ANIMATION = 600,
        PAYTABLE = 700,
        IN_GAME_CONFIRMATION = 750,
        EXIT_GAME = 800,
        IN_GAME_UI = 900,
        GAMBLE = 950,
        GAMBLE_SPINNING = 975,
        MINI_GAME = 1000,
        MINI_GAME_SPINNING = 1050
    };

    public enum StageChangeDelay
    {
        /// <summary>
        /// Numbering starts at 1, so a zeroed value matches no member.
        /// </summary>
        SPIN_ENDED = 1,
        SHOW_WINS_TOGETHER,
        CYCLE_ALL_WINS
    };

    public enum BigWinStages {
        /// <summary>
        /// These numbers differ from the per-game BigWinStage enums, where JACKPOT_WIN is 0 and
        /// ANY_WIN is 1. Convert between them by name, not by casting.
        /// </summary>
        ANY_WIN = 0,
        SMALL_WIN = 100,
        MEDIUM_WIN = 200,
        LARGE_WIN = 300,
        JACKPOT_WIN = 9999
    };

    [Serializable]
    public struct YamlMappingData
    {
        /// <summary>
        /// Pairs a field name used by the server with the client's name for the same field.
        /// </summary>
        public string serverYamlField;
        public string clientYamlField;
    }

    /// <summary>
    /// How the finishing or idle animation should be triggered on a given event.
    /// </summary>
    [Serializable]
    public enum IG_AnimationEndType
    {
        BEFORE_STARTING_NEXT, // animation finishing will be completed before idle animation events are allowed
        ONLY_ON_RESET         // animation will be interrupted with no callback when idle animation events are called
    }

    /// <summary>
    /// What specific thing should occur on a given idle animation event
    /// </summary>
    [Serializable]
    public enum IG_IdleEventType
    {
        /// <summary>
        /// Numbering starts at 1, so zero is none of these events.
        /// </summary>
        SPIN_FLASH = 1,     // flashes the spin button
        BUTTON_FLASH = 2,   // flashes all user-defined buttons
        LINE_MARKERS = 3,   // animates the line markers
        IDLE_ANIMATION = 4  // plays any random animation queued
    }
}
