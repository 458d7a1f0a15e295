/*
 * Screens for building the next eco or non-eco structure and for browsing the collection, plus the
 * grid cells that show character and decoration entries. BuildStructureView caches its services in
 * Init. On each entry it reads the two next candidates, shows their costs and picks either the eco
 * build button or an ad-build button. A treasury build deducts the cost, builds, adds a cooldown
 * and returns to the front view, while the ad path builds the eco structure without deducting.
 * Collection cells are filled by Init and cleared by Reset, which calls Init with nulls before the
 * base reset.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RED.Models;
using RED.Service;

public class BuildStructureView : DefaultView
{
	public StructureCardView EcoStructureCardView;
	public StructureCardView NonEcoStructureCardView;
	public BuilderPanelAnimation Bobby;
	public BuilderPanelAnimation BuildFloor;
	public RectTransform WindowBg;

	public CanvasGroup Group;
	public Image ImageShadow;

	public Button BtnEcoBuild;
	public CostButton BtnAdsBuild;

	public UIAnimation UIAnimation;
	public Text TextAdBtnFree;
	public Text TextAdBtnFreePaidUser;

	/// <summary>
	/// Init assigns these, and OnEnterView and OnBuildClicked dereference them, so Init must run
	/// before either.
	/// </summary>
	private IStructureService _structureService;
	private ITreasuryStatus _treasuryStatus;
	private ICharacterService _characterService;
	private ITutorialService _tutorialService;
	private IStatService _statService;

	/// <summary>
	/// Both are re-read on every OnEnterView, and OnBuildClicked uses the one that matches its
	/// isEco argument.
	/// </summary>
	UserBuildCandidate _ecoStructure;
	UserBuildCandidate _nonEcoStructure;

	public const string CharacterAnimationIndexKey = "CharacterAnimationIndexKey";

	/// <summary>
	/// Names handed to Bobby.PlayAnimations once the shadow fade of the entry sequence ends.
	/// </summary>
	string[] _bobbyAnimation;
	Sequence _sequence;

	/// <summary>
	/// True while the entry tween sequence or the panel's show animation runs; OnBuildClicked drops
	/// taps while this holds.
	/// </summary>
	public bool IsPlaying
	{
		get { return (_sequence != null && _sequence.IsPlaying()) || UIAnimation.IsPlaying; }
	}

	/// <summary>
	/// A build goes ahead when the treasury is at or above the cost or the cost is zero. Example:
	/// treasury 50 and cost 80 does nothing; cost 0 builds even with treasury 0. On success it also
	/// returns to the front view, and while the Character tutorial flag is unset it logs the
	/// matching onboarding step and shows the Character tutorial.
	/// </summary>
	public void OnBuildClicked(bool isEco)
	{
		if (IsPlaying)
		{
			return;
		}
		var candidate = isEco ? _ecoStructure : _nonEcoStructure;
		if (_treasuryStatus.Treasury >= candidate.TreasuryCost || candidate.TreasuryCost == 0)
		{
			_treasuryStatus.Treasury -= candidate.TreasuryCost;
			_structureService.BuildStructure(isEco);
			_characterService.AddPostBuildCooldown();
			ViewManager.BackToFrontView();
			// This method never sets the flag, so the step logging and the popup repeat on every
			// build while the flag stays unset.
			if (!_tutorialService.HasTutorialFlag(TutorialFlag.Character))
			{
				if (isEco)
				{
					_statService.LogStat(StatType.nux_step_008_build_eco_structure);
				}
				else
				{
					_statService.LogStat(StatType.nux_step_009_build_industrial_structure);
				}
				ViewManager.ShowTutorialPopup(TutorialFlag.Character);
			}
		}
		
	}


	/// <summary>
	/// Pay users build at once without an ad. Everyone else gets a confirmation popup, and on Yes
	/// the game sound pauses, an InGame ad starts and a finish popup opens. Both paths clear
	/// CanPlayVideoInBuild, which OnEnterView requires before it offers the ad button again.
	/// </summary>
	public void OnBtnAdsBuildClick()
	{
		if (this.UserDataService.GetStatService().IsPayUser())
		{
			UserDataService.GameStateService.CanPlayVideoInBuild = false;
			BuildStructure();
		} else
		{
			ViewManager.ShowNoCoinVideoPopup((Popup.CallBackIndex index) =>
			{
				if (index == Popup.CallBackIndex.Yes)
				{
					this.SoundManager.PauseGame(true, true);
					// The ad callback sets HasAdFinished on this object, which is handed to the
					// finish popup.
					var adStatus = new AdStatus();

					_statService.LogStat(StatType.ironsource_ad_start);
					ViewManager.AdsService.PlayAd(
						"InGame", (bool ans) =>
						{
							adStatus.HasAdFinished = true;
							_statService.LogStat(StatType.ironsource_ad_finish);
						}
					);

					// The build runs whenever this popup calls back, whatever index2 is, and it
					// resumes sound first.
					ViewManager.ShowVideoFinishInGamePopup(adStatus, (Popup.CallBackIndex index2) =>
					{
						this.SoundManager.PauseGame(false, false);
						UserDataService.GameStateService.CanPlayVideoInBuild = false;
						BuildStructure();
					});
				}
			});
		}
	}


	/// <summary>
	/// Ad-path build: always the eco structure and no treasury deduction. Only the eco onboarding
	/// step is logged, and unlike OnBuildClicked it never opens the Character tutorial.
	/// </summary>
	void BuildStructure()
	{
		_structureService.BuildStructure(true);
		_characterService.AddPostBuildCooldown();
		ViewManager.BackToFrontView();
		if (!_tutorialService.HasTutorialFlag(TutorialFlag.Character))
		{
			_statService.LogStat(StatType.nux_step_008_build_eco_structure);
		}
	}

	/// <summary>
	/// Caches the services from UserDataService and gives both cards the thumbnail atlas; it must
	/// precede OnEnterView.
	/// </summary>
	public override void Init()
	{
		base.Init();
		this._treasuryStatus = this.UserDataService.GameStateService.TreasuryStatus;
		this._structureService = this.UserDataService.GetStructureService();
		this._characterService = this.UserDataService.GetCharacterService();
		this._tutorialService = this.UserDataService.GetTutorialService();
		this._statService = this.UserDataService.GetStatService();

		EcoStructureCardView.Init(ViewManager.GetThumbnailAtlas());
		NonEcoStructureCardView.Init(ViewManager.GetThumbnailAtlas());
		BuildFloor.Init();
		Bobby.Init();
		_bobbyAnimation = new[] { "start", "idle" };
	}

	/// <summary>
	/// Refreshes both cards and picks the build button. The shadow then fades in over 0.2 seconds
	/// before Bobby appears and animates. In parallel the show animation runs, and its callback
	/// opens the Build tutorial while that flag is unset.
	/// </summary>
	public override void OnEnterView(Dictionary<string, object> param = null)
	{
		base.OnEnterView(param);
		var unitTreasury = UserDataService.GetTranslatedText(UITreasuryUnitKey);
		_ecoStructure = _structureService.NextEcoCandidate;
		_nonEcoStructure = _structureService.NextNonEcoCandidate;
		// The fourth argument is the same affordability test that OnBuildClicked applies when
		// tapped.
		EcoStructureCardView.SetEffect(
			_ecoStructure.UserMapStructure.Structure, 
			_ecoStructure.TreasuryCost, 
            unitTreasury, 
			_treasuryStatus.Treasury >= _ecoStructure.TreasuryCost || _ecoStructure.TreasuryCost == 0,
			UserDataService.GetTranslatedText("UI_TimeUnit_Second")
		);
		NonEcoStructureCardView.SetEffect(
			_nonEcoStructure.UserMapStructure.Structure, 
			_nonEcoStructure.TreasuryCost, 
			unitTreasury,
			_treasuryStatus.Treasury >= _nonEcoStructure.TreasuryCost || _nonEcoStructure.TreasuryCost == 0,
			UserDataService.GetTranslatedText("UI_TimeUnit_Second")
		);
		UpdateTranslateText();
		this.SoundManager.PlayShowBuilder();
		// The ad button replaces the eco button only when all three hold: the eco button is not
		// interactable (checked after both cards are set), CanPlayVideoInBuild is true, and an
		// InGame ad is available.
		if (BtnEcoBuild.interactable == false && UserDataService.GameStateService.CanPlayVideoInBuild && ViewManager.AdsService.HasAds("InGame"))
		{
			BtnAdsBuild.gameObject.SetActive(true);
			BtnAdsBuild.Set(_ecoStructure.TreasuryCost, unitTreasury, true);
			BtnEcoBuild.gameObject.SetActive(false);
		}
		else
		{
			BtnAdsBuild.gameObject.SetActive(false);
			BtnEcoBuild.gameObject.SetActive(true);
		}

		// Bobby stays hidden until the sequence callback shows him, and the window background
		// starts at zero scale.
		Bobby.Stop();
		Bobby.gameObject.SetActive(false);
		BuildFloor.Play("start", false, null, null);
		WindowBg.localScale = new Vector3(0f, 0f, 1f);
		ImageShadow.color = new Color(ImageShadow.color.r, ImageShadow.color.g, ImageShadow.color.b, 0);
		// _sequence is kept so IsPlaying can block build taps until it completes.
		_sequence = DOTween.Sequence();
		_sequence.Append(ImageShadow.DOColor(new Color(ImageShadow.color.r, ImageShadow.color.g, ImageShadow.color.b, 1), 0.2f));
		_sequence.AppendCallback(() =>
		{
			Bobby.gameObject.SetActive(true);
			Bobby.PlayAnimations(_bobbyAnimation, true);
		});
		_sequence.Play();

		UIAnimation.PlayShowAnimation(() =>
		{
			if (!_tutorialService.HasTutorialFlag(TutorialFlag.Build))
			{
				ViewManager.ShowTutorialPopup(TutorialFlag.Build);
			}
		}, 0.4f);

		// Exactly one of the two free labels shows, chosen by the same pay-user check as
		// OnBtnAdsBuildClick.
		var isPayUser = this.UserDataService.GetStatService().IsPayUser();
		this.TextAdBtnFree.gameObject.SetActive(!isPayUser);
		this.TextAdBtnFreePaidUser.gameObject.SetActive(isPayUser);
	}

	/// <summary>
	/// Stops both builder animations before the base teardown runs.
	/// </summary>
	public override void OnLeaveView()
	{
		BuildFloor.Stop();
		Bobby.Stop();
		base.OnLeaveView();
	}
}

/// <summary>
/// Collection menu whose category and close handlers each ignore taps while UIAnimation plays, then
/// play a sound and navigate.
/// </summary>
public class CollectionCategoryView : DefaultView
{
	public UIAnimation UIAnimation;

	public override void OnEnterView(Dictionary<string, object> param = null)
	{
		base.OnEnterView(param);
		UpdateTranslateText();
		UIAnimation.PlayShowAnimation(null, 0);
	}

	public void OnBtnCharacterClick()
	{
		// avoid multile taps during animation
		if (UIAnimation.IsPlaying)
		{
			return;
		}
		SoundManager.PlayButtonYes();
		ViewManager.GoToCollectionSubcategoryView(Category.Character);
	}

	public void OnBtnDecorationClick()
	{
		if (UIAnimation.IsPlaying)
		{
			return;
		}
		SoundManager.PlayButtonYes();
		ViewManager.GoToCollectionSubcategoryView(Category.Decoration);
	}

	public void OnBtnStructureClick()
	{
		if (UIAnimation.IsPlaying)
		{
			return;
		}
		SoundManager.PlayButtonYes();
		ViewManager.GoToCollectionSubcategoryView(Category.Structure);
	}

	public void OnBtnCloseClick()
	{
		if (UIAnimation.IsPlaying)
		{
			return;
		}
		SoundManager.PlayButtonClose();
		ViewManager.GoToMenuView();
	}

	/// <summary>
	/// base.Back always runs, but the close navigation is skipped while the show animation plays.
	/// </summary>
	public override void Back()
	{
		base.Back();
		OnBtnCloseClick();
	}
}


/// <summary>
/// Grid cell for one character, pooled under CacheKey; Reset returns it to the unknown state.
/// </summary>
public class CollectionCharacterElementView : CollectionElementView
{
	public Sprite SpriteScientistBg;
	public Sprite SpriteCitizenBg;
	public Sprite SpriteCapitalistBg;

	public const int CellWidth = 144;
	public const int CellHeight = 141;
	public const string CacheKey = "collection_character_element_view";

	/// <summary>
	/// Null data shows the unknown placeholder: id 0, no stars, not in use, not new. Otherwise the
	/// background follows CharacterType (1 scientist, 2 capitalist, 3 citizen, any other value
	/// keeps the current sprite). The icon is set only when an atlas is given.
	/// </summary>
	public void Init(
		ICharacterData characterData = null, 
		SpriteAtlas atlas = null, 
		Action<int, CollectionType> cb = null
	)
	{
		_cb = cb;
		if (characterData != null)
		{
			_collectionId = characterData.CharacterId;
			switch (characterData.CharacterType)
			{
				case 1:
					ImageBg.sprite = SpriteScientistBg;
					break;
				case 2:
					ImageBg.sprite = SpriteCapitalistBg;
					break;
				case 3:
					ImageBg.sprite = SpriteCitizenBg;
					break;
				default:
					break;
			}
			if (atlas != null)
			{
				SetImageIcon(atlas.GetSprite(characterData.CollectionIconName));
			}
			ShowStar(characterData.NumOfStar);

			if (characterData.IsOwned)
			{
				ShowOwned();
			}
			else
			{
				ShowNotOwned();
			}

			SetUsing(characterData.IsSelected, false, false);
			// The selected character never shows as new, and the data's new flag is cleared right
			// after it is read.
			SetNew(!characterData.IsSelected && characterData.IsNew());
			characterData.SetNew(false);
		}
		else
		{
			_collectionId = 0;
			ShowUnknown();
			ShowStar(0);
			SetUsing(false, false, false);
			SetNew(false);
		}
	}

	public override string GetCacheKey()
	{
		return CacheKey;
	}

	/// <summary>
	/// Init with nulls runs before base.Reset, which drops the callback and shows the unknown
	/// state.
	/// </summary>
	public override void Reset()
	{
		Init(null, null, null);
		base.Reset();
	}
}

public class CollectionDecorationElementView : CollectionElementView
{
	public const int CellWidth = 144;
	public const int CellHeight = 141;
	public const string CacheKey = "collection_decoration_element_view";

	/// <summary>
	/// Same flow as the character cell, minus the type background. SetUsing also receives IsLimited
	/// and IsOwned.
	/// </summary>
	public void Init(
		IDecorationData decorationData = null,
		SpriteAtlas atlas = null,
		Action<int, CollectionType> cb = null,
		ITranslationService translationService = null
	)
	{
		_cb = cb;
		if (decorationData != null)
		{
			_collectionId = decorationData.DecorationId;
			if (atlas != null)
			{
				SetImageIcon(atlas.GetSprite(decorationData.CollectionIconName));
				Common.UpdateUIImagePosByPivot(ImageIcon, 0, -4);
			}
			ShowStar(decorationData.NumOfStar);

			if (decorationData.IsOwned)
			{
				ShowOwned();
			}
			else
			{
				ShowNotOwned();
			}

			SetUsing(decorationData.IsSelected, decorationData.IsLimited, decorationData.IsOwned);
			SetNew(!decorationData.IsSelected && decorationData.IsNew());
			decorationData.SetNew(false);
		}
		else
		{
			_collectionId = 0;
			ShowUnknown();
			ShowStar(0);
			SetUsing(false, false, false);
			SetNew(false);
		}

		// Also runs for null data, but Reset passes no service, so the label text stays as it was.
		if (TextNew != null && translationService != null) {
			TextNew.text = translationService.GetTranslatedText(NewKey);
		}
	}

	public override string GetCacheKey()
	{
		return CacheKey;
	}

	public override void Reset()
	{
		Init(null, null, null, null);
		base.Reset();
	}
}
