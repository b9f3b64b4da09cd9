namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Main YAML key names of the big-win tiers, and the tiers used when the YAML has none.
    /// Ids follow the games' BigWinStage values: 0 jackpot, 1 any, 2 small, 3 medium, 4 large win.
    /// </summary>
    public static class IG_DefaultBigWinMessages
    {
        public static string yamlScalarNodeName = "big-wins";
        public static string yamlIDEntryName = "id";
        public static string yamlStageEntryName = "stage";
        public static string yamlMessageEntryName = "message";
        public static string yamlAnimationEntryName = "animation";
        public static string yamlThresholdEntryName = "threshold";
        public static string yamlDismissibleEntryName = "dismissible";

        public static int yamlJackpotBigWinID = 0;
        public static byte yamlMainGameStage = 0;

        public static int[] defaultIDs = { 0, 1, 2, 3, 4 };
        public static byte[] defaultStage = { 0, 0, 0, 0, 0 };
        public static string[] defaultMessages = { "Jackpot!", "Win!", "Big Win!", "Mega Win!", "Super Win!" };
        public static int[] defaultAnimations = { 0, 1, 2, 3, 4 };
        public static float[] defaultThresholds = { 0f, 1.5f, 3.5f, 5.5f, 10.5f };
        public static bool[] defaultDismissible = { false, true, true, true, true };
    }
}
