using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Represents a credit/debit card
/// </summary>
public class LORVARENCard
{
	/// <summary>
	/// The ID of the card
	/// </summary>
	public string	cardID = string.Empty;
	/// <summary>
	/// Masked credit card number
	/// </summary>
	public string	maskedNo = string.Empty;
	/// <summary>
	/// Full card number (no longer used so this is the same as masked number for backwards compatibility)
	/// </summary>
	public string	fullNo = string.Empty;
	/// <summary>
	/// Card holder
	/// </summary>
	public string	cardHolder = string.Empty;
	/// <summary>
	/// Expiry date
	/// </summary>
	public string	expiryDate = "xx-xxxx";
	/// <summary>
	/// Issue number
	/// </summary>
	public string	issueNo = string.Empty;
	/// <summary>
	/// Brand name
	/// </summary>
	public string	brandName = string.Empty;
}

/**
 * Represents a list of cards/debits that can be used
 **/
public class LORVARENCardCollection
{
	/// <summary>
	/// The currently selected card
	/// </summary>
	public LORVARENCard			crtCard = new LORVARENCard();		// current shown card data
	/// <summary>
	/// Index of the currently selected card
	/// </summary>
	public int				selectedCard;					// current card index in dropdown
	/// <summary>
	/// Number of cards
	/// </summary>
	public int				count;
	/// <summary>
	/// Array of cards
	/// </summary>
	public LORVARENCard[]		cards;     
	/// <summary>
	/// Number of brands
	/// </summary>
	public int				nBrands;
	/// <summary>
	/// Card brand names
	/// </summary>
	public string[]			brandNames;
	/// <summary>
	/// Index of the currently used brand
	/// </summary>
	public int				selectedBrandIdx;
	/// <summary>
	/// CVV2 of deposit card
	/// </summary>
	public string			depositCvv2;
	/// <summary>
	/// ID of deposit card
	/// </summary>
	public string			depositID;
	/// <summary>
	/// Select the current from from the list of cards
	/// </summary>
	/// <param name="index">index of the card</param>
	public void SelectCard(int index) 
	{
		// Only the ID is copied into crtCard; its other fields keep what they held before. An
		// index outside cards throws.
		selectedCard = index;
		crtCard.cardID = cards[index].cardID;
	}

	/// <summary>
	/// Receive list of brands and populate the local array
	/// </summary>
	/// <param name="brandList">list of brands</param>
	public void PopulateBrands(string brandList) 
	{
		// A null list throws; an empty string yields one empty name, so nBrands becomes 1.
		brandNames = brandList.Split(',');
		nBrands = brandNames.Length;
	}

	/// <summary>
	/// Sets count and, only when cnt is positive, replaces cards with cnt blank entries; otherwise
	/// the previous array stays in place. Must run before PopulateCards.
	/// </summary>
	public void AllocateCards(int cnt) 
	{
		count = cnt;
		if (cnt > 0)
		{
			cards = new LORVARENCard[cnt];
			for (int i = 0; i < count; i++)
			{
				cards[i] = new LORVARENCard();
			}
		}
	}

	/// <summary>
	/// Receive card data and create a list of cards, for editing/deleteing/adding.
	/// </summary>
	/// <param name="cardDetailsID">list of IDs</param>
	/// <param name="cardMasks">list of card numbers</param>
	/// <param name="cardFullNos">UNUSED</param>
	/// <param name="cardHolders">list of holders</param>
	/// <param name="cardExpiries">list of expiry dates</param>
	/// <param name="cardIssueNos">list of issue numbers</param>
	/// <param name="cardBrandsNames">list of brand names</param>
	/// <param name="brandsList">list of brand</param>
	public void PopulateCards(string cardDetailsID, string cardMasks, string cardFullNos, 
		string cardHolders, string cardExpiries, string cardIssueNos, string cardBrandsNames, string brandsList) 
	{
		string[]	tmp;

		// Each list is comma-separated, one entry per card in the same order, and needs at least
		// count entries or indexing throws. IDs and masks are required; the other lists are
		// skipped when null or empty, leaving earlier values in place.
		tmp = cardDetailsID.Split(',');
		for (int i = 0; i < count; i++)
		{
			cards[i].cardID = tmp[i];
		}

		tmp = cardMasks.Split(',');
		for (int i = 0; i < count; i++)
		{
			cards[i].maskedNo = tmp[i];
		}

		if (!string.IsNullOrEmpty(cardFullNos))
		{
			tmp = cardFullNos.Split(',');
			for (int i = 0; i < count; i++)
			{
				cards[i].fullNo = tmp[i];
			}
		}

		if (!string.IsNullOrEmpty(cardHolders))
		{
			tmp = cardHolders.Split(',');
			for (int i = 0; i < count; i++)
			{
				cards[i].cardHolder = tmp[i];
			}
		}

		if (!string.IsNullOrEmpty(cardExpiries))
		{
			tmp = cardExpiries.Split(',');

			DateTime expDate;
			string[] formats = { "MMYY" };

			for (int i = 0; i < count; i++)
			{
				if (DateTime.TryParseExact(tmp[i], formats, null, DateTimeStyles.None, out expDate))
				{
					cards[i].expiryDate = expDate.ToString("MM-YYYY");
				}
				else
				{
					// Fallback for entries that do not parse: MMYY becomes MM-CCYY, with CC taken
					// from the first two digits of the current year. Entries shorter than four
					// characters throw here.
					cards[i].expiryDate = tmp[i].Substring(0, 2) + "-" +
						DateTime.Now.Year.ToString().Substring(0, 2) + tmp[i].Substring(2, 2);
				}
			}
		}

		if (!string.IsNullOrEmpty(cardIssueNos))
		{
			tmp = cardIssueNos.Split(',');
			for (int i = 0; i < count; i++)
			{
				cards[i].issueNo = tmp[i];
			}
		}

		if (!string.IsNullOrEmpty(cardBrandsNames))
		{
			tmp = cardBrandsNames.Split(',');
			for (int i = 0; i < count; i++)
			{
				cards[i].brandName = tmp[i];
			}
		}

		// Brand names are replaced only when a non-empty list is given.
		if (!string.IsNullOrEmpty(brandsList))
		{
			this.brandNames = brandsList.Split(',');
			this.nBrands = this.brandNames.Length;
		}
	}
}
