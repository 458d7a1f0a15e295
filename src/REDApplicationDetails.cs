/*
 * Extends the base application details with an Android purchase key and two plugin settings
 * records, and adds typed shortcuts. Every plugin accessor here reads AndroidPluginInfo.
 */
using System;

using UnityEngine;

using Melsatra;

[Serializable]
public class REDApplicationDetails : ApplicationDetails
{
    public string AndroidIapKey;

	public PluginInfo IosPluginInfo;
	public PluginInfo AndroidPluginInfo;

    public static REDApplicationDetails CurrentDetails
    {
		// The cast throws if the current base details are not this subclass.
		get { return (REDApplicationDetails)ApplicationDetails.CurrentDetails; }
    }

	public string LeaderboardId {
		get { return CurrentDetails.AndroidInfo.LeaderboardId; }
	}

	public AdColonyInfo AdcolonyInfo {
		get { return AndroidPluginInfo.AdColonyInfo; }
    }

	public OneSignalInfo OneSignalInfo {
		get { return AndroidPluginInfo.OneSignalInfo; }
    }

	public IronSourceInfo IronSourceInfo {
		get { return AndroidPluginInfo.IronSourceInfo; }
    }
}
