/*
 * Vibrates an Android device for the given milliseconds by getting Unity's current activity and
 * calling its vibrator system service, and the using blocks release both Java references.
 */
using UnityEngine;

/// <summary>
/// Vibrates the phone through Android's vibrator service.
/// </summary>
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        using (AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator"))
        {
            vibrator.Call("vibrate", milliseconds);
        }
    }
}
