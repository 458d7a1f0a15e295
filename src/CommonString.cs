using UnityEngine;

/// <summary>
/// These strings are stored PlayerPrefs keys and cloud backup keys. Renaming one orphans values
/// already saved on devices and in backups.
/// </summary>
public class CommonString  {
	/// <summary>
	/// The key for app version.
	/// </summary>
 	public const string AppVersion = "melsatra_app_version";

	/// <summary>
	/// Key of the database file inside the cloud backup record.
	/// </summary>
	public const string CloudDB = "cloud_db";

	/// <summary>
	/// Holds DateTime.Now.ToString() in the device culture, so treat it as text rather than a
	/// parseable date.
	/// </summary>
	public const string LastiCloudDate = "last_icloud_date";

	//5.21
	public const string UserFirstEntry = "user_first_entry";
	public const string Language = "language";
	/// <summary>
	/// new animation flag, will be removed after shown on normal state
	/// and key string will be, "new_owned_" + "gift"|"furniture"|"character" + "_" + id 
	/// </summary>
	private const string NewKey = "new_owned";

    // 5.24

    public const string GachaDupCount = "gacha_dup_count";
	public const string FirstGacha = "first_gacha";

	public const string GameSession = "game_session";
	public const string InGameSession = "in_game_session";

	public const string ReviewDone = "review_done";
	/// <summary>
	/// Stores the star rating given, not just a 0/1 flag.
	/// </summary>
	public const string RateDone = "rate_done";

	/// <summary>
	/// Stores the version string for which What's New was last marked done.
	/// </summary>
	public const string WhatsNewAppVersion = "whats_new_app_version";
 
	/// <summary>
	/// Example: GetNewKey("gift", 7) returns "new_owned_gift_7".
	/// </summary>
	public static string GetNewKey(string type, int id){
		return string.Format("{0}_{1}_{2}", NewKey, type, id);
	}
	
}

/// <summary>
/// Register common game type example "Coin", "Gem", "Token", "Group" 
/// </summary>
public class CommonType
{
	/// <summary>
	/// GetCurrencyByString matches these exactly, case included.
	/// </summary>
	public const string TypeCoin = "Coin";
	public const string TypeGem = "Gem";
	public const string TypeToken = "Token";
	public const string TypeGroup = "Group";
}

/// <summary>
/// The supported reward type for ServerMail.
/// </summary>
public class ServerMailRewardType
{
	///Reward gem , value is number of gem
	public const string Gem = "gem";
	///Reward Character, value is Character.id 
	public const string Character = "char";
	///Reward Furniture, value is Furniture.id
	public const string Decoration = "deco";
	///Reward Item , value[0] is id , value[1] is Amount
	public const string Structure = "struc";
}

/// <summary>
/// The Adcolony zone keys required by game, e.g when player draws a card call a e.g adcolony, lucky wheel action.
/// </summary>
public class AdcolonyZoneKey
{
	public const string InGame = "InGame";
	public const string FreeSpin = "FreeSpin";
}

/// <summary>
/// ItemStory reward type.
/// </summary>
public class RewardType
{
	///Reward type flags
	public const string RewardCoin = "Coin";
	/// <summary>
	/// Coin, Gem and Token share their spelling with CommonType, so these strings also map through
	/// GetCurrencyByString.
	/// </summary>
	public const string RewardGem = "Gem";
	public const string RewardToken = "Token";
	public const string RewardBuilderId = "BuilderId";
	public const string RewardCitizenId = "CitizenId";
	public const string RewardItemId = "ItemId";
	public const string RewardSkillId = "SkillId";
}

public class AppsFlyerLink
{
	public const string TTB = "https://go.onelink.me/4286396536?c=REDOtherGames";
	public const string EVL = "https://go.onelink.me/1770662112?c=REDOtherGames";
	public const string RED = "https://go.onelink.me/fWUA?c=REDShare";
	public const string MTD = "http://m.onelink.me/d166c07f";
}
