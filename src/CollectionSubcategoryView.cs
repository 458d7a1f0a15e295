/*
 * Builds a scrolling collection page for one category, passed in under CategoryKey, and takes it
 * apart on leave. OnEnterView styles the header from the matching inspector entry, then creates
 * one header-plus-grid section per subcategory: three for characters and decorations, two for
 * structures. Each grid is filled with element views taken from CacheManager or instantiated from
 * prefabs. Every header, grid and element created is tracked in a list so OnLeaveView can detach
 * it and return it to the cache under its key. Taps on elements and on close are ignored while
 * UIAnimation is playing.
 */
using System;
using System.Collections.Generic;
using RED.Models;
using RED.Service;
using UnityEngine;
using UnityEngine.UI;

public class CollectionSubcategoryView : DefaultView
{
    /// <summary>
    /// This is the grid row width. Decoration and structure grids pad their cell count up to a
    /// multiple of it; character grids pad only up to at least this many cells.
    /// </summary>
    private const int HorizontalCellCount = 3;

    /// <summary>
    /// OnEnterView uses the first entry whose Category matches. If none matches, the header colors
    /// and title keep their previous values.
    /// </summary>
    public CollectionSubcategoryHeaderInfo[] CollectionSubcategoryHeaderInfo;

    // ==========Prefab=========
    public GameObject SubcategoryHeaderPrefab;
    public GameObject CategoryItemGridPrefab;

    // ==========Collection=========
    public GameObject CollectionCharacterElementPrefab;
    public GameObject CollectionDecorationElementPrefab;
    public GameObject CollectionStructureElementPrefab;

    // ==========GameObject==========
    public Image ImageHeader;
    public Text TextTitle;    
    public GameObject Content;
    public UIAnimation UIAnimation;

    // ==========List=========
    private List<SubcategoryHeader> _subcategoryHeaderList;
    private List<GridLayoutGroup> _categoryItemGridList;
    private List<CollectionElementView> _collectionElementList;

    // ==========Key==========
    private const string SubcategoryHeaderKey = "SubcategoryHeaderKey";
    private const string CategoryItemGridKey = "CategoryItemGrid";
    /// <summary>
    /// Callers put a Category under this key in the OnEnterView parameters. Unboxing anything else
    /// as Category throws.
    /// </summary>
    public const string CategoryKey = "CategoryKey";

    public override void Init()
    {
        base.Init();
    }

    public override void OnEnterView(Dictionary<string, object> param = null)
    {
        base.OnEnterView(param);
        // With no parameters or no category key, no sections are built, but the show animation
        // still plays.
        if (param != null)
        {
            if (param.ContainsKey(CategoryKey))
            {
                Category category = (Category)param[CategoryKey];
                foreach (var subcategoryHeaderInfo in CollectionSubcategoryHeaderInfo)
                {
                    if (subcategoryHeaderInfo.Category == category)
                    {
                        ImageHeader.color = subcategoryHeaderInfo.ColorHeaderBg;
                        TextTitle.color = subcategoryHeaderInfo.ColorTitle;
                        TextTitle.GetComponent<Outline>().effectColor = subcategoryHeaderInfo.ColorOutliner;
                        
                        // The title text is set only inside the matching entry, and only for these
                        // three categories.
                        switch (category)
                        {
                            case Category.Character:
                                TextTitle.text = UserDataService.GetTranslatedText("UI_CollectionCategory_Character");
                                break;
                            case Category.Decoration:
                                TextTitle.text = UserDataService.GetTranslatedText("UI_CollectionCategory_Decoration");
                                break;
                            case Category.Structure:
                                TextTitle.text = UserDataService.GetTranslatedText("UI_CollectionCategory_Structure");
                                break;
                        }
                        break;
                    }
                }

                // Sections appear in call order, because each one appends its header and then its
                // grid to Content.
                switch (category)
                {
                    case Category.Character:
                        CreateCharacterSlot((int)CharacterData.CharacterType.Normal);
                        CreateCharacterSlot((int)CharacterData.CharacterType.Travel);
                        CreateCharacterSlot((int)CharacterData.CharacterType.Spirit);
                        break;
                    case Category.Decoration:
                        CreateDecorationSlot(1);
                        CreateDecorationSlot(2);
                        CreateDecorationSlot(3);
                        break;
                    case Category.Structure:
                        CreateStructureSlot(true);
                        CreateStructureSlot(false);
                        break;
                }
            }
        }

        UIAnimation.PlayShowAnimation();
    }

