/*
 * Holds app-wide configuration in static fields, filled by parsing a Resources text asset made of
 * "key: value // note" lines. Init first makes sure a persistent component instance exists, parses
 * the file once, then reconciles the testing, lobby-address and server-connection settings.
 * SetCurrentGameInfo parses a second asset over the same shared fields for a launched game. The
 * Get helpers re-read the game_data asset on every call, so they work before Init has run and do
 * not see the changes Init's reconciliation makes.
 */
using UnityEngine;
using System;
using System.IO;
using com.adjust.sdk;

// This class is used to set up game and brand attributes.
public class LORVARENGameAttributes : MonoBehaviour {
	/// <summary>
	/// Scene component that carries the HasInitialised flag; SetInstances chooses or creates it.
	/// </summary>
	private static LORVARENGameAttributes _instance;
	/// <summary>
	/// Stays BRAND_ELVALIA unless game_data sets brandID.
	/// </summary>
	public static LORVARENBrand._brand_ids brandID = LORVARENBrand._brand_ids.BRAND_ELVALIA;
	public static string appName;
	public static string appID;
	public static string gameName;
	public static string gameID;
	/// <summary>
	/// Init fills this from the serverVersionAndroid key, while SetCurrentGameInfo puts the same
	/// key into serverVersionGame.
	/// </summary>
	public static string serverVersionApp;
	public static string serverVersionGame;
	public static bool isTestingMode = false;

	public static bool AllowExtraLocations = false;

	public static string associatedURL;
	public static Sprite gameLoadingIcon;
	public static Sprite gameLogo;

	public static string adjustAppID;
	public static AdjustEnvironment adjustAppEnvironment;
	public static string adjustSignUpID;
	public static string adjustLoginID;
	public static string adjustUniversalLink;

	/// <summary>
	/// OverrideMismatchedSettings treats 0 as live and then forces serverConnection back to 0;
	/// testing mode raises both from 0 to 1.
	/// </summary>
	public static int lobbyAddressMode = 0;
	public static int serverConnection = 0;
	public static string devServerNode;
	/// <summary>
	/// Base of every server address the app calls (game, bingo, utils, push); set in code, since
	/// game_data values cannot hold host:port.
	/// </summary>
	public static string serverBaseURL = "http://127.0.0.1:8080/";
	
	public static bool isBingo = false;

	public static string iOSAppID;	// This is the same as appID, just more legible.
	
	public static bool AppsFlyerEnabled = false;
	public static bool AdjustEnabled = true;

	public static string ScdnAssetsBundleVersion;
	public static string AssetBundleFolder;
	
	public static bool ForceDevAssetBundle = false;
	public static bool isWebLauncher = false;
	public static bool enableWebComponentDebug = false;

	public static string connectionCheckOverride = null;
	public static string lobbyUrlOverride = null;
	public static bool isCrossWalkBuild = false;
	public static bool isWKWebViewBuild = false;
	public static bool runMemoryManagement = false;

	public static bool bingoWithCatMouse = false;
	public static bool bingoWithVegasVegas = false;
	public static bool bingoWithCheeseChase = false;

	public static bool fullscreenGameLogo = false;

	public static string websiteURL;
	
	/// <summary>
	/// Colours start as fully transparent black until a tint key supplies a hex value.
	/// </summary>
	public static Color backgroundColor			= new Color(0f, 0f, 0f, 0f);
	public static Color loadingBarTint			= new Color(0f, 0f, 0f, 0f);
	public static Color loadingBarBackgroundTint= new Color(0f, 0f, 0f, 0f);
	public static Color loadingBarTextTint		= new Color(0f, 0f, 0f, 0f);
	public static Color loadingTextTint			= new Color(0f, 0f, 0f, 0f);

	public static bool isAndroidPlayStore = false;

	public static string launchID = string.Empty;

	/// <summary>
	/// Kept per instance, so it lives on the component SetInstances keeps; Init sets it only after
	/// a full parse, so a missing asset or a thrown parse error leaves it false and the next Init
	/// call parses again.
	/// </summary>
	private bool HasInitialised = false;

	/// <summary>
	/// Stays null unless game_data has a targetFrameRate line.
	/// </summary>
	public static LORVARENPersistentNumber targetFrameRate;
	
