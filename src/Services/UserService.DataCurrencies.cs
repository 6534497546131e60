// UserService.DataCurrencies.cs

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using Melsatra;
using Melsatra.Data;

using SQLite4Unity3d;

using IXNETEC.Models;
using IXNETEC.Business;
using IXNETEC.Managers;

namespace IXNETEC.Services
{
	// Partial class
    public partial class UserService
    {
        #region Dependencies

        /// <summary>
        /// Resolved through SC on first access and cached in _UnitOfWork, so later reads reuse the
        /// same instance.
        /// </summary>
        protected IUnitOfWork UnitOfWork
		{
			get
			{
				if (_UnitOfWork == null)
					_UnitOfWork = SC.Resolve<IUnitOfWork>();

				return _UnitOfWork;
			}
		}

		/// <summary>
		/// Taken from the TTBSQLiteDatabaseService on first access and cached. If that service
		/// hands back null, the field stays null and each later read resolves again.
		/// </summary>
		protected SQLiteConnection Connection
		{
			get
			{
				if (_Connection == null)
					_Connection = SC.Resolve<TTBSQLiteDatabaseService>().Connection;

				return _Connection;
			}
		}

		protected SocialService SocialService
		{
			get
			{
				if (_SocialService == null)
					_SocialService = SC.Resolve<SocialService>();

				return _SocialService;
			}
		}

		protected StatisticsService StatisticsService
		{
			get
			{
				if (_StatisticsService == null)
					_StatisticsService = SC.Resolve<StatisticsService>();

				return _StatisticsService;
			}
		}

		protected SoundManager SoundManager
		{
			get
			{
				if (_SoundManager == null)
					_SoundManager = SC.Resolve<SoundManager>();

				return _SoundManager;
			}
		}

		#endregion

		#region Database

		/// <summary>
		/// Runs under _dbLock so it cannot interleave with CommitDatabase. It makes sure a
		/// transaction is open before the unit of work commits, but it never calls
		/// Connection.Commit itself, so that transaction stays open until CommitDatabase ends it.
		/// Afterwards it clears the pending flag and stamps the game time of this commit.
		/// </summary>
		public void CommitUnitOfWork() 
		{
			lock (_dbLock)
			{
				if (Connection != null && !Connection.IsInTransaction)
					Connection.BeginTransaction();

				UnitOfWork.Commit();
				_ShouldCommitUnitOfWork = false;
				LastCommitUnitOfWorkTime = GameTime.CurrentGameTime;
			}
		}

		/// <summary>
		/// Holds _dbLock for the whole commit. A transaction is opened first when none is open, so
		/// Commit always has one to end. The pending flag and timestamp are reset only after a
		/// successful commit. On an exception the error is logged and the connection rolled back,
		/// which leaves _ShouldCommitDatabase unchanged.
		/// </summary>
		public void CommitDatabase()
		{
			lock (_dbLock)
			{
				try
				{
					if (Connection != null)
					{
						if (!Connection.IsInTransaction)
							Connection.BeginTransaction();
						
						Connection.Commit();
					}

					_ShouldCommitDatabase = false;
					LastCommitDatabaseTime = GameTime.CurrentGameTime;
				}
				catch (Exception ex)
				{
					Debug.LogError("DB exception: " + ex.Message);
					Connection.Rollback();
				}
			}
		}

		#endregion

		#region Preload
		
		/// <summary>
		/// Cache for the reflected list; it is built once on first read and never rebuilt.
		/// </summary>
		private List<PropertyInfo> _PreloadPropertyList;
		
		public List<PropertyInfo> PreloadPropertyList
		{
			get
			{
				if (_PreloadPropertyList == null)
				{
					// Scans public instance and static properties and sorts them by name. It keeps
					// only those carrying PreloadAttribute, including inherited attribute
					// instances because of the true argument. The name sort fixes the load order,
					// so in this file UserData loads before UserStats.
					_PreloadPropertyList = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
						.OrderBy(x => x.Name)
						.Where(x => x.GetCustomAttributes(true).Any(attribute => attribute is PreloadAttribute))
						.ToList();
				}

				return _PreloadPropertyList;
			}
		}

