namespace LordeLix.JackpotJello
{
    /// <summary>
    /// The wheel big win's animator "State" integer.
    /// </summary>
    public enum AnimState
    {
        OFF = 0,
        ON = 1
    }

    /// <summary>
    /// The idle hills' animator "State" integer.
    /// </summary>
    public enum AnimationPlaying
    {
        DEFAULT = 0,
        IDLE_SLIDE = 1,
        ATTRACT = 2
    }

    /// <summary>
    /// Mini game numbers run from 1 up to, not including, NO_MINI_GAME.
    /// </summary>
    public enum MINI_GAME_NUMBER
    {
        NO_MINI_GAME = 128
    }
}
