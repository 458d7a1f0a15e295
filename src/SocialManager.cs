/*
 * Connects the game's social data service to the platform social service. Init must run before any
 * other member, since every member goes through the two service fields it sets. It starts the
 * platform service at once when that service allows it, and subscribes two handlers: one forwards
 * achievement progress, the other the in-game score.
 */
using System;
using Melsatra;
using RED.Service;

/// <summary>
/// Joins the game's social data (RED.Service.ISocialService) to the platform sign-in, leaderboard
/// and achievement service: new achievement progress and new high scores are submitted as UserService
/// raises them.
/// </summary>
public class SocialManager : Disposable {
	private ISocialService _socialDataService;
	private Melsatra.SocialService.ISocialService _socialService;

	public bool IsSignedIn {
		get { return _socialService.IsAuthenticated; }
	}

	public void Init(UserService userService, Melsatra.SocialService.SocialService socialService) {
		// Calling Init again first drops the earlier subscriptions, so the handlers are never
		// subscribed twice.
		ClearDisposables();
		_socialDataService = userService.GetSocialService();
		_socialService = socialService;
		if (_socialService.CanInitAtBegin()) {
			_socialService.Init(_socialDataService.GetSocialAchievementProgress(), null);
		}
		AddDisposable(PropertyWeakSubscription.Subscribe(_socialDataService, () => _socialDataService.TriggerSubmitAchievement, OnSubmitAchievement));
		AddDisposable(PropertyWeakSubscription.Subscribe(_socialDataService, () => _socialDataService.TriggerNewScore, OnNewScore));
	}

	public void SignIn(Action<bool> cb) {
		_socialService.SignIn(cb);
	}

	public void SignOut(Action<bool> cb) {
		_socialService.SignOut();
		// The callback is told true whatever the platform sign-out did.
		if (cb != null) {
			cb(true);
		}
	}

	public void ShowAchievement() {
		_socialService.ShowAchievement();
	}

	public void ShowLeaderboard() {
		_socialService.ShowLeaderboard(REDApplicationDetails.CurrentDetails.LeaderboardId);
	}

	public void ShowNativeShare(string text) {
		_socialService.ShareMedia(text, null);
	}

	private void OnSubmitAchievement() {
		SubmitAchievementRecord record = _socialDataService.SubmitAchievementRecord;
		_socialService.SubmitAchievement(record.SocialAchievementId, record.Percent);
	}

	private void OnNewScore() {
		// The rank returned by the platform is stored only when the submission succeeded.
		_socialService.SubmitScore(REDApplicationDetails.CurrentDetails.LeaderboardId, _socialDataService.GetInGameScore(), (ok, rank) => {
			if (ok) {
				_socialDataService.SetRank(rank);
			}
		});
	}
}