    /// <summary>
    /// The lists are created lazily, so OnLeaveView can read them even if OnEnterView built
    /// nothing.
    /// </summary>
    private List<SubcategoryHeader> SubcategoryHeaderList
    {
        get
        {
            if (_subcategoryHeaderList == null)
            {
                _subcategoryHeaderList = new List<SubcategoryHeader>();
            }
            return _subcategoryHeaderList;
        }
    }

    private List<GridLayoutGroup> CategoryItemGridList
    {
        get
        {
            if (_categoryItemGridList == null)
            {
                _categoryItemGridList = new List<GridLayoutGroup>();
            }
            return _categoryItemGridList;
        }
    }

    private List<CollectionElementView> CollectionElementList
    {
        get
        {
            if (_collectionElementList == null)
            {
                _collectionElementList = new List<CollectionElementView>();
            }
            return _collectionElementList;
        }
    }

    // ==========Create=========

    private void CreateCharacterSlot(int characterType)
    {
        // Header and grid are parented with worldPositionStays false, so they keep their prefab
        // local layout under Content instead of their world position.
        SubcategoryHeader subcategoryHeader = GetSubcategoryHeader();
        subcategoryHeader.transform.SetParent(Content.transform, false);
        SubcategoryHeaderList.Add(subcategoryHeader);

        GridLayoutGroup grid = GetCategoryItemGrid();
        grid.cellSize = new Vector2(CollectionCharacterElementView.CellWidth, CollectionCharacterElementView.CellHeight);
        grid.transform.SetParent(Content.transform, false);
        CategoryItemGridList.Add(grid);

        ICharacterService service = UserDataService.GetCharacterService();
        List<int> characterIds = service.GetCharacterIdsByCharacterType(characterType);
        // Spirit maps to CharacterSpirit and Travel to CharacterTraveler. Any other type is
        // treated as plain Character.
        CollectionType collectionType = characterType == (int)CharacterData.CharacterType.Spirit ? CollectionType.CharacterSpirit : characterType == (int)CharacterData.CharacterType.Travel ? CollectionType.CharacterTraveler : CollectionType.Character;

        // There are always at least three cells. For example, 2 ids give 3 cells with one empty,
        // while 5 ids give 5 cells with no padding to 6.
        int cellCount = characterIds.Count > HorizontalCellCount ? characterIds.Count : HorizontalCellCount;
        int unlockedAmount = 0;
        for (int i = 0; i < cellCount; i++)
        {
            CollectionCharacterElementView view = GetCharacterElementView();
            // Cells beyond the id list are initialised with nulls and have no detail callback.
            if (characterIds.Count > i)
            {
                var data = service.GetCharacterData(characterIds[i]);
                view.Init(data, ViewManager.GetThumbnailAtlas(), ShowDetail);
                view.SetCollectionType(data.CollectionType);

                // Only owned entries count. The header then receives unlockedAmount over
                // cellCount, padding cells included; for example, 2 ids with 1 owned gives 1 and
                // 3.
                if (data != null && data.IsOwned)
                {
                    unlockedAmount++;
                }
            }
            else
            {
                view.Init(null, null, null);
            }
            // Empty cells are tracked too, so OnLeaveView returns them to the cache with the rest.
            CollectionElementList.Add(view);
            view.transform.SetParent(grid.transform, false);
        }

        subcategoryHeader.Init(collectionType, UserDataService, unlockedAmount, cellCount);
    }

