/*
 * Covers the player side of UserService. It holds a per-skill accumulator of amounts by rank, the
 * player record and two config records, player action updates, offline vault coin accrual, and a
 * max-coin high-water mark kept in PlayerPrefs. The record getters load the first DAO row once and
 * cache it in a backing field. InitUserPlayer tests that backing field directly, so it only sees a
 * player that the UserPlayer getter has already loaded.
 */
using DG.Tweening;
using Melsatra;
using System;
using System.Linq;
using System.Text;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Models;
using UnityEngine;
using UnityEngine.Networking;

namespace IXNETEC.Services
{
	public partial class UserService
	{
		/// <summary>
		/// Amounts has one slot per rank, 0 through MaxRank. Slot 0 is a base that GetAmount adds
		/// to every rank, and Count is the number of adds minus the number of reductions.
		/// </summary>
		public class SkillData
		{
			public const int MaxRank = 5;

			public int SkillId;
			public string SkillType;

			private int _count;
			public float[] Amounts;

			public SkillData()
			{
				var length = MaxRank + 1;
				Amounts = new float[length];

				for (var i = 0; i < length; i++)
				{
					Amounts[i] = 0;
				}
			}

			public int Count { get { return _count; } }

			/// <summary>
			/// A rank at or above Amounts.Length changes no amount but is still counted. A negative
			/// rank passes the check and throws.
			/// </summary>
			public void AddAmount(float amount, int rank = 0)
			{
				if (rank < Amounts.Length)
				{
					Amounts[rank] += amount;
				}

				_count++;
			}

			public void ReduceAmount(float amount, int rank = 0)
			{
				if (rank < Amounts.Length)
				{
					Amounts[rank] -= amount;
				}

				_count--;
			}

			/// <summary>
			/// Returns 0 while Count is zero, whatever is stored. Otherwise it returns the base
			/// plus the rank's slot: with Amounts[0]=2 and Amounts[3]=1.5, GetAmount(3) is 3.5 and
			/// GetAmount(0) is 2.
			/// </summary>
			public float GetAmount(int rank = 0)
			{
				if (_count == 0) return 0;

				var amount = Amounts[0];

				if (rank > 0 && rank < Amounts.Length)
				{
					amount += Amounts[rank];
				}

				return amount;
			}
		}

		public void CheckUpdateMaxProfit(long amount)
		{
			// The save and the news push happen only on a strict increase, so an equal value is
			// ignored.
			if (UserData.MaxProfit < amount)
			{
				UserData.MaxProfit = amount;
				UserDataDao.Save(UserData);
				PushNews("NewMaxProfit");
			}
		}

		[Preload]
		public UserPlayer UserPlayer { get {
			if (_UserPlayer == null)
			{
				_UserPlayer = UserPlayerDao.GetAll().FirstOrDefault();
			}

			return _UserPlayer;
		}}

		public void InitUserPlayer()
		{
			if (_UserPlayer == null)
			{
				_UserPlayer = new UserPlayer
				{
					ActionType = "Idle",
					ActionRemainTime = 0,
				};
				UserPlayerDao.Create(_UserPlayer);
			}
		}

		public void UpdatePlayerAction(string actionType)
		{
			// Shares _npcLock with any other code that takes it, so action changes are serialized
			// with that code.
			lock (_npcLock)
			{
				switch (actionType)
				{
					case "Idle":
						UserPlayer.ActionType = "Idle";
						UserPlayerDao.Save(UserPlayer);
						break;
					case "Disabled":
						// Only the Disabled branch resets ActionRemainTime, to the configured
						// disable period. Idle and custom actions keep the remaining time they
						// had.
						UserPlayer.ActionRemainTime = GeneralConfig.PlayerDisablePeriod;
						UserPlayer.ActionType = "Disabled";
						UserPlayerDao.Save(UserPlayer);
						break;
					default:
						UserPlayer.ActionType = actionType;
						UserPlayerDao.Save(UserPlayer);
						break;
				}
			}
		}

