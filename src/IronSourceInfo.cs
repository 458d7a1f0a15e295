/*
 * Serializable settings pairing an app id with named zone id entries.
 */
using System;

[Serializable]
public class IronSourceInfo
{
    public string AppId;

	public IronSourceZoneInfo[] ZoneInfo;
}

[Serializable]
public class IronSourceZoneInfo
{
    public string Name;

    public string ZoneID;
}