		/// <summary>
		/// Coroutine that calls each preload property's getter, including a non-public getter, so
		/// its lazy load runs now rather than on first gameplay use. Progress is yielded before i
		/// is incremented. With 4 properties it yields 0, 0.25, 0.5 and 0.75, then 1.0 after the
		/// loop. With none it yields only 1.0.
		/// </summary>
		public IEnumerator PreloadAsync()
		{
			var i = 0;
			var total = PreloadPropertyList.Count;

			while (i < total)
			{
				var property = PreloadPropertyList[i];
				var getMethod = property.GetGetMethod(true);

				getMethod.Invoke(this, null);
				
				yield return (float) i / total;
				
				i++;
			}
			
			yield return 1.0f;
		}
		
		#endregion
		
		#region Statistics

		/// <summary>
		/// Lazily reads the first stored UserStats row. If the table is empty, it creates a zeroed
		/// row and inserts it, so later reads and UpdateStatsAction always have a persisted record.
		/// Counters not listed in the initializer keep their type defaults.
		/// </summary>
		[Preload]
		public UserStats UserStats
		{
			get
			{
				if (_UserStats == null)
				{
					_UserStats = UserStatsDao.GetAll().ToList().FirstOrDefault();

					if (_UserStats == null)
					{
						_UserStats = new UserStats
						{
							Tutorial = string.Empty,
							Retained = false,
							Paid = false,
							GemsBought = 0,
							MailWithoutVideoGems = 0,
							MailWithVideoGems = 0,
							InvestorGems = 0,
							AchievementGems = 0,
							DecorationCoinSpent = 0,
							DecorationGemSpent = 0,
							TraderCoinProfit = 0,
							TraderCoinLoss = 0,
							TraderUpgradeCoinsSpent = 0,
							InvestorSuccessCount = 0,
							InvestorFailCount = 0,
							BondSellCount = 0,
							ArtifactSellCount = 0,
							StockSellCount = 0,
							TraderCoinGetchaCount = 0,
							TraderGemGetchaCount = 0,
							TraderCoinDuplicateCount = 0,
							TraderGemDuplicateCount = 0,
							VideoViews = 0,
							NoPayLeaveCount = 0,
							RecoverGemCount = 0,
							RecommendTraderGemCount = 0
						};

						UserStatsDao.Create(_UserStats);
					}
				}

				return _UserStats;
			}
		}