    private void CreateDecorationSlot(int decorationType)
    {
        SubcategoryHeader subcategoryHeader = GetSubcategoryHeader();
        subcategoryHeader.transform.SetParent(Content.transform, false);
        SubcategoryHeaderList.Add(subcategoryHeader);

        GridLayoutGroup grid = GetCategoryItemGrid();
        grid.cellSize = new Vector2(CollectionDecorationElementView.CellWidth, CollectionDecorationElementView.CellHeight);
        grid.transform.SetParent(Content.transform, false);
        CategoryItemGridList.Add(grid);

        IDecorationService service = UserDataService.GetDecorationService();
        List<int> decorationIds = service.GetDecorationIdsByDecorationType(decorationType);
        CollectionType collectionType;
        // Types 1 and 2 map to carbon positive and carbon negative. Type 3 and any other number
        // fall through to DecorationOthers.
        switch (decorationType)
        {
            case 1:
                collectionType = CollectionType.DecorationCarbonPositive;
                break;
            case 2:
                collectionType = CollectionType.DecorationCarbonNegative;
                break;
            case 3:
            default:
                collectionType = CollectionType.DecorationOthers;
                break;
        }

        // This rounds up to a full row of three. For example, 7 ids give 7 + (3 - 1) % 3 = 9 and 6
        // give 6 + 3 % 3 = 6. With 0 ids there are no cells, though the header and an empty grid
        // are still added.
        int cellCount = decorationIds.Count + (HorizontalCellCount - decorationIds.Count % HorizontalCellCount) % HorizontalCellCount;
        int unlockedAmount = 0;
        for (int i = 0; i < cellCount; i++)
        {
            CollectionDecorationElementView view = GetDecorationElementView();
            if (decorationIds.Count > i)
            {
                var data = service.GetDecorationData(decorationIds[i]);
                view.SetCollectionType(data.CollectionType);
                view.Init(data, ViewManager.GetThumbnailAtlas(), ShowDetail, UserDataService.GetTranslationService());

                if (data != null && data.IsOwned)
                {
                    unlockedAmount++;
                }
            }
            else
            {
                view.Init(null, null, null, null);
            }
            CollectionElementList.Add(view);
            view.transform.SetParent(grid.transform, false);
        }

        subcategoryHeader.Init(collectionType, UserDataService, unlockedAmount, cellCount);
    }

    private void CreateStructureSlot(bool ecoFriendly)
    {
        SubcategoryHeader subcategoryHeader = GetSubcategoryHeader();
        subcategoryHeader.transform.SetParent(Content.transform, false);
        SubcategoryHeaderList.Add(subcategoryHeader);

        GridLayoutGroup grid = GetCategoryItemGrid();
        grid.cellSize = new Vector2(CollectionStructureElementView.CellWidth, CollectionStructureElementView.CellHeight);
        grid.transform.SetParent(Content.transform, false);
        CategoryItemGridList.Add(grid);

        IStructureService service = UserDataService.GetStructureService();
        // These are the ids of either the eco-friendly or the non-eco-friendly structures,
        // depending on the flag.
        List<int> structureIds = service.GetEcoFriendlyStructure(ecoFriendly);
        CollectionType collectionType = ecoFriendly ? CollectionType.StructureEcoFriendly : CollectionType.StructureEcoUnfriendly;

        int cellCount = structureIds.Count + (HorizontalCellCount - structureIds.Count % HorizontalCellCount) % HorizontalCellCount;
        int unlockedAmount = 0;
        for (int i = 0; i < cellCount; i++)
        {
            CollectionStructureElementView view = GetStructureElementView();
            if (structureIds.Count > i)
            {
                var data = service.GetStructureData(structureIds[i]);
                view.SetCollectionType(data.CollectionType);
                // Structure views get no translation service, unlike the decoration views above.
                view.Init(data, ViewManager.GetThumbnailAtlas(), ShowDetail, null);

                if (data != null && data.IsOwned)
                {
                    unlockedAmount++;
                }
            }
            else
            {
                view.Init(null, null, null, null);
            }
            CollectionElementList.Add(view);
            view.transform.SetParent(grid.transform, false);
        }

        subcategoryHeader.Init(collectionType, UserDataService, unlockedAmount, cellCount);
    }

