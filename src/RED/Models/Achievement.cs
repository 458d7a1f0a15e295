/*
 * Maps the achievement table, one row per rank, and groups one player's progress rows per
 * achievement. AddUserAchievement files each UserAchievement and picks the lowest-rank unfinished
 * row as current. Progress, finish and social queries act only on that row. NextRank advances it,
 * and once no unfinished rank remains the queries return false, null or 0.
 */
using SQLite4Unity3d;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RED.Models
{
	using Melsatra.Data;

	[Table("achievement")]
	public class Achievement : IDataAccessObject
	{
		public Achievement()
		{
		}

		/// <summary>
		/// Reads only the android_social_achievement_id column, so a row that fills only
		/// social_achievement_id counts as non-social.
		/// </summary>
		public string SocialId
		{
			get
			{
				return AndroidSocialAchievementId;
			}
		}

		public bool IsSocialAchievemnt()
		{
			return !string.IsNullOrEmpty(SocialId);
		}

		[Column("achievement_detail_id"), PrimaryKey]
		public int AchievementDetailId { get; set; }
		[Column("achievement_id")]
		public int AchievementId { get; set; }
		[Column("sequence")]
		public int Sequence { get; set; }
		[Column("rank")]
		public int Rank { get; set; }
		[Column("social_achievement_id")]
		public string SocialAchievementId { get; set; }
		[Column("android_social_achievement_id")]
		public string AndroidSocialAchievementId { get; set; }
		[Column("amount")]
		public long Amount { get; set; }
		[Column("reward_type")]
		public string RewardType { get; set; }
		[Column("reward_amount")]
		public int RewardAmount { get; set; }
	}

	public class AchievementContainer
	{
		private int _achievementId = 0;
		private int _maxRank = 0;
		private UserAchievement _currentAchievement;
		private UserAchievement _unclaimedAchievement;
		private Dictionary<int, UserAchievement> _userAchievementDictionary;

		public AchievementContainer(int achievementId)
		{
			_achievementId = achievementId;
			_maxRank = 0;
		}

		public int AchievementId
		{
			get
			{
				return _achievementId;
			}
		}

		public Dictionary<int, UserAchievement> UserAchievementDictionary
		{
			get
			{
				if(_userAchievementDictionary == null)
				{
					_userAchievementDictionary = new Dictionary<int, UserAchievement>();
				}
				return _userAchievementDictionary;

			}
		}

		/// <summary>
		/// A repeated detail id replaces the stored entry. Current becomes the lowest-rank
		/// unfinished row and unclaimed the lowest-rank finished, unclaimed row; the strict &gt;
		/// keeps the first-added row when ranks are equal. Example: unfinished ranks 3, 1, 2 added
		/// in that order leave rank 1 current.
		/// </summary>
		public void AddUserAchievement(UserAchievement ua)
		{

			if (ua.Achievement.Rank > _maxRank)
			{
				_maxRank = ua.Achievement.Rank;
			}

			UserAchievementDictionary[ua.AchievementDetailId] = ua;

			if(ua.Finish == false)
			{
				if (_currentAchievement == null || _currentAchievement.Achievement.Rank > ua.Achievement.Rank)
				{
					_currentAchievement = ua;
				}
			}
			else if (ua.Finish == true && ua.Claimed == false)
			{
				if (_unclaimedAchievement == null || _unclaimedAchievement.Achievement.Rank > ua.Achievement.Rank)
				{
					_unclaimedAchievement = ua;
				}
			}
		}

		public void AddAmount(long amount)
		{
			if (_currentAchievement != null)
			{
				_currentAchievement.AddAmount(amount, true);
			}
		}

		/// <summary>
		/// With equal set, the amount must match the current target exactly; otherwise reaching or
		/// passing the target is enough. Example: target 100 and amount 120 give false when equal
		/// and true when not, and no current row gives false either way.
		/// </summary>
		public bool FullFillRequirement(long amount, bool equal)
		{
			if (equal)
			{
				return _currentAchievement != null ? (_currentAchievement.Achievement.Amount == amount) : false;
			}
			else
			{
				return _currentAchievement != null ? (_currentAchievement.Achievement.Amount <= amount) : false;
			}
		}

		public void SetAchievementFinish()
		{
			if(_currentAchievement != null)
			{
				_currentAchievement.SetFinish(true);
			}
		}

		public bool IsAllRankFinish()
		{
			return _currentAchievement == null;
		}

		public bool IsCurrentRankFinish()
		{
			return _currentAchievement != null ? _currentAchievement.Finish : false;
		}

		/// <summary>
		/// Picks the lowest rank above the current one among unfinished rows, whether or not the
		/// current row has been finished, so the old row is kept in ua before the field is
		/// overwritten. If no such row exists, current becomes null. Example: ranks 1, 2, 3 with 2
		/// finished move current from 1 to 3; with keepLastAmount the old Amount is copied to rank
		/// 3 and saved.
		/// </summary>
		public void NextRank(bool keepLastAmount)
		{
			if (_currentAchievement != null)
			{
				var ua = _currentAchievement;
				_currentAchievement = UserAchievementDictionary.Values
					.Where(x => x.Achievement.Rank > ua.Achievement.Rank && x.Finish == false)
					.OrderBy(x => x.Achievement.Rank).FirstOrDefault();

				if (_currentAchievement != null && keepLastAmount)
				{
					_currentAchievement.Amount = ua.Amount;
					_currentAchievement.Save();
				}
			}
		}

		public bool NeedSubmitToSocial()
		{
			return _currentAchievement != null ? _currentAchievement.Achievement.IsSocialAchievemnt() : false;
		}

		public string GetSocialAchievementId()
		{
			return _currentAchievement != null && _currentAchievement.Achievement.IsSocialAchievemnt() ? _currentAchievement.Achievement.SocialId : null;
		}

		public float GetPercent()
		{
			return _currentAchievement != null ? _currentAchievement.Percent : 0;
		}




	}
}
