/*
 * Bootstraps the game scene: Awake registers per-skin application details, then Start shows
 * loading and runs a chain that first checks the cloud backup, then opens the SQLite database, and
 * only after its Connected event fires builds the user, map, purchase, social, mail and ads
 * services in a fixed order with frame yields between them. The end of the chain hides loading and
 * picks the first view. Afterwards, the pause and quit handlers save preferences and commit user
 * data, and Update forwards frame time and a debounced Escape press to the view manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melsatra;
using Melsatra.AdsService;
using Melsatra.AppsFlyerService;
using Melsatra.iCloudService;
using Melsatra.IAPService;
using Melsatra.MailService;
using Melsatra.SocialService;
using RED.Service;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
	public ApplicationSkin ApplicationSkin;
	public REDApplicationDetails[] ApplicationDetailsSettings;
	
	
	private iCloudService _iCloudService;
	private ViewManager _viewManager;
	private MapManager _mapManager;
	private HighScoreMapManager _highScoreMapManager;
	private IapManager _iapManager;
	private REDSQLiteDatabaseService _sqliteDatabaseService;
	private UserService _userService;
	private SocialManager _socialManager;
	private Action<bool> _firstTimeCB;
	/// <summary>
	/// Indexes the inspector array by the enum's integer value, so ApplicationDetailsSettings needs
	/// one entry per skin in enum order; a shorter array throws IndexOutOfRangeException.
	/// </summary>
	public ApplicationDetails CurrentApplicationDetails { get { return ApplicationDetailsSettings[(int)ApplicationSkin]; } }
	void Awake () {
		Application.targetFrameRate = 30;
		// The Has check keeps a re-run of Awake, such as after the scene reload in
		// RegisterCloudService, from adding a skin key a second time.
		foreach (ApplicationSkin key in Enum.GetValues(typeof(ApplicationSkin))) {
			if (!ApplicationDetails.Has(key)) {
				ApplicationDetails.Add(key, ApplicationDetailsSettings[(int)key]);
			}
		}

		ApplicationDetails.CurrentSkin = ApplicationSkin;

	}

	// Use this for initialization
	void Start () {
		GameStart();
	}

	/// <summary>
	/// Order matters: the managers must be found and initialised before ShowLoading uses
	/// _viewManager, and the later callbacks in GameInit rely on them too.
	/// </summary>
	private void GameStart() {
		Common.UpdateGameSession();
		RegisterMapAndViewManager();
		_viewManager.ShowLoading();
		StartCoroutine(GameInit());
	}
	
	private IEnumerator GameInit() {
		// Waits for the end of one frame so the loading screen can draw before cloud and database
		// work starts.
		yield return new WaitForEndOfFrame();
		RegisterCloudService(()=>{
			// The database step runs only after the cloud step calls back, and PreloadService
			// starts only if it reports success; otherwise the loading screen stays up.
			RegisterDatabase((successdb)=>{
				if(successdb) {
					StartCoroutine(PreloadService());
				}
			});
		});
	}

	private void RegisterCloudService(Action cb) {
		_iCloudService = new iCloudService();
			_iCloudService.Init(null);

		_viewManager.SetiCloudService(_iCloudService);
		// A stored app-version key marks a returning install. It pushes the local save to the
		// cloud when IsiCloudUploaded is true, then continues at once without waiting for the
		// upload. Without the key, it asks the cloud for a backup before continuing.
		if (PlayerPrefs.HasKey(CommonString.AppVersion)) {
			if (CommonCloudFunction.IsiCloudUploaded()) {
				iCloudStoreData data = CommonCloudFunction.GetiCloudData("user.gamedata");
				string dateStr = data.GetStringByKey(CommonString.LastiCloudDate);

				_iCloudService.AddDataToCloud(data, result=> {
					// The last-cloud-date preference is written whatever the result, using the
					// date that was read before the upload started.
					PlayerPrefs.SetString(CommonString.LastiCloudDate, dateStr);
				});
			}

			if (cb != null)
				cb();
		}else {
			// Restore is offered only if the cloud data holds the database key. Accepting it
			// restores the file and reloads the active scene, so cb is never called and the chain
			// starts over in the new scene.
			_iCloudService.GetFileFromCloud((data)=>{
				if(data != null && data.HasFileKey(CommonString.CloudDB)) {
					_viewManager.ShowiCloudRestorePopup((ans)=>{
						if(ans == Popup.CallBackIndex.Yes) {
							CommonCloudFunction.RestoreDataFromCloud(data, "user.gamedata");
							SceneManager.LoadScene(SceneManager.GetActiveScene().name);
						}else if(cb != null) {
							cb();
						}
					}, true);
				}else if(cb != null) {
					cb();
				}
			});
		}
	}
	/// <summary>
	/// Builds the services in dependency order, with UserService first because the maps, purchases,
	/// social and mail setup all take it or its database connection.
	/// </summary>
	private IEnumerator PreloadService() {
		yield return new WaitForEndOfFrame();

		_userService = new UserService();
		_userService.Init(_sqliteDatabaseService);
		_userService.SetTapjoyService(new Melsatra.TapjoyService.TapjoyService());
		_viewManager.SetUserService(_userService);

		yield return new WaitForEndOfFrame();
		// The maps are set up only after PreloadAsync completes, because InitMap reads the change
		// logs and grid objects from the user service.
		yield return StartCoroutine(_userService.PreloadAsync());
		_mapManager.SetUserService(_userService);
		_mapManager.SetEffectManager(_viewManager.EffectManager);
		_mapManager.SetSoundManager(_viewManager.SoundManager);

		_mapManager.SetTranslationService(_userService);
		_mapManager.InitMap(_userService.UserMapChangeLog, _userService.UserMapGridObjects);
		_highScoreMapManager.SetUserService(_userService);
		_highScoreMapManager.InitMap(_userService.HighScoreUserMapChangeLog, _userService.HighScoreUserMapGridObjects);

		yield return new WaitForEndOfFrame();

		// The user record, named with the translated default city name, and the stat record are
		// created only when the user service reports that they are needed.
		if (_userService.NeedCreateUser()) {
			_userService.CreateUser(_userService.GetTranslatedText("UI_MainMenu_DefaultCityName"));
		}
		if (_userService.NeedCreateUserStat()) {
			_userService.CreateUserStat();
		}
		
		yield return new WaitForEndOfFrame();
		
		_iapManager = new IapManager();
		_iapManager.Init(new IAPService(), _userService, _viewManager.AppsFlyerService);
		_viewManager.SetIapManager(_iapManager);
		
		yield return new WaitForEndOfFrame();
		
		_socialManager = new SocialManager();
		_socialManager.Init(_userService, new SocialService());
		_viewManager.SetSocialManager(_socialManager);

		yield return new WaitForSeconds(0.5f);

		string username = CurrentApplicationDetails.EnableCheat ? "abc" : SystemInfo.deviceUniqueIdentifier;
			// The mail list is fetched only after a successful init, but SetMailService is called
			// right away, whether or not init has finished.
			MailService.Instance.Init(_sqliteDatabaseService.Connection, username, "red", success => {
				if (success) {
					MailService.Instance.GetMailList(null, true);
				}
			});
		_viewManager.SetMailService(MailService.Instance);
		
		yield return new WaitForEndOfFrame();

			// The ads service is a component, so a new empty GameObject hosts it. Its config uses
			// the device identifier as the user id and maps each zone name to its id; if a name
			// repeats, the later entry overwrites the earlier one.
			GameObject ironSourceGameObject = new GameObject();
			IronSourceService ironSourceService = ironSourceGameObject.AddComponent<IronSourceService>();

			IAdsService adsService = ironSourceService;
			ClientIronSourceConfig adsConfig = new ClientIronSourceConfig();
			adsConfig.UserId = SystemInfo.deviceUniqueIdentifier;
			adsConfig.AppVersion = CurrentApplicationDetails.ApplicationVersion;
				adsConfig.IronSourceAppKey = REDApplicationDetails.CurrentDetails.IronSourceInfo.AppId;
				foreach (IronSourceZoneInfo info in REDApplicationDetails.CurrentDetails.IronSourceInfo.ZoneInfo) {
					adsConfig.ZoneIdDictionary[info.Name] = info.ZoneID;
				}

		
			adsService.Init(adsConfig);
			_viewManager.SetAdsService(adsService);

		yield return new WaitForSeconds(0.5f);
		
		FinishPreloadService();
	}

	/// <summary>
	/// An unfinished tutorial has all its flags reset. The start view is then chosen: a first entry
	/// goes to the game view with IsFirstGame set; a game backup goes to the game view, falling
	/// back to LeaveGame and the menu if LoadSnapshot fails; otherwise the menu.
	/// </summary>
	private void FinishPreloadService() {
		_viewManager.FinishLoading();

		if (!_userService.HasTutorialFlag(TutorialFlag.Finish)) {
			_userService.ResetAllTutorialFlags();
		}
		
		if(REDApplicationDetails.CurrentDetails.EnableCheat) {
			_userService.SetCheatUser();
		}
		
		if (!PlayerPrefs.HasKey(CommonString.UserFirstEntry)) {
			PlayerPrefs.SetInt(CommonString.UserFirstEntry, 1);
			// Save is called at once so the first-entry flag is written to storage now rather than
			// at the next save.
			PlayerPrefs.Save();
			_viewManager.GoToGameView();
			_userService.IsFirstGame = true;
		} else if (_userService.HasGameBackup) {
			_viewManager.GoToGameView();
			if(!_userService.LoadSnapshot()) {
				_userService.LeaveGame();
				_viewManager.GoToMenuView();
			}
		} else {
			_viewManager.GoToMenuView();
		}
	}

	/// <summary>
	/// Keeps cb in a field and clears it after the first call, so if Connected fires again only the
	/// upgrade and version save repeat, not the preload chain.
	/// </summary>
	private void RegisterDatabase(Action<bool> cb) {
		_sqliteDatabaseService = new REDSQLiteDatabaseService();
		_firstTimeCB = cb;
		_sqliteDatabaseService.Connected += () => {
			string lastAppVersion = Common.GetAppVersion();
			// The previous version must be read and used for the upgrade before SaveAppVersion
			// overwrites it with the current one.
			IList<int> upgradeVer = ApplicationDetails.GetApplicationVersion(lastAppVersion);
			_sqliteDatabaseService.Upgrade(upgradeVer);
			Common.SaveAppVersion(REDApplicationDetails.CurrentDetails.ApplicationVersion);
			
			if (_firstTimeCB != null) {
				_firstTimeCB(true);
				_firstTimeCB = null;
			}
		};
		// The handler is attached before Init, so a Connected event raised during Init is not
		// missed.
		_sqliteDatabaseService.Init("user.gamedata", "app.gamedata");
	}

	private void RegisterMapAndViewManager() {
		// Each named object must exist and be active in the scene; otherwise GameObject.Find
		// returns null and GetComponent throws NullReferenceException.
		_viewManager = GameObject.Find("ViewManager").GetComponent<ViewManager>();
		_viewManager.Init();
		_mapManager = GameObject.Find("MapManager").GetComponent<MapManager>();
		_mapManager.Init();
		_highScoreMapManager =  GameObject.Find("HighScoreMapManager").GetComponent<HighScoreMapManager>();
		_highScoreMapManager.Init();
	}
	
	/// <summary>
	/// The null checks cover quitting before preloading has created these services.
	/// </summary>
	public void OnApplicationQuit() {
		Common.SavePrefs();
		
		if(_userService != null) {
			_userService.UpdateSignOut(true);
			_userService.CommitSave();
		}
		
		if(_sqliteDatabaseService != null) {
			_sqliteDatabaseService.Commit();
			_sqliteDatabaseService.Disconnect();
		}
	}

	/// <summary>
	/// Pausing saves a snapshot and commits it; resuming calls ResumeUpdate. Unlike quitting,
	/// pausing leaves the database connection open.
	/// </summary>
	public void OnApplicationPause(bool pause) {
		if (pause) {
			Common.SavePrefs();
			if(_userService != null) {
				_userService.UpdateSignOut(true);
				_userService.SaveSnapshot();
				LogService.Log ("Game Progress Saved", MessageType.DevOnly);
				_userService.CommitSave();
			}
		} else {
			if(_userService != null) {
				_userService.ResumeUpdate(true);
			}
		}
	}
	
	/// <summary>
	/// Set when Escape goes down and cleared when it goes up, so BackBtnClicked runs once per
	/// press.
	/// </summary>
	bool _isKeyDown;
	public void Update() {
		var deltaTime = Time.deltaTime;
		// Nothing runs until RegisterMapAndViewManager has set _viewManager in Start.
		if(_viewManager != null) {
			_viewManager.UpdateProcess(deltaTime);
			if (Input.GetKeyDown(KeyCode.Escape)) {
				if (!_isKeyDown) {
					_viewManager.BackBtnClicked();
					_isKeyDown = true;
				}
			} else if (Input.GetKeyUp(KeyCode.Escape)) {
				_isKeyDown = false;
			}
		}
	}
}