	/// <summary>
	/// Points _instance at a component that survives scene loads. With none in the scene, a new
	/// GameObject is created to hold one. Otherwise the loop keeps the first component that is
	/// either met while _instance is null or equal to the stored one, then returns; only the
	/// components ahead of it in the array are destroyed, and only as components, not their
	/// GameObjects.
	/// </summary>
	public static void SetInstances() {
		LORVARENGameAttributes[] attributesObj = FindObjectsOfType<LORVARENGameAttributes>();
		
		if (attributesObj.Length == 0) {
			GameObject container = new GameObject("LORVARENGameAttributes");
			_instance = (LORVARENGameAttributes) container.AddComponent(typeof(LORVARENGameAttributes));
			DontDestroyOnLoad (container);
		} 
		else {
			foreach (LORVARENGameAttributes attributesDupe in attributesObj) {
				if (_instance == null || _instance == attributesDupe) {
					_instance = attributesDupe;
					DontDestroyOnLoad (attributesDupe.gameObject);
					return;
				}
				else {
					Destroy (attributesDupe);
				}
			}
		}
	}

	public static bool HasInstance() {
		return _instance != null;
	}
	
	// This function initializes the game and brand settings data from the extern resources game_data file (which can be used to configure the settings)
	public static void Init(string assetName = "game_data") {
		// Has to run first, because HasInitialised is read from _instance, which SetInstances
		// fills.
		SetInstances();

		if (_instance.HasInitialised) {
			return;
		}

		GenerateGameData();

		// Read in the game data to configure logo, lobby address or testing, attributes (all defined in the extern resource game_data file).
		TextAsset gameDataFile = Resources.Load<TextAsset>(assetName);
		
		// A missing asset logs an error and returns early, without setting HasInitialised or
		// running OverrideMismatchedSettings.
		if (gameDataFile == null) {
			Debug.LogError ("Failed to load " + assetName + ".txt. Please note that this file must be in a Resources folder for it to be accessible.");
			return;
		}
		
		string debugLog = "App Attributes:";

		// Splitting only on \n leaves any \r from CRLF line endings at the end of the value, where
		// the Trim calls below remove it.
		string[] gameData = gameDataFile.text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string data in gameData) {
			// Empty pieces are dropped, so "key:" gives one part and an empty value, and "key::x"
			// gives the same parts as "key:x".
			string[] parts = data.Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				// The pieces are concatenated with nothing between them, so the colons are not
				// restored: "link: a:b" yields the value " ab".
				int i = 1;
				while (i < parts.Length) {
					val += parts[i];
					i++;
				}
			} else if (parts.Length > 1) {
				val = parts[1];
			}
			
			// Only the text before the first "//" is kept, so "isBingo: 1 // note" gives " 1 ". A
			// line with no value text yields no pieces here and is skipped, which also keeps it
			// out of the debug log.
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			
			if (description.Length > 0) {
				val = description[0];
			}else {
				continue;
			}

