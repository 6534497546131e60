/*
 * Runs the lifecycle of a player's traders: placing them in numbered spots, dismissing them,
 * jailing and rescuing them, and stepping each one through an idle, sleep, frenzy and stop cycle
 * driven by countdown timers. Hiring spends currency first, then picks a trader by a cumulative
 * random roll over rank chances, or by a fixed first or requested trader. Tutorial progress is a
 * chain of records in which each one requires the previous one; finishing one starts its successor
 * and recomputes feature flags. Translation, language choice and several lazily loaded lists are
 * cached in shared fields. Spot, trader and tutorial changes are serialized by their own locks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IXNETEC.Models;
using IXNETEC.Business;
using System.Reflection;
using System;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		private void UpdateTraderInfo(UserTrader userTrader, int level) {
			// Levels of zero or below are treated as level 1, so both the current and the next
			// upgrade are always looked up with a positive level.
			int upgradeLevel = level > 0 ? level : 1;
			userTrader.CurrentTraderUpgrade = GetTraderUpgrade(userTrader.Trader.TraderRank, upgradeLevel);
			userTrader.NextTraderUpgrade = GetNextTraderUpgrade(userTrader.Trader.TraderRank, upgradeLevel);
		}

		public void ReadUserTrader(UserTrader userTrader) {
			// The record is saved only when the flag actually flips, so repeated reads cost no
			// database writes.
			if (userTrader.IsNew) {
				userTrader.IsNew = false;
				UserTraderDao.Save(userTrader);
			}
		}

		public void DismissUserTrader(UserTrader userTrader, bool active = true) {
			lock (_traderInvestmentLock) {
				// A trader with no spot is not active, and in that case nothing is changed, saved
				// or announced.
				var userTraderSpot = GetUserTraderSpot(userTrader);
				if (userTraderSpot != null) {
					userTraderSpot.UserTrader = null;
					userTraderSpot.UserTraderId = 0;
					UserTraderSpotDao.Save(userTraderSpot);

					// The active list feeds the three aggregate updates below, so it must change
					// before they run.
					ActiveUserTraderList.Remove(userTrader);
					UpdateTraderSkillAmount();
					UpdateCurrentEarnCoin();
					UpdateTraderNeverSleep();

					// Passing active as false frees the spot quietly, without a news item or a
					// leave count.
					if (active) {
						PushNews(NewsType.SendOnVacation, false, userTrader.Trader.TraderId);
						UpdateStatsAction(StatsType.NoPayLeaveCount, 1);
					}
				}
			}
		}

		public void AssignUserTrader(UserTrader userTrader, UserTraderSpot userTraderSpot) {
			lock (_traderInvestmentLock) {
				// The trader starts its new spot in the Idle state, so UpdateUserTraderAction
				// picks it up as soon as its remaining time reaches zero.
				userTrader.ActionType = ActionType.Idle;
				UserTraderDao.Save(userTrader);

				userTraderSpot.UserTrader = userTrader;
				userTraderSpot.UserTraderId = userTrader.UserTraderId;
				UserTraderSpotDao.Save(userTraderSpot);

				ActiveUserTraderList.Add(userTrader);
				UpdateTraderSkillAmount();
				UpdateCurrentEarnCoin();
				UpdateTraderNeverSleep();

				// Skill 218 wakes every active sleeper. Each WakeUpTrader call also resets the
				// shared sleep cooldown.
				if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 218) {
					var sleepingUserTraderList = ActiveUserTraderList.Where(x => x.ActionType == ActionType.IdleSleep);
					foreach (var sleepingUserTrader in sleepingUserTraderList) {
						WakeUpTrader(sleepingUserTrader);
					}
				}
			}
		}

		public float GetBuffJailTimeReduce(int targetTraderId) {
			return GetBuffJailTimeReduce(GetUserTrader(targetTraderId));
		}

		public float GetBuffJailTimeReduce(UserTrader userTrader) {
			// The multiplier is 1 plus the group amount plus the trader's own skill percent.
			// Example: a group amount of -0.2 and a skill amount of 10 give -0.2 + 0.1 + 1 = 0.9.
			float multiplier = GetGroupTraderJailTimeReduceSkillAmount();
			if (userTrader != null && userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 226) {
				multiplier += userTrader.TraderSkill.Amount / 100f;
			}
			multiplier++;

			// A negative total is raised to 0.01. A total of exactly zero is returned unchanged.
			if (multiplier < 0) {
				multiplier = 0.01f;
			}

			return multiplier;
		}

		public void JailUserTrader(UserTrader userTrader, int period) {
			float multiplier = GetBuffJailTimeReduce(userTrader);
			// Rounded up, so any positive period stays at least 1. Example: a period of 100 with a
			// multiplier of 0.9 gives 90, and 0.901 gives 91.
			userTrader.ActionRemainTime = (int) Math.Ceiling(period * multiplier);
			userTrader.ActionType = ActionType.Jail;
			UserTraderDao.Save(userTrader);
		}

		public void RescueUserTrader(UserTrader userTrader, int rescueGem) {
			// Gems are spent only when the trader is actually jailed, and the trader then goes
			// straight back to a normal Idle cycle.
			if (userTrader.ActionType == ActionType.Jail) {
				SpendGem(rescueGem);
				userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.Idle);
				userTrader.ActionType = ActionType.Idle;
				UserTraderDao.Save(userTrader);
			}
		}

		/// <summary>
		/// Acts only once the countdown reaches zero or below; another part of the game is expected
		/// to decrement ActionRemainTime. IdleSleep has no case here, so a sleeping trader stays
		/// asleep until WakeUpTrader runs.
		/// </summary>
		public void UpdateUserTraderAction(UserTrader userTrader) {
			if (userTrader.ActionRemainTime > 0) {
				return;
			}

			lock (_traderInvestmentLock) {
				switch (userTrader.ActionType) {
				case ActionType.Disabled:
					userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.Idle);
					userTrader.ActionType = ActionType.Idle;
					break;
				case ActionType.Idle:
					// Sleep wins over frenzy whenever the shared cooldown has run out and no
					// active trader prevents sleep. Entering sleep restarts the cooldown for all
					// traders.
					if (!_TraderNeverSleep && (UserData.TraderSleepRemainTime == 0)) {
						// The sleep lock is taken inside the investment lock. Keeping that order
						// elsewhere avoids the two locks being taken in opposite orders.
						lock (_traderSleepLock) {
							UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
							UserDataDao.Save(UserData);
							userTrader.ActionRemainTime = 0;
							userTrader.ActionType = ActionType.IdleSleep;
							UserPlayer.WalkUpFlag = false;
						}
					} else {
						float frenzyChance = (userTrader.Trader.TraderGrade == TraderGrade.Premium) ? GetCurrentTraderConfig().PremiumFrenzyChance : GetCurrentTraderConfig().NormalFrenzyChance;

						// 家族天賦 - 瘋狂機率累加
						float bonus = GetGroupFrenzyChanceAmount();

						// 玩家天賦 - 瘋狂機率累加
						if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 216) {
							bonus += userTrader.TraderSkill.Amount / 100f;
						}
						// Bonuses only scale the chance upward. Example: a base of 0.1 with a
						// group amount of 0.05 and a skill amount of 20 gives 0.1 × 1.25 = 0.125.
						if (bonus > 0) {
							frenzyChance *= (1 + bonus);
						}

						if (UnityEngine.Random.value <= frenzyChance) {
							int frenzyTime = GetTraderAnimationTime(ActionType.IdleFrenzy);

							// 玩家天賦 - 瘋狂能力時間延長
							if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 215) {
								// The cast truncates. Example: a frenzy time of 5 with a skill
								// amount of 40 gives (int)(5 × 1.4) = 7.
								userTrader.ActionRemainTime = (int) (frenzyTime * (1 + userTrader.TraderSkill.Amount / 100f));
							} else {
								userTrader.ActionRemainTime = frenzyTime;
							}

							userTrader.ActionType = ActionType.IdleFrenzy;
						} else {
							userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.IdleStop);
							userTrader.ActionType = ActionType.IdleStop;
						}
					}
					break;
				case ActionType.IdleAwake:
				case ActionType.IdleStop:
					userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.Idle);
					userTrader.ActionType = ActionType.Idle;
					break;
				case ActionType.IdleFrenzy:
					// When a frenzy ends, the trader shows the translated FrenzyEnd bubble text,
					// if one exists, before returning to Idle.
					TriggerTraderBubbleText(userTrader, GetBubbleText(BubbleTextType.FrenzyEnd, ObjectType.Trader, userTrader.TraderId));
					userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.Idle);
					userTrader.ActionType = ActionType.Idle;
					break;
				case ActionType.PoliceSuccess:
					userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.Idle);
					userTrader.ActionType = ActionType.Idle;
					break;
				case ActionType.Jail:
					userTrader.ActionRemainTime = GetTraderAnimationTime(ActionType.Idle);
					userTrader.ActionType = ActionType.Idle;
					break;
				}

				// The trader is saved after every transition, even for states that the switch
				// leaves unchanged.
				UserTraderDao.Save(userTrader);
			}
		}

		private void TriggerTraderBubbleText(UserTrader ut, BubbleText bt) {
			// A missing text or trader is ignored, so callers may pass a lookup result straight
			// in.
			if (bt != null && ut != null) {
				ut.TriggerBubbleText = GetTranslatedMessage(bt.Text);
			}
		}

		public int GetTraderAnimationTime(string actionType) {
			int time = 0;

			switch (actionType) {
			case ActionType.Idle:
				// Unity's int Range excludes its upper bound, so Idle lasts 6 or 7, IdleStop
				// always lasts 3, and any state not listed here gets 0.
				time = UnityEngine.Random.Range(6, 8);
				break;
			case ActionType.IdleStop:
				time = UnityEngine.Random.Range(3, 4);
				break;
			case ActionType.IdleFrenzy:
				time = 5;
				break;
			default:
				break;
			}

			return time;
		}

		/// <summary>
		/// The shared sleep cooldown is reset even when this trader was not asleep. Only a sleeping
		/// trader switches to IdleAwake for 2 time units.
		/// </summary>
		public void WakeUpTrader(UserTrader userTrader) {
			if (userTrader.ActionType == ActionType.IdleSleep) {
				userTrader.ActionType = ActionType.IdleAwake;
				userTrader.ActionRemainTime = 2;
				UserTraderDao.Save(userTrader);
			}

			UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
			UserDataDao.Save(UserData);
		}

		[Preload]
		public List<TraderGetcha> TraderGetchaList {
			get {
				// Loaded from the database on first access and cached. Later table changes are not
				// reread.
				if (_TraderGetchaList == null) {
					_TraderGetchaList = TraderGetchaDao.GetAll().ToList();
				}

				return _TraderGetchaList;
			}
		}

		public Trader HireTrader(string currencyType, long currencyAmount, ref int duplicateLearning, int specificTraderId = 0) {
			// Currency is spent before any branch runs, including when no trader is created.
			SpendCurrency(currencyType, currencyAmount);

			Trader trader = null;
			// A player who owns no traders always receives the configured first trader, whatever
			// the currency.
			if (UserTraderList.Count(x => x.IsOwned) == 0) {
				trader = TraderList.First(x => x.TraderId == InitialConfig.FirstGetchaTraderId);
				CreateUserTrader(trader);
				UpdateStatsAction(StatsType.TraderCoinGetchaCount, 1);
				return trader;
			}

			// The requested-trader path returns the looked-up trader, or null, whether or not a
			// new record was created. Only a successful creation is counted.
			if (specificTraderId > 0) {
				trader = TraderList.FirstOrDefault(x => x.TraderId == specificTraderId);
				if (trader != null && !GetUserTraderByTraderId(specificTraderId).IsOwned) {
					UpdateStatsAction(StatsType.RecommendTraderGemCount, currencyAmount);
					CreateUserTrader(trader);
				}
				else if (trader == null) {
					Debug.LogWarning("specific trader with id " + specificTraderId + " does not exist");
				}
				else {
					Debug.LogWarning("already owned trader with id " + specificTraderId);
				}
				return trader;
			}

			// One uniform roll walks the rates cumulatively. Example: with chances 0.5, 0.3 and
			// 0.2 and p = 0.7, the first entry fails and p becomes 0.2, so the second entry wins.
			float p = UnityEngine.Random.value;

			foreach (var traderGetcha in TraderGetchaList.Where(x => x.CurrencyType == currencyType)) {
				var chance = traderGetcha.Chance;
				// Bonuses apply only to rank 5 entries paid with gems.
				if (traderGetcha.IsRank5() && currencyType == Currency.Gem) {
					float bonus = TraderChanceAddAmount;
					if (HasPlayerCustomSkill(302)) {
						bonus += GetPlayerCustomSkillAmount(302, traderGetcha.TraderRank);
					}
					if (HasDecorationSkill(407)) {
						bonus += GetDecorationSkillAmount(407, traderGetcha.TraderRank);
					}
					// The bonus only scales the chance up. Example: a base of 0.02 with bonus = 0.5
					// becomes 0.03.
					if (bonus > 0) {
						chance *= (1 + bonus);
					}
				}

				// Only the comparison uses the boosted chance. The subtraction below uses the base
				// Chance, so a boost widens this entry without shrinking later ones.
				if (p <= chance) {
					// Until every distinct trader is owned, only unowned traders of the rolled
					// rank are eligible, while that rank has any left.
					if (UserTraderList.Count(x => x.IsOwned) < GeneralConfig.DistinctTraderCount) {
						trader = TraderList.Where(x => x.TraderRank == traderGetcha.TraderRank && !GetUserTraderByTraderId(x.TraderId).IsOwned).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
					}
					if (trader == null) {
						// Falls back to any trader of the rank, which can be one the player
						// already owns.
						trader = TraderList.Where(x => x.TraderRank == traderGetcha.TraderRank).OrderBy(x => UnityEngine.Random.value).First();
					}

					// A duplicate creates no new trader. It pays learning currency instead and
					// reports the amount through duplicateLearning, which stays untouched on every
					// other path.
					if (UserTraderList.Any(x => x.TraderId == trader.TraderId && x.IsOwned)) {
						if (currencyType == Currency.Coin) {
							EarnCurrency(Currency.Learning, GeneralConfig.CoinGetchaDuplicateLearning);
							duplicateLearning = GeneralConfig.CoinGetchaDuplicateLearning;
							UpdateStatsAction(StatsType.TraderCoinDuplicateCount, 1);
						}
						else if (currencyType == Currency.Gem) {
							EarnCurrency(Currency.Learning, GeneralConfig.GemGetchaDuplicateLearning);
							duplicateLearning = GeneralConfig.GemGetchaDuplicateLearning;
							UpdateStatsAction(StatsType.TraderGemDuplicateCount, 1);
						}

						return trader;
					}
					else {
						if (currencyType == Currency.Coin) {
							UpdateStatsAction(StatsType.TraderCoinGetchaCount, 1);
						}
						else if (currencyType == Currency.Gem) {
							UpdateStatsAction(StatsType.TraderGemGetchaCount, 1);
						}

						CreateUserTrader(trader);
						return trader;
					}
				}
				else {
					p -= traderGetcha.Chance;
				}
			}

			// Null means the roll passed every entry for this currency, for example when their
			// chances add up to less than the roll.
			return null;
		}

		[Preload]
		public List<TraderDialog> TraderDialogList {
			get {
				if (_TraderDialogList == null) {
					_TraderDialogList = TraderDialogDao.GetAll().ToList();
				}

				return _TraderDialogList;
			}
		}

		public TraderDialog GetTraderDialog(int traderId, string traderDialogType) {
			// Picks one matching line at random by ordering on random keys. Returns null when the
			// trader has none of that type.
			return TraderDialogList.Where(x => x.TraderId == traderId && x.TraderDialogType == traderDialogType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
		}

		[Preload]
		public List<UserTraderSpot> UserTraderSpotList {
			get {
				if (_UserTraderSpotList == null) {
					_UserTraderSpotList = UserTraderSpotDao.GetAll().ToList();
				}

				return _UserTraderSpotList;
			}
		}

		public UserTraderSpot GetFreshTraderSpot() {
			// A fresh spot is both empty and not yet shown. The lowest match in list order is
			// returned.
			return UserTraderSpotList.FirstOrDefault(x => x.UserTraderId == 0 && x.Show == false);
		}

		public UserTraderSpot GetUserTraderSpot(int spot) {
			return UserTraderSpotList.FirstOrDefault(x => x.Spot == spot);
		}

		public UserTraderSpot GetUserTraderSpot(UserTrader userTrader) {
			// Matching is by id, so a trader with UserTraderId 0 would match any empty spot.
			return UserTraderSpotList.FirstOrDefault(x => x.UserTraderId == userTrader.UserTraderId);
		}

		/// <summary>
		/// Makes sure spots 1 through MaxTraderSpot exist. Missing ones are created empty and
		/// hidden, and existing ones get their UserTrader reference restored from the stored id,
		/// which needs user traders to be loadable at this point.
		/// </summary>
		public void InitUserTraderSpot() {
			for (int i = 1; i <= GeneralConfig.MaxTraderSpot; i++) {
				UserTraderSpot userTraderSpot = GetUserTraderSpot(i);
				if (userTraderSpot == null) {
					userTraderSpot = new UserTraderSpot() {
						UserTraderId = 0,
						Spot = i,
						Show = false
					};
					UserTraderSpotDao.Create(userTraderSpot);
					UserTraderSpotList.Add(userTraderSpot);
				}
				else {
					userTraderSpot.UserTrader = GetUserTrader(userTraderSpot.UserTraderId);
				}
			}
		}

		#region 翻譯
		[Preload]
		private Dictionary<string, Translation> TranslationDictionary {
			get {
				// Keyed by the English text. Duplicate keys keep the last row read, because the
				// indexer overwrites earlier ones.
				if (_translationDictionary == null) {
					_translationDictionary = new Dictionary<string, Translation> ();
					foreach (Translation t in TranslationDao.GetAll()) {
						_translationDictionary[t.En] = t;
					}
				}

				return _translationDictionary;
			}
		}

		public void InitLanguage() {
			// On the first run the language comes from the system setting and is saved. Later runs
			// restore the stored value without saving it again.
			if (!PlayerPrefs.HasKey(LANGUAGE_SETTING)) {
				if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
					SetLang(Translation.Language.zhtw);
				}
				else if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
					SetLang(Translation.Language.zhcn);
				}
				else {
					SetLang(Translation.Language.en);
				}
			}
			else {
				int storedLanguage = PlayerPrefs.GetInt(LANGUAGE_SETTING);
				// Values other than 2 and 3, including unknown ones, fall back to English.
				if (storedLanguage == 2) {
					SetLang(Translation.Language.zhtw, save: false);
				}
				else if (storedLanguage == 3) {
					SetLang(Translation.Language.zhcn, save: false);
				}
				else {
					SetLang(Translation.Language.en, save: false);
				}
			}
		}

		public string GetTranslatedMessage(string message) {
			// 尋找對應翻譯
			if (TranslationDictionary.ContainsKey(message)) {
				switch (_currentLang) {
				case Translation.Language.en:
					return TranslationDictionary[message].En;
				case Translation.Language.zhcn:
					return TranslationDictionary[message].Zhcn;
				case Translation.Language.zhtw:
					return TranslationDictionary[message].Zhtw;
				}
			}
			return message;
		}

		public string GetInitLoadingMessage() {
			// Hard-coded text, so it can be shown before the translation table is loaded.
			switch (_currentLang) {
			case Translation.Language.en:
				return "Loading...";
			case Translation.Language.zhcn:
				return "载入中...";
			case Translation.Language.zhtw:
				return "載入中...";
			}
			return "Loading...";
		}

		public void SetLang(Translation.Language lang, bool save = true) {
			// Nothing is written when lang already equals the current language. The stored value
			// is the enum's integer.
			if (_currentLang != lang) {
				_currentLang = lang;
				if (save) {
					PlayerPrefs.SetInt(LANGUAGE_SETTING, (int)_currentLang);
					PlayerPrefs.Save();
				}
			}
		}

		public Translation.Language GetLang() {
			return _currentLang;
		}

		public bool IsEnglish() {
			return _currentLang == Translation.Language.en;
		}
		#endregion

		[Preload]
		public Dictionary<string, UserTutorial> UserTutorialDictionary {
			get {
				if (_UserTutorialDictionary == null) {
					// ToDictionary throws if two stored rows share a TutorialName.
					_UserTutorialDictionary = UserTutorialDao.GetAll().ToDictionary(x => x.TutorialName, x => x);
				}

				return _UserTutorialDictionary;
			}
		}

		/// <summary>
		/// Returns null for unknown names. The Is and Check methods below read the result directly.
		/// </summary>
		public UserTutorial GetUserTutorial(string tutorialName) {
			if (UserTutorialDictionary.ContainsKey(tutorialName)) {
				return UserTutorialDictionary[tutorialName];
			}

			return null;
		}

		public void InitUserTutorial() {
			// Each public static field of Tutorial names one tutorial, taken in the order
			// GetFields returns them. A newly created tutorial requires the tutorial before it,
			// which forms the prerequisite chain.
			var fields = typeof(Tutorial).GetFields(BindingFlags.Public | BindingFlags.Static);
			string requireTutorialName = string.Empty;
			foreach (var f in fields) {
				// The instance argument is ignored for static fields.
				string tutorialName = f.GetValue(this).ToString();
				var userTutorial = GetUserTutorial(tutorialName);
				if (userTutorial == null) {
					userTutorial = new UserTutorial() {
						TutorialName = tutorialName,
						RequireTutorialName = requireTutorialName,
						ActionType = ActionType.None
					};
					UserTutorialDao.Create(userTutorial);
					UserTutorialDictionary.Add(tutorialName, userTutorial);

					// These tutorials are pre-finished only when their record is first created,
					// for players whose progress already covers them.
					if (tutorialName == Tutorial.KatchingMomentButton) {
						if (!GetUserSkill(105).Locked || GetUserAchievement(StatsType.KatchingMomentCount).Amount > 0) {
							userTutorial.ActionType = ActionType.Finished;
							UserTutorialDao.Save(userTutorial);
						}
					}
					if (tutorialName == Tutorial.NinethTraderDialog || tutorialName == Tutorial.TraderDetailButton || tutorialName == Tutorial.SwitchTraderButton) {
						if (UserTraderList.Count(x => x.IsOwned) >= 9) {
							userTutorial.ActionType = ActionType.Finished;
							UserTutorialDao.Save(userTutorial);
						}
					}
				}
				requireTutorialName = tutorialName;
			}

			// introduction tutorial
			var p0 = GetUserTutorial(Tutorial.AskForNameDialog);
			var p1 = GetUserTutorial(Tutorial.IntroDialog);
			// Introduction repair: when the name dialog is finished but the intro has not begun,
			// the name dialog is set back to Started.
			if (p0.ActionType == ActionType.Finished && p1.ActionType == ActionType.None) {
				p0.ActionType = ActionType.Started;
				UserTutorialDao.Save(p0);
			}

			// 週年2016動畫修正 還原狀態
			var t1 = GetUserTutorial(Tutorial.PlayerSkillMenuButton);
			var t2 = GetUserTutorial(Tutorial.PlayerSkillUpgrade);
			// Multi-step tutorials interrupted partway are rewound to their first step, so the
			// whole sequence replays from a consistent state.
			if (t1.ActionType == ActionType.Started || t2.ActionType == ActionType.Started) {
				t1.ActionType = ActionType.Started;
				UserTutorialDao.Save(t1);

				t2.ActionType = ActionType.None;
				UserTutorialDao.Save(t2);
			}

			// 因為會賺金幣，所以前後要檢查是否要開啟交易員選單頁面的教學
			var t3 = GetUserTutorial(Tutorial.TapEventDialog);
			var t4 = GetUserTutorial(Tutorial.TapEventHint);
			var t5 = GetUserTutorial(Tutorial.TraderMenuDialog);
			var t6 = GetUserTutorial(Tutorial.TraderMenuButton);
			var t7 = GetUserTutorial(Tutorial.HireTraderButton);
			var t8 = GetUserTutorial(Tutorial.GetchaCoinButton);
			var t9 = GetUserTutorial(Tutorial.CloseTraderCollectionPanel);
			var t10 = GetUserTutorial(Tutorial.BuyRecommendButton);
			var t11 = GetUserTutorial(Tutorial.TraderInvestmentDialog);
			var t12 = GetUserTutorial(Tutorial.TraderInvestmentBuyButton);
			var t13 = GetUserTutorial(Tutorial.PlayerInvestmentMenuButton);
			var t14 = GetUserTutorial(Tutorial.BuyPlayerInvestmentButton);
			var t15 = GetUserTutorial(Tutorial.PlayerInvestmentDetail);
			// The tap-event pair is cleared if it was in progress, or if it finished before the
			// trader menu dialog began.
			if (t3.ActionType == ActionType.Started || ((t3.ActionType == ActionType.Finished) && (t5.ActionType == ActionType.None))) {
				t3.ActionType = ActionType.None;
				UserTutorialDao.Save(t3);

				t4.ActionType = ActionType.None;
				UserTutorialDao.Save(t4);
			}
			if (t7.ActionType == ActionType.Started || t8.ActionType == ActionType.Started) {
				t6.ActionType = ActionType.Started;
				UserTutorialDao.Save(t6);

				t7.ActionType = ActionType.None;
				UserTutorialDao.Save(t7);

				t8.ActionType = ActionType.None;
				UserTutorialDao.Save(t8);
			}
			// Calling CheckFinishTutorial also records stats and progression for the collection
			// panel step.
			if (t9.ActionType == ActionType.Started || ((t8.ActionType == ActionType.Finished) && (t9.ActionType == ActionType.None))) {
				CheckFinishTutorial(Tutorial.CloseTraderCollectionPanel);
			}
			if (t11.ActionType == ActionType.Started || t12.ActionType == ActionType.Started) {
				// The recommendation step is restarted only when some trader is still in the
				// BuyRecommend state.
				if (UserTraderList.Any(x => x.ActionType == ActionType.BuyRecommend)) {
					t10.ActionType = ActionType.Started;
					UserTutorialDao.Save(t10);

					t11.ActionType = ActionType.None;
					UserTutorialDao.Save(t11);

					t12.ActionType = ActionType.None;
					UserTutorialDao.Save(t12);
				}
			}
			if (t14.ActionType == ActionType.Started || t15.ActionType == ActionType.Started) {
				t13.ActionType = ActionType.Started;
				UserTutorialDao.Save(t13);

				t14.ActionType = ActionType.None;
				UserTutorialDao.Save(t14);

				t15.ActionType = ActionType.None;
				UserTutorialDao.Save(t15);
			}

			var t16 = GetUserTutorial(Tutorial.NinethTraderDialog);
			var t17 = GetUserTutorial(Tutorial.TraderDetailButton);
			var t18 = GetUserTutorial(Tutorial.SwitchTraderButton);
			if (t17.ActionType == ActionType.Started || t18.ActionType == ActionType.Started) {
				t16.ActionType = ActionType.Started;
				UserTutorialDao.Save(t16);

				t17.ActionType = ActionType.None;
				UserTutorialDao.Save(t17);

				t18.ActionType = ActionType.None;
				UserTutorialDao.Save(t18);
			}

			// Flags must be recomputed after the repairs above, because the repairs change the
			// tutorial states the flags read.
			UpdateEnableFlags();
		}

		public bool CheckStartTutorial(string tutorialName) {
			lock (_tutorialLock) {
				var userTutorial = GetUserTutorial(tutorialName);
				// Only a tutorial that has not begun can start, and only once its prerequisite is
				// finished or it has none. Returns true when it was started by this call.
				if (userTutorial.ActionType == ActionType.None) {
					if (string.IsNullOrEmpty(userTutorial.RequireTutorialName) || IsTutorialFinished(userTutorial.RequireTutorialName)) {
						userTutorial.ActionType = ActionType.Started;
						UserTutorialDao.Save(userTutorial);
						UpdateEnableFlags();
						return true;
					}
				}
			}
			return false;
		}

		public void CheckFinishTutorial(string tutorialName) {
			lock (_tutorialLock) {
				var userTutorial = GetUserTutorial(tutorialName);
				// The coin tap hint stays open while the tap level is above 1 or coins are below
				// 100.
				if (userTutorial.TutorialName == Tutorial.CoinTapHint) {
					if (CoinTap.Level > 1 || UserData.UserCoin < 100) {
						return;
					}
				}

				// Finishing twice is a no-op, so stats and successors are triggered once.
				if (userTutorial.ActionType != ActionType.Finished) {
					userTutorial.ActionType = ActionType.Finished;
					UserTutorialDao.Save(userTutorial);
					UserStats.Tutorial = userTutorial.TutorialName;
					UserStatsDao.Save(UserStats);
					StatisticsService.LogProgression();

					switch (tutorialName) {
					case Tutorial.IntroDialog:
						// The lock is re-entrant on the same thread, so calling CheckStartTutorial
						// while holding it does not block.
						CheckStartTutorial(Tutorial.CoinTapDialog);
						break;
					case Tutorial.CoinTapDialog:
						CheckStartTutorial(Tutorial.CoinTapHint);
						break;
					case Tutorial.CoinTapHint:
						CheckStartTutorial(Tutorial.PlayerSkillMenuDialog);
						break;
					case Tutorial.PlayerSkillMenuDialog:
						CheckStartTutorial(Tutorial.PlayerSkillMenuButton);
						break;
					case Tutorial.TapEventDialog:
						CheckStartTutorial(Tutorial.TapEventHint);
						break;
					case Tutorial.TraderMenuDialog:
						CheckStartTutorial(Tutorial.TraderMenuButton);
						break;
					case Tutorial.TraderInvestmentDialog:
						CheckStartTutorial(Tutorial.TraderInvestmentBuyButton);
						break;
					case Tutorial.PlayerInvestmentMenuDialog:
						CheckStartTutorial(Tutorial.PlayerInvestmentMenuButton);
						break;
					case Tutorial.BuyPlayerInvestmentButton:
						// Finishing the purchase step resets investment 201 to its minimum price
						// and a full refresh timer.
						var userPlayerInvestment = GetUserPlayerInvestment(201);
						userPlayerInvestment.CurrentPrice = userPlayerInvestment.PlayerInvestment.MinPrice;
						userPlayerInvestment.RemainRefreshTime = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
						UserPlayerInvestmentDao.Save(userPlayerInvestment);
						break;
					case Tutorial.NinethTraderDialog:
						CheckStartTutorial(Tutorial.TraderDetailButton);
						break;
					default:
						break;
					}

					UpdateEnableFlags();
				}
			}
		}

		public bool IsTutorialStarted(string tutorialName) {
			return GetUserTutorial(tutorialName).ActionType == ActionType.Started;
		}

		/// <summary>
		/// With no argument, this reports whether the final tutorial step is finished.
		/// </summary>
		public bool IsTutorialFinished(string tutorialName = Tutorial.FinishDialog) {
			return GetUserTutorial(tutorialName).ActionType == ActionType.Finished;
		}

		public void UpdateEnableFlags() {
			_enableNews = IsTutorialFinished(Tutorial.CoinTapDialog);
			// Before the trader menu dialog finishes, tap events are on only after the skill
			// upgrade step and while neither dialog is in progress. After it finishes, tap events
			// are on only once the whole tutorial is done.
			_enableTapEvent = (!IsTutorialFinished(Tutorial.TraderMenuDialog)) ? (!IsTutorialStarted(Tutorial.TraderMenuDialog) && !IsTutorialStarted(Tutorial.TapEventDialog) && IsTutorialFinished(Tutorial.PlayerSkillUpgrade)) : IsTutorialFinished(Tutorial.FinishDialog);
			// Recommendations stay off while any of the three ninth-trader steps is in progress.
			_enableTraderRecommend = IsTutorialFinished(Tutorial.CloseTraderCollectionPanel) && !IsTutorialStarted(Tutorial.NinethTraderDialog) && !IsTutorialStarted(Tutorial.TraderDetailButton) && !IsTutorialStarted(Tutorial.SwitchTraderButton);
			_enableMail = IsTutorialFinished();
			_enableNpc = IsTutorialFinished();
		}

		public float CurrentGameTime { get; private set; }

		public bool ShouldCommitUnitOfWork {
			get {
				return _ShouldCommitUnitOfWork;
			}
		}

		public bool ShouldCommitDatabase {
			get {
				return _ShouldCommitDatabase;
			}
		}

		public bool ShouldGCCollect {
			get {
				return _ShouldGCCollect;
			}
		}

		public bool ShouldSendStats {
			get {
				return _ShouldSendStats;
			}
		}

		public void UpdateShouldSendStats(bool flag) {
			_ShouldSendStats = flag;
		}

		public bool ShouldTopoSort {
			get {
				return _ShouldTopoSort;
			}
		}
	}
}
