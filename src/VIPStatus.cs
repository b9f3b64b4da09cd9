/// <summary> 
/// The supported VIP (rewards) statuses.
/// </summary>
public class VIPStatus
{
    // VIP Status definitions (for legacy support)
    public const int BLOCKED = -1;          // Block Level
    /// <summary>
    /// Compared as plain ints. LORVARENPlayer starts at -2, which is none of these values.
    /// </summary>
    public const int NONE = 0;              // No Level
    public const int DEBADGED = 1;          // De-badged
    public const int FAST_TRACK = 2;        // Fast Track
    public const int POTENTIAL = 3;         // New
    public const int BRONZE = 4;            // Bronze
    public const int SILVER = 5;            // Silver
    public const int GOLD = 6;              // Gold
    public const int DIAMOND = 7;           // Diamond
    /// <summary>
    /// Stands apart from the 1 to 7 range, so range checks over the ordered levels leave it out.
    /// </summary>
    public const int LAPSED = 99;           // Lapsed Level
}
