/*
 * Central lobby component, reached through a scene instance that is looked up on first use; static
 * properties chain from it to the player, money, card, bet, settings, game and brand objects.
 * Initialize must run before the game-side properties are used, since it creates the game object
 * and derives the server URLs and client name from its brand. RequestParallel is a coroutine that
 * sends a delayed GET and passes the raw response to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using Vectrosity;
using SimpleJSON;
using Object = UnityEngine.Object;

public class LobbyClient : MonoBehaviour {
	private LORVARENPlayer _player = new LORVARENPlayer();
	public LobbyUI lobbyUI;
	public LORVARENGameDataHandler gameDataHandler = new LORVARENGameDataHandler();
	internal string platformName = "";
	internal string gameBuildNumber = "";

	private static LobbyClient _the;
	public static LobbyClient the {
		get {
			// If no LobbyClient exists, the lookup repeats on every access and the property
			// returns null.
			if (_the == null) {
				_the = FindObjectOfType<LobbyClient> ();
			}
			return _the;
		}
	}

	public static LORVARENPlayer player {
		get {
			if (the != null) {
				return the._player;
			}
			return null;
		}
	}

	/// <summary>
	/// Unlike player and game, these accessors dereference without a null check, so they need a
	/// LobbyClient in the scene. brand also needs Initialize to have created _game.
	/// </summary>
	public static LORVARENMoney money {
		get {
			return player.money;
		}
	}

	public static LORVARENCardCollection cards {
		get {
			return money.cards;
		}
	}

	public static LORVARENMoney.LORVARENBookKeeping bookKeeping {
		get {
			return money.bookKeeping;
		}
	}

	public static LORVARENMoney.LORVARENBetSettings betSettings {
		get {
			return money.betSettings;
		}
	}

	public static LORVARENPlayerSettings settings {
		get {
			return player.settings;
		}
	}

	public static LORVARENGame game {
		get {
			if (the != null) {
				return the._game;
			}
			return null;
		}
	}

	public static LORVARENBrand brand {
		get {
			return game.brand;
		}
	}

	public static LORVARENWithdrawals withdrawals {
		get {
			return money.withdrawals;
		}
	}


  internal string fbTokenURL = "";


  internal char delimiter = (char) 0x01;
	private LORVARENGame _game;
	internal string serverURL;
	internal string utilsURL;
	internal string clientName;

	internal bool bLoggedIn;
	internal bool bNeedsRelogin;
	internal bool bTermsAccepted;
	internal bool bLogoutFlag;

	internal int timestamp;
	internal string motivationalMessage;
	internal JSONNode specificGameFields;
	internal int lastResponseCode;
	internal Dictionary<string, string> requestHeader;

	
	private void InitServerURL() {
		serverURL = brand.server;
		utilsURL = LORVARENGameAttributes.serverBaseURL + "utils/";
	}

	public void SetCustomServerURL(string URL) {
		serverURL = URL;
		// Writing the URL to brand as well means a later ReInitialize, which reloads serverURL
		// from brand.server, keeps the custom address.
		brand.server = URL;
	}

	public void ShouldLogout()
	{
		bLogoutFlag = true;
	}

	public void ResetLogoutFlag()
	{
		bLogoutFlag = false;
	}

	/// <summary>
	/// _game is created first because InitServerURL reads brand through it. Needs
	/// LORVARENGameAttributes.Init done and a game_build text asset in Resources.
	/// </summary>
	public void Initialize() {
		_game = new LORVARENGame ();

		// Every Initialize call reseeds Unity's random generator from the system tick count.
		UnityEngine.Random.seed = System.Environment.TickCount;

		InitServerURL();
		clientName = brand.name + "/" + LORVARENGameAttributes.appName + "/" + LORVARENGameAttributes.serverVersionApp;

		platformName = "Android";
		requestHeader = new Dictionary<string, string>();
		requestHeader["User-Agent"] = "ValviRel Games UnityApp "+LORVARENGameAttributes.appName+platformName;
		settings.LoadSettings();
		settings.LoadUsername();
		settings.LoadPasscode();
		gameBuildNumber = Resources.Load<TextAsset>("game_build").text;
	}

	public void ReInitialize() {
		InitServerURL();
	}

	public delegate void ResponseHandler(WWW response);
	
	/// <summary>
	/// Must be started as a coroutine. It waits delay seconds, sends a GET to the given address,
	/// logs every response header and then calls the handler whatever the outcome, so the handler
	/// has to check the response for errors.
	/// </summary>
	public IEnumerator RequestParallel(ResponseHandler responseHandler, string serverURL, float delay = 0) {
		WWW httpResponse = null;
		yield return new WaitForSeconds(delay);
		Debug.Log ("Sending request: " + serverURL);
		httpResponse = new WWW(serverURL);
		yield return httpResponse;
		Debug.Log("Response headers:");
		foreach(KeyValuePair<string, string> entry in httpResponse.responseHeaders) {
			Debug.Log(entry.Key + " = " + entry.Value);
		}
		responseHandler(httpResponse);
	}



}
