// Stands in for the attribution SDK's environment enum (the only name of that SDK the code uses).
namespace com.adjust.sdk
{
    /// <summary>
    /// Cast from the integer in game_data, so the order gives 0 = Sandbox, 1 = Production.
    /// </summary>
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
