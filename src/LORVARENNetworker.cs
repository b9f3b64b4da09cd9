/*
 * Wraps one persistent scene object in a static facade that sends one request at a time to a
 * single server URL and exposes the reply as typed fields. Callers call Initialize first, fill the
 * outgoing packet with SetField*, then call Request with a handler. The handler later receives a
 * response code, and the reply is read back with GetField*. Request sets the shared busy flag and
 * starts a watchdog plus a coroutine that serializes, XOR-scrambles and POSTs the packet, retries
 * on transport errors and unscrambles the reply into responsePacket. The busy flag and the current
 * request ID decide whether the coroutine or the watchdog timeout reports the result, so only one
 * of them answers per request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class LORVARENNetworker : MonoBehaviour
{
	/// <summary>
	/// Success has the same value as RESP_OK, so handlers may test either name.
	/// </summary>
	public enum _responseCodes
	{
		RESP_OK = 0,
		Success = RESP_OK,
		RESP_NETWORK_ERROR = 1,
		RESP_TIMEOUT = 2
	}
	
	/// <summary>
	/// Key of the reply field that holds the numeric status, which ServerResponseCode parses.
	/// </summary>
	public static string HTTP_ELVALIA_STATUS = "x-elvalia-status";
	public const string HTTP_ELVALIA_REQTYPE = "x-elvalia-request";
	public static string HTTP_ELVALIA_LOGOUT = "x-elvalia-logout";
	
	new public const byte MF_XOR_SCRAMBLE_KEY = 97;
	new public const byte MF_XOR_SCRAMBLE_FLAG = 10;
	
	new public const int ELVALIA_RESPONSE_OK = 1;

	// a "signature" field denoting that the client is capable of receiving
	// the server response that also contains RGDeposits values of 512 in length.
	public static string RFIELD_SIGNATURE_RGDEPOSITS_LIMIT_V2 = "x-signature-rgdeposits-limit-v2";
	
	/// <summary>
	/// When non-empty, this is sent as the session field with every request built after it is set.
	/// </summary>
	public static string m_sessionID;
	
	static string	m_serverURL = null;
	static string	m_clientName = null;
	public static string m_userAgent;

	const int	STAMP_INITIAL_VALUE = 0;
	/// <summary>
	/// Appended to each stamp and incremented once per generated stamp, so two stamps taken in the
	/// same millisecond still differ.
	/// </summary>
	int			internalCounter = STAMP_INITIAL_VALUE;
	
	/// <summary>
	/// Counts attempts from 0 up to and including m_retryCount, so a retry count of 2 allows three
	/// attempts.
	/// </summary>
	int			crtAttempt = 0;
	static int				m_retryCount;
	
	static float			m_timeout;
	
	/// <summary>
	/// Seconds a dummy request waits before reporting success; changed with SetDummyDelay.
	/// </summary>
	float			m_dummyDelay = 1.0f;
	
	/// <summary>
	/// Outgoing packet: filled by the SetField* methods, serialized by the coroutine and then
	/// cleared for the next request.
	/// </summary>
	public LORVARENPacket crtPacket = new LORVARENPacket();
	/// <summary>
	/// Incoming packet: cleared at the start of each real request, then rebuilt from the
	/// unscrambled reply; the SetDummy* methods also write here.
	/// </summary>
	public LORVARENPacket responsePacket = new LORVARENPacket();
	
	/// <summary>
	/// True from an accepted Request until its result is delivered; while set, new requests are
	/// refused.
	/// </summary>
	public static bool busy = false;
	
	/// <summary>
	/// Shared headers passed to every WWW; Initialize sets connection and content headers and
	/// IdentifyAs sets the User-Agent.
	/// </summary>
	static Dictionary<string, string> requestHeader = new Dictionary<string, string>();

	public delegate void ResponseHandler(_responseCodes responseCode);

	// Requests are always POSTed; the method only selects the Request overload below.
	public enum _requestMethods { URL_POST }
	/// <summary>
	/// Only one handler is held; each accepted Request replaces it, and the timeout, error and
	/// success paths all call it.
	/// </summary>
	static ResponseHandler	m_responseFunction = null;

	/// <summary>
	/// Matches the signature of Timeout, which is handed to each watchdog.
	/// </summary>
	public delegate void TimeoutCallback(int watchDogID);
	
	/// <summary>
	/// ID of the newest request; the timeout and coroutine paths compare against it to ignore
	/// results that belong to an older request.
	/// </summary>
	int						lastRequestID = 0;
	/// <summary>
	/// Cleared by Timeout so that a reply arriving after the timeout is logged and dropped instead
	/// of being reported a second time.
	/// </summary>
	bool					bRequestMayContinue = true;
	
	static int				requestPoolSize = 512;
	
	/// <summary>
	/// Holds the in-flight WWW objects, indexed by the slots that ObtainFreeIndex hands out.
	/// </summary>
	static WWW[]			wwwPool = new WWW[requestPoolSize];
	/// <summary>
	/// Slot state, 0 meaning free; ObtainFreeIndex skips slots marked 1 and FreeRequestPool resets
	/// a slot to 0.
	/// </summary>
	static byte[]			takenWWWs = new byte[requestPoolSize];

	/// <summary>
	/// Last slot handed out; the next search starts just after it.
	/// </summary>
	int						lastIndex = -1;

	static LORVARENNetworker		_the = null;

	public static event EventHandler<QuaneTix.Event_ServerResponded> ServerResponded
	;

	/// <summary>
	/// Looks up the scene instance lazily; if none exists it returns null, and every static
	/// accessor below would then throw a NullReferenceException.
	/// </summary>
	public static LORVARENNetworker the
	{
		get
		{
			if(_the == null)
				_the = FindObjectOfType<LORVARENNetworker>();
			
			return _the;
		}
	}
	
	// PUBLIC INTERFACE ------------------------------
	// must use these to be sure there are no
	// cross-threading problems occuring
	// This collection of member function should know nothing
	// about WWW, as long as several WWWs operate simultaneously
	// the class should not interfere 

	#region Response Packet
	// ****************************************************************************
	// RESPONSE packet
	
	// GetField, GetFieldByte, GetFieldByteArray, GetFieldByteArray2D, GetFieldByteArray3D, GetFieldSByte,
	// GetFieldSByteArray, GetFieldSByteArray2D

        public static LORVARENField GetField(string key)
        {
            // All getters read responsePacket, which holds the last reply or any values set
            // through SetDummy*.
            return the.responsePacket.GetField(key);
        }

        public static byte GetFieldByte(string key)
        {
            return the.responsePacket.GetFieldByte(key);
        }

        public static byte[] GetFieldByteArray(string key)
        {
            return the.responsePacket.GetFieldByteArray(key);
        }

        public static byte[][] GetFieldByteArray2D(string key, int nRows, int nColumns)
        {
            return the.responsePacket.GetFieldByteArray2d(key, nRows, nColumns);
        }

        public static byte[][][] GetFieldByteArray3D(string key, int nRows, int nColumns, int nFloors)
        {
            return the.responsePacket.GetFieldByteArray3d(key, nRows, nColumns, nFloors);
        }

        public static sbyte GetFieldSByte(string key)
        {
            return the.responsePacket.GetFieldSByte(key);
        }

        public static sbyte[] GetFieldSByteArray(string key)
        {
            return the.responsePacket.GetFieldSByteArray(key);
        }

        public static sbyte[][] GetFieldSByteArray2D(string key, int nRows, int nColumns)
        {
            return the.responsePacket.GetFieldSByteArray2d(key, nRows, nColumns);
        }

        public static sbyte[][][] GetFieldSByteArray3D(string key, int nRows, int nColumns, int nFloors)
        {
            return the.responsePacket.GetFieldSByteArray3d(key, nRows, nColumns, nFloors);
        }

        public static int[] GetFieldIntArray(string key)
        {
            return the.responsePacket.GetFieldIntArray(key);
        }

        public static int[][] GetFieldIntArray2D(string key, int nRows, int nColumns)
        {
            return the.responsePacket.GetFieldIntArray2d(key, nRows, nColumns);
        }

        public static int[][][] GetFieldIntArray3D(string key, int nRows, int nColumns, int nFloors)
        {
            return the.responsePacket.GetFieldIntArray3d(key, nRows, nColumns, nFloors);
        }

        public static int GetFieldInt(string key, int index = 0)
        {
            return the.responsePacket.GetFieldInt(key, index);
        }

        public static long GetFieldLong(string key, int index = 0)
        {
            return the.responsePacket.GetFieldLong(key, index);
        }

        public static string GetFieldString(string key)
        {
            return the.responsePacket.GetFieldString(key);
        }
		#endregion
		
		#region Request Packet
		// ****************************************************************************
		// REQUEST packet
		// SetFieldByte, SetFieldByteArray, SetFieldByteArray2D, SetFieldByteArray3D, SetFieldSByte,
                // SetFieldSByteArray, SetFieldSByteArray2D, SetFieldInt, SetFieldIntArray, SetFieldIntArray2D


        public static void SetFieldByte(string key, byte c)
        {
            // All setters write to crtPacket, which goes out with the next Request and is cleared
            // once serialized.
            the.crtPacket.SetFieldByte(key, c);
        }

        public static void SetFieldByteArray(string key, byte[] buf)
        {
            the.crtPacket.SetFieldByteArray(key, buf);
        }

        public static void SetFieldByteArray2D(string key, byte[][] arr)
        {
            the.crtPacket.SetFieldByteArray2d(key, arr);
        }

        public static void SetFieldByteArray3D(string key, byte[][][] arr)
        {
            the.crtPacket.SetFieldByteArray3d(key, arr);
        }

        public static void SetFieldSByte(string key, sbyte c)
        {
            the.crtPacket.SetFieldSByte(key, c);
        }

        public static void SetFieldSByteArray(string key, sbyte[] arr)
        {
            the.crtPacket.SetFieldSByteArray(key, arr);
        }

        public static void SetFieldSByteArray2D(string key, sbyte[][] arr)
        {
            the.crtPacket.SetFieldSByteArray2d(key, arr);
        }

        public static void SetFieldSByteArray3D(string key, sbyte[][][] arr)
        {
            the.crtPacket.SetFieldSByteArray3d(key, arr);
        }

        public static void SetFieldInt(string key, int n)
        {
            the.crtPacket.SetFieldInt(key, n);
        }

        public static void SetFieldIntArray(string key, int[] arr)
        {
            the.crtPacket.SetFieldIntArray(key, arr);
        }

        public static void SetFieldIntArray2D(string key, int[][] arr)
        {
            the.crtPacket.SetFieldIntArray2d(key, arr);
        }

        public static void SetFieldIntArray3D(string key, int[][][] arr)
        {
            the.crtPacket.SetFieldIntArray3d(key, arr);
        }

        public static void SetFieldLong(string key, long l)
        {
            the.crtPacket.SetFieldLong(key, l);
        }

        public static void SetFieldString(string key, string s)
        {
            the.crtPacket.SetFieldString(key, s);
        }
		#endregion

		#region Dummy Response
		// ****************************************************************************
		// dummy response requests

        public static void SetDummyByte(string key, byte c)
        {
            // Dummy setters write straight into responsePacket; a real request clears it first, so
            // these values only survive for dummy requests.
            the.responsePacket.SetFieldByte(key, c);
        }

        public static void SetDummyByteArray(string key, byte[] buf)
        {
            the.responsePacket.SetFieldByteArray(key, buf);
        }

        public static void SetDummyByteArray2D(string key, byte[][] arr)
        {
            the.responsePacket.SetFieldByteArray2d(key, arr);
        }

        public static void SetDummyByteArray3D(string key, byte[][][] arr)
        {
            the.responsePacket.SetFieldByteArray3d(key, arr);
        }

        public static void SetDummySByte(string key, sbyte c)
        {
            the.responsePacket.SetFieldSByte(key, c);
        }

        public static void SetDummySByteArray(string key, sbyte[] arr)
        {
            the.responsePacket.SetFieldSByteArray(key, arr);
        }

        public static void SetDummySByteArray2D(string key, sbyte[][] arr)
        {
            the.responsePacket.SetFieldSByteArray2d(key, arr);
        }

        public static void SetDummySByteArray3D(string key, sbyte[][][] arr)
        {
            the.responsePacket.SetFieldSByteArray3d(key, arr);
        }

        public static void SetDummyInt(string key, int n)
        {
            the.responsePacket.SetFieldInt(key, n);
        }

        public static void SetDummyIntArray(string key, int[] arr)
        {
            the.responsePacket.SetFieldIntArray(key, arr);
        }

        public static void SetDummyIntArray2D(string key, int[][] arr)
        {
            the.responsePacket.SetFieldIntArray2d(key, arr);
        }

        public static void SetDummyIntArray3D(string key, int[][][] arr)
        {
            the.responsePacket.SetFieldIntArray3d(key, arr);
        }

        public static void SetDummyLong(string key, long l)
        {
            the.responsePacket.SetFieldLong(key, l);
        }

        public static void SetDummyString(string key, string s)
        {
            the.responsePacket.SetFieldString(key, s);
        }

		#endregion
		// Deprecated, use GetFieldByteArray, SetFieldByteArray, SetDummyByteArray
	public static byte[] GetFieldData(string key)
	{
		// Logs a warning on every call, then forwards unchanged.
		Debug.LogWarning("Use of LORVARENNetworker.GetFieldData() is deprecated. Please use GetFieldByteArray() instead.");
		return GetFieldByteArray(key);
	}
	
	public static void SetFieldData(string key, byte[] buf)
	{
		Debug.LogWarning("Use of LORVARENNetworker.SetFieldData() is deprecated. Please use SetFieldByteArray() instead.");
		SetFieldByteArray(key, buf);
	}
	
	public static void SetDummyData(string key, byte[] buf)
	{
		Debug.LogWarning("Use of LORVARENNetworker.SetDummyData() is deprecated. Please use SetDummyByteArray() instead.");
		SetDummyByteArray(key, buf);
	}
        
	public static void ClearResponsePacket()
	{
	    the.responsePacket.Clear();
	}
	
	/// <summary>
	/// Returns the parsed status field, or -1 if the reply has no such field; a non-numeric value
	/// makes Int32.Parse throw FormatException.
	/// </summary>
	public static int ServerResponseCode()
	{
	    String resp = GetFieldString(HTTP_ELVALIA_STATUS);
	
	    if (resp != null)
	    {
	        return Int32.Parse(resp);
	    }
	    else
	    {
	        Debug.Log("Networker: requested server response code, no such field available");
	        return -1;
	    }
	}
	
	/// <summary>
	/// Same parsing as ServerResponseCode but reads the logout field, with -1 when it is absent.
	/// </summary>
	public static int ServerLogoutCode()
	{
		String resp = GetFieldString(HTTP_ELVALIA_LOGOUT);
		
		if (resp != null)
		{
		    return Int32.Parse(resp);
		}
		else
		{
		    Debug.Log("Networker: requested server response code, no such field available");
		    return -1;
		}
	}
	
	public static bool ServerInMaintenance()
	{
		// Maintenance is signalled by a status of exactly 100; a missing status gives -1 and so
		// reads as not in maintenance.
		return ServerResponseCode() == 100;
	}
	
	public static void SetSessionID(string sid)
	{
	    // Requests built afterwards carry this ID; an empty or null value leaves the session field
	    // out.
	    m_sessionID = sid;
	    Debug.Log("Networker: session ID set to " + sid);
	}
	
	public static void IdentifyAs(string gameName, string gameVersion, string gameBrand)
	{
	    // Builds the client name from brand, name and version, e.g. brand "B", name "G", version
	    // "1.2" gives "B/G/1.2", which FillCommonKVPairs sends with each request.
	    m_clientName = gameBrand + "/" + gameName + "/" + gameVersion;
		
		requestHeader["User-Agent"] = GenerateUserAgent(gameName);
		
		Debug.Log("Networker identifying as: " + m_clientName);
	}
	
	// ****************************************************************************
	// Initialize
	public static void Initialize(string gameName, string gameVersion,
								  string gameBrand,
                                  string sessionID,                                             // either an empty string or previous session ID
	                              string serverURL)
	{
		// Only the first call creates the object and stores the session ID and URL; later calls
		// just rebind the instance and re-identify, so changing those values later needs
		// SetSessionID or ResetServerURL.
		if(FindObjectOfType(typeof(LORVARENNetworker)) == null)
		{
			GameObject networker = new GameObject();
	
			networker.name = "Networker";
			networker.AddComponent<LORVARENNetworker>();
	
			_the = networker.GetComponent<LORVARENNetworker>();                            
			// Keeps the networker alive across scene loads so in-flight coroutines and shared
			// state survive.
			DontDestroyOnLoad(_the.gameObject);
	        
	        m_sessionID = sessionID;
	        m_serverURL = serverURL;
	
	        requestHeader["Connection"] = "Close";                                      // without this, Unity will try to keep the connection alive
	                                                                                    // which will cause GC to hang with no memory left on iPhone
	                                                                                    // when using WWW with header
			requestHeader["Content-Type"] = "application/vnd.valvirel.elvalia";
			requestHeader["Accept"] = "application/vnd.valvirel.elvalia";
			
	        // Marks all 512 slots free.
	        for(int	i = 0; i < requestPoolSize; ++i)
	            takenWWWs[i] = 0;
	    }
		else
		{
			_the = (LORVARENNetworker)FindObjectOfType(typeof(LORVARENNetworker));
		}

		IdentifyAs(gameName, gameVersion, gameBrand);
	}
	
	public static void ResetServerURL(string server)
	{
	    // The URL is read again at every attempt, so a change also affects retries of a request
	    // already under way.
	    m_serverURL = server;
	}
	
	public static string GenerateUserAgent(string gameName)
	{
		// Joins the game name with the system language, OS, device model and GPU name, separated
		// by semicolons, and caches the result in m_userAgent.
		m_userAgent = "ValviRel Games UnityApp " + gameName + "; " +
			Application.systemLanguage + "; " +
			operatingSystem + "; " +
			SystemInfo.deviceModel + "; " +
			SystemInfo.graphicsDeviceName;
		
		Debug.Log("User-Agent: " + m_userAgent);
		
		return m_userAgent;
	}

	public static string operatingSystem
	{
		get { return SystemInfo.operatingSystem; }
	}
	
	public void SetDummyDelay(float delay)
	{
	    m_dummyDelay = delay;
	}
	
	// ****************************************************************************
	// Make request
        // request is formed by member functions
	// SetFieldString, SetFieldInt etc
	
	// if the total request took longer than timeOut - withdraw
	public static void Request(ResponseHandler responseFunction, bool isDummyRequest = false, int retryCount = 2, float timeOut = 20.0f)
	{
	    // A refused request gets its error callback synchronously, before Request returns, and the
	    // running request is not affected.
	    if (busy)
	    {
	        Debug.Log("Networker: busy. Rejecting request");

			responseFunction(_responseCodes.RESP_NETWORK_ERROR);
	        return;
	    }
		
		busy = true;
		
	    m_retryCount = retryCount;
	    m_timeout = timeOut;
	    
	    // Timeouts below 5 seconds are raised to 5, e.g. a value of 2.0 becomes 5.0.
	    if (m_timeout < 5.0f) m_timeout = 5.0f;
		
		// The new ID must be set before the watchdog is created, because the watchdog is given
		// this ID to report back.
		the.lastRequestID = the.AvailableRequestID();
		the.bRequestMayContinue = true;
		
		the.CreateWatchDog();
		
	    m_responseFunction = responseFunction;
		the.StartCoroutine(the.RequestParallel(isDummyRequest));
	}
	
	/// <summary>
	/// The request method argument is ignored; this overload always uses 2 retries and a POST.
	/// </summary>
	public static void Request(ResponseHandler responseFunction, bool isDummyRequest, _requestMethods requestMethod, float timeOut)
	{
		Request(responseFunction, isDummyRequest, 2, timeOut);
	}
	
	private void CreateWatchDog()
	{
		// Each request gets its own watchdog object, given the timeout, the request ID and Timeout
		// as its callback.
		var gameObject = new GameObject("WatchDog");
		var watchDog = gameObject.AddComponent<LORVARENTimeoutWatchDog>();
		watchDog.Setup(m_timeout, lastRequestID, Timeout);
	}
	
	private int AvailableRequestID()
	{
		// Wraps modulo Int32.MaxValue, e.g. after Int32.MaxValue - 1 the next ID is 0, so IDs
		// cycle without overflowing.
		int newID = lastRequestID + 1;
		newID %= Int32.MaxValue;
		
		return newID;
	}
	
	private void Timeout(int watchDogID)
	{
		// Acts only if the request is still running and the ID matches, so a watchdog from an
		// older request cannot cancel the current one.
		if (busy && watchDogID == lastRequestID)
		{
			bRequestMayContinue = false;
			// Clearing busy here lets a new request start while the old WWW may still be in
			// flight; the old coroutine later sees the flag or ID mismatch and stays silent.
			busy = false;
			m_responseFunction(_responseCodes.RESP_TIMEOUT);
		}
	}
	
	private IEnumerator RequestParallel(bool isDummyRequest)
	{
	    int poolIndex = -1;
	    int requestID = lastRequestID;	// a later request must not take this one's late answer
	    
	    if (isDummyRequest)
	    {
	        Debug.Log("Networker: dummy request");
	        // Dummy requests skip the network and report success after the delay, leaving
	        // responsePacket as the SetDummy* calls left it.
	        yield return new WaitForSeconds(m_dummyDelay);
		
			busy = false;
			m_responseFunction(_responseCodes.RESP_OK);
	    }
	    else
	    {
	    	// Clearing first keeps fields from the previous reply from appearing in this one.
	    	ClearResponsePacket();
            FillCommonKVPairs();

            // The packet is serialized and scrambled once, so every retry resends the same bytes,
            // including the same stamp.
            byte[] packetData = crtPacket.FormDataBuffer();
            byte[] scrambledData = Scramble(packetData);
            
            // Clearing right after serializing lets callers start building the next request while
            // this one is in flight.
            crtPacket.Clear();
            crtAttempt = 0;
            
            while (crtAttempt <= m_retryCount)
            {
                Debug.Log("Networker: Request attempt #" + crtAttempt);
                
                poolIndex = ObtainFreeIndex();
                
                if (poolIndex >= 0)
                {
                    Debug.Log("Networker: creating WWW object.");
                    // A byte body makes WWW send a POST, with the shared headers attached.
                    wwwPool[poolIndex] = new WWW(m_serverURL, scrambledData, requestHeader);

					// Yielding the WWW suspends the coroutine until the transfer finishes or
					// fails.
					yield return wwwPool[poolIndex];
					if (wwwPool[poolIndex] != null)
					{
					    if (!String.IsNullOrEmpty(wwwPool[poolIndex].error))
					    {
							Debug.Log("Networker WWW error: " + wwwPool[poolIndex].error);
					        // retry
					        if (crtAttempt == m_retryCount)
					        {
					        	// On the last failed attempt the slot is released before the error
					        	// is reported.
					        	FreeRequestPool(poolIndex);

								// Reports only if no timeout fired and no newer request took over;
								// otherwise the late error is just logged.
								if (bRequestMayContinue && requestID == lastRequestID)
								{
									busy = false;
					        		m_responseFunction(_responseCodes.RESP_NETWORK_ERROR);
									break;
								}
								else
								{
									Debug.Log("Responded with error after timeout, ignoring");
									break;
								}
					        }
					        
					        // Waits one second between failed attempts; with 2 retries that is at
					        // most three attempts and two pauses, all bounded by the watchdog
					        // timeout.
					        yield return new WaitForSeconds(1.0f);
					    }
					    else
					    {
							// suceeded, excellent, script will continue
							packetData = Unscramble(wwwPool[poolIndex].bytes);
							// The reply is XOR-decoded byte by byte with no leading flag byte
							// removed, then parsed into responsePacket.
							responsePacket.FormFromBytes(packetData);
							
							FreeRequestPool(poolIndex);

							// ServerResponseCode logs and returns -1 if the reply has no status
							// field.
							Debug.Log("Networker: server response code " + ServerResponseCode());

							// The handler runs before the ServerResponded event, so handlers see
							// the reply first.
							if (bRequestMayContinue && requestID == lastRequestID)
							{
								busy = false;
								m_responseFunction(_responseCodes.RESP_OK);
								RaiseServerRespondedEvent();
							}
							else
							{
								Debug.Log("Responded with success after timeout, ignoring");
							}

							Debug.Log("Networker: response received");
							break;
					    }
				    }

                }
                else
                {
                    // Reached when ObtainFreeIndex finds no free slot.
                    Debug.Log("Networker: pool full");

			        m_responseFunction(_responseCodes.RESP_NETWORK_ERROR);

					break;
                }
                
                ++crtAttempt;
            }
	    }
	}

	private static void RaiseServerRespondedEvent()
	{
		// Copying the event to a local before the null check is the standard pattern for raising
		// it; listeners get a null sender.
		var handler = ServerResponded;

		if(handler != null)
				handler(null, new QuaneTix.Event_ServerResponded());
		else
			Debug.Log("LORVARENNetworker > Warning: no listener for ServerResponded.");
	}

	/// <summary>
	/// Scans forward from the slot after lastIndex, wrapping modulo the pool size, and returns -1
	/// if it comes back to lastIndex without finding a free slot. For example, lastIndex 511 makes
	/// the scan start at 0.
	/// </summary>
	private int ObtainFreeIndex()
	{
	    int idx = lastIndex;
	    
	    do
	    {
	        ++idx;
	        idx %= requestPoolSize;
	        
	        if (idx == lastIndex)
	        {
	            Debug.Log("Networker: www pool overflow, can't get free index");
	            return -1;
	        }
	    }
	    while (takenWWWs[idx] == 1);
	    
	    lastIndex = idx;
	    return idx;
	}
	
	private void FreeRequestPool(int idx)
	{
	    // Dropping the reference and marking the slot 0 makes it available to ObtainFreeIndex
	    // again.
	    wwwPool[idx] = null;
	    takenWWWs[idx] = 0;
	}
	
	// ****************************************************************************
	// common functions

	private byte[] Unscramble(byte[] sd)
	{
		// apply XOR encoding
		byte[] data = new byte[sd.Length];
		
		// here's the server response
		for(int	i = 0; i < sd.Length; ++i)
		{
			// XOR with the same key undoes Scramble, because (x ^ k) ^ k equals x; the output has
			// the same length as the input.
			data[i] = (byte)(sd[i] ^ MF_XOR_SCRAMBLE_KEY);
		}
	
		return data;
	}

	private byte[] Scramble(byte[] data)
	{
		// The output is one byte longer than the input, e.g. a 3-byte packet becomes 4 bytes: the
		// flag byte followed by the three XORed bytes.
		int len = data.Length;
		
		// create new scrambled buffer
		byte[] scrambled = new byte[len + 1];
		scrambled[0] = MF_XOR_SCRAMBLE_FLAG;
		
		for(int	i = 0; i < len; ++i)
		{
			scrambled[i + 1] = (byte)(data[i] ^ MF_XOR_SCRAMBLE_KEY);
		}

		return scrambled;
	}
	
	// ****************************************************************************
	// utility funcs

	string GenerateStamp()
	{
		// Time.time is in seconds since startup, so 12.5 s gives 12500; with a counter of 3 the
		// stamp is "125003", the digits simply joined.
		ulong	msecs = (ulong)(Time.time * 1000.0f);
		string	stamp = msecs.ToString() + internalCounter.ToString();
		
		++internalCounter;
		
		return stamp;
	}

	void FillCommonKVPairs()
	{
        // Called once per real request, before serialization, so these fields go with every
        // request along with whatever the caller set.
        crtPacket.SetFieldString("x-elvalia-client", m_clientName);
            
         // No session ID in request if this is a login   
        if (!String.IsNullOrEmpty(m_sessionID))
        {
            crtPacket.SetFieldString("x-elvalia-sessionid", m_sessionID);
        }
        
        String stamp = GenerateStamp();
        crtPacket.SetFieldString("Stamp", stamp);

		// marker that the client can receive the response
		// with RGDeposits values of 512 in length.
		crtPacket.SetFieldByte(RFIELD_SIGNATURE_RGDEPOSITS_LIMIT_V2, 1);
	}
}
