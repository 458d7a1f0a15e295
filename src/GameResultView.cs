/*
 * Builds the end-of-game result screen from the finished game's state when the view is entered.
 * OnEnterView works out the gem rewards and the win flag, fills the result rows, grants end-game
 * rewards, handles the map snapshots, picks a character and a dialogue line, logs stats and shows
 * the screen through OnAnimationFinished. LeaveGame is called last, after every read of the game
 * state. OnLeaveView clears the high-score snapshot and hides the gray image passed in on entry.
 */
using System;
using System.Collections.Generic;
using RED;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class GameResultView : DefaultView
{
	public GameObject Container;
	public Text TextDebugInfo;
	public Text TextCityName;
	public Text TextBubbleMessage;
	public Text TextTargetYears;
	public NewRecordMedal HighScoreMedal;
	public GameResultElementView RankResultElement;
	public GameResultElementView PopulationResultElement;
	public GameResultElementView CivilizationResultElement;
	public Text TextEndDialog;
	public CharacterContainer ResultCharacterContainer;
	public UIAnimation UIAnimation;

	private IGameStateService GameStateService;
	private IMapService MapService;
	private ISocialService SocialService;
	private ITutorialService TutorialService;
	private IStatService StatService;
	private ITranslationService TranslationService;
	private SpriteAtlas GameAtlas;

	/// <summary>
	/// Gem rewards from the highest population and from the civilization length; 0 means no reward,
	/// which hides the reward in the row and skips the gem sound.
	/// </summary>
	private int _popGemRewardAmount;
	private int _yearGemRewardAmount;
	private float _elapsedYears;
	private CharacterSelected _characterSelected;
	private bool _isWin;
	/// <summary>
	/// Type ids 1 to 3 are drawn without replacement and refilled when empty; the list is kept
	/// across entries of this view.
	/// </summary>
	private List<int> _chararcterTypeList;
	private Image _imageGray;

	public override void Init()
	{
		base.Init();

		GameStateService = UserDataService.GameStateService;
		MapService = UserDataService.GetUserMapService();
		SocialService = UserDataService.GetSocialService();
		TutorialService = UserDataService.GetTutorialService();
		StatService = UserDataService.GetStatService();
		TranslationService = UserDataService.GetTranslationService();
		GameAtlas = ViewManager.GetGameAtlas();
		_characterSelected = new CharacterSelected();
		ResultCharacterContainer.Init(_characterSelected, CacheManager);
	}

	public const string GrayImageKey = "GrayImageKey";

	public override void OnEnterView(Dictionary<string, object> param = null)
	{
		// A caller may pass an Image under GrayImageKey; it is shown fully transparent here and
		// hidden again in OnLeaveView.
		if (param != null && param.ContainsKey(GrayImageKey))
		{
			_imageGray = (Image)param[GrayImageKey];
			_imageGray.gameObject.SetActive(true);
			_imageGray.color = new Color(1, 1, 1, 0);
		}

		_popGemRewardAmount = 0;
		_yearGemRewardAmount = 0;
		// For example, 30 elapsed months give 2.5 years.
		_elapsedYears = GameStateService.DateTimeStatus.ElapsedMonths / 12f;
		RewardData reward = UserDataService.GetPopulationReward(GameStateService.PopulationStatus.HighestPopulation);

		// Only rewards of type "Gem" count toward the population reward; any other type leaves it
		// at 0.
		if (reward.RewardType == "Gem")
		{
			_popGemRewardAmount = reward.RewardAmount;
		}

		// If this game's population reward is larger than the reward for the stored high score, a
		// notify flag is saved in PlayerPrefs.
		RewardData lastReward = UserDataService.GetPopulationReward(UserDataService.GetUserData().HighScorePopulation);
		if (lastReward != null && reward != null)
		{
			if (reward.RewardAmount > lastReward.RewardAmount)
			{
				PlayerPrefs.SetInt(RewardInfoNotifyPrefKey, 1);
				PlayerPrefs.Save();
			}
		}

		_yearGemRewardAmount = UserDataService.GetRewardService().GetCivilizationGemRewrd();
		_isWin = GameStateService.IsGameWin();

		// The first game is always counted as a loss, and clearing the flag makes this apply only
		// once.
		if (TutorialService.IsFirstGame == true)
		{
			_isWin = false;
			TutorialService.IsFirstGame = false;
		}

		PopulationResultElement.SetData(string.Format("{0:n0}", GameStateService.PopulationStatus.HighestPopulation), reward.IsHighScore, _popGemRewardAmount > 0, _popGemRewardAmount);
		// With 0 months the years show as "0"; otherwise they show one decimal place, for example
		// "2.5". The arrow is shown on a win.
		CivilizationResultElement.SetData(string.Format(GameStateService.DateTimeStatus.ElapsedMonths == 0 ? "{0} {1}" : "{0:0.0} {1}", _elapsedYears, UserDataService.GetTranslatedText("UI_GameResult_Term")), _isWin, _yearGemRewardAmount > 0, _yearGemRewardAmount);
		HighScoreMedal.gameObject.SetActive(_isWin);
		TextCityName.text = UserDataService.GetUserData().GetName();
		UpdateTranslateText();
		UserDataService.GainEndGameRewards(); //結算結束前，要先發獎勵
		MapService.LoadMapSnapshot();

		// Saved after LoadMapSnapshot, and only when this game set a high score.
		if (reward.IsHighScore)
		{
			MapService.SaveHighScoreSnapshot();
		}

		UpdateTranslateText();

		// For other language codes the medal keeps whatever image it already has.
		switch (TranslationService.Language)
		{
			case "ENG":
				HighScoreMedal.SetNewRecordImage(GameAtlas.GetSprite("new_record_eng"));
				break;
			case "ZH":
				HighScoreMedal.SetNewRecordImage(GameAtlas.GetSprite("new_record_tc"));
				break;
			case "CH":
				HighScoreMedal.SetNewRecordImage(GameAtlas.GetSprite("new_record_sc"));
				break;
			default:
				break;
		}

		int chararcterTypeId = GetNextDisplayCharacterTypeId();
		// Type 1 is mirrored horizontally. The others reset to unflipped because the same
		// container is reused on each entry.
		if (chararcterTypeId == 1)
		{
			ResultCharacterContainer.transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			ResultCharacterContainer.transform.localScale = Vector3.one;
		}

		ICharacterStatus character = UserDataService.GameStateService.GetCharacterStatus(chararcterTypeId);

		if (character != null)
		{
			// The key joins Success or Fail with the character id. If the list is empty,
			// TextEndDialog keeps its earlier text.
			var key = string.Format("Characters_CharacterEndDialogue{0}_{1}", _isWin ? "Success" : "Fail", character.CharacterId);
			var wordList = UserDataService.GetTranslatedTextList(key);

			if (wordList != null && wordList.Count > 0)
			{
				TextEndDialog.text = wordList[UnityEngine.Random.Range(0, wordList.Count)];
			}

			_characterSelected.SetCharacterId(character.CharacterId);
		}
		else
		{
			_characterSelected.SetCharacterId(0);
		}

		// The population stat is logged only on the first game end, because the flag is set right
		// here.
		if (!TutorialService.HasTutorialFlag(TutorialFlag.EndFirstGame))
		{
			TutorialService.SetTutorialFlag(TutorialFlag.EndFirstGame);
			StatService.LogStat(StatType.nux_end_population_n, GameStateService.PopulationStatus.HighestPopulation);
		}

		StatService.LogStat(StatType.game_reach_month_n, GameStateService.DateTimeStatus.ElapsedMonths);
		StatService.LogStat(StatType.game_decisions_made_n, GameStateService.GetDecisionsMadeCount());
		StatService.LogStat(StatType.decision_set_reach_n, GameStateService.GetHighestDecisionGroupId());
		OnAnimationFinished();
		GameStateService.LeaveGame(_isWin);
	}

	private void OnAnimationFinished()
	{
		int rank = SocialService.GetRank();
		// The rank shows "-" when it is 0 or the game was lost; otherwise it is grouped, for
		// example 1234 becomes "1,234".
		RankResultElement.SetData(rank == 0 || !_isWin ? "-" : string.Format("{0:n0}", rank), false, false);
		Container.gameObject.SetActive(true);

		if (_popGemRewardAmount > 0 || _yearGemRewardAmount > 0)
		{
			SoundManager.PlayCollectGem();
		}

		if (_isWin)
		{
			// Happy on a win and Angry on a loss are requested without looping, followed by Idle
			// requested with looping.
			_characterSelected.PlayAnimation(CharacterAnimationIndex.Happy, false);
			_characterSelected.PlayAnimation(CharacterAnimationIndex.Idle, true);
		}
		else
		{
			_characterSelected.PlayAnimation(CharacterAnimationIndex.Angry, false);
			_characterSelected.PlayAnimation(CharacterAnimationIndex.Idle, true);
		}

		UIAnimation.PlayShowAnimation();
		if (_isWin)
		{
			HighScoreMedal.PlayAnimation();
		}
	}

	private string GetCivilizationLength(int years, int months)
	{
		return string.Format("{0}", months / 12);
	}

	public void OnNewGameClicked()
	{
		SoundManager.PlayButtonClose();
		ViewManager.GoToMenuViewFromGame();
	}

	public override void OnLeaveView()
	{
		base.OnLeaveView();
		MapService.ClearHighScoreSnapshot();
		// Setting the id to 0 clears the shown character, as OnEnterView does when no character
		// status exists.
		_characterSelected.SetCharacterId(0);

		if (_imageGray != null)
		{
			_imageGray.gameObject.SetActive(false);
		}
	}

	private int GetNextDisplayCharacterTypeId()
	{
		if (_chararcterTypeList == null)
		{
			_chararcterTypeList = new List<int>();
		}

		// For example, [2,3,1] shuffled to [3,1,2] returns 3, then 1, then 2; the next call
		// refills the list.
		if (_chararcterTypeList.Count == 0)
		{
			_chararcterTypeList.Add(2);
			_chararcterTypeList.Add(3);
			_chararcterTypeList.Add(1);

			_chararcterTypeList.Shuffle();
		}

		int result = _chararcterTypeList[0];
		_chararcterTypeList.RemoveAt(0);

		return result;
	}
}
