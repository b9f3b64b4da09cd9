/*
 * Holds one player's profile, money, country, settings and responsible-gambling state, with
 * defaults set at construction. Every composite member is created per instance, and the affiliate
 * IDs are copied from Tracking in the constructor.
 */
using UnityEngine;


/// <summary>  
/// LORVARENPlayer class, stores player specific details.
/// </summary>  
public class LORVARENPlayer
{
    public enum _player_gender
    {
        PG_MALE             ,
        PG_FEMALE           ,
        PG_UNSPECIFIED      ,
    };

    /// <summary>
    /// This default is none of the VIPStatus constants, so a player whose VIP status has not been
    /// loaded matches no named level.
    /// </summary>
    public const int DEFAULT_VIP_STATUS = -2;
    internal Texture2D      idPhoto;
	public LORVARENMoney  		money 						= new LORVARENMoney();
	public string    		smallCurrencySymbol 		= "p";
	public LORVARENCountryList 	countryList					= new LORVARENCountryList();
	public LORVARENPlayerSettings 		settings					= new LORVARENPlayerSettings();
	public LORVARENResponsibleGambling 	responsibleGambling			= new LORVARENResponsibleGambling();
	public string			affiliateID			= string.Empty;
	public string			subAffiliateID		= string.Empty;

    public LORVARENAccountID		accountID					= new LORVARENAccountID();

	public string			firstName					= string.Empty;
	public string			lastName					= string.Empty;
	public string			state						= string.Empty;
	public string			address 					= string.Empty;
	public string			city						= string.Empty;
	public string 			zipCode						= string.Empty;
	public string			birthDate					= string.Empty;
	public int				vip							= LORVARENPlayer.DEFAULT_VIP_STATUS;
	public int				sessionLimit				= -1;
	public int				birthDay					= 1;
	public int				birthMonth					= 1;
	/// <summary>
	/// Taken from the system clock when the player is constructed.
	/// </summary>
	public int				birthYear					= System.DateTime.Now.Year;
	
	public string 			houseNumber					= string.Empty;
	public string			phoneNo						= string.Empty;
	public string			email						= string.Empty;
	public LORVARENPlayer._player_gender gender						= LORVARENPlayer._player_gender.PG_UNSPECIFIED;

	public LORVARENPlayer()
	{
        // The affiliate IDs are copied once at construction; later changes to Tracking are not
        // seen by this player.
        affiliateID = Tracking.affiliateID;
		subAffiliateID = Tracking.subAffiliateID;
	}

}
