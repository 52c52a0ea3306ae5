/*
 * Reads the app's Android version name through Unity's Java bridge. The current activity's
 * application context gives the PackageManager, whose package info for this package name supplies
 * versionName.
 */
using UnityEngine;

public static class AppInfo
{

    /// <summary>
    /// The "1.0.0" default is always overwritten, so the result is whatever versionName holds. A
    /// failure in any Java call is not caught here.
    /// </summary>
    public static string GetVersionName ()
    {
        var version = "1.0.0";
        AndroidJavaClass curActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject application = curActivity.GetStatic<AndroidJavaObject> ("currentActivity").Call<AndroidJavaObject> ("getApplicationContext");
        AndroidJavaObject packageManager = application.Call <AndroidJavaObject> ("getPackageManager");
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject> ("getPackageInfo", application.Call<string> ("getPackageName"), 0);
        version = packageInfo.Get<string> ("versionName");
        return version;         
    }

}
