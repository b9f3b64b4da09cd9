/*
 * Enums of log colours and log levels, ordered from CRITICAL at 0 to CUSTOM at 5.
 */
namespace LordeLix.IGCommon_2_48
{
    public enum LogColour
    {
        RED,
        GREEN,
        BLUE,
        CYAN,
        MAGENTA,
        YELLOW,
        BLACK,
        WHITE,
        GREY,
        NONE
    }

    public enum LogLevel
    {
        CRITICAL,
        ERROR,
        WARNING,
        INFO,
        DEBUG,
        CUSTOM
    }
}