    /// <summary>
    /// Each filled element calls this with its own id and collection type.
    /// </summary>
    private void ShowDetail(int collectionId, CollectionType type)
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonYes();
        ViewManager.GoToCollectionDetail(type, collectionId);
    }

    // ==========For Cache=========
    private CollectionCharacterElementView GetCharacterElementView()
    {
        // Each Get method follows the same pool pattern: reuse a cached object under the key if
        // one exists, otherwise instantiate the prefab. The component is read from the root of the
        // object.
        GameObject gameObject = CacheManager.GetGameObject(CollectionCharacterElementView.CacheKey);
        if (gameObject == null)
        {
            gameObject = Instantiate(CollectionCharacterElementPrefab);
        }
        return gameObject.GetComponent<CollectionCharacterElementView>();
    }

    private CollectionDecorationElementView GetDecorationElementView()
    {
        GameObject gameObject = CacheManager.GetGameObject(CollectionDecorationElementView.CacheKey);
        if (gameObject == null)
        {
            gameObject = Instantiate(CollectionDecorationElementPrefab);
        }
        return gameObject.GetComponent<CollectionDecorationElementView>();
    }

    private CollectionStructureElementView GetStructureElementView()
    {
        GameObject gameObject = CacheManager.GetGameObject(CollectionStructureElementView.CacheKey);
        if (gameObject == null)
        {
            gameObject = Instantiate(CollectionStructureElementPrefab);
        }
        return gameObject.GetComponent<CollectionStructureElementView>();
    }

    private SubcategoryHeader GetSubcategoryHeader()
    {
        GameObject gameObject = CacheManager.GetGameObject(SubcategoryHeaderKey);
        if (gameObject == null)
        {
            gameObject = Instantiate(SubcategoryHeaderPrefab);
        }
        return gameObject.GetComponent<SubcategoryHeader>();
    }

    private GridLayoutGroup GetCategoryItemGrid()
    {
        GameObject gameObject = CacheManager.GetGameObject(CategoryItemGridKey);
        if (gameObject == null)
        {
            gameObject = Instantiate(CategoryItemGridPrefab);
        }
        return gameObject.GetComponent<GridLayoutGroup>();
    }

    private void PutToCache(string key, GameObject obj)
    {
        // Null objects are skipped. Others are detached from Content before caching, so pooled
        // objects no longer sit in this view's layout.
        if (obj != null)
        {
            obj.transform.SetParent(null, false);
            CacheManager.CacheGameObject(key, obj);
        }
    }

    /// <summary>
    /// Headers, grids and elements go back to the cache in that order. Each list is cleared so the
    /// next OnEnterView starts empty and does not cache the same object twice.
    /// </summary>
    public override void OnLeaveView()
    {
        for (int i = 0; i < SubcategoryHeaderList.Count; i++)
        {
            PutToCache(SubcategoryHeaderKey, SubcategoryHeaderList[i].gameObject);
        }
        SubcategoryHeaderList.Clear();

        for (int i = 0; i < CategoryItemGridList.Count; i++)
        {
            PutToCache(CategoryItemGridKey, CategoryItemGridList[i].gameObject);
        }
        CategoryItemGridList.Clear();

        for (int i = 0; i < CollectionElementList.Count; i++)
        {
            // Each element supplies its own cache key, so it returns to the pool its Get method
            // reads from. Reset runs after it is cached.
            PutToCache(CollectionElementList[i].GetCacheKey(), CollectionElementList[i].gameObject);
            CollectionElementList[i].Reset();
        }
        CollectionElementList.Clear();

        base.OnLeaveView();
    }

    public void OnBtnCloseClick()
    {
        if (UIAnimation.IsPlaying)
        {
            return;
        }

        SoundManager.PlayButtonClose();
        ViewManager.GoToCollectionCategoryView();
    }

    /// <summary>
    /// This runs the base handling first, then the same close path as the button, including the
    /// animation guard.
    /// </summary>
    public override void Back()
    {
        base.Back();
        OnBtnCloseClick();
    }
}

/// <summary>
/// Styling for one category's header. Name is not read by the code here.
/// </summary>
[Serializable]
public class CollectionSubcategoryHeaderInfo
{
    public string Name;
    public Category Category;
    public Color ColorHeaderBg;
    public Color ColorTitle;
    public Color ColorOutliner;
}