		public void UpdateFingerDown(bool flag)
		{
			_fingerDown = flag;
		}

		[Preload]
		public GeneralConfig GeneralConfig { get {
			if (_GeneralConfig == null)
			{
				// First throws InvalidOperationException on an empty table, while the UserPlayer
				// getter uses FirstOrDefault and yields null instead.
				_GeneralConfig = GeneralConfigDao.GetAll().ToList().First();
			}

			return _GeneralConfig;
		}}

		[Preload]
		public InitialConfig InitialConfig { get {
			if (_InitialConfig == null)
			{
				_InitialConfig = InitialConfigDao.GetAll().ToList().First();
			}

			return _InitialConfig;
		}}

		public void UpdateOfflineVaultCoin(float elapsedOfflineGameTime)
		{
			// Offline spans under 300 seconds add nothing.
			if (elapsedOfflineGameTime < 5 * 60)
			{
				return;
			}

			// Unbuffed earnings are used for the accrual, and OfflineVaultBuff scales only the
			// cap.
			var totalEarnCoins = GetTotalTraderEarnCoinPerSecond(false);

			// Example: earnings of 10 per second, a multiplier of 3600 and a buff of 1 give a cap
			// of 36000. 600 offline seconds add 6000 to the stored vault, and the sum is clamped
			// to 36000 and truncated to int.
			var vaultCap = totalEarnCoins * GeneralConfig.OfflineVaultCapMultiplier * OfflineVaultBuff;
			var vaultCoins = totalEarnCoins * elapsedOfflineGameTime;

			var newOfflineVaultCoin = (int)Math.Min(vaultCap, UserData.OfflineVaultCoin + vaultCoins);

			// The record is saved only when the result is positive.
			if (newOfflineVaultCoin > 0)
			{
				UserData.OfflineVaultCoin = newOfflineVaultCoin;
				UserDataDao.Save(UserData);
			}
		}

		public float GetTotalTraderEarnCoinPerSecond(bool withBuff = true)
		{
			return ActiveUserTraderList.Sum(x => GetEarnCoinPerSecond(x, withBuff));
		}

		public float GetEarnCoinPerSecond(UserTrader userTrader, bool withBuff = true)
		{
			// Example: a trader earning 50 per call with an EarnCoinPeriod of 5 yields 10 per
			// second.
			return GetTraderEarnCoin(userTrader, withBuff)/userTrader.Trader.EarnCoinPeriod;
		}

		public long PlayerMaxCoin
		{
			get
			{
				// A negative _playerMaxCoin means the value has not been read yet. A stored string
				// that fails to parse leaves number at 0.
				if (_playerMaxCoin < 0)
				{
					if (PlayerPrefs.HasKey(PlayerMaxCoinKey))
					{
						var value = PlayerPrefs.GetString(PlayerMaxCoinKey);
						long number = 0;
						long.TryParse(value, out number);
						_playerMaxCoin = number;
					}
					else
					{
						_playerMaxCoin = 0;
					}
				}

				return _playerMaxCoin;
			}

            set
            {
                // The setter reads through the getter so the stored value is loaded before
                // comparing, and it only ever raises the value. It also sets _playerMaxCoinUpdated
                // and writes the new value to PlayerPrefs as a string.
                if (PlayerMaxCoin < value)
				{
					_playerMaxCoin = value;
					_playerMaxCoinUpdated = true;
					PlayerPrefs.SetString(PlayerMaxCoinKey, _playerMaxCoin.ToString());
				}
			}
		}

		public bool HasCheated()
		{
			// Only the key's presence counts, and the stored value is never read.
			return PlayerPrefs.HasKey(HasCheatedKey);
		}

		public void SetHasCheated()
		{
			PlayerPrefs.SetInt(HasCheatedKey, 1);
		}
    }
}
