/*
 * Bundles the AdColony, OneSignal and IronSource settings into one serializable record.
 */
using System;

[Serializable]
public class PluginInfo
{
    public AdColonyInfo AdColonyInfo;
    public OneSignalInfo OneSignalInfo;
    public IronSourceInfo IronSourceInfo;
}
