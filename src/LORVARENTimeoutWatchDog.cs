using UnityEngine;


//
// WATCHDOG: class responsible for counting network delay of 
// the nested WWW class
// it should be instantiated automatically by the networker
// and receive delegate on the timeout, as such parameters:
// - total timeout
// - packed request ID (some sort of request stamp)
//
public class LORVARENTimeoutWatchDog : MonoBehaviour
{
	private int watchDogID;
	private LORVARENNetworker.TimeoutCallback callbackTimeout;
	private float timeout = 20.0f;

	public void Setup(float t, int wid, LORVARENNetworker.TimeoutCallback callback)
	{
		SetTimeout(t);
		SetID(wid);
		SetCallback(callback);
		
		StartCounting();
	}

	private void SetTimeout(float tout)
	{
		timeout = tout;
	}

	void SetID(int wid)
	{
		watchDogID = wid;
	}
	
	void SetCallback(LORVARENNetworker.TimeoutCallback callback)
	{
		callbackTimeout = callback;
	}
	
	void StartCounting()
	{
		// Invoke finds the method by name, so renaming StopCounting silently breaks the callback.
		// The delay runs on scaled time.
		Invoke("StopCounting", timeout);
	}

	// fired when timeout exceeded
	void StopCounting()
	{
		callbackTimeout(watchDogID);
		// The watchdog is one-shot and removes its own GameObject after the callback.
		Destroy(gameObject);
	}

}
