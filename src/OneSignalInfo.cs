/*
 * Serializable settings holding an app id and a project id.
 */
using System;

[Serializable]
public class OneSignalInfo
{
    public string AppId;

    public string GoogleProjectId;
}
