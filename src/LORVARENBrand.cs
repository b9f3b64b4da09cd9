/*
 * Holds the naming strings and server base address for the brand the game runs under. Init first
 * creates a LORVARENSupport for the brand ID and then calls SetGameDetails. That method derives
 * server and queryParam from the static LORVARENGameAttributes flags, then overwrites the naming
 * fields from the brand ID. Before Init runs, the field initializers make the instance read as
 * BRAND_ELVALIA with an empty server.
 */
using UnityEngine;

/// <summary>
/// This class stores brand details. Which brand are we playing this game for.
/// </summary>
public class LORVARENBrand
{
    /// <summary>
    /// LORVARENSupport branches on these same values, so adding a brand means handling it in both
    /// classes.
    /// </summary>
    public enum _brand_ids
    {
        BRAND_ELVALIA = 0,
        BRAND_VALMETRO = 1,
        BRAND_SELRIREN = 2,
        BRAND_VALDEFEN = 3,
    };

    /// <summary>
    /// Null until Init runs.
    /// </summary>
    public LORVARENSupport   support;

    /// <summary>
    /// These defaults match the BRAND_ELVALIA branch of SetGameDetails.
    /// </summary>
    public string       name = "elvaLia";
    public string       shortName = "mf";
    public string       visualName = "elvaLia";
    public string       address = "elvalia.example";
    public string       singularPrefix = "an";
	/// <summary>
	/// For BRAND_ELVALIA and BRAND_VALMETRO this value keeps a {0} format placeholder; the
	/// BRAND_SELRIREN and BRAND_VALDEFEN values have none.
	/// </summary>
	public string       faq = "http://www.elvalia.example{0}/faq.html?nohead=1";
    public string       promoTag = "#promotions";
    public string lobbyPagePrefix = string.Empty;
    public string queryParam = "?";
    public string server = string.Empty;

    /// <summary>
    /// Holds the ID last passed to SetGameDetails, which may differ from
    /// LORVARENGameAttributes.brandID if the two are set separately.
    /// </summary>
    public LORVARENBrand._brand_ids brandID = LORVARENBrand._brand_ids.BRAND_ELVALIA;

	public void Init ( LORVARENBrand._brand_ids _brand_id )
	{
        // Built before SetGameDetails runs, from the same ID, so support and naming always
        // describe one brand after Init.
        support = new LORVARENSupport(_brand_id);
        SetGameDetails(_brand_id);
    }

    /// <summary>
    /// server and queryParam depend only on the static LORVARENGameAttributes flags, not on
    /// _brand_id, so every brand gets the same values.
    /// </summary>
    public void SetGameDetails(LORVARENBrand._brand_ids _brand_id)
    {
        // All four bases are built from serverBaseURL, so it must be set before this method runs.
        string DEV_SERVER_HTTPS = LORVARENGameAttributes.serverBaseURL;
        string DEV_BINGO_SERVER_HTTPS = LORVARENGameAttributes.serverBaseURL + "bingo/";

        string PROD_SERVER_HTTPS = LORVARENGameAttributes.serverBaseURL + "elvalia/";
        string PROD_BINGO_SERVER_HTTPS = LORVARENGameAttributes.serverBaseURL + "bingo/elvalia/";

        if (LORVARENGameAttributes.isTestingMode)
        {
            if (LORVARENGameAttributes.isBingo)
            {
                server = DEV_BINGO_SERVER_HTTPS + LORVARENGameAttributes.devServerNode;
            }
            else
            {
                server = DEV_SERVER_HTTPS + LORVARENGameAttributes.devServerNode;
            }
        }
        else
        {
            if (LORVARENGameAttributes.isBingo)
            {
                server = PROD_BINGO_SERVER_HTTPS;
            }
            else
            {
                server = PROD_SERVER_HTTPS;
            }
        }

        // A web launcher gets "#" as the query separator and every other launch gets "?". It is
        // reassigned on each call, so a later call with the flag changed does take effect.
        if (LORVARENGameAttributes.isWebLauncher)
        {
            queryParam = "#";
        }
        else
        {
            queryParam = "?";
        }

        brandID = _brand_id;

        // An ID outside these four branches keeps whatever naming values the instance already had.
        if (brandID == _brand_ids.BRAND_ELVALIA)
        {
            name = "elvaLia";
            shortName = "mf";
            visualName = "elvaLia";
            address = "elvalia.example";
            singularPrefix = "an";
            faq = "http://www.elvalia.example{0}/faq.html?nohead=1";
            promoTag = "#promotions";
            lobbyPagePrefix = string.Empty;
        }
        else if (brandID == _brand_ids.BRAND_VALMETRO)
        {
            name = "ValmeTro";
            shortName = "pw";
            visualName = "ValmeTro";
            address = "valmetro.example";
            singularPrefix = "a";
            faq = "http://www.valmetro.example{0}/faq/?nohead=1";
            promoTag = "#promotional";
            lobbyPagePrefix = "valmetro-";
        }
        else if (brandID == _brand_ids.BRAND_SELRIREN)
        {
            name = "SelriRen";
            shortName = "ms";
            visualName = "SelriRen";
            address = "selriren.example";
            singularPrefix = "a";
            faq = "https://www.selriren.example/support/faq?nohead=1";
            promoTag = "#promotions";
            lobbyPagePrefix = "selriren-";
        }
        else if (brandID == _brand_ids.BRAND_VALDEFEN)
        {
            name = "ValdeFen";
            shortName = "ds";
            visualName = "ValdeFen";
            address = "valdefen.example";
            singularPrefix = "a";
            faq = "https://www.valdefen.example/support/faq?nohead=1";
            promoTag = "#promotions";
            lobbyPagePrefix = "valdefen-";
        }
    }
}
