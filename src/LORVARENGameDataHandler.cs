/*
 * Requests game configuration from the server and stores what comes back. RequestGameData sends
 * the checksum of the cached YAML file, fires OnRequestWillSend, and registers RespondGameData as
 * the callback. On a good response the callback decodes and saves both YAML files, writes the
 * minigame multiplier fields to their own file, and copies four demo settings into PlayerPrefs. It
 * then fires OnRequestReturned; on any failure it fires OnRequestFailed instead. The events are
 * static, so their listeners are shared by every handler instance.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

public class LORVARENGameDataHandler : LORVARENRequestHandler {

	// ******** PUBLIC ********
	public const string 				REQUEST_GAME_DATA 			= "GameData";

	public const string					DOWNLOADED_YAML_FILE		= "NewYAML.yaml";
	public const string					DOWNLOADED_EXTRA_YAML_FILE	= "NewYAMLExtra.yaml";
	public const string					DOWNLOADED_MULTIPLIERS_FILE	= "Multipliers.yaml";

	public const string					GAME_DATA_REQUEST			= "Game_Data_Request" ;
	
	public LORVARENGameDataHandler()
	{
	}
	
	// ******** EVENTS ********
	public static event System.Action OnRequestWillSend;
	public static event System.Action OnRequestReturned;
	public static event System.Action OnRequestFailed;

	// ******** PUBLIC METHODS ********
	public void RequestGameData()
	{
		// Returns without firing any event when the networker is busy, so listeners waiting on
		// OnRequestReturned or OnRequestFailed hear nothing for this call.
		if( !RequestPossible() ) { return; }

		string yamlFileContents = string.Empty;

		// With no cached file, yamlFileContents stays empty and the checksum is computed over
		// empty contents.
		if (IG_FileUtility.CheckFileExists(IG_FileUtility.GetSecureFilePath(DOWNLOADED_YAML_FILE)))
		{
			yamlFileContents = IG_FileUtility.LoadDecryptedFile(DOWNLOADED_YAML_FILE ,true);
		}

		string checksum		= IG_FileUtility.Md5Sum(yamlFileContents);

		LORVARENNetworker.SetFieldString("x-elvalia-request", REQUEST_GAME_DATA);
		// The request fields are set before OnRequestWillSend fires, so listeners can add their
		// own fields to the same request.
		LORVARENNetworker.SetFieldString("Config_Game_Yaml_Checksum", checksum);
		
		//START EVENTS
		if (OnRequestWillSend != null)
		{
			OnRequestWillSend() ;
		}
		
		LORVARENNetworker.Request(RespondGameData, false, LORVARENNetworker._requestMethods.URL_POST, 20f);
	}
	
	// ******** LISTENER ********
	private void RespondGameData  (LORVARENNetworker._responseCodes responseCode)
	{
		// A network error, a timeout, or any server code other than 1 takes the OnRequestFailed
		// path, and nothing is saved.
		if (ResponseReceived(responseCode) && ServerResponseOK())
		{
			// The whole response packet is cloned into LORVARENDataStore before any field is read
			// from it.
			LORVARENDataStore.AddConfigData(GAME_DATA_REQUEST , LORVARENNetworker.the.responsePacket.Clone());
			string serverStatusMessage = ServerStatusMessage();

            int serverCode = LORVARENNetworker.ServerResponseCode();
            if (serverCode == 1)
			{
                LORVARENField yamlField = LORVARENNetworker.GetField("Config_Game_Yaml");

				if (yamlField != null)
				{
					// Each YAML field is Base64 text holding UTF-8 bytes. Convert.FromBase64String
					// throws FormatException on malformed input, which would stop this method
					// before any event fires.
					byte[] byteYaml = System.Convert.FromBase64String(yamlField.GetString());
					string newYaml = System.Text.Encoding.UTF8.GetString(byteYaml);
					IG_FileUtility.SaveDataInFile(newYaml, DOWNLOADED_YAML_FILE, true);
					Debug.Log("Config_Game_Yaml received");
				}

                // The same local is reused for every later key; each GetField result is checked
                // for null before use.
                yamlField = LORVARENNetworker.GetField("Config_Game_Yaml_Extra");
				
				if (yamlField != null)
				{
                    byte[] byteYaml = System.Convert.FromBase64String(yamlField.GetString());
					string newYaml = System.Text.Encoding.UTF8.GetString(byteYaml);
					IG_FileUtility.SaveDataInFile(newYaml, DOWNLOADED_EXTRA_YAML_FILE, true);
					Debug.Log("Config_Game_Yaml_Extra received");
				}

                // This field carries a comma-separated list of other response keys, not YAML.
                yamlField = LORVARENNetworker.GetField("Config_Game_Multiplier_Fields");

                if (yamlField != null)
                {
                    string multFields = yamlField.GetString();
                    Debug.Log("Config_Game_Multiplier_Fields: " + multFields);

                    ReadAndSaveMinigameFields(multFields);
                }

                // Each demo key that is present overwrites its PlayerPrefs entry, zero included,
                // unlike SaveDemoConfig, which ignores zeros.
                yamlField = LORVARENNetworker.GetField("Config_Demo_Min_Bet");
                if (yamlField != null)
                {
                    PlayerPrefs.SetInt("Config_Demo_Min_Bet", yamlField.GetInt());
                    Debug.Log("Config_Demo_Min_Bet is set to: " + PlayerPrefs.GetInt("Config_Demo_Min_Bet", -1));
                }

                yamlField = LORVARENNetworker.GetField("Config_Demo_Max_Bet");
                if (yamlField != null)
                {
                    PlayerPrefs.SetInt("Config_Demo_Max_Bet", yamlField.GetInt());
                    Debug.Log("Config_Demo_Max_Bet is set to: " + PlayerPrefs.GetInt("Config_Demo_Max_Bet", -1));
                }

                yamlField = LORVARENNetworker.GetField("Config_Demo_Default_Bet");
                if (yamlField != null)
                {
                    PlayerPrefs.SetInt("Config_Demo_Default_Bet", yamlField.GetInt());
                    Debug.Log("Config_Demo_Default_Bet is set to: " + PlayerPrefs.GetInt("Config_Demo_Default_Bet", -1));
                }

                yamlField = LORVARENNetworker.GetField("Config_Demo_Starting_Credit");
                if (yamlField != null)
                {
                    PlayerPrefs.SetInt("Config_Demo_Starting_Credit", yamlField.GetInt());
                    Debug.Log("Config_Demo_Starting_Credit is set to: " + PlayerPrefs.GetInt("Config_Demo_Starting_Credit", -1));
                }
			}
			else
			{
				Debug.LogError ("GameDatafailed with respond code: " + serverCode);
			}
			
			// EVENT
			if (OnRequestReturned != null)
			{
				OnRequestReturned() ;
			}
		}
		else
		{
			// EVENT
			if (OnRequestFailed != null)
			{
				OnRequestFailed() ;
			}
		}
	}
	
	// ******** PRIVATE METHODS ********

    // Receive the list of comma-delimited minigame fields and read all related field values from the response.
    // Save all root minigame fields and their multipliers arrays in a minigame multipliers file.
    private void ReadAndSaveMinigameFields(string minigameFields)
    {
        // startIndex is reset to 0 on every pass and the processed prefix is cut off at the end,
        // so each pass reads the first name left in minigameFields.
        int index = 0;
        int startIndex = 0;
        string field = string.Empty;

        // The output starts with the raw list and a '#' header line, followed by one "name:Base64"
        // line per field that was found.
        string minigameMults = minigameFields + "\n#Minigames multipliers\n";

        LORVARENField fieldAux = null;
        do
        {
            startIndex = 0;
            index = minigameFields.IndexOf(',');

            // No comma left means this is the last name. After it is handled, Substring(index + 1)
            // becomes Substring(0), and the loop condition ends the walk.
            if (index == -1)
            {                     
                field = minigameFields;
                fieldAux = LORVARENNetworker.GetField(field);
                if (fieldAux != null)
                {
                    string multBase64 = System.Convert.ToBase64String(fieldAux.GetDataCopy());

                    field = field + ":";
                    field = field + multBase64;

                    minigameMults += field;
                    minigameMults += "\n";
                    // Only the last name's line is followed by an extra space.
                    minigameMults += " ";
                }
            }
            else
            {                      
                // For example, with "A,B": the first pass takes "A", the second takes "B". The
                // output ends "A:...\nB:...\n ", and any name that GetField cannot find is skipped
                // silently.
                field = minigameFields.Substring(startIndex, index - startIndex);
                fieldAux = LORVARENNetworker.GetField(field);
                if (fieldAux != null)
                {
                    string multBase64 = System.Convert.ToBase64String(fieldAux.GetDataCopy());

                    field = field + ":";
                    field = field + multBase64;

                    minigameMults += field;
                    minigameMults += "\n";
                }
            }

            minigameFields = minigameFields.Substring(index + 1);

        } while (index != -1);
                    
        // The file is written even when no listed field was found, in which case it holds only the
        // list and the header.
        IG_FileUtility.SaveDataInFile(minigameMults, DOWNLOADED_MULTIPLIERS_FILE, true);
    }
}
