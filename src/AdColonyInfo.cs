/*
 * Serializable containers holding an app id, secret key and named zone ids.
 */
using System;

[Serializable]
public class AdColonyInfo
{
    public string AppId;
    public string SecretKey;
	public AdColonyZoneInfo[] ZoneInfo;
}

[Serializable]
public class AdColonyZoneInfo
{
    public string Name;
    public string ZoneID;
}