		/// <summary>
		/// Under _statsLock, adds amount to the counter whose name matches action; the match is
		/// exact and case-sensitive. Most counters take amount cast to int. DecorationCoinSpent,
		/// TraderCoinProfit, TraderCoinLoss and TraderUpgradeCoinsSpent take the full long. An
		/// unknown action changes nothing, but the row is still saved.
		/// </summary>
		public void UpdateStatsAction(string action, long amount)
		{
			lock (_statsLock)
			{
				switch (action)
				{
					case ("GemsBought"):
						// The first gem purchase also marks the user as paying; the flag is never
						// cleared here.
						if (!UserStats.Paid)
							UserStats.Paid = true;
						UserStats.GemsBought += (int) amount;
						break;
					case ("MailWithVideoGems"):
						UserStats.MailWithVideoGems += (int) amount;
						break;
					case ("MailWithoutVideoGems"):
						UserStats.MailWithoutVideoGems += (int) amount;
						break;
					case ("InvestorGems"):
						UserStats.InvestorGems += (int) amount;
						break;
					case ("AchievementGems"):
						UserStats.AchievementGems += (int) amount;
						break;
					case ("MakeItRainGemSpent"):
						UserStats.MakeItRainGemSpent += (int) amount;
						break;
					case ("PowerOfHoldingGemSpent"):
						UserStats.PowerOfHoldingGemSpent += (int) amount;
						break;
					case ("SkillRefreshGemSpent"):
						UserStats.SkillRefreshGemSpent += (int) amount;
						break;
					case ("DecorationCoinSpent"):
						UserStats.DecorationCoinSpent += amount;
						break;
					case ("DecorationGemSpent"):
						UserStats.DecorationGemSpent += (int) amount;
						break;
					case ("TraderCoinProfit"):
						UserStats.TraderCoinProfit += amount;
						break;
					case ("TraderCoinLoss"):
						UserStats.TraderCoinLoss += amount;
						break;
					case ("TraderGemProfit"):
						UserStats.TraderGemProfit += (int) amount;
						break;
					case ("TraderGemLoss"):
						UserStats.TraderGemLoss += (int) amount;
						break;
					case ("TraderUpgradeCoinSpent"):
						UserStats.TraderUpgradeCoinsSpent += amount;
						break;
					case ("InvestorSuccessCount"):
						UserStats.InvestorSuccessCount += (int) amount;
						break;
					case ("InvestorFailCount"):
						UserStats.InvestorFailCount += (int) amount;
						break;
					case ("BondSellCount"):
						UserStats.BondSellCount += (int) amount;
						break;
					case ("ArtifactSellCount"):
						UserStats.ArtifactSellCount += (int) amount;
						break;
					case ("StockSellCount"):
						UserStats.StockSellCount += (int) amount;
						break;
					case ("TraderCoinGetchaCount"):
						UserStats.TraderCoinGetchaCount += (int) amount;
						break;
					case ("TraderGemGetchaCount"):
						UserStats.TraderGemGetchaCount += (int) amount;
						break;
					case ("TraderCoinDuplicateCount"):
						UserStats.TraderCoinDuplicateCount += (int) amount;
						break;
					case ("TraderGemDuplicateCount"):
						UserStats.TraderGemDuplicateCount += (int) amount;
						break;
					case ("VideoViews"):
						UserStats.VideoViews += (int) amount;
						break;
					case ("NoPayLeaveCount"):
						UserStats.NoPayLeaveCount += (int) amount;
						break;
					case ("RecoverGemCount"):
						UserStats.RecoverGemCount += (int) amount;
						break;
					case ("RecommendTraderGemCount"):
						UserStats.RecommendTraderGemCount += (int) amount;
						break;
				}
				
				UserStatsDao.Save(UserStats);
			}
		}

		#endregion
		
        #region UserData

		/// <summary>
		/// Lazily reads the first stored UserData row, or builds one from the initial and general
		/// configs and the current trader config, then inserts it. Inited starts false, which makes
		/// CheckFirstLaunch report a first launch until InitGame sets it.
		/// </summary>
		[Preload]
		public UserData UserData
		{
			get
			{
				if (_UserData == null)
				{
					_UserData = UserDataDao.GetAll().ToList().FirstOrDefault();

					if (_UserData == null)
					{
						_UserData = new UserData
						{
							UserCoin = InitialConfig.InitialCoin,
							UserGem = InitialConfig.InitialGem,
							UserLearning = InitialConfig.InitialLearning,
							Inited = false,
							GameTime = 0,
							BuyRecommendRemainTime = 0,
							SellRecommendRemainTime = 5,
							NewsRemainTime = GeneralConfig.NewsCooldownTime,
							TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime,
							AdsGemRemainTime = 240,
							BecomeTrillionaire = false
						};
						
						UserDataDao.Create(_UserData);
					}
				}

				return _UserData;
			}
		}

        /// <summary>
        /// Caches the first BuyRecommend and SellRecommend investments on UserData; either is null
        /// when none exists. It then draws a fresh learning-tap target.
        /// </summary>
        public void InitUserData()
        {
            UserData.BuyRecommendInvestment = UserTraderInvestmentList.FirstOrDefault(x => x.ActionType == "BuyRecommend");
            UserData.SellRecommendInvestment = UserTraderInvestmentList.FirstOrDefault(x => x.ActionType == "SellRecommend");
          
            ResetLearningTapCount();
        }

