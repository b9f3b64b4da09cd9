/*
 * Reads the per-game slot settings out of the current login response and returns them as one
 * BingoLoginData. ParseFields calls LORVARENNetworker.GetField once per key and copies each value
 * that is present into a new instance. The static LORVARENGameAttributes.brandID decides which
 * group is read: Vegas Vegas and Cat And Mouse together, or Cheese Chase alone. Each game has nine
 * fields of the same shape: enabled flag, jackpot, four bet limits and three free-spin values.
 * Cheese Chase also gets a table of trail multipliers, and each value in that table has its byte
 * order swapped on little-endian hosts.
 */
using System;
using System.Text;

/// <summary>
/// This class stores specific bingo fields and normal slot fields for bingo and vegas vegas 
/// </summary>
public class BingoLoginData
{
    /// <summary>
    /// Set on every brand, unlike the slot groups below, which are filled only for the brand that
    /// owns them.
    /// </summary>
    public bool bingoChristmas = false;

    /// <summary>
    /// Filled only under BRAND_ELVALIA and read from keys ending in "_VV"; under any other brand
    /// these keep their defaults of false and zero.
    /// </summary>
    public bool SlotVegasVegasIsEnabled;
    public int SlotVegasVegasJackpot;
    public int SlotVegasVegasMinBet;
    public int SlotVegasVegasMaxBet;
    public int SlotVegasVegasStepBet;
    public int SlotVegasVegasDefaultBet;
    public byte SlotVegasVegasFreeSpinsNumber;
    public int SlotVegasVegasFreeSpinsBet;
    public byte SlotVegasVegasFreeSpinsLines;

    /// <summary>
    /// Also filled only under BRAND_ELVALIA, but from the unsuffixed keys, so these values are the
    /// same as the Cheese Chase ones would be on the same response.
    /// </summary>
    public bool SlotCatAndMouseIsEnabled;
    public int SlotCatAndMouseJackpot;
    public int SlotCatAndMouseMinBet;
    public int SlotCatAndMouseMaxBet;
    public int SlotCatAndMouseStepBet;
    public int SlotCatAndMouseDefaultBet;
    public byte SlotCatAndMouseFreeSpinsNumber;
    public int SlotCatAndMouseFreeSpinsBet;
    public byte SlotCatAndMouseFreeSpinsLines;

    /// <summary>
    /// Filled only under BRAND_VALMETRO; any other brand leaves these at false, zero and null.
    /// </summary>
    public bool SlotValmeTroCheeseChaseIsEnabled;
    public int SlotValmeTroCheeseChaseJackpot;
    public int SlotValmeTroCheeseChaseMinBet;
    public int SlotValmeTroCheeseChaseMaxBet;
    public int SlotValmeTroCheeseChaseStepBet;
    public int SlotValmeTroCheeseChaseDefaultBet;
    public byte SlotValmeTroCheeseChaseFreeSpinsNumber;
    public int SlotValmeTroCheeseChaseFreeSpinsBet;
    public byte SlotValmeTroCheeseChaseFreeSpinsLines;
    /// <summary>
    /// A jagged table that stays null unless the brand is BRAND_VALMETRO and
    /// "CheeseChaseTrailMultipliers" comes back from GetFieldIntArray2D.
    /// </summary>
    public int[][] SlotValmeTroCheeseChaseMultipliers;

