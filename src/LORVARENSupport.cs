/*
 * Holds the support contact details chosen in the constructor from a brand ID. The field
 * initializers already hold the BRAND_ELVALIA values, and each of the four branches overwrites
 * every field except message.
 */
using UnityEngine;

/// <summary>
/// This class stores the brand's support details. Which number to call, etc.
/// </summary>
public class LORVARENSupport
{
    public string message;
    public string shortNumber = string.Empty;
    /// <summary>
    /// These defaults are what remain for an ID outside the four branches below.
    /// </summary>
    public string longNumber = "01234 567890";
    public string intLongNumber = "+441234 567890";
    public string supportSmsKeyword = "HELP";
    public string form = "https://www.elvalia.example/gameview/support";

    public LORVARENSupport(LORVARENBrand._brand_ids brandID)
	{
        // Reset before branching, so an unknown brand ID gets an empty short number even though
        // its other fields keep the BRAND_ELVALIA defaults.
        shortNumber = string.Empty;

        if (brandID == LORVARENBrand._brand_ids.BRAND_ELVALIA)
        {
            longNumber = "01234 567890";
            intLongNumber = "+441234 567890";
            supportSmsKeyword = "HELP";
            form = "https://www.elvalia.example/gameview/support";
            shortNumber = "80001";
        }
        else if (brandID == LORVARENBrand._brand_ids.BRAND_VALMETRO)
        {
            longNumber = "01234 567891";
            intLongNumber = "+441234 567891";
            supportSmsKeyword = "SUPPORT";
            form = "https://www.valmetro.example/support-form/";
            shortNumber = "80002";
        }
        else if (brandID == LORVARENBrand._brand_ids.BRAND_SELRIREN)
        {
            longNumber = "01234 567890";
            intLongNumber = "+441234 567890";
            supportSmsKeyword = "HELP";
            form = "http://selriren.ukelvalia.example/gameview/supportform";
            shortNumber = "80001";
        }
        else if (brandID == LORVARENBrand._brand_ids.BRAND_VALDEFEN)
        {
            longNumber = "01234 567890";
            intLongNumber = "+441234 567890";
            supportSmsKeyword = "HELP";
            form = "https://www.valdefen.example/gameview/support";
            shortNumber = "80001";
        }
    }
}
