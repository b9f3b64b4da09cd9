/// <summary>
/// This class stores specific quest for fire fields
/// </summary>
public class QuestForFireLoginData : SlotGameLoginData
{
    /// <summary>
    /// Five rows of five egg multipliers, filled in row-major order from one flat field.
    /// </summary>
    public int[,] eggMults = new int[5, 5];
    /// <summary>
    /// Five rows of twelve wheel multipliers, read from a flat field of 60 values.
    /// </summary>
    public int[,] wheelMults = new int[5, 12];

    public static QuestForFireLoginData ParseFields()
    {
        QuestForFireLoginData loginData = new QuestForFireLoginData();

        // All-or-nothing: a missing common slot key, a missing jackpot, or a missing multiplier
        // field returns null, never a partly filled object.
        if (!SlotGameLoginData.ParseSlotFields(loginData))
        {
            return null;
        }

        LORVARENField fieldJackpot = LORVARENNetworker.GetField("QuestForFireJackpot");
        if (fieldJackpot != null)
        {
            // Kept as a string, unlike the jackpots in BingoLoginData, which are parsed to int.
            loginData.jackpot = fieldJackpot.GetString();
        }
        else
        {
            return null;
        }

        LORVARENField fieldEggs = LORVARENNetworker.GetField("QuestForFireEggsMultipliers");
        if (fieldEggs != null)
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // Row-major index: for example, row 2, column 3 reads element 5 * 2 + 3 = 13.
                    loginData.eggMults[i, j] = fieldEggs.GetInt(5 * i + j);
                }
            }
        }
        else
        {
            return null;
        }

        LORVARENField fieldWheel = LORVARENNetworker.GetField("QuestForFireWheelMultipliers");
        if (fieldWheel != null)
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    // Same layout with rows of twelve, so row 1, column 0 reads element 12.
                    loginData.wheelMults[i, j] = fieldWheel.GetInt(12 * i + j);
                }
            }
        }
        else
        {
            return null;
        }

        return loginData;
    }
}
