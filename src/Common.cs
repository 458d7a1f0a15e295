/*
 * Static helpers around PlayerPrefs state: app version, session counters, and rate, review and
 * what's-new flags, plus URL, path and UI helpers. A small extension adds in-place list shuffling.
 * Session counters persist in PlayerPrefs, while GameCount and IsLastGameWin live only in static
 * fields and start from zero each run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public static class Common 
{
	
	private static int _gameCount = 0;
	private static bool _isLastGameWin = false;


	public static string GetAppVersion()
	{
		return PlayerPrefs.GetString (CommonString.AppVersion);
	}

	public static void SaveAppVersion(string version)
	{
		PlayerPrefs.SetString (CommonString.AppVersion, version);
		SavePrefs ();
	}

	public static void SavePrefs() {
		PlayerPrefs.Save ();
	}

	public static Currency GetCurrencyByString (string type){
		// Comparing from the constant side means a null type yields None instead of throwing.
		if (CommonType.TypeCoin.Equals (type)) {
			return Currency.Coin;
		} else if (CommonType.TypeGem.Equals (type)) {
			return Currency.Gem;
		} else if (CommonType.TypeToken.Equals (type)) {
			return Currency.Token;
		} else {
			return Currency.None;
		}
	}

	public static string GetFilePath (string fileName)
	{
		string path = string.Format("{0}/{1}", UnityEngine.Application.persistentDataPath, fileName );
		return path;
	}

	public static void UpdateUIImagePosByPivot (Image img, float offsetX = 0f, float offsetY = 0f) {
		if (img != null && img.sprite != null) {
			// Offsets the image by the gap between the texture rect centre and the sprite pivot,
			// in pixels; width 100 and pivot.x 20 give x = 30 plus offsetX.
			img.rectTransform.anchoredPosition = new Vector2
			(img.sprite.textureRect.width / 2f - img.sprite.pivot.x + offsetX,
				img.sprite.textureRect.height / 2f - img.sprite.pivot.y + offsetY);
		}
	}

	public static int GetGameSession () {
		return PlayerPrefs.GetInt (CommonString.GameSession, 0);
	}
	public static void UpdateGameSession(){
		int gameSess = GetGameSession ();
		gameSess++;
		// There is no Save call here, so the new value is flushed by a later PlayerPrefs save.
		PlayerPrefs.SetInt (CommonString.GameSession, gameSess);
	}
	public static int GetInGameSession () {
		return PlayerPrefs.GetInt (CommonString.InGameSession, 0);
	}

	public static void UpdateInGameSession () {
		int inGameSess = GetInGameSession ();
		inGameSess++;
		PlayerPrefs.SetInt (CommonString.InGameSession, inGameSess);

		// Also bumps the per-run GameCount, so one call counts toward both.
		UpdateGameCount ();
	}

	public static void UpdateLastGameResult (bool isWin) {
		_isLastGameWin = isWin;
	}

	public static int GameCount {
		get {
			return _gameCount;
		}
	}

	public static bool IsLastGameWin {
		get {
			return _isLastGameWin;
		}
	}

	public static void UpdateGameCount () {
		_gameCount++;
	}

	public static bool ShowedReview () {
		return PlayerPrefs.GetInt (CommonString.ReviewDone, 0) > 0; 
	}

	public static bool ShowedRate () {
		return PlayerPrefs.GetInt (CommonString.RateDone, 0) > 0; 
	}

	public static bool PlayerRatedFiveStar () {
		// RateDone stores the rating itself, so any positive rating marks rating as shown and
		// exactly 5 marks a five-star rating.
		return PlayerPrefs.GetInt (CommonString.RateDone, 0) == 5; 
	}

	public static bool ShowedWhatsNew () {
		// True only when the stored version equals the running version, so a new version shows the
		// what's-new content again.
		return PlayerPrefs.GetString (CommonString.WhatsNewAppVersion, string.Empty) == Melsatra.ApplicationDetails.CurrentDetails.ApplicationVersion; 
	}

	public static void ReviewDone () {
		PlayerPrefs.SetInt (CommonString.ReviewDone, 1); 
	}

	public static void RateDone(int rating){
		PlayerPrefs.SetInt (CommonString.RateDone, rating);
	}

	public static void WhatsNewDone () {
		PlayerPrefs.SetString (CommonString.WhatsNewAppVersion, Melsatra.ApplicationDetails.CurrentDetails.ApplicationVersion);
	}

	public static void ResetPlayerRateReviewState () {
		PlayerPrefs.SetInt (CommonString.RateDone, 0); 
		PlayerPrefs.SetInt (CommonString.ReviewDone, 0);
	}

	public static string EscapeURL(string url){	
		// EscapeURL turns spaces into plus signs, which mailto links do not read as spaces, so
		// they are swapped for %20.
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	public static string GetMailMessage() {
		string email = "support@studio.example";
		string subject = EscapeURL("Support For Earth Day");
		// Argument 6 is Environment.NewLine, placed after each field of the time, game, version,
		// device id, model and OS header.
		string header = string.Format("--------DO NOT DELETE!--------{6} UTC Time:{0}{6} Game:{1}{6} Version:{2}{6} Reference ID:{3}{6}{4} OS:{5}{6}--------DO NOT DELETE!--------{6}",
			DateTime.UtcNow.ToUniversalTime(),
			Melsatra.ApplicationDetails.CurrentDetails.SkinName,
			Melsatra.ApplicationDetails.CurrentDetails.ApplicationVersion,
			SystemInfo.deviceUniqueIdentifier,
			SystemInfo.deviceModel,
			SystemInfo.operatingSystem,
			Environment.NewLine);
		string body = EscapeURL(header + "Dear Studio, " + Environment.NewLine);
		Debug.Log("mailto:" + email + "?subject=" + subject + "&body=" + body);
		return "mailto:" + email + "?subject=" + subject + "&body=" + body;
	}

	public static void GoToStorePage () {
		Application.OpenURL("https://go.onelink.me/fWUA?c=REDRateFiveStar");
	}

}

public static class CommonExtension
{
	public static void Shuffle<T>(this IList<T> list)
	{
		int count = list.Count;
		while (count > 1) {
			count--;
			// Integer Range excludes its upper bound, so count + 1 lets an element stay put. For
			// three items, index comes from 0..2 and then 0..1. Lists with fewer than two items
			// are left untouched.
			int index = UnityEngine.Random.Range(0, count + 1);
			T value = list[index];
			list[index] = list[count];
			list[count] = value;
		}
	}
}
