/*
 * Packs the local database file and selected PlayerPrefs values into an iCloudStoreData for
 * upload, and writes such a bundle back to disk and prefs on restore. Both directions use the same
 * CommonString keys, so a key added to one method must also be handled in the other. The upload
 * timestamp goes into the bundle; it is set as a local pref by RestoreDataFromCloud, and that
 * local key is what IsiCloudUploaded checks.
 */
using UnityEngine;
using System.IO;
using Melsatra.iCloudService;

public class CommonCloudFunction
{

	public CommonCloudFunction (){}

	public static iCloudStoreData GetiCloudData(string dbFileName) 
	{
		string dbPath = Common.GetFilePath(dbFileName);
		iCloudStoreData storeData = new iCloudStoreData();
		storeData.AddFileValue(CommonString.CloudDB,dbPath);
		if (PlayerPrefs.HasKey(CommonString.AppVersion)) {
			storeData.AddStringValue(CommonString.AppVersion,PlayerPrefs.GetString(CommonString.AppVersion));
		}
		// DateTime.Now.ToString uses local time and the current culture's format.
		string dateStr = System.DateTime.Now.ToString ();
		storeData.AddStringValue (CommonString.LastiCloudDate, dateStr);

		// This value is added unconditionally; GetInt returns 0 when the key is missing.
		storeData.AddIntValue (CommonString.UserFirstEntry, PlayerPrefs.GetInt (CommonString.UserFirstEntry));
		if (PlayerPrefs.HasKey(CommonString.FirstGacha))
			storeData.AddIntValue (CommonString.FirstGacha, PlayerPrefs.GetInt (CommonString.FirstGacha));
		if (PlayerPrefs.HasKey (CommonString.GameSession))
			storeData.AddIntValue (CommonString.GameSession, PlayerPrefs.GetInt (CommonString.GameSession));
		if (PlayerPrefs.HasKey (CommonString.InGameSession))
			storeData.AddIntValue (CommonString.InGameSession, PlayerPrefs.GetInt (CommonString.InGameSession));

		return storeData;
	}

	public static void RestoreDataFromCloud (iCloudStoreData data, string dbFileName) 
	{
		string dbPath = Common.GetFilePath(dbFileName);
		byte[] dbData = data.GetFileByKey(CommonString.CloudDB);
		// Replaces the whole local database file with the downloaded bytes before any prefs are
		// touched.
		File.WriteAllBytes (dbPath, dbData);
		if (data.HasAttKey(CommonString.AppVersion)) {
			PlayerPrefs.SetString (CommonString.AppVersion, data.GetStringByKey (CommonString.AppVersion));
		}
		if (data.HasAttKey(CommonString.LastiCloudDate)) {
			PlayerPrefs.SetString (CommonString.LastiCloudDate, data.GetStringByKey (CommonString.LastiCloudDate));
		}
		if (data.HasAttKey(CommonString.UserFirstEntry)) {
			PlayerPrefs.SetInt(CommonString.UserFirstEntry, data.GetIntByKey(CommonString.UserFirstEntry));
		}
		if (data.HasAttKey(CommonString.FirstGacha)) {
			PlayerPrefs.SetInt(CommonString.FirstGacha, data.GetIntByKey(CommonString.FirstGacha));
		}
		if (data.HasAttKey(CommonString.GameSession)) {
			PlayerPrefs.SetInt(CommonString.GameSession, data.GetIntByKey(CommonString.GameSession));
		}
		if (data.HasAttKey(CommonString.InGameSession)) {
			PlayerPrefs.SetInt(CommonString.InGameSession, data.GetIntByKey(CommonString.InGameSession));
		}
		// Flushes all restored prefs to disk in one write.
		PlayerPrefs.Save ();
	}


	public static bool IsiCloudUploaded(){
		return PlayerPrefs.HasKey (CommonString.LastiCloudDate);
	}

	public static string GetLastiCloudUploadDateStr(){
		return PlayerPrefs.GetString (CommonString.LastiCloudDate);
	}

}