    /// <summary>
    /// Builds a new instance from the login response fields. Only the fields for the current brand
    /// are read: Vegas Vegas and Cat And Mouse for BRAND_ELVALIA, and Cheese Chase for
    /// BRAND_VALMETRO. Any other brand gets only the Christmas flag. A missing numeric field leaves
    /// its member at zero.
    /// </summary>
    public static BingoLoginData ParseFields()
    {
        // A new instance starts with every bool false, every number zero and the multiplier table
        // null, so an absent key leaves its member at that value.
        BingoLoginData loginData = new BingoLoginData();

        LORVARENField bingoChristmasField = LORVARENNetworker.GetField("BingoForChristmas");
        if (bingoChristmasField != null)
        {
            // Any non-zero byte counts as true, so 1 and 255 both enable the theme and only 0
            // disables it.
            loginData.bingoChristmas = bingoChristmasField.GetByte() != 0;
        }
        else // No christmas theme when the field is missing
        {
            loginData.bingoChristmas = false;
        }

        // The brand comes from the static LORVARENGameAttributes.brandID, not from a LORVARENBrand
        // instance, so that attribute must be set before login parsing.
        if (LORVARENGameAttributes.brandID == LORVARENBrand._brand_ids.BRAND_ELVALIA)
        {
            LORVARENField isVegasVegasEnabledField = LORVARENNetworker.GetField("IsVegasVegasEnabled");
            if (isVegasVegasEnabledField != null)
            {
                // Uses the same non-zero rule as the Christmas flag; a missing key turns the slot
                // off explicitly.
                loginData.SlotVegasVegasIsEnabled = (isVegasVegasEnabledField.GetByte() != 0);
            }
            else
            {
                loginData.SlotVegasVegasIsEnabled = false;
            }

            LORVARENField jackpotField = LORVARENNetworker.GetField("VegasVegasJackpot");
            if (jackpotField != null)
            {
                // The jackpot arrives as text and is parsed. int.Parse throws FormatException on
                // non-numeric text and OverflowException above int.MaxValue, and neither is caught
                // here, so either one ends ParseFields without a result.
                loginData.SlotVegasVegasJackpot = int.Parse(jackpotField.GetString());
            }

            LORVARENField minBetField = LORVARENNetworker.GetField("MinBet_VV");
            if (minBetField != null)
            {
                loginData.SlotVegasVegasMinBet = minBetField.GetInt();
            }

            LORVARENField maxBetField = LORVARENNetworker.GetField("MaxBet_VV");
            if (maxBetField != null)
            {
                loginData.SlotVegasVegasMaxBet = maxBetField.GetInt();
            }

            LORVARENField stepBetField = LORVARENNetworker.GetField("StepBet_VV");
            if (stepBetField != null)
            {
                loginData.SlotVegasVegasStepBet = stepBetField.GetInt();
            }

            LORVARENField defaultBetField = LORVARENNetworker.GetField("DefaultBet_VV");
            if (defaultBetField != null)
            {
                loginData.SlotVegasVegasDefaultBet = defaultBetField.GetInt();
            }

            // GetByte limits the free-spin count to 0–255.
            LORVARENField freeSpinsField = LORVARENNetworker.GetField("FreeSpins_VV");
            if (freeSpinsField != null)
            {
                loginData.SlotVegasVegasFreeSpinsNumber = freeSpinsField.GetByte();
            }

            LORVARENField freeSpinBetField = LORVARENNetworker.GetField("FreeSpinBet_VV");
            if (freeSpinBetField != null)
            {
                loginData.SlotVegasVegasFreeSpinsBet = freeSpinBetField.GetInt();
            }

            LORVARENField freeSpinLinesField = LORVARENNetworker.GetField("FreeSpinLines_VV");
            if (freeSpinLinesField != null)
            {
                loginData.SlotVegasVegasFreeSpinsLines = freeSpinLinesField.GetByte();
            }

            // Same pattern as Vegas Vegas: a missing enabled key means disabled, and a missing
            // numeric key leaves zero.
            LORVARENField isCatAndMouseEnabledField = LORVARENNetworker.GetField("IsCatAndMouseEnabled");
            if (isCatAndMouseEnabledField != null)
            {
                loginData.SlotCatAndMouseIsEnabled = (isCatAndMouseEnabledField.GetByte() != 0);
            }
            else
            {
                loginData.SlotCatAndMouseIsEnabled = false;
            }

            LORVARENField jackpotCatAndMouseField = LORVARENNetworker.GetField("CatAndMouseJackpot");
            if (jackpotCatAndMouseField != null)
            {
                // Parsed the same way as the Vegas Vegas jackpot, so a non-numeric string throws
                // in the same way.
                loginData.SlotCatAndMouseJackpot = int.Parse(jackpotCatAndMouseField.GetString());
            }

            // These unsuffixed keys are the same names read for Cheese Chase under BRAND_VALMETRO.
            // They also match the names SlotGameLoginData.ParseSlotFields reads for FreeSpins,
            // FreeSpinBet and FreeSpinLines.
            LORVARENField minBetCatAndMouseField = LORVARENNetworker.GetField("MinBet");
            if (minBetCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseMinBet = minBetCatAndMouseField.GetInt();
            }

            LORVARENField maxBetCatAndMouseField = LORVARENNetworker.GetField("MaxBet");
            if (maxBetCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseMaxBet = maxBetCatAndMouseField.GetInt();
            }

            LORVARENField stepBetCatAndMouseField = LORVARENNetworker.GetField("StepBet");
            if (stepBetCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseStepBet = stepBetCatAndMouseField.GetInt();
            }

            LORVARENField defaultBetCatAndMouseField = LORVARENNetworker.GetField("DefaultBet");
            if (defaultBetCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseDefaultBet = defaultBetCatAndMouseField.GetInt();
            }

            LORVARENField freeSpinsCatAndMouseField = LORVARENNetworker.GetField("FreeSpins");
            if (freeSpinsCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseFreeSpinsNumber = freeSpinsCatAndMouseField.GetByte();
            }

            LORVARENField freeSpinBetCatAndMouseField = LORVARENNetworker.GetField("FreeSpinBet");
            if (freeSpinBetCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseFreeSpinsBet = freeSpinBetCatAndMouseField.GetInt();
            }

            LORVARENField freeSpinLinesCatAndMouseField = LORVARENNetworker.GetField("FreeSpinLines");
            if (freeSpinLinesCatAndMouseField != null)
            {
                loginData.SlotCatAndMouseFreeSpinsLines = freeSpinLinesCatAndMouseField.GetByte();
            }
        }
        else if (LORVARENGameAttributes.brandID == LORVARENBrand._brand_ids.BRAND_VALMETRO)
        {
            // A missing key disables Cheese Chase; the other members are read even when it is
            // disabled.
            LORVARENField isCheeseChaseEnabledField = LORVARENNetworker.GetField("IsCheeseChaseEnabled");
            if (isCheeseChaseEnabledField != null)
            {
                loginData.SlotValmeTroCheeseChaseIsEnabled = (isCheeseChaseEnabledField.GetByte() != 0);
            }
            else
            {
                loginData.SlotValmeTroCheeseChaseIsEnabled = false;
            }

            LORVARENField jackpotCheeseChaseField = LORVARENNetworker.GetField("CheeseChaseJackpot");
            if (jackpotCheeseChaseField != null)
            {
                // Parsed with int.Parse, like the two BRAND_ELVALIA jackpots.
                loginData.SlotValmeTroCheeseChaseJackpot = int.Parse(jackpotCheeseChaseField.GetString());
            }

            LORVARENField minBetCheeseChaseField = LORVARENNetworker.GetField("MinBet");
            if (minBetCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseMinBet = minBetCheeseChaseField.GetInt();
            }

            LORVARENField maxBetCheeseChaseField = LORVARENNetworker.GetField("MaxBet");
            if (maxBetCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseMaxBet = maxBetCheeseChaseField.GetInt();
            }

            LORVARENField stepBetCheeseChaseField = LORVARENNetworker.GetField("StepBet");
            if (stepBetCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseStepBet = stepBetCheeseChaseField.GetInt();
            }

            LORVARENField defaultBetCheeseChaseField = LORVARENNetworker.GetField("DefaultBet");
            if (defaultBetCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseDefaultBet = defaultBetCheeseChaseField.GetInt();
            }

            LORVARENField freeSpinsCheeseChaseField = LORVARENNetworker.GetField("FreeSpins");
            if (freeSpinsCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseFreeSpinsNumber = freeSpinsCheeseChaseField.GetByte();
            }

            LORVARENField freeSpinBetCheeseChaseField = LORVARENNetworker.GetField("FreeSpinBet");
            if (freeSpinBetCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseFreeSpinsBet = freeSpinBetCheeseChaseField.GetInt();
            }

            LORVARENField freeSpinLinesCheeseChaseField = LORVARENNetworker.GetField("FreeSpinLines");
            if (freeSpinLinesCheeseChaseField != null)
            {
                loginData.SlotValmeTroCheeseChaseFreeSpinsLines = freeSpinLinesCheeseChaseField.GetByte();
            }

            loginData.SlotValmeTroCheeseChaseMultipliers = new int[4][];
            // The table is requested with the arguments 4 and 5. A null result leaves the member
            // null and skips the loop below.
            loginData.SlotValmeTroCheeseChaseMultipliers = LORVARENNetworker.GetFieldIntArray2D("CheeseChaseTrailMultipliers", 4, 5);

            if (loginData.SlotValmeTroCheeseChaseMultipliers != null)
            {
                // Both loops use the lengths of the arrays actually returned, not the 4 and 5
                // passed in, so a shorter row is still handled safely.
                for (int i = 0; i < loginData.SlotValmeTroCheeseChaseMultipliers.Length; i++)
                {
                    for (int j = 0; j < loginData.SlotValmeTroCheeseChaseMultipliers[i].Length; j++)
                    {
                        // Each value is split into its four bytes in host order.
                        byte[] bytes = BitConverter.GetBytes(loginData.SlotValmeTroCheeseChaseMultipliers[i][j]);
                        // Only little-endian hosts reverse the bytes. For example, 0x01000000
                        // becomes bytes 00 00 00 01, which reverse to 01 00 00 00 and read back as
                        // 1. On a big-endian host each value is left as it is.
                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(bytes);
                        }

                        loginData.SlotValmeTroCheeseChaseMultipliers[i][j] = BitConverter.ToInt32(bytes, 0);
                    }
                }
            }
        }

        // Always returns an instance, never null, even when no key was present; callers have to
        // check the IsEnabled flags instead.
        return loginData;
    }
}
