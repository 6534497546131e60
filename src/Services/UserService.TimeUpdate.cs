// UserService.TimeUpdate.cs

using System;
using System.Linq;

using UnityEngine;

using Melsatra;
using Melsatra.Data;

using IXNETEC.Models;
using IXNETEC.Business;
using IXNETEC.Managers;

namespace IXNETEC.Services
{
    public partial class UserService
    {
		/// <summary>
		/// Catches every timed state up by the seconds between signOut and now. Each timer is
		/// reduced by the elapsed time; if time remains, it is kept and capped at its configured
		/// maximum, otherwise it is zeroed and its expiry handled. When fromPause is true,
		/// transition and animation states are left alone and only countdowns advance.
		/// </summary>
		public void ResumeUpdateGameTime(DateTime signOut, DateTime now, bool fromPause)
		{
			var offsetTotalSeconds = (float) (now - signOut).TotalSeconds;

			// A clock that moved backwards counts as no elapsed time, so timers are never
			// extended.
			if (offsetTotalSeconds < 0)
				offsetTotalSeconds = 0;

			var offsetInt = 0;

			// The offline vault only fills once the FinishDialog tutorial step is done.
			if (IsTutorialFinished("FinishDialog"))
				UpdateOfflineVaultCoin(offsetTotalSeconds);

			// Trader Investment
			// >> Buy Recommend
			offsetInt = (int) (UserData.BuyRecommendRemainTime - offsetTotalSeconds);

			// The int cast truncates the difference. Remaining 30 with 12.7 seconds elapsed gives
			// 17. Remaining 10 with 9.5 elapsed gives 0, which counts as expired.
			if (offsetInt > 0)
			{
				UserData.BuyRecommendRemainTime = offsetInt;

				if (UserData.BuyRecommendRemainTime > GetCurrentTraderConfig().NextBuyRecommendTime)
					UserData.BuyRecommendRemainTime = GetCurrentTraderConfig().NextBuyRecommendTime;
			}
			else
				UserData.BuyRecommendRemainTime = 0;

			// >> Sell Recommend
			offsetInt = (int) (UserData.SellRecommendRemainTime - offsetTotalSeconds);

			if (offsetInt > 0)
			{
				UserData.SellRecommendRemainTime = offsetInt;

				if (UserData.SellRecommendRemainTime > GetCurrentTraderConfig().NextSellRecommendTime)
					UserData.SellRecommendRemainTime = GetCurrentTraderConfig().NextSellRecommendTime;
			}
			else
				UserData.SellRecommendRemainTime = 0;

			// >> News
			UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;

			// >> Ads Gem
			offsetInt = (int) (UserData.AdsGemRemainTime - offsetTotalSeconds);

			if (offsetInt > 0)
			{
				UserData.AdsGemRemainTime = offsetInt;

				if (UserData.AdsGemRemainTime > GeneralConfig.AdsGemCooldownTime)
					UserData.AdsGemRemainTime = GeneralConfig.AdsGemCooldownTime;
			}
			else
				UserData.AdsGemRemainTime = 0;

			// Saved before the investment loop, which only touches investment and trader rows.
			UserDataDao.Save(UserData);

			// Only investments with an action are advanced. A running buy recommend, once the
			// investment-menu tutorial is done, puts the trader at its spot straight into
			// BuyRecommend. Expiry rejects a buy recommend and flags a sell recommend on its
			// trader.
			foreach (var item in UserTraderInvestmentList.Where(x => x.ActionType != "None"))
			{
				offsetInt = (int) (item.RemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
				{
					item.RemainTime = offsetInt;

					if (item.RemainTime > item.TraderInvestment.InvestmentRecommendTime)
						item.RemainTime = item.TraderInvestment.InvestmentRecommendTime;

					// handle speeding by clicking accept.
					var userTrader = GetUserTraderBySpot(item.Spot);

					if (userTrader != null)
					{
						if (item.ActionType == "BuyRecommend" && IsTutorialFinished("PlayerInvestmentMenuButton"))
						{
							userTrader.ActionType = "BuyRecommend";
							userTrader.ActionRemainTime = 0;
						}

						UserTraderDao.Save(userTrader);
					}
				}
				else
				{
					item.RemainTime = 0;

					if (item.ActionType == "BuyRecommend" && IsTutorialFinished("PlayerInvestmentMenuButton"))
						RejectBuyTraderInvestment(item);
					else if (item.ActionType == "SellRecommend")
					{
						var userTrader = GetUserTraderBySpot(item.Spot);

						if (userTrader != null)
						{
							userTrader.ActionType = "SellRecommend";
							userTrader.ActionRemainTime = 0;

							UserTraderDao.Save(userTrader);
						}
					}
				}

				// Each visited investment is saved, expired or not.
				UserTraderInvestmentDao.Save(item);
			}

			// UserTrader
			foreach (var item in ActiveUserTraderList)
			{
				// Short-lived trader states fall back to Idle, and SellReturn seats the trader,
				// but only on a full resume. Recommend and PoliceActive states are kept as they
				// are. Other states count down while ActionRemainTime is positive.
				switch (item.ActionType)
				{
					case ("IdleFrenzy"):
					case ("IdleStop"):
					case ("IdleSleep"):
					case ("IdleAwake"):
					case ("BuyReturn"):
					case ("BuyReturnFail"):
					case ("SellReturnFail"):
					case ("PoliceSuccess"):
						if (!fromPause)
						{
							item.ActionRemainTime = GetTraderAnimationTime("Idle");
							item.ActionType = "Idle";
						}
						break;
					case ("SellReturn"):
						if (!fromPause)
							TraderArriveSeat(item);

						break;
					case ("PoliceActive"):
					case ("BuyRecommend"):
					case ("SellRecommend"):
						break;
					case ("JailTransition"):
						if (!fromPause)
						{
							// The accuse period is doubled unless the ads were watched: 60 becomes
							// 120. Elapsed time is then taken off the jail timer.
							var accusePeriod = UserPolice.AdsWatched ? UserPolice.AccusePeriod : UserPolice.AccusePeriod * 2;
							JailUserTrader(item, accusePeriod);

							offsetInt = (int) (item.ActionRemainTime - offsetTotalSeconds);

							if (offsetInt > 0)
								item.ActionRemainTime = offsetInt;
							else
							{
								item.ActionRemainTime = GetTraderAnimationTime("Idle");
								item.ActionType = "Idle";
							}
						}

						break;
					default:
						if (item.ActionRemainTime > 0)
						{
							offsetInt = (int) (item.ActionRemainTime - offsetTotalSeconds);

							if (offsetInt > 0)
							{
								item.ActionRemainTime = offsetInt;

								// A Disabled timer is capped at the trader's
								// TradeFailDisablePeriod.
								if (item.ActionType == "Disabled" && item.ActionRemainTime > item.Trader.TradeFailDisablePeriod)
									item.ActionRemainTime = item.Trader.TradeFailDisablePeriod;
							}
							else
							{
								item.ActionRemainTime = GetTraderAnimationTime("Idle");
								item.ActionType = "Idle";
							}
						}

						break;
				}

				UserTraderDao.Save(item);
			}

			// Jail
			foreach (var item in UserTraderList.Where(x => x.ActionType == "Jail"))
			{
				// On expiry the trader goes to UpdateUserTraderAction, and the row is not saved
				// here.
				offsetInt = (int) (item.ActionRemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
				{
					item.ActionRemainTime = offsetInt;
					UserTraderDao.Save(item);
				}
				else
				{
					item.ActionRemainTime = 0;
					UpdateUserTraderAction(item);
				}
			}

			// Player Investment
			foreach (var item in UserPlayerInvestmentList.Where(x => x.Unlocked))
			{
				if (item.RemainRefreshTime > 0)
				{
					offsetInt = (int) (item.RemainRefreshTime - offsetTotalSeconds);

					if (offsetInt > 0)
					{
						item.RemainRefreshTime = offsetInt;

						if (item.RemainRefreshTime > item.PlayerInvestment.InvestmentRefreshTime)
							item.RemainRefreshTime = item.PlayerInvestment.InvestmentRefreshTime;
					}
					else
					{
						// Integer division counts how many refresh periods passed, plus the one
						// that just ended, capped at 5. With a refresh time of 600 and offsetInt
						// of -1500: 1500/600 = 2, plus 1 gives 3 refreshes.
						var times = Math.Min(5, (Math.Abs(offsetInt) / item.PlayerInvestment.InvestmentRefreshTime) + 1);
						RefreshPlayerInvestmentPrice(item, times);
					}

					UserPlayerInvestmentDao.Save(item);
				}
				else
				{
					// An unlocked investment with no refresh timer is refreshed once, and the row
					// is not saved here.
					RefreshPlayerInvestmentPrice(item, 1);
				}
			}

			// Player
			if (!fromPause && UserPlayer.ActionType != "Idle")
			{
				// A full resume drops any running player action back to Idle.
				UserPlayer.ActionRemainTime = 0;
				UserPlayer.ActionType = "Idle";

	            UserPlayerDao.Save(UserPlayer);
			}

			// TapEvent
			if (!fromPause)
			{
				if (IsTutorialFinished("TapEventDialog"))
				{
					// 10800 seconds, which is 3 hours, away restarts the tap-event sequence at 1.
					// The cooldown is then taken from that sequence's event.
					if (offsetTotalSeconds >= 10800)
						UserTapEvent.Sequence = 1;

					UserTapEvent.ActionRemainTime = GetTapEvent(UserTapEvent.Sequence).CoolDownTime;
					UserTapEvent.ActionType = "Cooldown";

					UserTapEventDao.Save(UserTapEvent);
				}
				else
				{
					// Before the TapEventDialog tutorial step, the event is put on a one-second
					// cooldown.
					UserTapEvent.ActionRemainTime = 1;
					UserTapEvent.ActionType = "Cooldown";

					UserTapEventDao.Save(UserTapEvent);
				}
			}

			// Police
			if (!fromPause)
			{
				// Police transitions are settled only when the config allows standby police.
				if (GetCurrentPoliceConfig().PoliceStandbyCount > 0)
				{
					if (UserPolice.ActionType == "StandbyComeTransition")
					{
						UpdatePoliceAction("Standby");
					}
					else if (UserPolice.ActionType == "ComeTransition")
					{
						// Police arriving rejects any open buy recommend.
						UpdatePoliceAction("Active");
						if(UserData.BuyRecommendInvestment != null)
						{
							RejectBuyTraderInvestment(UserData.BuyRecommendInvestment, false);
						}
					} 
					else if (UserPolice.ActionType == "StandbyLeaveTransition" || UserPolice.ActionType == "LeaveTransition")
					{
						// A leaving police officer dismisses the trader it held, then the police
						// state is cleared into Cooldown.
						if (UserPolice.TraderId > 0)
							DismissUserTrader(GetUserTraderByTraderId(UserPolice.TraderId));

						UserPolice.TraderId = 0;
						UserPolice.Trader = null;
						UpdatePoliceAction("Cooldown");
					}
				}
			}

			// Skill
			foreach (var item in PlayerSkillList)
			{
				// Each skill's timer is advanced, then UpdatePlayerSkill runs for every skill,
				// whether expired or not.
				offsetInt = (int) (item.ActionRemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
				{
					item.ActionRemainTime = offsetInt;

					// An Active timer above the skill's Duration is zeroed rather than capped. A
					// Cooldown timer is capped at the skill's CooldownTime.
					if (item.ActionType == "Active" && item.ActionRemainTime > item.CurrentSkillUpgrade.Duration)
					{
						item.ActionRemainTime = 0;
					} 
					else if (item.ActionType == "Cooldown" && item.ActionRemainTime > item.CurrentSkillUpgrade.CooldownTime)
					{
						item.ActionRemainTime = item.CurrentSkillUpgrade.CooldownTime;
					}
				}
				else
				{
					item.ActionRemainTime = 0;
				}

				UpdatePlayerSkill(item);
				UserSkillDao.Save(item);
			}

			// Mail
			if (UserMail.ActionRemainTime > 0)
			{
				// Expiry hands the mail timer to UpdateMailRemainTime; otherwise it is capped at
				// the mail cooldown.
				offsetInt = (int) (UserMail.ActionRemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
				{
					UserMail.ActionRemainTime = offsetInt;

					if (UserMail.ActionRemainTime > GeneralConfig.MailCooldownTime)
						UserMail.ActionRemainTime = GeneralConfig.MailCooldownTime;
				}
				else
				{
					UserMail.ActionRemainTime = 0;
					UpdateMailRemainTime(true);
				}

				UserMailDao.Save(UserMail);
			}

			// Buff
			foreach (var item in UserBuffList)
			{
				// An expired buff is cleared by setting BuffType to None.
				if (item.RemainTime > 0)
				{
					offsetInt = (int) (item.RemainTime - offsetTotalSeconds);

					if (offsetInt > 0)
						item.RemainTime = offsetInt;
					else
					{
						item.BuffType = "None";
						item.RemainTime = 0;
					}

					UserBuffDao.Save(item);
				}
			}

			// EarnCoin
			UpdateCurrentEarnCoin();

			// Decoration earn timers count down, are capped at the decoration's EarnCooldownTime,
			// and stop at zero.
			foreach (var item in UserDecorationTypeList)
			{
				if (item.EarnCurrencyRemainTime > 0)
				{
					offsetInt = (int) (item.EarnCurrencyRemainTime - offsetTotalSeconds);

					if (offsetInt > 0)
					{
						item.EarnCurrencyRemainTime = offsetInt;

						if (item.EarnCurrencyRemainTime > item.Decoration.EarnCooldownTime)
							item.EarnCurrencyRemainTime = item.Decoration.EarnCooldownTime;
					}
					else
						item.EarnCurrencyRemainTime = 0;

					UserDecorationTypeDao.Save(item);
				}
			}

			// Decoration Trader
			if (UserDecorationTrader.ActionType == "ComeTransition")
			{
				// An arriving decoration trader goes to Cooldown only when no decoration is left
				// unowned; otherwise its state stays.
				if (!fromPause)
				{
					if (!UserDecorationList.Any(x => !x.Owned))
					{
						UserDecorationTrader.ActionType = "Cooldown";
						UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;

						UserDecorationTraderDao.Save(UserDecorationTrader);
					}
				}
			}
			else if (UserDecorationTrader.ActionType == "LeaveTransition")
			{
				// A leaving decoration trader is put straight into Cooldown.
				if (!fromPause)
				{
					UserDecorationTrader.ActionType = "Cooldown";
					UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;

					UserDecorationTraderDao.Save(UserDecorationTrader);
				}
			}
			else if (UserDecorationTrader.ActionRemainTime > 0)
			{
				// The cap depends on state: DecorationTraderPeriod while Active,
				// DecorationTraderCooldownTime while in Cooldown.
				offsetInt = (int) (UserDecorationTrader.ActionRemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
				{
					UserDecorationTrader.ActionRemainTime = offsetInt;

					if (UserDecorationTrader.ActionType == "Active" && UserDecorationTrader.ActionRemainTime > GeneralConfig.DecorationTraderPeriod)
						UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderPeriod;
					else if (UserDecorationTrader.ActionType == "Cooldown" && UserDecorationTrader.ActionRemainTime > GeneralConfig.DecorationTraderCooldownTime)
						UserDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
				}
				else
				{
					UserDecorationTrader.ActionRemainTime = 0;
					UpdateUserDecorationTraderRemainTime();
				}

				UserDecorationTraderDao.Save(UserDecorationTrader);
			}

			// Recommend Trader
			if (UserRecommendTrader.ActionType == "ComeTransition")
			{
				if (!fromPause)
				{
					// The arrival is cancelled into Cooldown only when there is no unowned trader
					// with a positive RecommendGem.
					if (!UserTraderList.Any(x => !x.IsOwned && x.Trader.RecommendGem > 0))
					{
						UserRecommendTrader.ActionType = "Cooldown";
						UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;

						UserRecommendTraderDao.Save(UserRecommendTrader);
					}
				}
			}
			else if (UserRecommendTrader.ActionType == "LeaveTransition")
			{
				if (!fromPause)
				{
					UserRecommendTrader.ActionType = "Cooldown";
					UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;

					UserRecommendTraderDao.Save(UserRecommendTrader);
				}
			}
			else if (UserRecommendTrader.ActionRemainTime > 0)
			{
				offsetInt = (int) (UserRecommendTrader.ActionRemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
				{
					UserRecommendTrader.ActionRemainTime = offsetInt;

					if (UserRecommendTrader.ActionType == "Active" && UserRecommendTrader.ActionRemainTime > GeneralConfig.RecommendTraderPeriod)
						UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderPeriod;
					else if (UserRecommendTrader.ActionType == "Cooldown" && UserRecommendTrader.ActionRemainTime > GeneralConfig.RecommendTraderCooldownTime)
						UserRecommendTrader.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
				}
				else
				{
					UserRecommendTrader.ActionRemainTime = 0;
					UpdateUserRecommendTraderRemainTime();
				}

				UserRecommendTraderDao.Save(UserRecommendTrader);
			}

			// Store
			foreach (var item in UserStoreProductBundleList.Where(x => x.RemainTime > 0 && !(x.RemainTime == x.StoreProduct.BundleDuration)))
			{
				// The filter skips bundles at zero and those still at their full BundleDuration.
				// With a duration of 3600, a remaining 3600 is left untouched and a remaining 3599
				// counts down.
				offsetInt = (int) (item.RemainTime - offsetTotalSeconds);

				if (offsetInt > 0)
					item.RemainTime = offsetInt;
				else
					item.RemainTime = 0;

				UserStoreProductBundleDao.Save(item);
			}
        }
    }
}
