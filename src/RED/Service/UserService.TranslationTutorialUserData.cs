/*
 * Part of the user service that covers translation lookup, tutorial flags and the stored user
 * record with its gem and token balances. Translations for one language are loaded from the
 * database into a key-to-list dictionary that the getters read. Tutorial flags are a bit set held
 * as an int on the user record and saved after each change. The user record is fetched lazily and
 * cached, and currency, buffer and timer updates all write through it and persist with Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RED.Models;
using Melsatra;
using Melsatra.Data;
using UnityEngine;
using SQLite4Unity3d;
using UnityEngine.Purchasing;

namespace RED.Service
{
	public partial class UserService : INotifyPropertyChanged, IDebugManager,
		ICarbonService, ICharacterService, ICheatService, IClimateService, IGachaService, IGameStateService,
		IIapService, IIapDataService, IMapService, INewsService, IPopulationService,
		ISaveService, ISocialService, IStatService, IStructureService, ITranslationService, IDateTimeService, IRewardService,
		ITutorialService, IUserDataService, IDecorationService, IDecisionManager
	{
		#region ITranslationService
		/// <summary>
		/// The language is picked only on the first call: a saved preference first, then a
		/// traditional Chinese system language gives ZH, simplified gives CH, and anything else
		/// gives ENG. Every call then rebuilds the dictionary for _language, and any other value
		/// leaves it unchanged.
		/// </summary>
		public void InitTranslationText()
		{
			if (!_isInitedTranslation)
			{
				_isInitedTranslation = true;
				if (PlayerPrefs.HasKey("language"))
				{
					Language = PlayerPrefs.GetString("language", "ENG");
				}
				else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
				{
					Language = "ZH";
				}
				else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
				{
					Language = "CH";
				}
				else
				{
					Language = "ENG";
				}
			}
			switch (this._language)
			{
				case "ENG":
					// Example: rows with key K and texts A and B give K -> [A, B] in query order,
					// and a key whose texts are all empty maps to an empty list.
					_translationDictionary = this.Connection.Table<TranslationText>().GroupBy(x => x.Key)
						.ToDictionary(x => x.Key,
							x => x.Select(y => y.EnglishText).Where(z => !string.IsNullOrEmpty(z)).ToList());
					break;
				case "CH":
					_translationDictionary = this.Connection.Table<TranslationText>().GroupBy(x => x.Key)
						.ToDictionary(x => x.Key,
							x => x.Select(y => y.SimplifiedChineseText).Where(z => !string.IsNullOrEmpty(z)).ToList());
					break;
				case "ZH":
					_translationDictionary = this.Connection.Table<TranslationText>().GroupBy(x => x.Key)
						.ToDictionary(x => x.Key,
							x => x.Select(y => y.TraditionalChineseText).Where(z => !string.IsNullOrEmpty(z)).ToList());
					break;
			}
		}

		/// <summary>
		/// On the very first call, InitTranslationText's first-call branch overwrites the language
		/// just set; later calls only rebuild the dictionary.
		/// </summary>
		public void SetLanguage(string language)
		{
			Language = language;
			InitTranslationText();
		}

		/// <summary>
		/// Returns the first text for the key, or empty when the key is missing or its list is
		/// empty; InitTranslationText must have built the dictionary first.
		/// </summary>
		public string GetTranslatedText(string key)
		{
			// results are cached, faster than query every time
			if (_translationDictionary.ContainsKey(key))
			{
				if (string.IsNullOrEmpty(_translationDictionary[key].FirstOrDefault()))
				{
					return string.Empty;
				}

				return _translationDictionary[key].FirstOrDefault();
			}
			else
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// Returns the cached list itself, so changing it changes later lookups; an unknown key
		/// gives null.
		/// </summary>
		public List<string> GetTranslatedTextList(string key)
		{
			if (_translationDictionary.ContainsKey(key))
			{
				return _translationDictionary[key];
			}
			else
			{
				return null;
			}
		}

		public ITranslationService GetTranslationService()
		{
			return this;
		}

		#endregion

		#region ITutorialService
		public bool IsFirstGame { get; set; }

		/// <summary>
		/// TutorialFlag values are combined as bits and persisted in UserData's int field.
		/// </summary>
		public TutorialFlag TutorialFlags
		{
			get { return (TutorialFlag)(UserData.TutorialFlags); }
			set { UserData.TutorialFlags = (int)value; }
		}
		public void SetTutorialFlag(TutorialFlag flag)
		{
			// Example: flags 01 with flag 10 become 11; unsetting 01 from 11 leaves 10.
			TutorialFlags = TutorialFlags | flag;
			SaveTutorialFlags();
		}
		public void UnsetTutorialFlag(TutorialFlag flag)
		{
			TutorialFlags = TutorialFlags & ~flag;
			SaveTutorialFlags();
		}
		public bool HasTutorialFlag(TutorialFlag flag)
		{
			// True only when every bit of flag is set, so a combined flag needs all of its bits.
			return (TutorialFlags & flag) == flag;
		}
		public void SaveTutorialFlags()
		{
			UserData.Save();
		}

		public void ActivateCitizenDecision()
		{
			UserMapCharacterDictionary[CharacterType.CitizenId].ChangeState(CharacterState.DecisionReady);
		}

		public ITutorialService GetTutorialService()
		{
			return this;
		}

		public void ResetAllTutorialFlags()
		{
			TutorialFlags = TutorialFlag.None;
			UserData.Save();
		}
		#endregion

		#region IUserDataService
		/// <summary>
		/// Takes the first row of the UserData table and caches it. While the table is empty it
		/// stays null and queries again on every access.
		/// </summary>
		private UserData UserData
		{
			get
			{
				if (_userData == null)
				{
					var userData = Connection.Table<UserData>();
					foreach (var d in userData)
					{
						_userData = d;
						break;
					}
				}
				return _userData;
			}
		}

		public bool NeedCreateUser()
		{
			// Reading the property also loads and caches any stored row.
			return UserData == null;
		}

		/// <summary>
		/// Checks only the cached field, so a stored row is detected only after the UserData
		/// property has loaded it, as NeedCreateUser does. A new user starts with
		/// GeneralConfig.BaseGem.
		/// </summary>
		public bool CreateUser(string name)
		{
			if (_userData != null)
			{
				return false;
			}
			else
			{
				_userData = new UserData();
				_userData.Name = name;
				_userData.Gem = GeneralConfig.BaseGem;
				// Passing false skips Save on a row that Create has not yet written.
				UpdateSignOut(false);
				_userData.Create();
				return true;
			}
		}

		/// <summary>
		/// Currencies other than gem and token change nothing but still save.
		/// </summary>
		private void AddToBuffer(Currency c, long amount)
		{
			switch (c)
			{
				case Currency.Gem:
					UserData.BufferGem += amount;
					break;
				case Currency.Token:
					UserData.BufferToken += amount;
					break;
			}
			UserData.Save();
		}

		/// <summary>
		/// Moves at most what is buffered. Example: buffer 30 and amount 50 moves 30 and leaves 0.
		/// </summary>
		public void MoveBufferToMain(Currency curr, long amount)
		{
			if (curr == Currency.Gem)
			{
				if (UserData.BufferGem < amount)
				{
					amount = UserData.BufferGem;
				}
				UserData.BufferGem -= amount;
				UserData.AddGem(amount);
			}
			else if (curr == Currency.Token)
			{
				if (UserData.BufferToken < amount)
				{
					amount = UserData.BufferToken;
				}
				UserData.BufferToken -= amount;
				UserData.AddToken(amount);
			}
			UserData.Save();
		}

		public void MoveAllBufferToMain() {
			UserData.AddGem(UserData.BufferGem);
			UserData.BufferGem = 0;
			UserData.AddToken(UserData.BufferToken);
			UserData.BufferToken = 0;
			UserData.Save();
		}

		/// <summary>
		/// Nothing is spent unless CanSpend passes, and unknown currencies return false. With save
		/// false, CommitSave is skipped and persisting is left to the caller.
		/// </summary>
		public bool Spend(Currency c, long amount, bool save = true)
		{
			if (CanSpend(c, amount))
			{
				switch (c)
				{
					case Currency.Gem:
						UserData.SpendGem(amount);
						break;
					case Currency.Token:
						UserData.SpendToken(amount);
						break;
				}
				if (save)
				{
					CommitSave();
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool Spend(string currency, long amount, bool save = true)
		{
			var c = Common.GetCurrencyByString(currency);
			return Spend(c, amount, save);
		}

		public bool CanSpend(string currency, long amount)
		{
			return CanSpend(Common.GetCurrencyByString(currency), amount);
		}
		public bool CanSpend(Currency c, long amount)
		{
			switch (c)
			{
				case Currency.Gem:
					return UserData.CanSpendGem(amount);
				case Currency.Token:
					return UserData.CanSpendToken(amount);
				default:
					return false;
			}
		}

		public void GainGem(long amt)
		{
			UserData.AddGem(amt);
			UserData.Save();
		}

		public void GainToken(long amt)
		{
			UserData.AddToken(amt);
			UserData.Save();
		}
		public IUserData GetUserData()
		{
			return UserData;
		}

		public void SpendGem(long amt)
		{
			Spend(Currency.Gem, amt);
		}

		public void SetCityName(string newName)
		{
			UserData.Name = newName;
			UserData.Save();
			CommitSave();
		}

		/// <summary>
		/// Stamps the UTC sign-out time and does nothing when there is no user record.
		/// </summary>
		public void UpdateSignOut(bool save = true)
		{
			if (UserData != null)
			{
				UserData.SignOutTime = DateTime.UtcNow;
				if (save)
				{
					UserData.Save();
				}
			}
		}

		#region IDebugManager
		public void ResumeUserData(float during)
		{
			UpdateUserData(during);
		}
		#endregion

		/// <summary>
		/// Counts the free spin timer down by during and caps it at FreeSpinTime. It is not clamped
		/// at zero. Example: countdown 10 and during 15 leave -5, and later calls then skip it
		/// because it is not positive.
		/// </summary>
		public void UpdateUserData(float during)
		{
			if (UserData != null && GeneralConfig != null)
			{
				if (UserData.FreeSpinCountDown > 0)
				{
					UserData.FreeSpinCountDown -= during;
					if (UserData.FreeSpinCountDown > GeneralConfig.FreeSpinTime)
					{
						UserData.FreeSpinCountDown = GeneralConfig.FreeSpinTime;
					}
					UserData.Save();
				}
			}
		}

		/// <summary>
		/// Restarts the free spin countdown at the full FreeSpinTime and saves it.
		/// </summary>
		private void ResetFreeSpinTimer()
		{
			if (UserData != null)
			{
				UserData.FreeSpinCountDown = GeneralConfig.FreeSpinTime;
				UserData.Save();
			}
		}
		#endregion

		private struct GachaSequnce
		{
			public Category Type { get; set; }
			public int Id { get; set; }
		}
	}

	/// <summary>
	/// Pairs a social achievement id with a progress percent.
	/// </summary>
	public class SubmitAchievementRecord
	{
		public string SocialAchievementId;
		public float Percent;
	}
}
