/*
 * Shows the detail panel for one collection item (a character, decoration or structure) and lets
 * the player put an unused, owned decoration into use. OnEnterView reads the item's type and id
 * from the parameters and calls UpdateCollectionDetail, which loads the item's data into a lazily
 * created CollectionDetailObj and builds its effect lines. It then calls UpdateDetail, which
 * styles the panel from the matching UIConfig entry and shows a character preview, a decoration
 * preview or a thumbnail. The two selection objects made in Init are shared with the preview
 * containers, and OnLeaveView sets their id back to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RED.Models;
using UnityEngine;
using UnityEngine.UI;

public class CollectionDetailsView : DefaultView
{
	/// <summary>
	/// Format string for the tag label key; {0} receives the CollectionType enum name, so each type
	/// needs its own translation entry.
	/// </summary>
	private const string CollectionTagKey = "UI_CollectionTag_{0}";

	public CollectionDetailsUIConfig[] UIConfig;
	public Text TextTagType;
	public Outline TextOutlineTagType;
	public Image[] ImageStars;
	public Text TextName;
	public Text TextDescription;
	public Image ImageTagIcon;
	public Image ImagePhotoBg;
	public Image ImageThumbnail;
	public Image ImageDescriptionBg;
	public Image ImageHeaderBg;
	public Image ImageHeader2Bg;
	public Sprite SpriteLockedDescBg;
	public Color ColorLockedDesc;
	public Image ImageUsedTextBg;
	public Text TextUsedOwned;
	public Image ImageCantUseBlock;
	public Button BtnUse;
	public Image ImageLocked;
	public Sprite SpriteLocked;
	public Sprite SpriteLimited;
	public Text TextLock;
	public Color ColorOutlineLocked;
	public Color ColorOutlineLimted; 
    public Image ImageMaxBlockBg;   
	public Text TextMaxBlock;

	public CharacterContainer CharacterContainer;
	public DecorationContainer DecorationContainer;

	public DetailEffectComponent[] DetailEffectComponents;

    public UIAnimation UIAnimation;

    /// <summary>
    /// Created once in Init and handed to the containers, so setting an id or animation here is
    /// what drives the preview they show.
    /// </summary>
    private CharacterSelected _characterSelected;
    private DecorationSelected _decorationSelected;

    public const string ParamCollectionObjectKey = "collection_object_key";
    public const string CollectionTypeKey = "CollectionTypeKey";
    public const string CollectionIdKey = "CollectionIdKey";

	private CollectionDetailObj _collectionDetail;

	/// <summary>
	/// Must run before OnEnterView, because UpdateDetail and OnLeaveView use the selection objects
	/// created here.
	/// </summary>
	public override void Init()
	{
		base.Init();

		_characterSelected = new CharacterSelected();
		_decorationSelected = new DecorationSelected();

		CharacterContainer.Init(_characterSelected, CacheManager);
		DecorationContainer.Init(_decorationSelected, CacheManager);
	}

	/// <summary>
	/// The parameters must hold a CollectionType under CollectionTypeKey and an int under
	/// CollectionIdKey; a missing key or a value of another type throws. With null parameters the
	/// panel keeps whatever it showed before and only refreshes translations and replays the show
	/// animation.
	/// </summary>
	public override void OnEnterView (Dictionary<string, object> param = null)
	{
		base.OnEnterView(param);

		if (param != null){
			// Hides every effect row first, because UpdateDetail only switches on as many rows as
			// the new item has effects.
			foreach(var effectRow in DetailEffectComponents){
				effectRow.gameObject.SetActive(false);
			}

			UpdateCollectionDetail((CollectionType)param[CollectionTypeKey], (int)param[CollectionIdKey]);
			UpdateDetail();
		}

        UpdateTranslateText();
        UIAnimation.PlayShowAnimation();
	}

	/// <summary>
	/// Setting the id to 0 clears the preview before the view closes; structures have no preview
	/// object, so nothing is reset for them.
	/// </summary>
	public override void OnLeaveView ()
	{
		if (CollectionDetail.Category == Category.Character){
			if (_characterSelected != null){
				_characterSelected.SetCharacterId(0);
			}
		}
		else if (CollectionDetail.Category == Category.Decoration){
			if (_decorationSelected != null){
				_decorationSelected.DecorationId = 0;
			}
		}

		base.OnLeaveView();
	}

	/// <summary>
	/// Created on first use, so callers never see null even before any item has been loaded.
	/// </summary>
	private CollectionDetailObj CollectionDetail{
		get{
			if (_collectionDetail == null){
				_collectionDetail = new CollectionDetailObj();
			}
			return _collectionDetail;
		}
	}

	/// <summary>
	/// Holds the data of the item on show. CollectionId and CollectionType must be set before any
	/// Assign method runs, because the name and description keys are built from CollectionId and
	/// the decoration image choice reads CollectionType.
	/// </summary>
	protected class CollectionDetailObj
	{
		public Category Category;
		public CollectionType CollectionType;
		public int CollectionId;
		public bool IsOwned;
		public bool IsSelected;
		public bool IsLimited;
		public int UnlockGem;
		public int NumOfStar;
		public string NameKey;
		public string DescKey;
		public string ImageName;

		private List<EffectData> _effectDataList;
		public List<EffectData> EffectDataList{
			get{
				if (_effectDataList == null){
					_effectDataList = new List<EffectData>();
				}
				return _effectDataList;
			}
		}

		public void AssignCharacterValue(ICharacterData data)
		{
			Category = Category.Character;
			IsOwned = data.IsOwned;
			// Characters are never treated as limited, so a locked character always gets the plain
			// locked badge.
			IsLimited = false;
			IsSelected = data.IsSelected;
			UnlockGem = data.GemDirectBuy;
			NumOfStar = data.NumOfStar;
			ImageName = data.CollectionIconName;
			NameKey = string.Format("Characters_CharacterName_{0}", CollectionId);
			DescKey = string.Format("Characters_CharacterDescription_{0}", CollectionId);
		}

		public void AssignDecorationValue(IDecorationData data)
		{
			Category = Category.Decoration;
			IsOwned = data.IsOwned;
			IsLimited = data.IsLimited;
			IsSelected = data.IsSelected;
			UnlockGem = data.GemDirectBuy;
			NumOfStar = data.NumOfStar;
			// Floors use the big icon because UpdateDetail shows floors as a thumbnail instead of
			// in the decoration preview.
			if (CollectionType == CollectionType.Floor){
				ImageName = data.CollectionBigIconName;
			}else{
				ImageName = data.CollectionIconName;
			}
			NameKey = string.Format("Decoration_DecorationName_{0}", CollectionId);
			DescKey = string.Format("Decoration_DecoratoinDescription_{0}", CollectionId);
		}

		public void AssignStructureValue(IStructureData data)
		{
			Category = Category.Structure;
			IsOwned = data.IsOwned;
			IsLimited = data.IsLimited;
			IsSelected = data.IsSelected;
			UnlockGem = data.GemDirectBuy;
			NumOfStar = data.NumOfStar;
			ImageName = data.CollectionIconName;
			NameKey = string.Format("Structure_StructureName_{0}", CollectionId);
			DescKey = string.Format("Structure_StructureDescription_{0}", CollectionId);
		}

		public void AddEffect(Sprite icon, string title, string detail)
		{
			var data = new EffectData();
			data.SpriteIcon = icon;
			data.Title = title;
			data.Detail = detail;
			EffectDataList.Add(data);
		}

		public class EffectData
		{
			public Sprite SpriteIcon;
			public string Title;
			public string Detail;
		}
	}

	/// <summary>
	/// Joins the number and the translated second unit with no space, e.g. 30 becomes "30" followed
	/// by the unit text.
	/// </summary>
	private string GetSecondUnitString(int value)
	{
		return string.Format("{0}{1}", value, UserDataService.GetTranslatedText("UI_TimeUnit_Second"));
	}

	/// <summary>
	/// Rebuilds the item data and its effect lines from the services. Each effect text is first
	/// built without markup to measure its length; if that is over 10 characters every space is
	/// dropped from the colored version, so the color tags do not count toward the limit.
	/// </summary>
	protected void UpdateCollectionDetail(CollectionType type, int collectionId)
	{
		CollectionDetail.CollectionType = type;
		CollectionDetail.CollectionId = collectionId;

		// The list is reused between items, so old effects must be removed before new ones are
		// added.
		CollectionDetail.EffectDataList.Clear();

		// Resets the layout that only some categories change: the max block badge is shown again
		// for structures only, and the thumbnail scale is raised again for floors and structures.
		ImageMaxBlockBg.gameObject.SetActive(false);
		ImageThumbnail.rectTransform.localScale = Vector3.one;

    	var isNeedReduceWordSpace = false;

		if (IsCharacter(type)){
			var character = UserDataService.GetCharacterService().GetCharacterData(collectionId);
			CollectionDetail.AssignCharacterValue(character);

			// Citizens and capitalists each get one fixed effect from the general config;
			// scientists get none. For example, a base population of 5 gives "+ 5", three
			// characters, so the space is kept.
			if (type == CollectionType.Citizen){ 
				var title =UserDataService.GetTranslatedText("UI_CollectionEffect_StructurePopulation");
				var desc = string.Format("+ {0}", UserDataService.GeneralConfig.BasePopulation) ;

				// Case TH or DE. Reduce the word space.
				if (desc.Length > 10){
					desc = desc.Replace(" ", string.Empty);
				}
				desc = string.Format("<color=#33AC0F>{0}</color>", desc);
				CollectionDetail.AddEffect(ViewManager.GetUIAtlas().GetSprite("icon_population_small"), title, desc);
			}else if (type == CollectionType.Capitalist){
				var title =UserDataService.GetTranslatedText("UI_DecisionResult_Capitalist");
				var desc = string.Format("+ {0}{1}", UserDataService.GeneralConfig.BaseTreasury, UserDataService.GetTranslatedText(UITreasuryUnitKey));

				// Case TH or DE. Reduce the word space.
				if (desc.Length > 10){
					desc = desc.Replace(" ", string.Empty);
				}
				desc = string.Format("<color=#33AC0F>{0}</color>", desc);
				CollectionDetail.AddEffect(ViewManager.GetUIAtlas().GetSprite("icon_treasury"), title, desc);
			}
		}
		else if (IsDecoration(type)){
			var deco = UserDataService.GetDecorationService().GetDecorationData(collectionId);
			CollectionDetail.AssignDecorationValue(deco);

			// A carbon value of 0 adds no effect line.
			if (deco.Carbon != 0){
				var title = UserDataService.GetTranslatedText("UI_CollectionEffect_Carbon");
				// When carbon is the tap effect the period is replaced by the translated tap text;
				// otherwise the release period in seconds is shown.
				var secondText = deco.ActiveEffect == DecorationEffectType.Carbon ?
								UserDataService.GetTranslatedText("UI_CollectionDetail_Tap") :
								GetSecondUnitString(deco.CarbonReleasePeriod);
				var desc = string.Format("{0}{1} / {2}", deco.Carbon > 0 ? "+" : string.Empty, deco.Carbon, secondText);

				if (desc.Length > 10){
					isNeedReduceWordSpace = true;
				}

				// Negative carbon is green and positive red, the reverse of treasury; only a
				// positive value gets a "+", since a negative number already carries its "-".
				desc = string.Format( "<color=#{0}>{1}{2}</color> / {3}",
									 ( deco.Carbon < 0 ) ? "33AC0F" : "FF5249",
									 ( deco.Carbon > 0 ) ? "+" : string.Empty,
									 deco.Carbon,
									 secondText );

                if (isNeedReduceWordSpace)
                {
					desc = desc.Replace(" ", string.Empty);
				}

				CollectionDetail.AddEffect(ViewManager.GetUIAtlas().GetSprite("icon_carbon"), title, desc);
			}

      		// Reset so the carbon line's result does not strip spaces from the treasury line.
      		isNeedReduceWordSpace = false;

			if (deco.Treasury != 0){
				var title = UserDataService.GetTranslatedText("UI_DecisionResult_Capitalist");
				var secondText = deco.ActiveEffect == DecorationEffectType.Treasury ? 
								UserDataService.GetTranslatedText("UI_CollectionDetail_Tap") :
								GetSecondUnitString(deco.TreasuryReleasePeriod);
				// The format places argument 3, the treasury unit, right after the amount and
				// before the slash, while argument 2, the period, follows the slash.
				var desc = string.Format("{0}{1}{3} / {2}", 
										 deco.Treasury > 0 ? "+" : string.Empty, 
										 deco.Treasury, secondText, 
										 UserDataService.GetTranslatedText(UITreasuryUnitKey));
                
				if (desc.Length > 10){
					isNeedReduceWordSpace = true;
				}
                
				// Positive treasury is green, negative red, and the unit sits inside the color tag
				// with the amount.
				desc = string.Format( "<color=#{0}>{1}{2}{4}</color> / {3}",
									 ( deco.Treasury > 0 ) ? "33AC0F" : "FF5249",
									 ( deco.Treasury > 0 ) ? "+" : string.Empty,
									 deco.Treasury,
									 secondText,
									 UserDataService.GetTranslatedText(UITreasuryUnitKey) );

				if (isNeedReduceWordSpace){
					desc = desc.Replace(" ", string.Empty);
				}

				CollectionDetail.AddEffect(ViewManager.GetUIAtlas().GetSprite("icon_treasury"), title, desc);
			}

			// Floors keep their thumbnail but at 80% scale, moved to y -98.
			if (type == CollectionType.Floor)
			{
				ImageThumbnail.rectTransform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
				ImageThumbnail.rectTransform.localPosition = new Vector3(0.0f, -98.0f, 1.0f);
			}
		}
		else if (IsStructure(type)){
			var structure = UserDataService.GetStructureService().GetStructureData(collectionId);
			CollectionDetail.AssignStructureValue(structure);
        
      		// Only structures show the max block value.
      		ImageMaxBlockBg.gameObject.SetActive(true);
			TextMaxBlock.text = structure.MaxBlock.ToString();
        
			// Built like the decoration carbon line, except the period text is always the release
			// period, with no tap case.
			if (structure.AdditionalCarbon != 0)
            { 
				var title = UserDataService.GetTranslatedText("UI_CollectionEffect_Carbon");                
				var desc = string.Format("{0}{1} / {2}", structure.AdditionalCarbon > 0 ? "+" : string.Empty, 
										 structure.AdditionalCarbon, GetSecondUnitString(structure.CarbonReleasePeriod)); 
                
				if (desc.Length > 10){
					isNeedReduceWordSpace = true;
				}
                               
				desc = string.Format( "<color=#{0}>{1}{2}</color> / {3}",
									  ( structure.AdditionalCarbon < 0 ) ? "33AC0F" : "FF5249",
									  ( structure.AdditionalCarbon > 0 ) ? "+" : string.Empty,
									  structure.AdditionalCarbon,
									  GetSecondUnitString( structure.CarbonReleasePeriod ) );

				if (isNeedReduceWordSpace){
					desc = desc.Replace(" ", string.Empty);
				}

				CollectionDetail.AddEffect(ViewManager.GetUIAtlas().GetSprite("icon_carbon"), title, desc);
			}

			// Reset so the carbon line's result does not affect the treasury line.
			isNeedReduceWordSpace = false;

			if (structure.EarnTreasuryAmount != 0){
				var title = UserDataService.GetTranslatedText("UI_DecisionResult_Capitalist");
				var desc = string.Format("{0}{1}{3} / {2}", structure.EarnTreasuryAmount > 0 ? "+" : string.Empty,
														 structure.EarnTreasuryAmount, 
														 GetSecondUnitString(structure.EarnTreasuryPeriod), 
														 UserDataService.GetTranslatedText(UITreasuryUnitKey));
                
				if (desc.Length > 10){
					isNeedReduceWordSpace = true;
				}
                
				desc = string.Format( "<color=#{0}>{1}{2}{4}</color> / {3}",
									 ( structure.EarnTreasuryAmount > 0 ) ? "33AC0F" : "FF5249",
									 ( structure.EarnTreasuryAmount > 0 ) ? "+" : string.Empty,
									 structure.EarnTreasuryAmount,
									 GetSecondUnitString( structure.EarnTreasuryPeriod ),
									 UserDataService.GetTranslatedText( UITreasuryUnitKey ) );

				if (isNeedReduceWordSpace){
					desc = desc.Replace(" ", string.Empty);
				}

				CollectionDetail.AddEffect(ViewManager.GetUIAtlas().GetSprite("icon_treasury"), title, desc);
			}

			// Structures always use a thumbnail at 60% scale on x and y, keeping the current z,
			// moved to y -72.
			ImageThumbnail.rectTransform.localScale = new Vector3(0.6f, 0.6f, ImageThumbnail.rectTransform.localScale.z);
			ImageThumbnail.rectTransform.localPosition = new Vector3(0.0f, -72.0f, 1.0f);
		}
	}

	/// <summary>
	/// Types that load character data; the next two methods cover decorations and structures. A
	/// type in none of the three lists leaves the detail data unchanged apart from type, id and a
	/// cleared effect list.
	/// </summary>
	protected bool IsCharacter(CollectionType type)
	{
		switch(type){
		case CollectionType.Scientist:
		case CollectionType.Citizen:
		case CollectionType.Capitalist:
			return true;
		}
		return false;
	}

	protected bool IsDecoration(CollectionType type)
	{
		switch(type){
		case CollectionType.DecoPiece:
		case CollectionType.Pet:
		case CollectionType.Floor:
			return true;
		}
		return false;
	}

	protected bool IsStructure(CollectionType type)
	{
		switch(type){
		case CollectionType.EcoBuilding:
		case CollectionType.NonEcoBuilding:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Input is ignored while the show animation plays, so the view cannot be left halfway through
	/// it.
	/// </summary>
	public void OnCloseClicked()
	{
        if (UIAnimation.IsPlaying) {
            return;
        }

        SoundManager.PlayButtonClose();
		ViewManager.GoToCollectionSubcategoryView(CollectionDetail.Category);
	}

	/// <summary>
	/// Only decorations can be used; for other categories the click just plays the sound.
	/// </summary>
	public void OnBtnUseClick()
	{
        if (UIAnimation.IsPlaying) {
            return;
        }

        SoundManager.PlayButtonYes();
		if (CollectionDetail.Category == Category.Decoration){
			UserDataService.GetDecorationService().UseDecoration(CollectionDetail.CollectionId);
			// Reloads the item so IsSelected reflects the change and the button becomes the in use
			// label.
			UpdateCollectionDetail(CollectionDetail.CollectionType, CollectionDetail.CollectionId);
			UpdateDetail();
		}
	}

	/// <summary>
	/// Applies CollectionDetail to the widgets. Without a UIConfig entry for the type, the styling,
	/// preview and ownership state are skipped, but stars, texts and effect rows are still updated.
	/// </summary>
	private void UpdateDetail()
	{
		// The first entry whose Type matches is used; later entries for the same type are ignored.
		var collectionDetailUIConfig = UIConfig.Where(x => x.Type == CollectionDetail.CollectionType).FirstOrDefault();
		if (collectionDetailUIConfig != null){
			TextOutlineTagType.effectColor = collectionDetailUIConfig.TextHeaderOutlineColor;

			ImageTagIcon.sprite = collectionDetailUIConfig.ImageTagIcon;
			ImageHeaderBg.sprite = collectionDetailUIConfig.ImageHeaderBg;
			ImageHeader2Bg.sprite = collectionDetailUIConfig.ImageHeader2Bg;
			ImageHeaderBg.rectTransform.SetWidth(collectionDetailUIConfig.HeaderBgWidth);
			ImagePhotoBg.sprite = collectionDetailUIConfig.ImagePhotoBg;
			TextName.color = collectionDetailUIConfig.TextNameColor;
			// All three preview kinds are hidden first so exactly one is switched on below.
			ImageThumbnail.gameObject.SetActive(false);
			CharacterContainer.gameObject.SetActive(false);
			DecorationContainer.gameObject.SetActive(false);

			if (CollectionDetail.Category == Category.Character){
				CharacterContainer.gameObject.SetActive(true);
				_characterSelected.SetCharacterId(CollectionDetail.CollectionId);
				_characterSelected.PlayAnimation(CharacterAnimationIndex.Idle);
			}
			else if (CollectionDetail.Category == Category.Decoration && CollectionDetail.CollectionType != CollectionType.Floor){
				DecorationContainer.gameObject.SetActive(true);
				_decorationSelected.DecorationId = CollectionDetail.CollectionId;
				_decorationSelected.Action = DecorationSelected.AnimationIndex.Idle;
			}else{
				ImageThumbnail.gameObject.SetActive(true);
				ImageThumbnail.sprite = ViewManager.GetThumbnailAtlas().GetSprite(CollectionDetail.ImageName);
				ImageThumbnail.SetNativeSize();
			}

			if (CollectionDetail.IsOwned){
				TextDescription.color = collectionDetailUIConfig.TextDecriptionColor;
				ImageDescriptionBg.sprite = collectionDetailUIConfig.ImageDescriptionBg;

				// Owned structures always show the collected label and never a use button.
				if (CollectionDetail.Category == Category.Structure){
					BtnUse.gameObject.SetActive(false);
					ImageUsedTextBg.gameObject.SetActive(true);
					TextUsedOwned.text = UserDataService.GetTranslatedText("UI_CollectionDetail_Collected");
				}else{
					BtnUse.gameObject.SetActive(false);
					// An owned item that is selected shows the appointed (character) or in use
					// (decoration) label; an owned, unselected decoration shows the use button
					// instead, and an owned, unselected character shows neither.
					ImageUsedTextBg.gameObject.SetActive(CollectionDetail.IsSelected);

					if (CollectionDetail.IsSelected){
						if (CollectionDetail.Category == Category.Character){
							TextUsedOwned.text = UserDataService.GetTranslatedText("UI_CollectionDetail_Appointed");
						}else{
							TextUsedOwned.text = UserDataService.GetTranslatedText("UI_CollectionDetail_InUse");
						}
					}
					else if (CollectionDetail.Category == Category.Decoration){
						BtnUse.gameObject.SetActive(true);
					}
				}

				ImageLocked.gameObject.SetActive(false);
				ImageCantUseBlock.gameObject.SetActive(false);
			}else{
				TextDescription.color = ColorLockedDesc;
				ImageDescriptionBg.sprite = SpriteLockedDescBg;
				ImageLocked.gameObject.SetActive(true);
				// Limited items that are not owned get the limited sprite, outline and text
				// instead of the locked ones.
				if (CollectionDetail.IsLimited == true){
					ImageLocked.sprite = SpriteLimited;
					TextLock.GetComponent<Outline>().effectColor = ColorOutlineLimted;
					TextLock.text = UserDataService.GetTranslatedText("UI_CollectionDetail_Limited");

				}else{
					ImageLocked.sprite = SpriteLocked;
					TextLock.GetComponent<Outline>().effectColor = ColorOutlineLocked;
					TextLock.text = UserDataService.GetTranslatedText("UI_CollectionDetail_Locked");
				}

				// The cannot use block only covers decorations, the one category with a use
				// button.
				ImageCantUseBlock.gameObject.SetActive(CollectionDetail.Category == Category.Decoration);
				ImageUsedTextBg.gameObject.SetActive(false);
				BtnUse.gameObject.SetActive(false);
			}
		}

		// Star
		for(var i = 0; i < ImageStars.Length; i++){
			// Shows the first NumOfStar stars, e.g. 3 stars with 5 images turns on indices 0 to 2.
			ImageStars[i].gameObject.SetActive(i < CollectionDetail.NumOfStar);
		}


		// For example, a Pet type reads the key "UI_CollectionTag_Pet".
		TextTagType.text = UserDataService.GetTranslatedText(string.Format(CollectionTagKey, CollectionDetail.CollectionType.ToString()));
		TextName.text = UserDataService.GetTranslatedText(CollectionDetail.NameKey);
		TextDescription.text = UserDataService.GetTranslatedText(CollectionDetail.DescKey);

		for(var i = 0; i < CollectionDetail.EffectDataList.Count; i++){
			// Effects beyond the number of effect rows are not shown.
			if (i < DetailEffectComponents.Length){
				DetailEffectComponents[i].gameObject.SetActive(true);
				DetailEffectComponents[i].Init(CollectionDetail.EffectDataList[i].SpriteIcon, 
											   CollectionDetail.EffectDataList[i].Title,
											   CollectionDetail.EffectDataList[i].Detail);
			}
		}
	}
	/// <summary>
	/// Runs the base back handling and then the same exit as the close button, including the
	/// animation check.
	/// </summary>
	public override void Back()
    {
        base.Back();
        OnCloseClicked();
    }
}

/// <summary>
/// One styling entry per collection type, picked by Type in UpdateDetail.
/// </summary>
[Serializable]
public class CollectionDetailsUIConfig
{
	public string Name;
	public CollectionType Type;
	public Sprite ImageTagIcon;
	public Color TextHeaderOutlineColor;
	public Sprite ImageHeaderBg;
    public Sprite ImageHeader2Bg;
	public Sprite ImagePhotoBg;
	public Color TextNameColor;
	public Color TextDecriptionColor;
	public Sprite ImageDescriptionBg;
	public float HeaderBgWidth;
}