        /// <summary>
        /// Returns true while Inited is false. It does not set Inited itself, so each launch before
        /// InitGame restamps LaunchTime and SignOutTime and rewrites the default prefs. Once Inited
        /// is true, it returns false and may mark retention.
        /// </summary>
        public bool CheckFirstLaunch()
        {
            if (!UserData.Inited)
            {
                UserData.LaunchTime = DateTime.Now;
				UserData.SignOutTime = DateTime.Now;
                UserData.LaunchVersion = ApplicationDetails.CurrentDetails.ApplicationVersion;
                UserDataDao.Save(UserData);

				PlayerPrefs.SetFloat("music_volume", 1f);
				PlayerPrefs.SetFloat("sound_volume", 1f);
				PlayerPrefs.SetFloat("notification_enabled", 1f);
				PlayerPrefs.Save();

                return true;
            }
            else
            {
                // Retention needs 12 hours since LaunchTime. Launched at 09:00 and opened again at
                // 21:00 gives exactly 12.0 hours, which qualifies. It is set once and saved only
                // when it changes.
                if (DateTime.Now.Subtract(UserData.LaunchTime).TotalHours >= 12.0 && !UserStats.Retained)
                {
                    UserStats.Retained = true;
                    UserStatsDao.Save(UserStats);
				}
				
                return false;
            }
        }

        /// <summary>
        /// Saves the chosen character and name and sets Inited, so later CheckFirstLaunch calls
        /// return false. It equips default wear, then commits the database before logging, so the
        /// setup is written to disk in that one commit.
        /// </summary>
        public void InitGame(string playerName, int playerCharacterId)
        {
			UserPlayer.PlayerCharacterId = playerCharacterId;
			UserPlayerDao.Save(UserPlayer);

            UserData.PlayerName = playerName;
            UserData.Inited = true;
            UserDataDao.Save(UserData);
		
            InitDefaultWear(true);

            UserPlayer.TriggerEquip = true;
            
            CommitDatabase();
            StatisticsService.LogInitGame();
        }
				
		/// <summary>
		/// Stores the wall-clock sign-out time alongside the current game time.
		/// </summary>
		public void UpdateSignOutTime()
		{
			UserData.SignOutTime = DateTime.Now;
			UserData.GameTime = GameTime.CurrentGameTime;

			UserDataDao.Save(UserData);
		}

		/// <summary>
		/// Compares the balance for Coin, Gem or Learning. Any other string, including a different
		/// casing, returns false.
		/// </summary>
		public bool CanSpendCurrency(string currencyType, long amount) 
		{
			switch (currencyType)
			{
				case("Coin"):
					return UserData.UserCoin >= amount;
				case("Gem"):
					return UserData.UserGem >= amount;
				case("Learning"):
					return UserData.UserLearning >= amount;
				default:
					break;
			}

			return false;
		}

