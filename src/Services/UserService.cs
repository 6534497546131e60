/*
 * Declares the state that the rest of UserService works on: cached game-data lists, per-user
 * records, buff totals, lock objects, timers and configuration, grouped by feature. Only the
 * achievement section has logic here. AchievementList loads every achievement row the first time
 * it is read and keeps that list. UserAchievementList loads every user achievement row the first
 * time it is read and links each row to an Achievement through GetAchievement, so reading it also
 * forces AchievementList to load. GetAchievement and GetAchievementByTitle use the same lookup
 * rule: a match with a higher rating first, then an exact-rating match.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using IXNETEC.Business;
using IXNETEC.Models;
using System.Collections.ObjectModel;
using System.Reflection;
using SQLite4Unity3d;
using IXNETEC.Managers;
using UnityEngine;
using Translation = IXNETEC.Business.Translation;
using System.Collections;


namespace IXNETEC.Services
{
    public partial class UserService
    {
        #region private variable
        //Achievement
        private List<Achievement> _AchievementList;
        /// <summary>
        /// Filled only by the UserAchievementList getter, which also sets each entry's Achievement
        /// before returning the list.
        /// </summary>
        private List<UserAchievement> _UserAchievementList;
        private object _achievementLock = new object();

        [Preload]
        public List<Achievement> AchievementList
        {
            get
            {
                // Null is the only "not loaded" marker. If the DAO returns no rows, the cache
                // becomes an empty but non-null list and is never reloaded. Later reads return the
                // same list instance, so a caller that changes it changes the cache for every
                // other caller.
                if (_AchievementList == null)
                {
                    _AchievementList = AchievementDao.GetAll().ToList();
                }
                return _AchievementList;
            }
        }

        /// <summary>
        /// Prefers an achievement of the given type with a rating above the one passed in,
        /// otherwise the one at exactly that rating. Example with ratings 1, 2 and 3 for a type:
        /// rating 2 returns the rating-3 entry, and rating 3 returns the rating-3 entry itself.
        /// </summary>
        public Achievement GetAchievement(string achievementType, int rating)
        {
            // FirstOrDefault follows list order, which is the order the DAO returned the rows. If
            // several higher ratings exist, the first one in that order wins, which is not
            // necessarily the next rating up.
            Achievement achievement = AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Rating > rating);
            if (achievement != null)
            {
                return achievement;
            }
            else
            {
                // Reached only when nothing of this type rates higher. It returns null when there
                // is no exact match either, for example when only rating 1 exists and rating 2 is
                // asked for.
                return AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Rating == rating);
            }
        }

        /// <summary>
        /// Same two-step lookup as GetAchievement, but keyed by Title instead of AchievementType.
        /// It also reads AchievementList and so triggers the same lazy load.
        /// </summary>
        public Achievement GetAchievementByTitle(string title, int rating)
        {
            Achievement achievement = AchievementList.FirstOrDefault(x => x.Title == title && x.Rating > rating);
            if (achievement != null)
            {
                return achievement;
            }
            else
            {
                // Null when the title has neither a higher-rated nor an equal-rated entry,
                // including when the title is not in the list at all.
                return AchievementList.FirstOrDefault(x => x.Title == title && x.Rating == rating);
            }
        }

        [Preload]
        public List<UserAchievement> UserAchievementList
        {
            get
            {
                if (_UserAchievementList == null)
                {
                    // The user rows are loaded before any Achievement is resolved. The first
                    // GetAchievement call below then loads AchievementList if it is still null.
                    _UserAchievementList = UserAchievementDao.GetAll().ToList();
                    foreach (var userAchievement in _UserAchievementList)
                    {
                        // Each record is linked by its own type and rating. A record at rating 2
                        // points at a higher-rated achievement of that type when one exists,
                        // otherwise at its own rating. With no match at all, Achievement is set to
                        // null.
                        userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating) ;
                    }
                }
                return _UserAchievementList ;
            }
        }

        //BubbleText
        private List<BubbleText> _BubbleTextList;

        //Buff
        private float _giftBoxAddAmount = 0f, _coinTapAddAmount = 0f;
        /// <summary>
        /// These underscore-prefixed dictionaries have no initializer and start as null, unlike the
        /// same-named dictionaries without the underscore further down.
        /// </summary>
        private Dictionary<int, float> _earningAddAmount;
        private Dictionary<int, float> _groupEarningAddAmount;
        private Dictionary<int, float> _accuracyAddAmount;
        private Dictionary<int, float> _groupAccuracyAddAmount;
        private Dictionary<int, float> _learningAddAmount;
        private Dictionary<int, float> _tradingLearningAddAmount;
        private Dictionary<int, float> _groupTradingLearningAddAmount;
        private float _offlineVaultAddAmount = 0f;
        private int _tapEventCooldownReduceAmount = 0, _tapEventDurationAddAmount = 0;
        private float _grpPoliceBribeChanceAmount = 0f, _traderChanceAddAmount = 0f;
        private float _grpFrenzyChanceAddAmount = 0f, _grpTraderJailTimeReduce = 0f, _playerSkillTimeReduceAmount = 0f;

        /// <summary>
        /// Second set of buff values without the underscore prefix. The scalar fields start at
        /// their default of zero, and the dictionaries declared next are created empty when the
        /// instance is built.
        /// </summary>
        private float giftBoxAddAmount, coinTapAddAmount, offlineVaultAddAmount;
        private int tapEventCooldownReduceAmount, tapEventDurationAddAmount;
        private float grpPoliceBribeChanceAmount, traderChanceAddAmount, grpFrenzyChanceAddAmount, grpTraderJailTimeReduce, playerSkillTimeReduceAmount;
        /// <summary>
        /// All seven dictionaries map an int key to a float value and exist from construction, so
        /// they can be read or added to without a null check.
        /// </summary>
        private Dictionary<int, float> earningAddAmount = new Dictionary<int, float>(), groupEarningAddAmount = new Dictionary<int, float>(),
            accuracyAddAmount = new Dictionary<int, float>(), groupAccuracyAddAmount = new Dictionary<int, float>(),
        learningAddAmount = new Dictionary<int, float>(), tradingLearningAddAmount = new Dictionary<int, float>(),
            groupTradingLearningAddAmount = new Dictionary<int, float>();

        private object _buffLock = new object();
        private int BUFF_COUNT = 5;
        private List<UserBuff> _UserBuffList;

        //Decoration
        private List<Decoration> _DecorationList;

        Dictionary<int, int> _decorationThemeItemCountDictionary;

        private List<UserDecoration> _UserDecorationList;
        private List<UserDecorationType> _UserDecorationTypeList;

        private Dictionary<int, SkillData> _decorateSkillIdDictionary;

        //PlayerInvestment
        private List<PlayerInvestment> _PlayerInvestmentList;
        private object _playerInvestmentLock = new object();
        private List<UserPlayerInvestment> _UserPlayerInvestmentList;

        private ObservableCollection<UserPlayerInvestment> _OwnedPlayerInvestmentList;

        private List<PlayerInvestmentPattern> _PlayerInvestmentPatternList;
        private List<UserInvestmentRecord> _UserInvestmentRecordList;

        //TraderInvestment
        private List<TraderInvestmentConfig> _TraderInvestmentConfigList;
        private List<TraderInvestment> _TraderInvestmentList;
        private List<UserTraderInvestment> _UserTraderInvestmentList;
        private object _traderInvestmentLock = new object();

        private int _initTime;
        private bool _adsEnabled = true;

        //Mail
        private List<Mail> _MailList;
        private object _mailLock = new object();
        UserMail _UserMail;

        //News
        private List<News> _NewsList;
        private List<NewsConfig> _NewsConfigList;
        private List<UserNewsRecord> _UserNewsRecordList;
        /// <summary>
        /// Public and created empty with the instance, so other classes can enqueue and dequeue
        /// records directly.
        /// </summary>
        public Queue<UserNewsRecord> NewsRecordQueue = new Queue<UserNewsRecord>();
        public const int NEWS_RECORD_COUNT = 10;

        //TapEvent
        private List<TapEvent> _TapEventList;
        private object _tapEventLock = new object();
        UserTapEvent _UserTapEvent;

        //Npc
        private object _npcLock = new object();
        private UserDecorationTrader _UserDecorationTrader;
        private UserRecommendTrader _UserRecommendTrader;
        private List<PoliceConfig> _PoliceConfigList;
        private UserPolice _UserPolice;

        private List<NpcText> _NpcTextList;
        #endregion

        #region NpcCustom

        private Dictionary<int, PlayerCustom> _playerCustomDictionary;
        /// <summary>
        /// One declaration gives two fields of the same nested shape: a string key to a second
        /// string key to a list of int ids.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<int>>>
            _playerCustomTypeToGenderDictionary, _defaultPlayerCustom;

        private Dictionary<string, Queue<int>> _unlockMaxCoinPlayerCustom;
        private Dictionary<string, Dictionary<string, int>> _unlockAchievementPlayerCustomDictionary;

        private string _playerGender;

        private const int DefaultPlayerCustomIdBelow = 100;
        private const string LANGUAGE_SETTING = "language_setting";

        /// <summary>
        /// Maps a string key to an int value; starts as null, like the other dictionaries in this
        /// region.
        /// </summary>
        private Dictionary<string, int> _wearedDictionary;
        private Dictionary<int, SkillData> _wearContainSkillIdSet;

        #endregion

        #region Skill

        private List<Skill> _SkillList;
        private List<SkillUpgrade> _SkillUpgradeList;
        private List<UserSkill> _UserSkillList;

        private List<UserSkill> _PlayerSkillList;

        public UserSkill CoinTap, StockTradingLicense, ArtifactTradingLicense, BondTradingLicense,
            KatchingMoment, AutomatedTrading, MajorTrade, MotivationalSpeech;

        #endregion

        #region Trader

        private List<TraderSkill> _TraderSkillList;

        private int _currentCoinTap, _currentCoinHold;

        private List<StoreProduct> _StoreProductList;
        private List<StoreProductBundle> _StoreProductBundleList;
        private List<UserStoreProductBundle> _UserStoreProductBundleList;

        private List<TraderConfig> _TraderConfigList;
        private List<TraderGetchaConfig> _TraderGetchaConfigList;

        private List<Trader> _TraderList;
        private List<TraderUpgrade> _TraderUpgradeList;

        private ObservableCollection<UserTrader> _UserTraderList;
        private List<UserTrader> _ActiveUserTraderList;

        private bool _TraderNeverSleep;

        private List<TraderGetcha> _TraderGetchaList;
        private List<TraderDialog> _TraderDialogList;

        private List<UserTraderSpot> _UserTraderSpotList;

        #endregion

        #region Translation

        private Dictionary<string, Translation> _translationDictionary;
        /// <summary>
        /// The current language starts as zhtw until something assigns another value.
        /// </summary>
        private Translation.Language _currentLang = Translation.Language.zhtw;
        private bool _enableNews;
        private bool _enableMail;
        private bool _enableNpc;
        private bool _enableTapEvent;
        private bool _enableTraderRecommend;
        private bool _enablePolice;

        #endregion

        #region Tutorial

        private Dictionary<string, UserTutorial> _UserTutorialDictionary;
        private object _tutorialLock = new object();

        #endregion

        #region GameProgress

        private object gameProgressLock = new object();
        /// <summary>
        /// Public float timestamps that all start at 0f, so other classes can read and set them
        /// directly.
        /// </summary>
        public float LastCommitUnitOfWorkTime = 0f,
            LastCommitDatabaseTime = 0f,
            LastGCCollectTime = 0f,
            LastSendStatsTime = 0f,
            LastCommitToLeaderboard = 0f;

        /// <summary>
        /// Starts at 0L and is public like the timestamps above it.
        /// </summary>
        public long LastLeaderboardCoin = 0L;

        private bool _ShouldCommitUnitOfWork, _ShouldCommitDatabase, _ShouldGCCollect,
            _ShouldSendStats, _ShouldTopoSort;
        private int _massiveCount, _tapCountPerSecond;

        private object _traderSleepLock = new object();
        private int _lastBuyRecommendTraderId;

        private IUnitOfWork _UnitOfWork;
        private SQLiteConnection _Connection;

        private SocialService _SocialService;
        private StatisticsService _StatisticsService;

        private SoundManager _SoundManager;

        private object _dbLock = new object();
        #endregion

        #region UserStats
        UserStats _UserStats;
        private object _statsLock = new object();
        #endregion

        #region UserData
        UserData _UserData;
        private object _currencyLock = new object();
        private long _achievementCollectCoin;
        private bool _checkUnlockPlayerCustomByMaxCoin;

        private float _lastMassiveEarnCoinUpdateTime;
        private long _massiveEarnCoinDivision, _massiveEarnCoinStack;
        /// <summary>
        /// Static, so this one lock object is shared by every UserService instance, unlike the
        /// other lock objects here, which belong to a single instance.
        /// </summary>
        private static object _massiveEarnCoinLock = new object();
        #endregion

        #region UserPlayer
        UserPlayer _UserPlayer;
        object _playerLock = new object();
        bool _fingerDown;
        #endregion

        #region Config

        GeneralConfig _GeneralConfig;
        InitialConfig _InitialConfig;
        /// <summary>
        /// Starts at -1 rather than 0, while _playerMaxCoinUpdated starts false.
        /// </summary>
        long _playerMaxCoin = -1;
        bool _playerMaxCoinUpdated;
        /// <summary>
        /// String keys held as constants so every place that uses them spells the key the same way.
        /// </summary>
        private const string PlayerMaxCoinKey = "player_max_coin";
        private const string HasCheatedKey = "has_cheated";

        #endregion
    }
}
