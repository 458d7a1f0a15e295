/*
 * Drives a settings screen whose rows all share one click handler that dispatches on each row's
 * index. Volume rows cycle through four fixed levels, and other rows open popups, external pages,
 * a mail draft or a sign-in toggle. Init wires the rows and must run first; entering the view
 * retitles every row and then plays the show animation, during which clicks and closing are
 * ignored. Purchase restores report back through RestoreIap, which queues successful product ids
 * so that a single coroutine shows their reward popups one after another. Cheat buttons, shown
 * only when the app details enable cheats, run debug actions chosen by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ChartboostSDK;
using RED.Models;

public class SettingView : DefaultView
{
	public SettingElementView[] SettingElementViews;
	public Button[] CheatButton;
	public UIAnimation UIAnimation;

	IDebugManager DebugManager;

	/// <summary>
	/// Four volume steps. Every comparison subtracts 0.01, so a stored volume just under a step,
	/// such as 0.699, still counts as that step.
	/// </summary>
	const float HighVolume = 1f;
	const float MiddleVolume = 0.7f;
	const float LowVolume = 0.3f;
	const float NoVolume = 0f;

	public override void Init()
	{
		base.Init();
		// Each row gets OnBtnClickCB as its click callback. The restore-purchase and cloud-save
		// rows are hidden whatever the scene set, and the sign-in row is forced visible.
		for (int i = 0; i < SettingElementViews.Length; ++i)
		{
			SettingElementView sev = SettingElementViews[i];
			sev.Init(OnBtnClickCB);
			if (sev.Index == SettingElementView.SettingIndex.RestoreIap ||
			    sev.Index == SettingElementView.SettingIndex.CloudSave)
			{
				sev.gameObject.SetActive (false);
			} else if (sev.Index == SettingElementView.SettingIndex.GooglePlay)
			{
				sev.gameObject.SetActive (true);
			}
		}
		for (int j = 0; j < CheatButton.Length; ++j)
		{
			Button cheatButton = CheatButton[j];
			cheatButton.gameObject.SetActive (REDApplicationDetails.CurrentDetails.EnableCheat);
		}
		// OnBtnCheat indexes 2 and 4 use this field, so Init must run before those cheat buttons
		// are pressed.
		DebugManager = UserDataService.GetDebugManager();
	}

	public override void OnEnterView (Dictionary<string, object> param = null)
	{
		base.OnEnterView (param);
		// Titles are rebuilt on every entry, so volume levels, sign-in state and language changed
		// elsewhere show up here.
		UpdateTranslateText ();
		UIAnimation.PlayShowAnimation(null, 0f);
	}

	void OnBtnClickCB(SettingElementView view)
	{
		// Taps made while the show animation plays are dropped.
		if (UIAnimation.IsPlaying)
		{
			return;
		}
		if (view != null)
		{
			SoundManager.PlayButtonYes ();
			switch (view.Index)
			{
			case SettingElementView.SettingIndex.Music:
				// Cycle order is high to none, middle to high, low to middle, and anything lower
				// to low. For example, 0.7 becomes 1, 1 becomes 0, and 0 becomes 0.3. An off-step
				// value such as 0.5 is read as low and jumps to 0.7.
				if (SoundManager.MusicVolume >= HighVolume - 0.01f)
				{
					SoundManager.MusicVolume = NoVolume;
				} else if (SoundManager.MusicVolume >= MiddleVolume - 0.01f)
				{
					SoundManager.MusicVolume = HighVolume;
				} else if (SoundManager.MusicVolume >= LowVolume - 0.01f)
				{
					SoundManager.MusicVolume = MiddleVolume;
				} else
				{
					SoundManager.MusicVolume = LowVolume;
				}
				// The cast result is used directly, so the Music and Sound rows are expected to be
				// SettingOnOffElement instances.
				UpdateMusicButton(view as SettingOnOffElement);
				break;
			case SettingElementView.SettingIndex.Sound:
				// Sound effects use the same four-step cycle as music.
				if (SoundManager.SoundVolume >= HighVolume - 0.01f)
				{
					SoundManager.SoundVolume = NoVolume;
				} else if (SoundManager.SoundVolume >= MiddleVolume - 0.01f)
				{
					SoundManager.SoundVolume = HighVolume;
				} else if (SoundManager.SoundVolume >= LowVolume - 0.01f)
				{
					SoundManager.SoundVolume = MiddleVolume;
				} else
				{
					SoundManager.SoundVolume = LowVolume;
				}
				UpdateSoundButton(view as SettingOnOffElement);
				break;
			case SettingElementView.SettingIndex.Language:
				// The popup's answer is ignored by the empty callback.
				ViewManager.ShowTranslationPopup((ans) => {}, true);
				break;
			case SettingElementView.SettingIndex.Leaderboard:
				ViewManager.SocialManager.ShowAchievement();
				break;
			case SettingElementView.SettingIndex.RestoreIap:
				// RestoreIap receives each result from the IAP manager as a product id and a
				// success flag.
				ViewManager.IapManager.Restore(RestoreIap);
				break;
			case SettingElementView.SettingIndex.OtherGames:
				ViewManager.ShowOtherGamesPopup((ans) => {}, true);
				break;
			case SettingElementView.SettingIndex.RateUs:
				Application.OpenURL("market://details?id=com.melsatra.google.red");
				break;
			case SettingElementView.SettingIndex.EmailUs:
				string email = "support@game-studio.example";
				string subject = "Support%20For%20Game%20Of%20Earth";
				// {6} is the newline, so each field sits on its own line between two marker lines.
				// {3} is the device's unique identifier, and {4} is the device model on a line
				// with no label.
				string body = string.Format ( "--------DO NOT DELETE!--------{6} UTC Time:{0}{6} Game:{1}{6} Version:{2}{6} Reference ID:{3}{6}{4} OS:{5}{6}" +
                    "--------DO NOT DELETE!--------{6}",
					DateTime.UtcNow.ToUniversalTime(),
					REDApplicationDetails.CurrentDetails.SkinName,
					REDApplicationDetails.CurrentDetails.ApplicationVersion,
					SystemInfo.deviceUniqueIdentifier,
					SystemInfo.deviceModel,
					SystemInfo.operatingSystem,
					Environment.NewLine
					);
				// The greeting is appended before escaping, so the whole body is encoded at once.
				// The subject literal is already escaped by hand.
				body = EscapeURL(body + "Dear Melsatra, " + Environment.NewLine);
				Debug.Log("mailto:" + email + "?subject=" + subject + "&body=" + body);
				Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
				break;
			case SettingElementView.SettingIndex.MelsatraWebsite:
				Application.OpenURL("http://www.game-studio.example");
				break;
			case SettingElementView.SettingIndex.FAQ:
				Application.OpenURL ("https://www.reddit.com/r/GameOfEarth/");
				break;
			case SettingElementView.SettingIndex.CloudSave:
				ViewManager.ShowiCloudUploadPopup(OniCloudPopupCB, true);
				break;
			// The Notification row has a title, but clicking it only plays the click sound above.
			case SettingElementView.SettingIndex.Notification:
				break;
			case SettingElementView.SettingIndex.Help:
				ViewManager.ShowTutorialPanelPopup(false);
				break;
			case SettingElementView.SettingIndex.FollowUs:
				Application.OpenURL ("https://www.facebook.com/Game-Of-Earth-590632514480896/");
				break;
			case SettingElementView.SettingIndex.GooglePlay:
				// The row is passed along so the sign-in callback can retitle it once the state
				// has changed.
				ConnectOrDisconnectGooglePlay(view);
                    break;

			}
		}
	}

	/// <summary>
	/// Only a Yes answer proceeds. The delegate loads the cloud data stored under the game-data key
	/// and reads its last-save date first. It then uploads, and when the upload calls back, it
	/// writes that date to PlayerPrefs and shows the result popup, whatever the result is.
	/// </summary>
	void OniCloudPopupCB(Popup.CallBackIndex cbIndex)
	{
		if (cbIndex == Popup.CallBackIndex.Yes)
		{
			UserDataService.CloudSaveProcess(
				delegate {
					Melsatra.iCloudService.iCloudStoreData iCloudData = CommonCloudFunction.GetiCloudData("user.gamedata"); 
					string dateStr = iCloudData.GetStringByKey(CommonString.LastiCloudDate);
					ViewManager.iCloudService.AddDataToCloud(iCloudData, result => {
						PlayerPrefs.SetString(CommonString.LastiCloudDate, dateStr);
						ViewManager.ShowiCloudResultPopup(result, (ans) => {}, true);
					});
				}
			);
		}
	}

	string EscapeURL (string url) {
		return WWW.EscapeURL(url).Replace("+","%20");
	}


	/// <summary>
	/// Rows whose index matches no case keep their current title. Volume rows combine a label with
	/// the current level, and the sign-in row depends on the live sign-in state.
	/// </summary>
	public override void UpdateTranslateText()
	{
		base.UpdateTranslateText();
		for (int i = 0; i < SettingElementViews.Length; ++i)
		{
			SettingElementView sev = SettingElementViews[i];
			switch (sev.Index)
			{
			case SettingElementView.SettingIndex.Music:
				UpdateMusicButton(sev as SettingOnOffElement);
				break;
			case SettingElementView.SettingIndex.Sound:
				UpdateSoundButton(sev as SettingOnOffElement);
				break;
			case SettingElementView.SettingIndex.Language:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_Language"));
				break;
			case SettingElementView.SettingIndex.Leaderboard:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_Achievement"));
				break;
			case SettingElementView.SettingIndex.RestoreIap:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_RestoreIap"));
				break;
			case SettingElementView.SettingIndex.OtherGames:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_OtherGames"));
				break;
			case SettingElementView.SettingIndex.RateUs:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_RateUs"));
				break;
			case SettingElementView.SettingIndex.EmailUs:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_EmailUs"));
				break;
			case SettingElementView.SettingIndex.MelsatraWebsite:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_MelsatraWebsite"));
				break;
			case SettingElementView.SettingIndex.FAQ:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_FAQ"));
				break;
			case SettingElementView.SettingIndex.CloudSave:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_CloudSave"));
				break;
			case SettingElementView.SettingIndex.Notification:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_Notification"));
				break;
			case SettingElementView.SettingIndex.Help:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_Help"));
				break;
			case SettingElementView.SettingIndex.FollowUs:
				sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_FollowUs"));
				break;
			case SettingElementView.SettingIndex.GooglePlay:
				UpdateGooglePlayBtn(sev);
				break;
			}
		}
	}

	/// <summary>
	/// The title names the action the next click will take: disconnect while signed in, connect
	/// otherwise.
	/// </summary>
	void UpdateGooglePlayBtn(SettingElementView sev)
	{
		if (ViewManager.SocialManager.IsSignedIn)
		{
			sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_Disconnect"));
		} else
		{
			sev.SetTitle(UserDataService.GetTranslatedText("UI_Settings_Connect"));
		}
	}

	void ConnectOrDisconnectGooglePlay(SettingElementView sev)
	{
		if (ViewManager.SocialManager.IsSignedIn)
		{
			// Both callbacks ignore the success flag and re-read IsSignedIn, so the title follows
			// the actual state even when the call fails.
			ViewManager.SocialManager.SignOut(success => UpdateGooglePlayBtn(sev));
		} else
		{
			ViewManager.SocialManager.SignIn(success => UpdateGooglePlayBtn(sev));
		}
	}

	void UpdateMusicButton(SettingOnOffElement sooev)
	{
		// With music at 0.7, for example, the title reads as the translated Music label, then " :
		// ", then the translated Middle text.
		string text = string.Format("{0} : {1}",
			 UserDataService.GetTranslatedText("UI_Settings_Music"),
			 GetVolumeLevelStr(SoundManager.MusicVolume));

		sooev.SetTitle(text);
		// Only a volume of 0 or less counts as off, so all three nonzero steps show as on.
		sooev.SetOffOn(SoundManager.MusicVolume <= 0f);
	}

	void UpdateSoundButton(SettingOnOffElement sooev)
	{
		string text = string.Format("{0} : {1}",
			 UserDataService.GetTranslatedText("UI_Settings_Sound"),
			 GetVolumeLevelStr(SoundManager.SoundVolume));

		sooev.SetTitle(text);
		sooev.SetOffOn(SoundManager.SoundVolume <= 0f);
	}

	/// <summary>
	/// These thresholds match the click cycle, so the label always names the step the next click
	/// advances from. For example, 0.5 reads as Low and 0.2 reads as No.
	/// </summary>
	string GetVolumeLevelStr(float volume)
	{
		if (volume >= HighVolume - 0.01f)
		{
			return UserDataService.GetTranslatedText("UI_Settings_High");
		} else if (volume >= MiddleVolume - 0.01f)
		{
			return UserDataService.GetTranslatedText("UI_Settings_Middle");
		} else if (volume >= LowVolume - 0.01f)
		{
			return UserDataService.GetTranslatedText("UI_Settings_Low");
		}
		return UserDataService.GetTranslatedText("UI_Settings_No");
	}

	public void OnBtnCloseClick()
	{
		// This guard also covers Back, which routes here.
		if (UIAnimation.IsPlaying)
		{
			return;
		}
		SoundManager.PlayButtonClose ();
		ViewManager.GoToMenuView();
	}

	/// <summary>
	/// The queue is created on first use. RestoreIap fills it with restored product ids, and
	/// ShowResult drains it.
	/// </summary>
	Queue<int> _iapStoreIdQueue;
	Queue<int> IapStoreIdQueue
	{
		get
		{
			if (_iapStoreIdQueue == null)
			{
				_iapStoreIdQueue = new Queue<int>();
			}
			return _iapStoreIdQueue;
		}
	}

	/// <summary>
	/// The field holds the running ShowResult coroutine, or null when none is running. This keeps
	/// to one coroutine at a time, so ids that arrive while popups are open join the existing loop.
	/// </summary>
	Coroutine _showResult;
	void RestoreIap(int iapStoreId, bool success)
	{
		if (success)
		{
			IapStoreIdQueue.Enqueue(iapStoreId);

			if (_showResult == null)
			{
				_showResult = StartCoroutine(ShowResult());
			}
		} else if (iapStoreId > 0)
		{
			ViewManager.ShowRestoreResultPopup(true, (ans) => {}, true);
		} else
		{
			ViewManager.ShowRestoreResultPopup(false, (ans) => {}, true);
		}
	}

	IEnumerator ShowResult()
	{
		// The count is re-checked after each product, so ids queued during a popup wait are
		// handled before the coroutine ends.
		while (IapStoreIdQueue.Count > 0)
		{
			int iapStoreId = IapStoreIdQueue.Dequeue();
			var iap = UserDataService.GetIapDataService().GetIapStore(iapStoreId);
			// A RemoveAd product gets a single purchase popup. Its callback sets the flag, and the
			// loop below polls once per frame until then.
			if (iap.ProductType == "RemoveAd")
			{
				bool finishPopup = false;
				SoundManager.PlayMenuBgm ();
				ViewManager.ShowPurahsePopup(iap.IapStoreId, true, false, (ans) => {finishPopup = true;}, true);
				while (finishPopup == false)
				{
					yield return new WaitForEndOfFrame();
				}
			} else
			{
				int maxBundle = iap.BundleDetail.StoreProductBundleCount;
				bool finishPopup = false;
				// Bundle positions 0, 1 and 2 map to the Decoration popup, the Structure popup and
				// the purchase popup. Any bundles beyond the third show nothing and do not wait,
				// because finishPopup is set to true for them at the start.
				for (int i = 0; i < maxBundle; ++i)
				{
					finishPopup = i > 2;
					if (i == 0)
					{
						int decorationCount = 0;
						// The loop takes the first Decoration entry among all bundles. If there is
						// none, the popup shows a count of 0.
						for (int d = 0; d < maxBundle; ++d)
						{
							var spb = iap.BundleDetail.GetStoreProductBundle(d);
							if(spb.Type == "Decoration")
							{
								decorationCount = spb.Value;
								break;
							}
						}
						ViewManager.ShowGainItemPopup(Category.Decoration, decorationCount,
							false, 0, Currency.None
							, true, (ans) => {finishPopup = true;}, true);
					} else if (i == 1)
					{
						int structureCount = 0;
						// The Structure count is found the same way and stays 0 when no Structure
						// entry exists.
						for (int s = 0; s < maxBundle; ++s)
						{
							var spb = iap.BundleDetail.GetStoreProductBundle(s);
							if(spb.Type == "Structure")
							{
								structureCount = spb.Value;
								break;
							}
						}
						ViewManager.ShowGainItemPopup(Category.Structure, structureCount,
							false, 0, Currency.None,
							true, delegate {
								finishPopup = true;
							}, true);
					} else if (i == 2)
					{
						SoundManager.PlayMenuBgm ();
						ViewManager.ShowPurahsePopup(iap.IapStoreId, 
							true, false, delegate {
								finishPopup = true;
							}, true);
					}
					// This waits for the popup started in this pass. For positions past 2 the flag
					// is already true, so it does not wait.
					while (finishPopup == false)
					{
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}
		// Once the queue is empty, the menu music resumes and the handle is cleared, so the next
		// successful restore starts a fresh coroutine.
		SoundManager.PlayMenuBgm();
		_showResult = null;
	}

	public override void OnLeaveView()
	{
		base.OnLeaveView();
	}

	public override void Back()
	{
		base.Back();
		// Back acts like the close button, including its animation guard.
		OnBtnCloseClick();
	}

	public void OnBtnCheatResetGameClick()
	{
		// This wipes the user database and all PlayerPrefs, then reloads the active scene so every
		// state rebuilds from empty.
		UserDataService.GetCheatService().RemoveUserDB();
		PlayerPrefs.DeleteAll();
		UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	public void OnBtnCheat(int index)
	{
		// Each index matches one cheat button; indexes outside 0 to 6 do nothing. Index 3 shows an
		// interstitial ad at the default location.
		if (index == 0)
		{
			ViewManager.ShowShareAndReviewPopup(false, (ans) => {}, true);
		} else if (index == 1)
		{
			ViewManager.ShowShareAndReviewPopup(true, (ans) => {}, true);
		} else if (index == 2)
		{
			DebugManager.UnlockAllDecorations();
		} else if (index == 3)
		{
			Chartboost.showInterstitial(CBLocation.Default);
		} else if (index == 4)
		{
			DebugManager.ResetPaidUserStatus();
		} else if (index == 5)
		{
			Common.ResetPlayerRateReviewState ();
			// The reset rate-review state is saved at once rather than at the next automatic save.
			PlayerPrefs.Save();
		} else if (index == 6) {
			UserDataService.GetGachaService ().CheatLoadGachaSequence ();
		}
	}
}