		/// <summary>
		/// Does no balance check, so callers pair it with CanSpendCurrency; a spend past the
		/// balance leaves it negative. Unknown currency types are ignored.
		/// </summary>
		public void SpendCurrency(string currencyType, long amount) 
		{
			switch (currencyType)
			{
				case("Coin"):
					SpendCoin(amount);
					break;
				case("Gem"):
					SpendGem(amount);
					break;
				case("Learning"):
					SpendLearning(amount);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Coin earned through this path never updates the tap event, because EarnCoin's flag keeps
		/// its default of false.
		/// </summary>
		public void EarnCurrency(string currencyType, long amount) 
		{
			switch (currencyType)
			{
				case("Coin"):
					EarnCoin(amount);
					break;
				case("Gem"):
					EarnGem(amount);
					break;
				case("Learning"):
					EarnLearning(amount);
					break;
				default:
					break;
			}
		}
		
		public bool CanSpendCoin(long amount)
		{
			return UserData.UserCoin >= amount;
		}
		
		/// <summary>
		/// Spend and earn methods share _currencyLock and save UserData on every change, so two
		/// updates to the same balance cannot interleave.
		/// </summary>
		public void SpendCoin(long amount)
		{
			lock (_currencyLock)
			{
				UserData.UserCoin -= amount;
				UserDataDao.Save(UserData);
			}
		}

		/// <summary>
		/// Besides the balance change, it adds to the tap event only when asked and the event is
		/// Active. It accumulates the amount toward the coin-collection achievement and copies the
		/// new balance into PlayerMaxCoin.
		/// </summary>
		public void EarnCoin(long amount, bool updateTapEvent = false)
		{
			lock (_currencyLock)
			{
				UserData.UserCoin += amount;
				UserDataDao.Save(UserData);

				if (updateTapEvent && UserTapEvent.ActionType == "Active")
					UpdateTapEventAmount(amount);

				_achievementCollectCoin += amount;
				PlayerMaxCoin = UserData.UserCoin;
			}
		}

		/// <summary>
		/// Pools coin into _massiveEarnCoinStack rather than the balance, and recomputes the
		/// division as the stack divided by 40, floored at 1. A stack of 1000 gives 25, and a stack
		/// of 30 gives 0, which is raised to 1.
		/// </summary>
		public void AddMassiveEarnCoin(long amount)
		{
			lock (_massiveEarnCoinLock)
			{
				_massiveEarnCoinStack += amount;
				_massiveEarnCoinDivision = Math.Max(1L, _massiveEarnCoinStack / 40L);
			}
		}

		public bool CanSpendGem(long amount)
		{
			return UserData.UserGem >= amount;
		}
		
		public void SpendGem(long amount)
		{
			lock (_currencyLock)
			{
				UserData.UserGem -= amount;
				UserDataDao.Save(UserData);
			}
		}

		public void EarnGem(long amount)
		{
			lock (_currencyLock)
			{
				UserData.UserGem += amount;
				UserDataDao.Save(UserData);
			}
		}
		
		public bool CanSpendLearning(long amount)
		{
			return UserData.UserLearning >= amount;
		}
		
		public void SpendLearning(long amount)
		{
			lock (_currencyLock)
			{
				UserData.UserLearning -= amount;
				UserDataDao.Save(UserData);
			}
		}

		public void EarnLearning(long amount)
		{
			lock (_currencyLock)
			{
				UserData.UserLearning += amount;
				UserDataDao.Save(UserData);
			}
		}
		
		/// <summary>
		/// Random.Range's integer upper bound is exclusive, so the +1 makes the maximum reachable.
		/// With a min of 5 and a max of 10 the target is 5 to 10. Nothing is saved here.
		/// </summary>
		public void ResetLearningTapCount()
		{
			UserData.CurrentLearningTapCount = 0;
			UserData.RewardLearningTapCount = UnityEngine.Random.Range(GeneralConfig.LearningTapCountMin, GeneralConfig.LearningTapCountMax + 1);
		}

		/// <summary>
		/// Counts taps only while the player is Idle. On reaching the target it draws a new target
		/// and triggers the learning pop. With skill 306 the trigger is the ceiling of 1 plus the
		/// skill amount, so an amount of 0.5 gives 2.
		/// </summary>
		public void UpdateLearningTapCount()
		{
			if (UserPlayer.ActionType != "Idle")
				return;

			UserData.CurrentLearningTapCount += 1;

			if (UserData.CurrentLearningTapCount >= UserData.RewardLearningTapCount)
			{
				ResetLearningTapCount();

				if (HasPlayerCustomSkill(306))
				{
					UserPlayer.TriggerPopLearning = (int)Math.Ceiling(1f + GetPlayerCustomSkillAmount(306, 0));
				}
				else
				{
					UserPlayer.TriggerPopLearning = 1;
				}
			}
		}

		/// <summary>
		/// Moves the offline vault into the massive-earn pool instead of straight into the balance.
		/// The vault is zeroed and saved only when it held coin.
		/// </summary>
		public void CollectOfflineVaultCoin()
		{
			if (UserData.OfflineVaultCoin > 0)
			{
				AddMassiveEarnCoin(UserData.OfflineVaultCoin);

				UserData.OfflineVaultCoin = 0;
				UserDataDao.Save(UserData);
			}
		}

        #endregion
    }
}
