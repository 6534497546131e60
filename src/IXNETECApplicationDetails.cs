/*
 * Serializable holders for third-party plugin settings, grouped per platform in PluginInfo, plus a
 * subclass of ApplicationDetails that adds an Android IAP key and one plugin set per platform. Its
 * shortcut properties read their values from the Android plugin set.
 */
using System;
using UnityEngine;
using Melsatra;

[Serializable]
public class FlurryInfo
{
    public string AppKey;
}

[Serializable]
public class AdColonyInfo
{
    public string AppId;
    public string SecretKey;
    public string ZoneID;
}

[Serializable]
public class AdjustInfo
{
    public string AppToken;
}

[Serializable]
public class OneSignalInfo
{
    public string AppId;
    public string GoogleProjectId;
}

[Serializable]
public class PluginInfo
{
    public AdColonyInfo AdColonyInfo;
    public AdjustInfo AdjustInfo;
    public OneSignalInfo OneSignalInfo;
}

[Serializable]
public class IXNETECApplicationDetails : ApplicationDetails
{
	public string AndroidIapKey;

	public PluginInfo IosPluginInfo;
	public PluginInfo AndroidPluginInfo;

	/// <summary>
	/// The explicit cast throws InvalidCastException if the base's current details object is a
	/// different ApplicationDetails type.
	/// </summary>
	public static new IXNETECApplicationDetails CurrentDetails { get { return (IXNETECApplicationDetails)ApplicationDetails.CurrentDetails; } }

	/// <summary>
	/// These three shortcuts read AndroidPluginInfo only, not IosPluginInfo, and throw
	/// NullReferenceException if AndroidPluginInfo is null.
	/// </summary>
	public AdColonyInfo AdcolonyInfo { get { return AndroidPluginInfo.AdColonyInfo; } }
	public AdjustInfo AdjustInfo { get { return AndroidPluginInfo.AdjustInfo; } }
	public OneSignalInfo OneSignalInfo { get { return AndroidPluginInfo.OneSignalInfo; } }
}
