/*
 * Parses a semicolon-separated list of comma-separated country entries into an array and returns
 * the entry at crtCountryIndex. MakeCountryList has to run before Country() can return a parsed
 * entry. Until then, or when the list is empty, Country() returns a new blank entry.
 */
using UnityEngine;

public class LORVARENCountryList
{
	public int 			nCountries;
	public int 			crtCountryIndex;
	
	public LORVARENCountry[]	countries;

	public class LORVARENCountry
	{
		public	string	   name;
		public	string	   prefix;
	}

	public LORVARENCountryList()
	{
	}
	
	public void MakeCountryList(string countryList)
	{
		int countryCount;
		
		string[] allCountries = countryList.Split(';');
		// The last piece after the split is dropped, so the list is expected to end with ';'. For
		// example, "A,1;B,2;" splits into three pieces with the last one empty, giving nCountries
		// = 2. Without the trailing ';', the final country would be lost.
		nCountries = allCountries.Length - 1;
		
		countries = new LORVARENCountry[nCountries];
		
		for (countryCount = 0; countryCount < nCountries; countryCount++)
		{
			string[] countryDetailList = allCountries[countryCount].Split(',');
			if (countryDetailList.Length == 5)
			{

			}
			else if (countryDetailList.Length == 2)
			{
				// A two-part entry is read as name first, then prefix.
				SetCountry(countryCount, countryDetailList[0], countryDetailList[1]);
			}
			else
			{
				// Any other part count is only logged, and that slot of countries stays unset.
				Debug.LogError("country detail count unexpected - " + countryDetailList.Length);
			}
		}
	}
	
	private void SetCountry(int idx,string name,string prefix)
	{
		countries[idx] = new LORVARENCountry();
		countries[idx].name = name;
		countries[idx].prefix = prefix;
	}
	
	public LORVARENCountry Country()
	{
		if (countries != null && countries.Length > 0)
		{
			// crtCountryIndex starts at 0, so the first parsed entry is returned until the index
			// is changed.
			return countries[crtCountryIndex];
		}
		else
		{
			return new LORVARENCountry();
		}
	}
}
