/// <summary>
/// This class stores common slot fields
/// </summary>
public class SlotGameLoginData
{
    public byte freeSpins;

    public int freeSpinsBet;

    public byte freeSpinsLines;

    /// <summary>
    /// Kept as the string the server sent. Subclasses fill it from their own jackpot field.
    /// </summary>
    public string jackpot;

    /// <summary>
    /// Parse the game launch response fields to fill the common slot fields on a SlotGameLoginData object
    /// </summary>
    /// <param name="sld">The SlotGameLoginData object to store the response fields inside</param>
    public static bool ParseSlotFields(SlotGameLoginData sld)
    {
        LORVARENField fieldFreeSpins = LORVARENNetworker.GetField("FreeSpins");
        if (fieldFreeSpins != null)
        {
            sld.freeSpins = fieldFreeSpins.GetByte();
        }
        else
        {
            return false;
        }

        LORVARENField fieldFreeSpinBet = LORVARENNetworker.GetField("FreeSpinBet");
        if (fieldFreeSpinBet != null)
        {
            sld.freeSpinsBet = fieldFreeSpinBet.GetInt();
        }
        else
        {
            return false;
        }

        LORVARENField fieldFreeSpinLines = LORVARENNetworker.GetField("FreeSpinLines");
        if (fieldFreeSpinLines != null)
        {
            sld.freeSpinsLines = fieldFreeSpinLines.GetByte();
        }
        else
        {
            return false;
        }

        return true;
    }
}