			// Keys are matched after trimming, so spaces around a key are allowed, and unknown
			// keys fall through and are only logged. Integer keys go through int.Parse, which
			// throws on non-numeric text and stops the rest of the file from being read.
			switch (parts[0].Trim()) {
				case "appName": appName = val.Trim(); break;
				case "appID": appID = val.Trim(); break;
				case "serverVersionAndroid": serverVersionApp = val.Trim(); break;
				// The number is cast straight to the enum; one with no matching member is stored
				// as is and reaches the default branch of GetBrandName, which returns an empty
				// string.
				case "brandID": brandID = (LORVARENBrand._brand_ids)int.Parse(val.Trim()); break;
				case "gameLogo":
					string iconValue = val.Trim();
					// The literal "none" leaves gameLogo unchanged. Any other value must name a
					// texture under Resources, because its width and height are read to build a
					// full-size sprite pivoted at its centre.
					if (iconValue == "none") break;
					
					// Load the logo texture from the Resources folder
					Texture2D tex = Resources.Load<Texture2D>(iconValue);
					gameLogo = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
					break;
				case "gameLoadingIcon":
					string loadingIconValue = val.Trim();
					if (loadingIconValue == "none") break;
					gameLoadingIcon = Resources.Load<Sprite>(loadingIconValue);
				break;
				case "adjustAppID": adjustAppID = val.Trim(); break;
				case "adjustEnvironment": adjustAppEnvironment = (AdjustEnvironment) int.Parse(val.Trim()); break;
				case "adjustSignUpID": adjustSignUpID = val.Trim(); break;
				case "adjustLoginID": adjustLoginID = val.Trim(); break;
				case "devServerNode": devServerNode = val.Trim(); break;
				case "isBingo":
					// The brand switch below reads brandID as parsed so far. If the brandID line
					// comes later in the file, the flags of the default brand are the ones set.
					isBingo = int.Parse(val.Trim()) == 1;
					// Only Brand-Specific
					switch (brandID) {
						case LORVARENBrand._brand_ids.BRAND_ELVALIA:
							bingoWithCatMouse = isBingo;
							bingoWithVegasVegas = isBingo;
							break;
						case LORVARENBrand._brand_ids.BRAND_VALMETRO:
							bingoWithCheeseChase = isBingo;
							break;
						default:
							break;
					}
				break;
				// Only the exact number 1 turns these flags on; 2 turns them off.
				case "isTestingMode": isTestingMode = int.Parse(val.Trim()) == 1; break;
				case "AllowExtraLocations": AllowExtraLocations = int.Parse(val.Trim()) == 1; break;
				case "lobbyAddressMode": lobbyAddressMode = int.Parse(val.Trim()); break;
				case "serverConnection": serverConnection = int.Parse(val.Trim()); break;
				case "ForceDevAssetBundle": ForceDevAssetBundle = int.Parse(val.Trim()) == 1; break;
				case "iOSAppID": iOSAppID = val.Trim(); break;
				case "AssetBundleFolder": AssetBundleFolder = val.Trim(); break;
				case "AppsFlyerEnabled": AppsFlyerEnabled = int.Parse(val.Trim()) == 1; break;
				case "AdjustEnabled": AdjustEnabled = int.Parse(val.Trim()) == 1; break;
				case "scdnAssetsBundleVersion": ScdnAssetsBundleVersion = val.Trim(); break;
				case "fullscreenGameLogo": fullscreenGameLogo = int.Parse(val.Trim()) == 1; break;
				case "loadingBarTint": loadingBarTint = LORVARENColourTools.HexToColor(val); break;
				case "loadingBarBackgroundTint": loadingBarBackgroundTint = LORVARENColourTools.HexToColor(val); break;
				case "loadingBarTextTint": loadingBarTextTint = LORVARENColourTools.HexToColor(val); break;
				case "loadingTextTint": loadingTextTint = LORVARENColourTools.HexToColor(val); break;
				case "backgroundColor": backgroundColor = LORVARENColourTools.HexToColor(val); break;
				case "targetFrameRate": targetFrameRate = new LORVARENPersistentNumber("targetFrameRate", float.Parse(val.Trim())); break;
				// Any non-zero number enables this flag and the three Use/run flags below, unlike
				// the == 1 checks above.
				case "isAndroidPlayStore": isAndroidPlayStore = int.Parse(val) == 0 ? false : true; break;
				case "adjustUniversalLink": adjustUniversalLink = val.Trim(); break;
				case "isWebLauncher": 
					isWebLauncher = int.Parse(val.Trim()) == 1;
					Debug.Log("This is a web-launcher.");
					break;
				case "enableWebComponentDebug": enableWebComponentDebug = int.Parse(val.Trim()) == 1; break;
				// No scheme could survive the parsing above, since colons and everything after
				// "//" are dropped. The value therefore holds only the host and path, and the
				// prefix is added here.
				case "connectionCheckOverride": if (val.Trim() != "none") { connectionCheckOverride = "https://" + val.Trim(); } break;
				case "overrideLobbyURL": if (val.Trim() != "none") { lobbyUrlOverride = "https://" + val.Trim(); } break;
				case "UseCrossWalk": isCrossWalkBuild = (int.Parse (val) == 0 ? false : true); break;
				case "UseWKWebKit": isWKWebViewBuild = (int.Parse (val) == 0 ? false : true); break;
				case "runMemoryManagement": runMemoryManagement = (int.Parse (val) == 0 ? false : true); break;
			}
			// Every line that gets this far is logged with its untrimmed key and trimmed value,
			// whether or not the key is known.
			debugLog += "\n" + parts[0] + ": " + val.Trim();
		}		
		Debug.Log (debugLog);

		// Just to make sure the config settings don't conflict based on testing or pre-release/live 
		OverrideMismatchedSettings();
		
		// Done !
		_instance.HasInitialised = true;
	}

	// This function initializes the game and brand attributes from extern resources txt file (which can be used to configure the settings).
	// Used for showing a more-game specific loading screen. Only applies if launched game has a game_data too, with the same attributes.
	// Use this instead of the Init() function for when external games launch your application (i.e. External Launch, Like Spreading The News, etc...). 
	public static void SetCurrentGameInfo(string assetName) {
		// Read in the game data to configure logo, lobby address or testing, attributes (all defined in the extern resource game_data file).
		TextAsset gameDataFile = Resources.Load<TextAsset>(assetName);
		
		// A missing asset only logs and returns, leaving every field as it was.
		if (gameDataFile == null) {
			Debug.LogError ("Failed to load " + assetName + ".txt. Please note that this file must be in a Resources folder for it to be accessible.");
			return;
		}
		
		// Unlike Init, this skips SetInstances and the HasInitialised check, so it can run any
		// number of times. Each call overwrites the shared logo, icon, bingo, bundle and colour
		// fields, and OverrideMismatchedSettings is not run.
		string debugLog = "Game Attributes:";

		string[] gameData = gameDataFile.text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string data in gameData) {
			string[] parts = data.Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int i = 1;
				while (i < parts.Length) {
					val += parts[i];
					i++;
				}
			} else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			
			if (description.Length > 0) {
				val = description[0];
			}else {
				continue;
			}

			// Only game-level keys are recognised. App-level keys such as appName or brandID are
			// ignored, and serverVersionAndroid goes to serverVersionGame rather than
			// serverVersionApp.
			switch (parts[0].Trim()) {
				case "gameName": gameName = val.Trim(); break;
				case "gameID": gameID = val.Trim(); break;
				case "serverVersionAndroid": serverVersionGame = val.Trim(); break;
				case "gameLogo":
					string iconValue = val.Trim();
					if (iconValue == "none") break;
					
					// Load the logo texture from the Resources folder
					Texture2D tex = Resources.Load<Texture2D>(iconValue);
					gameLogo = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
					break;
				case "gameLoadingIcon":
					string loadingIconValue = val.Trim();
					if (loadingIconValue == "none") break;
					gameLoadingIcon = Resources.Load<Sprite>(loadingIconValue);
				break;
				case "isBingo":
					// This file's brandID key is not read, so the switch uses the brandID Init
					// already set.
					isBingo = int.Parse(val.Trim()) == 1;
					// Only Brand-Specific
					switch (brandID) {
						case LORVARENBrand._brand_ids.BRAND_ELVALIA:
							bingoWithCatMouse = isBingo;
							bingoWithVegasVegas = isBingo;
							break;
						case LORVARENBrand._brand_ids.BRAND_VALMETRO:
							bingoWithCheeseChase = isBingo;
							break;
						default:
							break;
					}
				break;
				case "ForceDevAssetBundle": ForceDevAssetBundle = int.Parse(val.Trim()) == 1; break;
				case "AssetBundleFolder": AssetBundleFolder = val.Trim(); break;
				case "scdnAssetsBundleVersion": ScdnAssetsBundleVersion = val.Trim(); break;
				case "fullscreenGameLogo": fullscreenGameLogo = int.Parse(val.Trim()) == 1; break;
				case "loadingBarTint": loadingBarTint = LORVARENColourTools.HexToColor(val); break;
				case "loadingBarBackgroundTint": loadingBarBackgroundTint = LORVARENColourTools.HexToColor(val); break;
				case "loadingBarTextTint": loadingBarTextTint = LORVARENColourTools.HexToColor(val); break;
				case "loadingTextTint": loadingTextTint = LORVARENColourTools.HexToColor(val); break;
				case "backgroundColor": backgroundColor = LORVARENColourTools.HexToColor(val); break;
			}
			debugLog += "\n" + parts[0] + ": " + val.Trim();
		}		
		Debug.Log (debugLog);
	}

	/// <summary>
	/// Reconciles the three connection settings after parsing. Example: isTestingMode 1 with
	/// lobbyAddressMode 0 and serverConnection 0 ends as 1 and 1, and the second check then does
	/// nothing. isTestingMode 0 with lobbyAddressMode 0 and serverConnection 2 ends with
	/// serverConnection 0. Non-zero values are otherwise kept as they are.
	/// </summary>
	private static void OverrideMismatchedSettings() {
		// First Check Testing Mode vs. Address Mode vs. Server Connection
		if (isTestingMode) {
			if (lobbyAddressMode == 0) {
				lobbyAddressMode = 1;
				Debug.LogWarning("Game Attributes: isTestingMode is 1, forcing lobby address to pre-release. Please edit game_data.txt with consistent settings.\nDo NOT release the app with isTestingMode 1 !!!");
			}
			if(serverConnection == 0) {
				serverConnection = 1;
				Debug.LogWarning("Game Attributes: isTestingMode is 1, forcing server connection to dev. Please edit game_data.txt with consistent settings.\nDo NOT release the app with isTestingMode 1 !!!");
			}
		}
		// Secondly, because if it's on top-level settings - match and force any attribute the could cause a 'live' app to launch with a non-live top-level setting.
		if (lobbyAddressMode == 0 && serverConnection != 0) {
			serverConnection = 0;
			Debug.LogWarning("Game Attributes: lobbyAddressMode is 0(live), forcing server connection to live. Please edit game_data.txt with consistent settings. Live lobby address will always force live server connection.\nSwitch to pre-release lobby address if you want to run on a dev/custom connection");
		}
	}


  private static void GenerateGameData() {


  }

  /// <summary>
  /// Rewrites game_data.txt under Application.dataPath, dropping every line that contains any of
  /// the flags as a substring anywhere, including inside a trailing note. Lines that were already
  /// blank or only whitespace are removed too, so the file is written back without empty lines.
  /// </summary>
  private static void RemoveFlags(params string[] flags) {
		string[] gameDataFile = File.ReadAllLines(Path.Combine(Application.dataPath, "Resources/game_data.txt"));

		System.Collections.Generic.List<string> gameDataFileList = new System.Collections.Generic.List<string> ();

		for (int i = 0; i < gameDataFile.Length; i++) {
			bool didAdd = true;

			for (int j = 0; j < flags.Length; j++) {

				if(gameDataFile[i].Contains(flags[j]))
				{
					gameDataFile[i] = string.Empty;
				}

			}

			if(string.IsNullOrEmpty(gameDataFile[i].Trim()))
			{
				didAdd = false;
			}

			if(didAdd)
			{
				gameDataFileList.Add (gameDataFile[i]);
			}
		}

		File.WriteAllLines(Path.Combine(Application.dataPath, "Resources/game_data.txt"), gameDataFileList.ToArray());


	
	}
	
	/// <summary>
	/// Returns the parsed appName when Init has set a non-empty one. Otherwise it scans game_data
	/// directly and returns the value lower-cased without storing it, so the two paths can differ
	/// in case.
	/// </summary>
	public static string GetAppName() {

		if (appName != null && appName.Length > 0) {
			return appName;
		}

		// if we don't have an appName, we should be reading ourselves from
		// @game_data.txt@ under @Resources@.
		string[] gameData =
			Resources.Load<TextAsset> ("game_data").text.Split (
				new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

		string appname = string.Empty;
        for (int i = 0; i < gameData.Length; i++) {
            string[] parts = gameData[i].Split (new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            string val = string.Empty;

            // If the value itself contains ":", join all of its parts back together
            if (parts.Length > 2) {
                int j = 1;
                while (j < parts.Length) {
                    val += parts[j];
                    j++;
                }
            } else if (parts.Length > 1) {
                val = parts[1];
            }

            string[] description =
				val.Split (new string[] { "//" },
			               StringSplitOptions.RemoveEmptyEntries);
            if(description.Length > 0) {
                val = description[0];
            }

            // The key is compared untrimmed, so this matches only a line that starts exactly with
            // appName and has no space before the colon, unlike Init's trimmed match. A missing
            // key returns an empty string; the getters below match the same way.
            if (parts[0] == "appName") {
                appname = val.Trim ().ToLower ();
                break;
            }
        }
		return appname;
	}

	// PURPOSELY LOADING RESOURCE DATA ON NON-INITIALIZED APP (WORKS ON -JUST- BOOT LOGO AND SERVER PICKER):
	public static string GetAndroidAPIOverride() {
		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		string andAPIVersionOverride = "19";// The lowest allowed

		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			// The first matching line wins, and the value is returned as text with no check that
			// it is a number.
			if (parts[0] == "AndroidAPIVersionOverride") {
				andAPIVersionOverride = val.Trim();
				break;
			}
		}
		
		return andAPIVersionOverride;
	}
	
	/// <summary>
	/// Returns associatedURL when it is already non-empty. Otherwise it reads
	/// associatedAndroidDevURL when dev is true, or associatedAndroidURL when it is false, without
	/// caching, and gives an empty string if the key is absent.
	/// </summary>
	public static string GetAssociatedURL(bool dev = false) {

		if (associatedURL != null && associatedURL.Length > 0) {
			return associatedURL;
		}

		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		string urlName = string.Empty;
		
		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			if (parts[0] == (dev ? "associatedAndroidDevURL" : "associatedAndroidURL")) {
				urlName = val.Trim();
				break;
			}
		}
		
		return urlName;
	}	

	/// <summary>
	/// Reads the raw file value, not Init's state: only 1 gives true, and a present key with
	/// non-numeric text throws from int.Parse.
	/// </summary>
	public static bool GetTestingMode() {
		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		bool 	 isTesting = false;
		
		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			if (parts[0] == "isTestingMode") {
				isTesting = int.Parse(val.Trim()) == 1;
				break;
			}
		}
		
		return isTesting;
	}

	/// <summary>
	/// Compares the trimmed text with "1" without parsing, so "01" or "2" give false and nothing
	/// throws. A missing key also gives false, and only the first line with the key counts.
	/// </summary>
	public static bool GetGameDataBool(string key) {
		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			if (parts[0] == key) {
				return val.Trim() == "1" ? true : false;
			}
		}
		
		return false;
	}

	/// <summary>
	/// True for any non-zero lobbyAddressMode in the file. Because it does not see
	/// OverrideMismatchedSettings, testing mode with lobbyAddressMode 0 still gives false here.
	/// </summary>
	public static bool GetAddressMode() {
		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		bool 	 isPreRelease = false;
		
		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			if (parts[0] == "lobbyAddressMode") {
				isPreRelease = int.Parse(val.Trim()) != 0;
				break;
			}
		}
		
		return isPreRelease;
	}
	
	/// <summary>
	/// The value is lower-cased, so it can differ in case from adjustUniversalLink as Init stores
	/// it.
	/// </summary>
	public static string GetAdjustUniversalLink() {
		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		string appToken = string.Empty;
		
		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			if (parts[0] == "adjustUniversalLink") {
				appToken = val.Trim().ToLower();
				break;
			}
		}
		
		return appToken;
	}

	/// <summary>
	/// Reads the same adjustUniversalLink key with the same handling as GetAdjustUniversalLink, so
	/// both return the same result.
	/// </summary>
	public static string GetAndroidUniversalLink() {
		string[] gameData = Resources.Load<TextAsset>("game_data").text.Split (new string[] {"\n"}, StringSplitOptions.RemoveEmptyEntries);
		string appToken = string.Empty;
		
		for (int i = 0; i < gameData.Length; i++) {
			string[] parts = gameData[i].Split (new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
			string val = string.Empty;
			
			// If the value itself contains ":", join all of its parts back together
			if (parts.Length > 2) {
				int j = 1;
				while (j < parts.Length) {
					val += parts[j];
					j++;
				}
			}else if (parts.Length > 1) {
				val = parts[1];
			}
			
			string[] description = val.Split (new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries);
			if(description.Length > 0) {
				val = description[0];
			}
			
			if (parts[0] == "adjustUniversalLink") {
				appToken = val.Trim().ToLower();
				break;
			}
		}
		
		return appToken;
	}

	// LORVAREN Brand Name
	public static string GetBrandName() {
		// Brands without a case here give an empty string.
		switch (brandID) {
		case LORVARENBrand._brand_ids.BRAND_ELVALIA:
			return "elvaLia";
		case LORVARENBrand._brand_ids.BRAND_VALMETRO:
			return "ValmeTro";
		case LORVARENBrand._brand_ids.BRAND_SELRIREN:
			return "SelriRen";
		case LORVARENBrand._brand_ids.BRAND_VALDEFEN:
			return "ValdeFen";
		default:
			return "";
		}
	}

}
