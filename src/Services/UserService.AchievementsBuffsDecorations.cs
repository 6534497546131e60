using System;
using IXNETEC.Models;
using IXNETEC.Business;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IXNETEC.Services
{
    public partial class UserService
    {
        public void InitAddAllUserAchievement()
        {
            foreach (var a in AchievementList)
            {
                var achievement = a;
                if (!UserAchievementList.Any(x => x.AchievementType == achievement.AchievementType))
                {
                    var userAchievement = new UserAchievement
                    {
                        AchievementType = achievement.AchievementType,
                        Rating = 0,
                        Amount = 0
                    };
                    UserAchievementDao.Create(userAchievement);
                    UserAchievementList.Add(userAchievement);
                    userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating);
                }
                
            }
        }

        public void InitCheckingAchievement()
        {
            var achievementTypes = new[]
            {
                "CollectTheme01",
                "CollectTheme02",
                "CollectTheme03",
                "CollectTheme04",
                "CollectPlayerCustomization"
            };

            foreach (var achievementType in achievementTypes)
            {
                var userAchievement = GetUserAchievement(achievementType);

                if (userAchievement != null)
                {
                    var valid = false;
                    if (AchievementType.IsCollectThemeType(achievementType))
                    {
                        var themeId = AchievementType.GetCollectThemeId(achievementType);
                        if (userAchievement.Achievement != null && themeId > 0)
                        {
                            var amount = GetOwnedDecorationTheme(themeId);
                            if (userAchievement.Amount < amount)
                            {
                                if (GetDecorationCountByThemeId(themeId) <= amount)
                                {
                                    valid = true;
                                    CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                                }

                                userAchievement.Amount = amount;
                                UserAchievementDao.Save(userAchievement);
                            }
                        }
                    }
                    else if (achievementType == "CollectPlayerCustomization")
                    {
                        var amount = GetOwnedPlayerCustom();

                        if (userAchievement != null &&
                            userAchievement.Achievement != null &&
                            userAchievement.Amount < amount)
                        {
                            if (userAchievement.Achievement.Amount <= amount)
                            {
                                userAchievement.Amount = userAchievement.Achievement.Amount;
                                valid = true;
                            }
                            else
                            {
                                userAchievement.Amount = amount;
                            }

                            UserAchievementDao.Save(userAchievement);
                        }
                    }

                    if (valid && SocialService != null &&
                        !string.IsNullOrEmpty(userAchievement.Achievement.SocialAchievementId))
                    {
                        var id = userAchievement.Achievement.SocialAchievementId;
#if UNITY_ANDROID
                        id = GetGooglePlayAchievementId(userAchievement.Achievement.SocialAchievementId);
#endif
                        Debug.Log("report achievement - " + id);
                        if (SocialService.Inited)
                        {
                            SocialService.ReportAchievementProgress(id, 100f);
                        }
                    }
                }
            }
        }

        public UserAchievement GetUserAchievement(string achievementType)
        {
            return UserAchievementList.FirstOrDefault(x => x.AchievementType == achievementType);
        }

        public void UpdateAchievementAmount(string achievementType, long amount = 1)
        {
            lock (_achievementLock)
            {
                var userAchievement = GetUserAchievement(achievementType);
                var valid = false;
                if (achievementType == "CoinPerSecond" || achievementType == "MaxCoin")
                {
                    if (userAchievement.Amount < amount)
                    {
                        if (userAchievement.Amount < userAchievement.Achievement.Amount &&
                            amount >= userAchievement.Achievement.Amount)
                        {
                            valid = true;
                        }
                        userAchievement.Amount = amount;
                    }
                }
                else if (AchievementType.IsCollectThemeType(achievementType))
                {
                    var themeId = AchievementType.GetCollectThemeId(achievementType);
                    if (userAchievement.Achievement != null && themeId > 0)
                    {
                        var decorationAmount = GetOwnedDecorationTheme(themeId);

                        if (GetDecorationCountByThemeId(themeId) <= decorationAmount)
                        {
                            valid =  true;
                            CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                        }
                        userAchievement.Amount = decorationAmount;
                    }
                }
                else
                {
                    if (userAchievement.Amount < userAchievement.Achievement.Amount &&
                        userAchievement.Amount + amount >= userAchievement.Achievement.Amount)
                    {
                        valid = true;
                        if (userAchievement.Achievement.AchievementType == "CollectPlayerCustomization")
                        {
                            CheckAchievementUnlock(userAchievement.Achievement.Title, userAchievement.Achievement.Rating);
                        }
                    }

                    userAchievement.Amount += amount;
                }

                if (valid && SocialService != null &&
                    !string.IsNullOrEmpty(userAchievement.Achievement.SocialAchievementId) )
                {
                    
                    var id = userAchievement.Achievement.SocialAchievementId;
#if UNITY_ANDROID
                    id = GetGooglePlayAchievementId(userAchievement.Achievement.SocialAchievementId);
#endif
                    Debug.Log("report achievement - " + id);
                    if (SocialService.Inited)
                    {
                        SocialService.ReportAchievementProgress(id, 100f);
                    }
                }
                UserAchievementDao.Save(userAchievement);
            }
        }

        public bool CanCollectUserAchievementReward(UserAchievement userAchievement)
        {
            return userAchievement.Rating < userAchievement.Achievement.Rating &&
                   userAchievement.Amount >= userAchievement.Achievement.Amount;
        }

        public void CollectUserAchievementReward(UserAchievement userAchievement)
        {
            lock (_achievementLock)
            {
                userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating + 1);
                userAchievement.Rating++;
                UserAchievementDao.Save(userAchievement);
                UserData.HasAchievementReward = UserAchievementList.Any(x => x.Amount >= x.Achievement.Amount && x.Rating < x.Achievement.Rating);
            }
        }

        public string GetGooglePlayAchievementId(string socialAchievementId){
            switch(socialAchievementId) {
                case "artifact_trade":         return "YOUR_ACHIEVEMENT_ID_ARTIFACT_TRADE";
                case "bonds_trade":            return "YOUR_ACHIEVEMENT_ID_BONDS_TRADE";
                case "stock_trade":            return "YOUR_ACHIEVEMENT_ID_STOCK_TRADE";
                case "coin_second_breakthrough":             return "YOUR_ACHIEVEMENT_ID_COIN_SECOND_BREAKTHROUGH";
                case "collect_coins":          return "YOUR_ACHIEVEMENT_ID_COLLECT_COINS";
                case "funiture_collector":     return "YOUR_ACHIEVEMENT_ID_FUNITURE_COLLECTOR";
                case "impress_investors":      return "YOUR_ACHIEVEMENT_ID_IMPRESS_INVESTORS";
                case "level_up_traders":       return "YOUR_ACHIEVEMENT_ID_LEVEL_UP_TRADERS";
                case "open_gift_mails":        return "YOUR_ACHIEVEMENT_ID_OPEN_GIFT_MAILS";
            }
            return string.Empty;
        }

        #region BubbleText

        [Preload] public List<BubbleText> BubbleTextList {
            get {
                if (_BubbleTextList == null)
                {
                    _BubbleTextList = BubbleTextDao.GetAll().ToList();
                }
                return _BubbleTextList;
            }
        }

        public BubbleText GetBubbleText(string bubbleTextType, string bubbleCharacterType, int traderId = 0)
        {
            var res = BubbleTextList.Where(x => 
                x.BubbleTextType == bubbleTextType &&
                x.BubbleCharacterType == bubbleCharacterType &&
                x.TraderId == traderId)
                .OrderBy(x => UnityEngine.Random.value)
                .FirstOrDefault();
            
            if (res == null)
            {
                return BubbleTextList.Where(x => 
                        x.BubbleTextType == bubbleTextType &&
                        x.BubbleCharacterType == bubbleCharacterType &&
                        x.TraderId == 0)
                    .OrderBy(x => UnityEngine.Random.value)
                    .FirstOrDefault();
            }
            return res;
        }

        #endregion

        #region TraderSkill

        public void UpdateTraderSkillAmount()
        {
            giftBoxAddAmount = 0;
            coinTapAddAmount = 0;
            offlineVaultAddAmount = 0;
            tapEventCooldownReduceAmount = 0;
            tapEventDurationAddAmount = 0;
            grpPoliceBribeChanceAmount = 0;
            traderChanceAddAmount = 0;
            grpFrenzyChanceAddAmount = 0;
            grpTraderJailTimeReduce = 0;
            playerSkillTimeReduceAmount = 0;
            
            earningAddAmount.Clear();
            groupEarningAddAmount.Clear();
            accuracyAddAmount.Clear();
            groupAccuracyAddAmount.Clear();
            learningAddAmount.Clear();
            tradingLearningAddAmount.Clear();
            groupTradingLearningAddAmount.Clear();

            groupEarningAddAmount.Add(1, 0);
            groupEarningAddAmount.Add(2, 0);
            groupEarningAddAmount.Add(3, 0);
            groupEarningAddAmount.Add(4, 0);
            groupEarningAddAmount.Add(5, 0);
            
            groupAccuracyAddAmount.Add(1, 0);
            groupAccuracyAddAmount.Add(2, 0);
            groupAccuracyAddAmount.Add(3, 0);
            groupAccuracyAddAmount.Add(4, 0);
            groupAccuracyAddAmount.Add(5, 0);
            
            groupTradingLearningAddAmount.Add(1, 0);
            groupTradingLearningAddAmount.Add(2, 0);
            groupTradingLearningAddAmount.Add(3, 0);
            groupTradingLearningAddAmount.Add(4, 0);
            groupTradingLearningAddAmount.Add(5, 0);
            
            foreach (var userTrader in ActiveUserTraderList)
            {
                var traderSkill = userTrader.TraderSkill;
                
                if (traderSkill == null)
                {
                    continue;
                }
                
                switch (traderSkill.SkillId)
                {
                // 売却時入手通貨量増加Lv.Xで特定のトレーダーの売却で手に入る通貨量増加
                    case 201:
                        if (earningAddAmount.ContainsKey(userTrader.UserTraderId))
                        {
                            earningAddAmount[userTrader.UserTraderId] += traderSkill.Amount / 100f;
                        }
                        else
                        {
                            earningAddAmount.Add(userTrader.UserTraderId, traderSkill.Amount / 100f);
                        }
                        break;
                    case 202:
                        giftBoxAddAmount += traderSkill.Amount / 100f;
                        break;
                // タップで手に入る通貨量の増加
                    case 203:
                        coinTapAddAmount += traderSkill.Amount / 100f;
                        break;
                // Rank別売却時入手通貨量増加Lv.X特定ランクのトレーダーの売却で手に入る通貨量増加
                    case 204:
                        groupEarningAddAmount[userTrader.Trader.TraderRank] += traderSkill.Amount / 100f;
                        break;
                // 売却時判断力増加Lv.Xで特定のトレーダーのAccuracyを増加
                    case 205:
                        if (accuracyAddAmount.ContainsKey(userTrader.UserTraderId))
                        {
                            accuracyAddAmount[userTrader.UserTraderId] += traderSkill.Amount / 100f;
                        }
                        else
                        {
                            accuracyAddAmount.Add(userTrader.UserTraderId, traderSkill.Amount / 100f);
                        }
                        break;
                // Rank別売却時判断力増加Lv.Xで特定ランクのトレーダーのAccuracyを増加
                    case 206 :
                        groupAccuracyAddAmount[userTrader.Trader.TraderRank] += traderSkill.Amount / 100f;
                        break;
                // 売却時パッシブ学習量増加Lv.XでLv.Xで特定のトレーダーのパッシブ学習速度増加
                    case 208:
                        if (learningAddAmount.ContainsKey(userTrader.UserTraderId))
                        {
                            learningAddAmount[userTrader.UserTraderId] += traderSkill.Amount / 100f;
                        }
                        else
                        {
                            learningAddAmount.Add(userTrader.UserTraderId, traderSkill.Amount / 100f);
                        }
                        break;
                // Rank別売却時パッシブ学習量増加Lv.X特定ランクのトレーダーのパッシブ学習速度増加
                    case 209:
                        groupTradingLearningAddAmount[userTrader.Trader.TraderRank] += traderSkill.Amount / 100f;
                        break;
                // 売却時トレード学習量増加Lv.X特定のトレーダーのトレード学習速度増加
                    case 210:
                        if (tradingLearningAddAmount.ContainsKey(userTrader.UserTraderId))
                        {
                            tradingLearningAddAmount[userTrader.UserTraderId] += traderSkill.Amount / 100f;
                        }
                        else
                        {
                            tradingLearningAddAmount.Add(userTrader.UserTraderId, traderSkill.Amount / 100f);
                        }
                        break;
                    case 211:
                        offlineVaultAddAmount += traderSkill.Amount / 100f;
                        break;
                // イベント出現頻度増加Lv.X
                    case 219:
                        tapEventCooldownReduceAmount += Math.Abs((int)traderSkill.Amount);
                        break;
                // イベント出現増加Lv.X
                    case 220: 
                        tapEventDurationAddAmount += (int)traderSkill.Amount;
                        break;
                // ポリス買収確率Lv.X Rank1
                    case 221:
                        grpPoliceBribeChanceAmount += (traderSkill.Amount / 100f);
                        break;
                    case 223:
                        traderChanceAddAmount += (traderSkill.Amount / 100f);
                        break;
                // 好景気塊確率Lv.X Rank2
                    case 224:
                        grpFrenzyChanceAddAmount += (traderSkill.Amount / 100f);
                        break;
                // 拘留時間軽減Lv.X Rank2
                    case 225:
                        grpTraderJailTimeReduce += (traderSkill.Amount / 100f);
                        break;
                // 投資待機時間が減少
                    case 227:
                        playerSkillTimeReduceAmount += (traderSkill.Amount / 100f);
                        break;
                }
            }

            _giftBoxAddAmount = giftBoxAddAmount;
            _coinTapAddAmount = coinTapAddAmount;
            _earningAddAmount = earningAddAmount;
            _groupEarningAddAmount = groupEarningAddAmount;
            _accuracyAddAmount = accuracyAddAmount;
            _groupAccuracyAddAmount = groupAccuracyAddAmount;
            _learningAddAmount = learningAddAmount;
            _tradingLearningAddAmount = tradingLearningAddAmount;
            _groupTradingLearningAddAmount = groupTradingLearningAddAmount;
            _offlineVaultAddAmount = offlineVaultAddAmount;
            _tapEventCooldownReduceAmount = tapEventCooldownReduceAmount;
            _tapEventDurationAddAmount = tapEventDurationAddAmount;
            _grpPoliceBribeChanceAmount = grpPoliceBribeChanceAmount;
            _traderChanceAddAmount = traderChanceAddAmount;
            _grpFrenzyChanceAddAmount = grpFrenzyChanceAddAmount;
            _grpTraderJailTimeReduce = grpTraderJailTimeReduce;
            _playerSkillTimeReduceAmount = playerSkillTimeReduceAmount;
        }

        public float CoinTapBuff
        {
            get
            {
                var amount = 1f;
                if (MajorTrade.CurrentSkillUpgrade != null && MajorTrade.ActionType == "Active")
                {
                    amount += MajorTrade.CurrentSkillUpgrade.Amount / 100f;
                }

                if (HasDecorationSkill(402))
                {
                    amount += GetDecorationSkillAmount(402);
                }
                
                amount += _coinTapAddAmount;
                return amount;
            }
        }

        public float KatchingMomentBuff
        {
            get
            {
                var amount = 1f;
                if (MajorTrade.CurrentSkillUpgrade != null && MajorTrade.ActionType == "Active")
                {
                    amount += MajorTrade.CurrentSkillUpgrade.Amount / 100f;
                }

                return amount;
            }
        }

        public float TraderEarnCoinBuff(UserTrader userTrader)
        {
            float amount = 0;
            
            if (MotivationalSpeech.CurrentSkillUpgrade != null && MotivationalSpeech.ActionType == "Active")
            {
                amount += MotivationalSpeech.CurrentSkillUpgrade.Amount / 100f;
            }
            
            amount += _earningAddAmount.ContainsKey(userTrader.UserTraderId) ? _earningAddAmount[userTrader.UserTraderId] : 0;
            amount += _groupEarningAddAmount[userTrader.Trader.TraderRank];
            if (HasPlayerCustomSkill(305))
            {
                amount += GetPlayerCustomSkillAmount(305);
            }

            return amount;
        }

        public float TraderAccuracyBuff(UserTrader userTrader)
        {
            float amount = 0;
            amount += _accuracyAddAmount.ContainsKey(userTrader.UserTraderId) ? _accuracyAddAmount[userTrader.UserTraderId] : 0;
            amount += _groupAccuracyAddAmount[userTrader.Trader.TraderRank];
            
            amount += GetDecorationSkillAmount(405, userTrader.Trader.TraderRank);
            return amount;
        }

        public float PassiveLearningBuff(UserTrader userTrader)
        {
            float amount = 1f;
            amount += _learningAddAmount.ContainsKey(userTrader.UserTraderId) ? _learningAddAmount[userTrader.UserTraderId] : 0;

            return amount;
        }

        public float TradingLearningBuff(UserTrader userTrader, TraderInvestment traderInvestment)
        {
            float amount = 1f;
            amount += _tradingLearningAddAmount.ContainsKey(userTrader.UserTraderId) ? _tradingLearningAddAmount[userTrader.UserTraderId] : 0;

            amount += _groupTradingLearningAddAmount[userTrader.Trader.TraderRank];

            return amount;
        }

        public float GiftBoxBuff => 1 + _giftBoxAddAmount;
        public float OfflineVaultBuff => 1 + _offlineVaultAddAmount;
        public int TapEventCooldownReduceAmount
        {
            get
            {
                float value = _tapEventCooldownReduceAmount + Math.Abs(GetDecorationSkillAmount(406));
                return (int)value;
            }
        }
        public int TapEventDurationAddAmount => _tapEventDurationAddAmount;
        public float GrpPoliceBribeChanceAmount => _grpPoliceBribeChanceAmount;
        public float TraderChanceAddAmount => _traderChanceAddAmount;
        public float GrpFrenzyChanceAddAmount => _grpFrenzyChanceAddAmount;
        public float GrpTraderJailTimeReduce => _grpTraderJailTimeReduce;
        public float PlayerSkillTimeReduceAmount => _playerSkillTimeReduceAmount;
        #endregion

        #region UserBuff

        [Preload]
        public List<UserBuff> UserBuffList
        {
            get
            {
                if (_UserBuffList == null)
                {
                    _UserBuffList = UserBuffDao.GetAll().ToList();
                }

                return _UserBuffList;
            }
        }

        public void InitAddAllUserBuff()
        {
            var missingCount = BUFF_COUNT - UserBuffList.Count();
            for (var i = 1; i <= missingCount; i++)
            {
                var userBuff = new UserBuff
                {
                    BuffType = "None"
                };
                UserBuffDao.Create(userBuff);
                UserBuffList.Add(userBuff);
            }
        }

        public void AddUserBuff(Mail mail)
        {
            lock (_buffLock)
            {
                var userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");
                if (userBuff != null)
                {
                    userBuff.RemainTime = mail.Duration;
                    userBuff.Amount = mail.Amount;
                    switch (mail.MailType)
                    {
                        case "MajorTrade":
                            userBuff.BuffType = "MajorTrade";
                            break;
                        case "AutomatedTrading":
                            userBuff.BuffType = "AutomatedTrading";
                            break;
                    }
                    UserBuffDao.Save(userBuff);
                    UpdateCurrentEarnCoin();
                }
            }
        }

        public void AddUserBuff(StoreProduct storeProduct)
        {
            lock (_buffLock)
            {
                var userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");
                if (userBuff != null)
                {
                    userBuff.RemainTime = storeProduct.Duration;
                    userBuff.Amount = storeProduct.Amount;
                    switch (storeProduct.ProductType)
                    {
                        case "CoinHold":
                            userBuff.BuffType = "CoinHold";
                            break;
                    }
                    UserBuffDao.Save(userBuff);
                    UpdateCurrentEarnCoin();
                }
            }
        }

        public float GetUserBuffAmount(string buffType)
        {
            return UserBuffList
                .Where(x => x.BuffType == buffType)
                .Sum(x => x.Amount);
        }
        #endregion

        #region Decoration

        [Preload]
        public List<Decoration> DecorationList
        {
            get
            {
                if (_DecorationList == null)
                {
                    _DecorationList = DecorationDao.GetAll().ToList();
                }

                return _DecorationList;
            }
        }

        private Dictionary<int, int> DecorationThemeItemCountDictionary
        {
            get
            {
                if (_decorationThemeItemCountDictionary == null)
                {
                    _decorationThemeItemCountDictionary = new Dictionary<int, int>();
                }

                return _decorationThemeItemCountDictionary;
            }
        }


        public int GetDecorationCountByThemeId(int themeId)
        {
            if (!DecorationThemeItemCountDictionary.ContainsKey(themeId))
            {
                DecorationThemeItemCountDictionary[themeId] = DecorationList
                    .Where(x => x.ThemeId == themeId).Count();
            }

            return DecorationThemeItemCountDictionary[themeId];
        }

        public int GetOwnedDecorationTheme(int themeId)
        {
            return UserDecorationList
                .Where(x => x.Decoration.ThemeId == themeId && x.Owned)
                .Count();
        }

        public Decoration GetDecoration(int decorationId)
        {
            return DecorationList.FirstOrDefault(x => x.DecorationId == decorationId);
        }

        public long GetDecorationDiscountPrice(Decoration decoration)
        {
            return (long)(decoration.CurrencyAmount * UserDecorationTrader.Discount);
        }

        public void BuyDecoration(Decoration decoration, bool fromDecorationTrader = false)
        {
            long price = fromDecorationTrader ? GetDecorationDiscountPrice(decoration) : decoration.CurrencyAmount;
            SpendCurrency(decoration.CurrencyType, price);
            
            if (decoration.CurrencyType == "Coin")
            {
                UpdateStatsAction("DecorationCoinSpent", price);
            }
            else if (decoration.CurrencyType == "Gem")
            {
                UpdateStatsAction("DecorationGemSpent", price);
            }
            var userDecoration = GetUserDecoration(decoration.DecorationId);
            userDecoration.Owned = true;
            UserDecorationDao.Save(userDecoration);
            var userDecorationType = GetUserDecorationType(decoration.DecorationType);
            AssignUserDecoration(userDecoration, userDecorationType);
            
            if (UserDecorationTrader.DecorationId == userDecoration.DecorationId)
            {
                UpdateDecorationTraderAction("LeaveTransition");
            }

            PushNews("BuyDecoration", true, 0, 0, 0, decoration.DecorationId);
            UpdateAchievementAmount("CollectDecoration", 1);
            switch (decoration.ThemeId)
            {
                case 2:
                    UpdateAchievementAmount("CollectTheme01", decoration.ThemeId);
                    break;
                case 3:
                    UpdateAchievementAmount("CollectTheme02", decoration.ThemeId);
                    break;
                case 4:
                    UpdateAchievementAmount("CollectTheme03", decoration.ThemeId);
                    break;
                case 1:
                    UpdateAchievementAmount("CollectTheme04", decoration.ThemeId);
                    break;
            }
        }
        #region UserDecoration

        [Preload]
        public List<UserDecoration> UserDecorationList
        {
            get 
            {
                if (_UserDecorationList == null)
                {
                    _UserDecorationList = UserDecorationDao.GetAll().ToList();
                    foreach (var userDecoration in _UserDecorationList)
                    {
                        userDecoration.Decoration = GetDecoration(userDecoration.DecorationId);
                    }
                }

                return _UserDecorationList;
            }
        }

        public void InitAddAllUserDecoration()
        {
            foreach (var d in DecorationList)
            {
                var decoration = d;
                if (!UserDecorationList.Any(x => x.DecorationId == decoration.DecorationId))
                {
                    var userDecoration = new UserDecoration
                    {
                        DecorationId = decoration.DecorationId,
                        Owned = decoration.Default
                    };
                    UserDecorationDao.Create(userDecoration);
                    UserDecorationList.Add(userDecoration);
                    userDecoration.Decoration = GetDecoration(userDecoration.DecorationId);
                }
            }
        }
        public UserDecoration GetUserDecoration(int decorationId)
        {
            return UserDecorationList.FirstOrDefault(x => x.DecorationId == decorationId);
        }

        #endregion
        #region UserDecorationType
        [Preload]
        public List<UserDecorationType> UserDecorationTypeList
        {
            get
            {
                if (_UserDecorationTypeList == null)
                {
                    _UserDecorationTypeList = UserDecorationTypeDao.GetAll().ToList();
                }

                return _UserDecorationTypeList;
            }
        }
        public UserDecorationType GetUserDecorationType(string decorationType)
        {
            return UserDecorationTypeList.FirstOrDefault(x => x.DecorationType == decorationType);
        }
        public void InitUserDecorationType()
        {
            foreach (var d in DecorationList.Select(x => x.DecorationType).Distinct())
            {
                var decorationType = d;
                var decoration = DecorationList.First(x => x.DecorationType == decorationType);
                var userDecorationType = GetUserDecorationType(decorationType);
                if (userDecorationType == null)
                {
                    userDecorationType = new UserDecorationType
                    {
                        DecorationId = decoration.Default ? decoration.DecorationId : 0,
                        DecorationType = decorationType
                    };
                    UserDecorationTypeDao.Create(userDecorationType);
                    UserDecorationTypeList.Add(userDecorationType);
                }
                userDecorationType.Decoration = GetDecoration(userDecorationType.DecorationId);
                userDecorationType.CanRemove = decoration.CanRemove;
                SignSkill(userDecorationType.Decoration);
            }
        }
        public void AssignUserDecoration(UserDecoration userDecoration, UserDecorationType userDecorationType)
        {
            lock (_traderInvestmentLock)
            {
                if (userDecorationType.Decoration != null)
                {
                    ResignSkill(userDecorationType.Decoration);
                    if (userDecorationType.Decoration.SkillId == 402)
                    {
                        UpdateCurrentEarnCoin();
                    }
                }


                if (userDecoration != null)
                {
                    userDecorationType.Decoration = userDecoration.Decoration;
                    userDecorationType.DecorationId = userDecoration.DecorationId;
                    if (userDecorationType.Decoration.EarnCurrencyAmount > 0)
                    {
                        userDecorationType.EarnCurrencyRemainTime = userDecorationType.Decoration.EarnCooldownTime;
                    }
                    SignSkill(userDecoration.Decoration);
                    if (userDecorationType.Decoration.SkillId == 402)
                    {
                        UpdateCurrentEarnCoin();
                    }
                }
                else
                {
                    userDecorationType.Decoration = null;
                    userDecorationType.DecorationId = 0;
                }
                UserDecorationTypeDao.Save(userDecorationType);
            }
        }

        #endregion
        #region DecorateSkill

        private Dictionary<int, SkillData> DecorateSkillIdDictionary
        {
            get
            {
                if (_decorateSkillIdDictionary == null)
                {
                    _decorateSkillIdDictionary = new Dictionary<int, SkillData>();
                }
                return _decorateSkillIdDictionary;
            }
        }
        
        private void SignSkill(Decoration d)
        {
            if (d == null || d.SkillId <= 0)
            {
                return;
            }
            
            if (!DecorateSkillIdDictionary.ContainsKey(d.SkillId))
            {
                DecorateSkillIdDictionary[d.SkillId] = new SkillData();
            }
            DecorateSkillIdDictionary[d.SkillId].AddAmount(d.SkillAmount, d.SkillRank);
        }

        private void ResignSkill(Decoration d)
        {
            if (d == null || d.SkillId <= 0)
            {
                return;
            }
            
            if (DecorateSkillIdDictionary.ContainsKey(d.SkillId) && 
                DecorateSkillIdDictionary.ContainsKey(d.SkillId) &&
                DecorateSkillIdDictionary[d.SkillId].Count > 0)
            {
                DecorateSkillIdDictionary[d.SkillId].ReduceAmount(d.SkillAmount, d.SkillRank);
            }
        }
        public bool HasDecorationSkill(int skillId)
        {
            return DecorateSkillIdDictionary.ContainsKey(skillId) && DecorateSkillIdDictionary[skillId].Count > 0;
        }

        public float GetDecorationSkillAmount(int skillId, int rank = 0)
        {
            if (HasDecorationSkill(skillId))
            {
                var amount = DecorateSkillIdDictionary[skillId].GetAmount(rank);
                return amount / 100;
            }
            return 0;
        }
        #endregion
        #endregion
    }
}
