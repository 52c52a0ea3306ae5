/*
 * Reads the SIM operator name and country code through an Android Java helper object that is
 * created lazily on first use; a fixed fallback string is returned when no object exists.
 */
using UnityEngine;

public class MobileDevice : TMonoBehaviourSingleton<MobileDevice>
{
    AndroidJavaObject jo;

    public MobileDevice()
    {

    }

    public string CarrierName()
    {
        if (jo == null) {
            InitializeJavaObject();
        }
        if (jo != null) {
            return jo.Call<string>("GetSimOperatorName");
        }
        return "no carriea data";
    }

    public string Country()
    {
        if (jo == null) {
            InitializeJavaObject();
        }
        if (jo != null) {
            return jo.Call<string>("GetSimCountryIso");
        }
        return "no carriea data";
    }

    /// <summary>
    /// Both queries share the cached object, so later calls reuse it.
    /// </summary>
    void InitializeJavaObject()
    {
        jo = new AndroidJavaObject("com.hl.common.MobileDeviceData");
        if (jo == null) {
            Dbg.LogError("com.hl.common.MobileDeviceData");
        }
    }
}
