/*
 * Builds login data for the AlienFarm slot game: the shared slot fields are parsed first, then a
 * jackpot string and two multiplier tables are read from named networker fields. Any failed step
 * makes the whole result null, so callers get either a complete object or none. Both tables are
 * filled from flat integer lists in row-major order.
 */
using UnityEngine;
using SimpleJSON;
using SimpleJSONExtensions;

public class AlienFarmLoginData : SlotGameLoginData
{

	public int[,] freezerMults = new int[5,5];
	public int[,] tractorMults = new int[5,25];
	
	public static AlienFarmLoginData ParseFields(){
		//Start with generic slot fields
		AlienFarmLoginData data = new AlienFarmLoginData();
		
		//Parse generic slot fields
		if(!SlotGameLoginData.ParseSlotFields(data))
			return null;
		
		//Parse AlienFarm specific fields
		LORVARENField field;
		{
			field = LORVARENNetworker.GetField("AlienFarmInvasionJackpot");
			if(field != null)
				data.jackpot = field.GetString();
			else
				return null;}
		{
			field = LORVARENNetworker.GetField("AlienFarmInvasionTractorMultipliers");
			if(field != null)
				for(int i = 0 ; i < 5 ; i++)
					for(int j = 0 ; j < 25 ; j++)
						data.tractorMults[i, j] = field.GetInt(25 * i + j);
			else
				return null;}
		{
			field = LORVARENNetworker.GetField("AlienFarmInvasionFreezeMultipliers");
			if(field != null)
				for(int i = 0 ; i < 5 ; i++)
					for(int j = 0 ; j < 5 ; j++)
						data.freezerMults[i, j] = field.GetInt(5 * i + j);
			else
				return null;}
		return data;
	}

}
