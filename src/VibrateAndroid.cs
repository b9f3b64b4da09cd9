/*
 * Android vibration using Java calls through Unity's AndroidJavaObject. Each public method first
 * looks up the vibrator service from the current activity and checks it through CanVibrate, so a
 * missing service or a device with no vibrator ends the call early. Pulse reports success as a
 * bool. StartVibrate and StopVibrate silently ignore Java exceptions. No vibrator reference is
 * cached; each call builds the lookup again.
 */
using UnityEngine;

public class VibrateAndroid : VibrateBase {

    // --------------------------------------------------
    /// <summary>
    /// 振動する
    /// </summary>
    public override bool Pulse(float duration) {
        // Null when the lookup throws, which CanVibrate then treats as unable to vibrate.
        var vibrator = GetVibrator();
        if (!CanVibrate(vibrator)) return false;

        // Seconds to milliseconds, truncated by the cast: 0.25 s gives 250, and 0.0015 s gives 1.
        long milisecond = (long)(duration * 1000.0f);
        try {
            vibrator.Call("vibrate", milisecond);
        } catch {
            return false;
        }

        return true;
    }

    // --------------------------------------------------
    /// <summary>
    /// ずっと振動する
    /// </summary>
    public override void StartVibrate() {
        var vibrator = GetVibrator();
        if (!CanVibrate(vibrator)) return;

        // 1000 × 1000 × 4 = 4,000,000 ms, which is 4,000 seconds or about 66.7 minutes, so it
        // stays on until StopVibrate cancels it.
        long milisecond = 1000L * 1000L * 4L;
        try {
            vibrator.Call("vibrate", milisecond);
        } catch { }
    }

    // --------------------------------------------------
    /// <summary>
    /// 振動をストップする
    /// </summary>
    public override void StopVibrate() {
        var vibrator = GetVibrator();
        if (!CanVibrate(vibrator)) return;

        try {
            // Calls the Java vibrator's cancel, which stops any running vibration, whether started
            // by Pulse or by StartVibrate.
            vibrator.Call("cancel");
        } catch {}
    }

    // --------------------------------------------------

    private AndroidJavaObject GetVibrator() {
        try{
            // Gets the current activity from UnityPlayer's static field and uses it as the Context
            // to request the service.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    
            // The service name comes from the VIBRATOR_SERVICE static string, read through the
            // activity.
            return activity.Call<AndroidJavaObject>("getSystemService", activity.GetStatic<string>("VIBRATOR_SERVICE"));
        }
        catch(System.Exception e){
            // Logs the message and stack trace, then returns null so callers skip vibration rather
            // than fail.
            Debug.LogError("Vibrate Exception > " + e.Message + "\n" + e.StackTrace);
            return null;
        }
	    
        
    }
    // --------------------------------------------------
    private bool CanVibrate(AndroidJavaObject vibrator) {
        try{
            // Short-circuits on null, so hasVibrator is called only on a real object; a Java error
            // also gives false.
            return (vibrator != null && vibrator.Call<bool>("hasVibrator"));
        }
        catch(System.Exception e){
            Debug.LogError("Vibrate Exception > " + e.Message + "\n" + e.StackTrace);
            return false;
        }
        
    }

}
