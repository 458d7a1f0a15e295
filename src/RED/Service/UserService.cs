/*
 * Holds the shared state of one service object that implements many game interfaces at once, among
 * them carbon, characters, climate, decisions, decorations, gacha, in-app purchases, map, news,
 * population, saving, social, stats, structures and translation. Each interface's fields sit in a
 * region named after it, so all of these features read and write fields on the same instance. Most
 * lookup data is stored in dictionaries keyed by numeric or string ids, and several of them have a
 * separate key array declared beside them. The save region defines short string keys and collects
 * sixteen of them in AllGameStateJsonKeys.
 */
using RED.Models;
using System.Collections.Generic;
using Melsatra.Data;
using System.ComponentModel;
using Melsatra.TapjoyService;

namespace RED.Service
{
    public partial class UserService : IUserDataService, IGameStateService, ISaveService, IMapService, IStructureService,
                               ICheatService, IPopulationService, IStatService, ISocialService, ITutorialService, 
                               IIapService, IClimateService, ICarbonService, IDecorationService, ITranslationService, 
                               INewsService, IDateTimeService, IDecisionManager, ICharacterService, IGachaService, IDebugManager,
                               IIapDataService, INotifyPropertyChanged, IRewardService
    {
        #region ICarbonService

        #region Variables

        /// <summary>
        /// Each _deathRateCarbon...ConfigDictionary is paired with the ...RangeList array declared
        /// after it. The dictionaries start empty, but the arrays are null until something assigns
        /// them.
        /// </summary>
        private Dictionary<long, CarbonConfig> _deathRateCarbonPosConfigDictionary = new Dictionary<long, CarbonConfig>();
        private long[] _deathRateCarbonPosRangeList;
        private Dictionary<long, CarbonConfig> _deathRateCarbonNegConfigDictionary = new Dictionary<long, CarbonConfig>();
        private long[] _deathRateCarbonNegRangeList;

        /// <summary>
        /// Returns this same instance typed as ICarbonService, so callers get the carbon view
        /// without a cast and no new object is created.
        /// </summary>
        public ICarbonService CarbonService => this;

        #endregion //Variables
        #endregion //ICarbonService

        #region ICharacterService

        #region Variables

        /// <summary>
        /// The field is public and readonly, which stops the array reference from being replaced
        /// but does not stop any caller from changing its three elements.
        /// </summary>
        public readonly int[] StartingCharacterIds = new int[]
        {
            101, //standard citizen
            201, //standard capitalist
            301, //standard scientist
        };

        /// <summary>
        /// These per-character maps start empty. _characterTypeToCharacterIdList has no
        /// initializer, so it stays null until it is assigned.
        /// </summary>
        private Dictionary<int, CharacterType> _characterTypeDictionary = new Dictionary<int, CharacterType>();
        private Dictionary<int, Character> _characterDictionary = new Dictionary<int, Character>();
        public Dictionary<int, List<int>> _characterHappinessKeyList = new Dictionary<int, List<int>>();
        private Dictionary<int, UserMapCharacter> _userMapCharacterDictionary = new Dictionary<int, UserMapCharacter>();
        /// <summary>
        /// There is one CharacterSelected field for each of the three character kinds, and each is
        /// null until it is set.
        /// </summary>
        private CharacterSelected _citizenSelectedSource;
        private CharacterSelected _scientistSelectedSource;
        private CharacterSelected _capitalistSelectedSource;

        private Dictionary<int, UserCharacter> _userCharacterDictionary = new Dictionary<int, UserCharacter>();
        private Dictionary<int, List<int>> _characterTypeToCharacterIdList;

        #endregion //Variables
        #endregion //ICharacterService

        #region IClimateService

        #region Variables

        /// <summary>
        /// _currentClimateDisplay and _climateDisplayKeys have no initializer. The dictionary maps
        /// a long key to a list, so one key can hold several ClimateDisplay entries.
        /// </summary>
        private ClimateDisplay _currentClimateDisplay;
        private Dictionary<long, List<ClimateDisplay>> _climateDisplayDictionary = new Dictionary<long, List<ClimateDisplay>>();
        private long[] _climateDisplayKeys;

        #endregion //Variables
        #endregion //IClimateService

        #region ICheatService

        #region Variables

        /// <summary>
        /// MIN_EFFECT_LEVEL and MAX_EFFECT_LEVEL give an effect-level range of 1 to 3 for the cheat
        /// service and the decision effect levels.
        /// </summary>
        const int MIN_EFFECT_LEVEL = 1;
        const int MAX_EFFECT_LEVEL = 3;

        #endregion //Variables
        #endregion //ICheatService

        #region IDateTimeService

        #region Variables

        /// <summary>
        /// The database service is not created here and stays null until it is assigned.
        /// </summary>
        private ISQLiteDatabaseService _isqliteDBService;

        #endregion //Variables
        #endregion //IDateTimeService

        #region IDecisionService

        #region Variables

        /// <summary>
        /// The decision, outcome, effect-level, variance and chance tables below start as empty
        /// dictionaries. The two user-decision maps and _currentDecisionData start null.
        /// </summary>
        private Dictionary<int, Decision> _decisionDictionary = new Dictionary<int, Decision>();
        private Dictionary<int, List<DecisionOutcome>> _decisionOutcomeDictionary = new Dictionary<int, List<DecisionOutcome>>();
        private Dictionary<int, DecisionEffectLevelConfig> _decisionEffectLevelConfigDictionary = new Dictionary<int, DecisionEffectLevelConfig>();
        /// <summary>
        /// This is a two-level lookup: an int key selects an inner dictionary, whose string key in
        /// turn selects a list of variance configs.
        /// </summary>
        private Dictionary<int, Dictionary<string, List<DecisionVarianceConfig>>> _decisionVarianceConfigDictionary 
            = new Dictionary<int, Dictionary<string, List<DecisionVarianceConfig>>>();
        private Dictionary<int, List<DecisionChanceConfigNew>> _decisionChanceConfigDictionary = new Dictionary<int, List<DecisionChanceConfigNew>>();
        /// <summary>
        /// Unlike the config tables above, these two user-decision maps have no initializer, so
        /// code that reads them needs them to have been assigned first.
        /// </summary>
        private Dictionary<int, UserDecision> _userDecisionDictionary;
        private Dictionary<int, List<UserDecision>> _userDecisionGroupDictionary;
        private DecisionData _currentDecisionData;

        #endregion //Variables
        #endregion //IDecisionService

        #region IDecoService

        #region Variables

        /// <summary>
        /// All the decoration fields start at their defaults: null for references, and 0 for
        /// _selectedFloorDecoId until a value is stored.
        /// </summary>
        private Dictionary<int, Decoration> _decorationDictionary;
        private Dictionary<int, UserDecoration> _userDecorationDictionary;
        private UserMapDecoration _userMapPet;
        private UserMapDecoration _userMapDecoPiece;
        private int _selectedFloorDecoId;
        private DecorationSelected _petSelectedSource;
        private DecorationSelected _decorationSelectedSource;
        private Dictionary<int, List<int>> _decorationTypeToDecorationIdsDictionary;

        #endregion //Variables
        #endregion //IDecoService

        #region IGachaService

        #region Variables

        /// <summary>
        /// Gacha containers are keyed by string and start empty, while _gachaSequenceList stays
        /// null until it is assigned.
        /// </summary>
        private Dictionary<string, GachaConfigContainer> _gachaConfigContainerDictionary = new Dictionary<string, GachaConfigContainer>();
        private List<GachaSequnce> _gachaSequenceList;

        #endregion //Variables
        #endregion //IGachaService

        #region IGameStateService

        #region Variables

        /// <summary>
        /// These trigger values hold no value at start: the long triggers are 0 and the bool
        /// triggers are false.
        /// </summary>
        private long _triggerOverPopDeductionEffect;
        private long _triggerCarbonGrowthDeductionEffect;
        private long _triggerPetFartCarbon;
        private long _triggerPetEmitTreasury;
        private long _triggerDecoEmitTreasury;
        private long _triggerDecoEmitCarbon;
        private bool _triggerPopulationCap;
        private bool _triggerBuildPanel;

        /// <summary>
        /// There is one penalty trigger for each of the three character kinds, and each starts at
        /// 0.
        /// </summary>
        private long _triggerScientistPenalty;
        private long _triggerCitizenPenalty;
        private long _triggerCapitalistPenalty;

        #endregion //Variables
        #endregion //IGameStateService

        #region IIapService and IIapDataService

        #region Variables

        /// <summary>
        /// The store catalogue starts as an empty dictionary, while the per-user store map is
        /// explicitly null.
        /// </summary>
        private Dictionary<int, IapStore> _iapStoreDictionary = new Dictionary<int, IapStore>();
        private Dictionary<int, UserIapStore> _userIapStoreDictionary = null;

        #endregion //Variables
        #endregion //IIapService

        #region IMapService

        #region Variables

        /// <summary>
        /// Because this is a public const, its value of 16 is built into any assembly that reads
        /// it. Changing it therefore requires those assemblies to be rebuilt.
        /// </summary>
        public const int MAX_STRUCTURE_COUNT = 16;

        /// <summary>
        /// These string keys name the map values that are kept next to _mapPropLayoutId,
        /// _structureCount and _buildSurplus.
        /// </summary>
        private const string MapPropLayoutIdKey = "map_prop_layout_id";
        private const string StructureCountKey = "structure_count";
        private const string BuildingSurplusKey = "surplus";

        /// <summary>
        /// _cityDisplayDictionary and _populationRangesArray have no initializer, but the
        /// population-cap map starts empty.
        /// </summary>
        private Dictionary<long, CityDisplay> _cityDisplayDictionary;

        private long[] _populationRangesArray;

        private Dictionary<int, long> _populationCapDictionary = new Dictionary<int, long>();

        /// <summary>
        /// The regular change log and the high-score change log are separate lists, and both start
        /// empty.
        /// </summary>
        private List<UserMapChangeLog> _userMapChangeLog = new List<UserMapChangeLog>();
        private List<UserMapChangeLog> _highScoreUserMapChangeLog = new List<UserMapChangeLog>();

        /// <summary>
        /// The regular grid objects and the high-score grid objects are kept in two separate
        /// dictionaries, both null until assigned.
        /// </summary>
        private Dictionary<int, UserMapObject> _userMapGridObjects;
        private Dictionary<int, UserMapObject> _highScoreUserMapGridObjects;

        /// <summary>
        /// _userMapGrid is a two-dimensional int array that is null until it is assigned. The three
        /// int fields after it start at 0.
        /// </summary>
        private int[,] _userMapGrid;
        private int _mapPropLayoutId;
        private int _buildSurplus;
        private int _structureCount;

        private const int MAP_LOG_LIMIT = 100;

        /// <summary>
        /// This key string is declared next to the map constants and is kept separate from the
        /// save-region keys.
        /// </summary>
        private const string UserMapObjectsKey = "user_map_object_list";

        #endregion //Variables
        #endregion //IMapService

        #region INewsService

        #region Variables

        /// <summary>
        /// NEWS_RECORD_COUNT is a public const set to 10, so its value is built into any assembly
        /// that reads it.
        /// </summary>
        public const int NEWS_RECORD_COUNT = 10;

        private Dictionary<string, List<News>> _newsDictionary = new Dictionary<string, List<News>>();
        private UserNews _currentNewsRecord;

        /// <summary>
        /// Both collections are public and start null. StructureNewsRecordQueue is a Stack, so
        /// despite its name it gives back the most recently pushed record first.
        /// </summary>
        public Queue<UserNews> NewsRecordQueue;
        public Stack<UserNews> StructureNewsRecordQueue;

        /// <summary>
        /// Headlines are stored both by string key here and in arrival order in the queue below.
        /// Both start null.
        /// </summary>
        private Dictionary<string, UserNewsHeadline> _userNewsHeadlineDictionary;

        private Queue<UserNewsHeadline> _userNewsHeadlineQueue; //records last 10 news headlines

        private string _triggerNewsHeadlineUpdate = "";

        #endregion //Variables
        #endregion //INewsService

        #region IPopulationService

        #region Variables

        /// <summary>
        /// Props and map prop layouts start as empty dictionaries. Each layout id maps to a list of
        /// MapPropLayout entries, and the key array next to them is null until set.
        /// </summary>
        private Dictionary<int, Prop> _propDictionary = new Dictionary<int, Prop>();
        private Dictionary<int, List<MapPropLayout>> _mapPropLayoutDictionary = new Dictionary<int, List<MapPropLayout>>();
        private int[] _mapPropLayoutDictionaryKeys;

        /// <summary>
        /// The reward dictionary is explicitly null and is paired with its own long key array.
        /// _nextRewardTargetPopulation starts at 0.
        /// </summary>
        private Dictionary<long, Reward> _rewardDictionary = null;
        private long[] _rewardRangeList;

        private long _nextRewardTargetPopulation;

        #endregion //Variables
        #endregion //IPopulationService

        #region ISaveService

        #region Variables

        /// <summary>
        /// _triggerResume starts false.
        /// </summary>
        private bool _triggerResume;

        /// <summary>
        /// The backup keys keep the normal map and the high-score map under two separate names.
        /// </summary>
        private const string BackupMapJsonKey = "BackupMapJson";
        private const string BackupHighScoreMapJsonKey = "BackupHighScoreMapJson";

        /// <summary>
        /// These keys name the JSON blobs for city, character and game state. The HasGameBackup and
        /// version keys after them are separate flags.
        /// </summary>
        private const string CityStateJsonKey = "CityStateJson";
        private const string CharacterStateJsonKey = "CharacterStateJson";
        private const string GameStateJsonKey = "GameStateJson";

        private const string HasGameBackupKey = "HasGameBackup";
        private const string GameBackupVersionKey = "GameBackupVersion";

        /// <summary>
        /// These keys are deliberately short strings. Each one must stay unique, because two keys
        /// with the same text would address the same stored value.
        /// </summary>
        private const string CanPlayVideoInTipKey = "ctv";
        private const string CanPlayVideoInBuildKey = "cbv";
        private const string CanPlayVideoInDecisionKey = "cdv";
        private const string CanPlayVideoInCarbonKey = "ccv";
        private const string CanPlayVideoInLoseKey = "clv";

        private const string UserDecisionIdsListKey = "udidl";
        private const string UserDecisionAnswersListKey = "udansl";
        private const string IsEmergencyStateKey = "es";
        private const string NextRewardTargetPopulationKey = "nrtp";
        private const string NextStructureRarityListKey = "nsrl";
        private const string NextEcoCandidateIdKey = "nesid";
        private const string NextNonEcoCandidateIdKey = "nnesid";
        private const string NextEcoCandidateCostKey = "nescst";
        private const string UserMapStructureIdsListKey = "umsidl";
        private const string UserMapStructureBuildCountListKey = "umsbcl";
        private const string DecisionDataKey = "ddata";
        private const string TriggerBuildPanelKey = "tbpk";

        /// <summary>
        /// This array lists sixteen of the short keys, one entry per constant. Any code that walks
        /// all game-state keys can reach only the constants named here.
        /// </summary>
        private readonly string[] AllGameStateJsonKeys = new string[]
        {
            CanPlayVideoInTipKey,
            CanPlayVideoInBuildKey,
            CanPlayVideoInDecisionKey,
            CanPlayVideoInCarbonKey,
            CanPlayVideoInLoseKey,
            UserDecisionIdsListKey,
            UserDecisionAnswersListKey,
            IsEmergencyStateKey,
            NextRewardTargetPopulationKey,
            NextStructureRarityListKey,
            NextEcoCandidateIdKey,
            NextNonEcoCandidateIdKey,
            NextEcoCandidateCostKey,
            UserMapStructureIdsListKey,
            UserMapStructureBuildCountListKey,
            TriggerBuildPanelKey
        };

        #endregion //Variables
        #endregion //ISaveService

        #region ISocialService

        #region Variables

        /// <summary>
        /// _submitAchievementRecord and _tapjoyService are null until they are assigned. The
        /// achievement map and the id list start empty.
        /// </summary>
        private SubmitAchievementRecord _submitAchievementRecord;

        private Dictionary<int, AchievementContainer> _achievementDictionary = new Dictionary<int, AchievementContainer>();
        private List<string> _socialAchievementIdList = new List<string>(); //Hard Code Ids matching the social achievement panel

        private ITapjoyService _tapjoyService;

        #endregion //Variables
        #endregion //ISocialService

        #region IStatService

        #region Variables

        /// <summary>
        /// The user stats are explicitly null until they are loaded or assigned.
        /// </summary>
        private UserStat _userStat = null;

        #endregion //Variables
        #endregion //IStatService

        #region IStructureService

        #region Variables

        /// <summary>
        /// The structure and user-structure dictionaries start null, while the map structure list
        /// starts empty.
        /// </summary>
        private Dictionary<int, Structure> _structureDictionary;
        private Dictionary<int, UserStructure> _userStructureDictionary;
        private List<UserMapStructure> _userMapStructureList = new List<UserMapStructure>();

        /// <summary>
        /// The eco and non-eco candidates are null until set. The rarity list starts empty.
        /// </summary>
        private UserBuildCandidate _nextEcoCandidate;
        private UserBuildCandidate _nextNonEcoCandidate;
        private List<string> _nextStructureRarityList = new List<string>();

        /// <summary>
        /// Because the keys are bool, this dictionary can hold at most two lists, one for true and
        /// one for false. It is explicitly null at start.
        /// </summary>
        private Dictionary<bool, List<int>> _ecoStructureIdsDictionary = null;

        #endregion //Variables
        #endregion //IStructureService

        #region ITranslationService

        #region Variables

        /// <summary>
        /// The tier config list and the tier unlock dictionary have no initializer.
        /// </summary>
        private List<TierConfig> _tierConfigList;
        private Dictionary<int, TierUnlockConfig> _tierUnlockConfigDictionary;

        /// <summary>
        /// The translation table starts empty and _isInitedTranslation starts false. _language
        /// begins as "ENG" until it is changed.
        /// </summary>
        private Dictionary<string, List<string>> _translationDictionary = new Dictionary<string, List<string>>();
        private bool _isInitedTranslation = false;

        private string _language = "ENG";

        #endregion //Variables
        #endregion //ITranslationService

        #region ITutorialService

        #region Variables

        #endregion //Variables
        #endregion //ITutorialService

        #region IUserDataService

        #region Variables

        /// <summary>
        /// TUTORIAL_GROUP_ID is a private const set to 1 and sits next to the user data field,
        /// which is null until assigned.
        /// </summary>
        private const int TUTORIAL_GROUP_ID = 1;
        private UserData _userData;

        #endregion //Variables
        #endregion //IUserDataService

        #region ICarbonService

        #region Methods
        #endregion //Methods
        #endregion //ICarbonService

        #region ICharacterService

        #region Methods
        #endregion //Methods
        #endregion //ICharacterService

        #region IClimateService

        #region Methods
        #endregion //Methods
        #endregion //IClimateService

        #region ICheatService

        #region Methods
        #endregion //Methods
        #endregion //ICheatService

        #region IDateTimeService

        #region Methods
        #endregion //Methods
        #endregion //IDateTimeService

        #region IDecisionManager

        #region Methods
        #endregion //Methods
        #endregion //IDecisionManager

        #region IDecoService

        #region Methods
        #endregion //Methods
        #endregion //IDecoService

        #region IGachaService

        #region Methods
        #endregion //Methods
        #endregion //IGachaService

        #region IGameStateService

        #region Methods
        #endregion //Methods
        #endregion //IGameStateService

        #region IIapService and IIapDataService

        #region Methods
        #endregion //Methods
        #endregion //IIapService and IIapDataService

        #region IMapService

        #region Methods
        #endregion //Methods
        #endregion //IMapService

        #region INewsService

        #region Methods
        #endregion //Methods
        #endregion //INewsService

        #region IPopulationService

        #region Methods
        #endregion //Methods
        #endregion //IPopulationService

        #region ISaveService

        /// <summary>
        /// This instance array holds five headline type strings, declared inside the save region.
        /// Each entry must stay spelled exactly as written, because any lookup against it compares
        /// the exact text.
        /// </summary>
        private readonly string[] AllNewsHeadlineTypes = new string[]
        {
            "Population",
            "Overpopulation",
            "BuildingCost",
            "CarbonLevel",
            "Generic"
        };

        #region Methods
        #endregion //Methods
        #endregion //ISaveService

        #region ISocialService

        #region Methods


        #endregion //Methods
        #endregion //ISocialService

        #region IStatService

        #region Methods
        #endregion //Methods
        #endregion //IStatService

        #region IStructureService

        #region Methods
        #endregion //Methods
        #endregion //IStructureService

        #region ITranslationService

        #region Methods
        #endregion //Methods
        #endregion //ITranslationService

        #region IUserDataService
        #region Methods
        #endregion //Methods
        #endregion //IUserDataService
    }
}
