using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FlurryAgent Helper class
/// </summary>
public class FlurryAgent : IDisposable
{
	/// <summary>
	/// The instance.
	/// </summary>
    private static FlurryAgent _instance;
	
	/// <summary>
	/// THe com/flurry/android/Flurry AndroidJavaClass
	/// </summary>
	private AndroidJavaClass cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");

    /// <summary>
    /// Gets the instance of FlurryAndroid.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static FlurryAgent Instance
    {
 		get
 		{
            // Creates the single instance on first access.
            if (_instance == null)
            {
                _instance = new FlurryAgent();
            }
 			return _instance;
 		}
    }

    public void onStartSession(string apiKey)
    {
        // Session calls pass the current Unity activity as the Android context. The using blocks
        // release both Java references afterwards.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ctx = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            cls_FlurryAgent.CallStatic("onStartSession", ctx, apiKey);
    }

    public void onEndSession()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ctx = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            cls_FlurryAgent.CallStatic("onEndSession", ctx);
    }

    public void logEvent(string eventId)
    {
        Debug.Log("logEvent: " + eventId);
        cls_FlurryAgent.CallStatic("logEvent", eventId);
    }

    public void setContinueSessionMillis(long milliseconds)
    {
        cls_FlurryAgent.CallStatic("setContinueSessionMillis", milliseconds);
    }

    public void onError(string errorId, string message, string errorClass)
    {
        cls_FlurryAgent.CallStatic("onError", errorId, message, errorClass);
    }

    public void onPageView()
    {
        cls_FlurryAgent.CallStatic("onPageView");
    }

    public void setLogEnabled(bool enabled)
    {
        cls_FlurryAgent.CallStatic("setLogEnabled", enabled);
    }

    public void setUserID(string userId)
    {
        cls_FlurryAgent.CallStatic("setUserID", userId);
    }

    public void setAge(int age)
    {
        cls_FlurryAgent.CallStatic("setAge", age);
    }

    public void setReportLocation(bool reportLocation)
    {
        cls_FlurryAgent.CallStatic("setReportLocation", reportLocation);
    }

    /// <summary>
    /// Builds a java.util.HashMap of string pairs and logs the event with it. An empty dictionary
    /// sends an empty map. A null dictionary throws before the event is logged.
    /// </summary>
    public void logEvent(string eventId, Dictionary<string, string> parameters)
    {
        using (AndroidJavaObject cls_HashMap = new AndroidJavaObject("java.util.HashMap"))
        {
            // The method ID of put is looked up once and reused for every pair.
            IntPtr method_Put = AndroidJNIHelper.GetMethodID(
                cls_HashMap.GetRawClass(), "put",
                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

            // One args array is refilled for each pair. CreateJNIArgArray converts it again on
            // every call.
            object[] args = new object[2];
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                // Create java strings from the param key/values and put them in a hashmap 
                using (AndroidJavaObject k = new AndroidJavaObject(
                    "java.lang.String", kvp.Key))
                {
                    using (AndroidJavaObject v = new AndroidJavaObject(
                        "java.lang.String", kvp.Value))
                    {
                        // The C# wrappers are disposed after put returns. The Java map keeps its
                        // own references to the strings.
                        args[0] = k;
                        args[1] = v;

                        AndroidJNI.CallObjectMethod(cls_HashMap.GetRawObject(),
                                method_Put,
                                AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }

            // Called inside the using block, while the HashMap wrapper is still alive.
            cls_FlurryAgent.CallStatic("logEvent", eventId, cls_HashMap);
        }
    }

    /// <summary>
    /// Releases all resource used by the <see cref="FlurryAgent"/> object.
    /// </summary>
    /// <remarks>Call <see cref="Dispose"/> when you are finished using the
    /// <see cref="FlurryAgent"/>. The <see cref="Dispose"/> method leaves the
    /// <see cref="FlurryAgent"/> in an unusable state. After calling
    /// <see cref="Dispose"/>, you must release all references to the <see cref="FlurryAgent"/> so the garbage
    /// collector can reclaim the memory that the <see cref="FlurryAgent"/> was occupying.</remarks>
    public void Dispose()
    {
        // Only the Flurry class reference is released. The static Instance still returns this same
        // object afterwards.
        cls_FlurryAgent.Dispose();
    }
}
