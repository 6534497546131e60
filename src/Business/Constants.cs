namespace IXNETEC.Business
{
    // The string values the game stores in its tables and compares with. They are const because
    // the code uses them as case labels and as a default parameter value; each value is the
    // string the code and the data use, which is the constant's own name.

    /// <summary>
    /// Actions of a trader (UserTrader.ActionType) and states of a tutorial step
    /// (UserTutorial.ActionType), as UserService.TraderActionsTutorial.cs uses them.
    /// </summary>
    public static class ActionType
    {
        public const string None = "None";
        public const string Started = "Started";
        public const string Finished = "Finished";

        public const string Idle = "Idle";
        public const string IdleFrenzy = "IdleFrenzy";
        public const string IdleStop = "IdleStop";
        public const string IdleSleep = "IdleSleep";
        public const string IdleAwake = "IdleAwake";
        public const string BuyRecommend = "BuyRecommend";
        public const string Disabled = "Disabled";
        public const string Jail = "Jail";
        public const string PoliceSuccess = "PoliceSuccess";
    }

    /// <summary>
    /// Actions of a trader (UserTrader.ActionType) in the buy and sell round of an investment.
    /// </summary>
    public static class UserTraderAction
    {
        public const string Idle = "Idle";
        public const string IdleFrenzy = "IdleFrenzy";
        public const string IdleStop = "IdleStop";
        public const string BuyTransition = "BuyTransition";
        public const string BuyRecommend = "BuyRecommend";
        public const string BuyReturn = "BuyReturn";
        public const string BuyReturnFail = "BuyReturnFail";
        public const string SellTransition = "SellTransition";
        public const string SellRecommend = "SellRecommend";
        public const string SellReturn = "SellReturn";
        public const string SellReturnFail = "SellReturnFail";
        public const string Disabled = "Disabled";
        public const string PoliceActive = "PoliceActive";
    }

    /// <summary>
    /// States of a trader investment (UserTraderInvestment.ActionType).
    /// </summary>
    public static class UserTraderInvestmentAction
    {
        public const string None = "None";
        public const string BuyRecommend = "BuyRecommend";
        public const string Holding = "Holding";
        public const string SellRecommend = "SellRecommend";
    }

    /// <summary>
    /// States of the mail (UserMail.ActionType).
    /// </summary>
    public static class UserMailAction
    {
        public const string Cooldown = "Cooldown";
        public const string Present = "Present";
    }

    /// <summary>
    /// The tutorial steps: UserTutorial.TutorialName, also the name of each step's prefab.
    /// UserService.InitUserTutorial reads these fields in declaration order and makes each step
    /// require the one declared before it, so the order is the order the steps are played in
    /// (CheckStartTutorial starts a step only when the one before it is finished). Only tutorial
    /// names may be declared here.
    /// </summary>
    public static class Tutorial
    {
        public const string AskForNameDialog = "AskForNameDialog";
        public const string IntroDialog = "IntroDialog";
        public const string CoinTapDialog = "CoinTapDialog";
        public const string CoinTapHint = "CoinTapHint";
        public const string PlayerSkillMenuDialog = "PlayerSkillMenuDialog";
        public const string PlayerSkillMenuButton = "PlayerSkillMenuButton";
        public const string PlayerSkillUpgrade = "PlayerSkillUpgrade";
        public const string TapEventDialog = "TapEventDialog";
        public const string TapEventHint = "TapEventHint";
        public const string TraderMenuDialog = "TraderMenuDialog";
        public const string TraderMenuButton = "TraderMenuButton";
        public const string HireTraderButton = "HireTraderButton";
        public const string GetchaCoinButton = "GetchaCoinButton";
        public const string CloseTraderCollectionPanel = "CloseTraderCollectionPanel";
        public const string BuyRecommendButton = "BuyRecommendButton";
        public const string TraderInvestmentDialog = "TraderInvestmentDialog";
        public const string TraderInvestmentBuyButton = "TraderInvestmentBuyButton";
        public const string SellRecommendButton = "SellRecommendButton";
        public const string PlayerInvestmentMenuDialog = "PlayerInvestmentMenuDialog";
        public const string PlayerInvestmentMenuButton = "PlayerInvestmentMenuButton";
        public const string BuyPlayerInvestmentButton = "BuyPlayerInvestmentButton";
        public const string PlayerInvestmentDetail = "PlayerInvestmentDetail";
        public const string FinishDialog = "FinishDialog";
        public const string KatchingMomentButton = "KatchingMomentButton";
        public const string NinethTraderDialog = "NinethTraderDialog";
        public const string TraderDetailButton = "TraderDetailButton";
        public const string SwitchTraderButton = "SwitchTraderButton";
    }

    /// <summary>
    /// Achievement types (Achievement.AchievementType, UserAchievement.AchievementType).
    /// </summary>
    public static class AchievementType
    {
        public const string TraderSellStock = "TraderSellStock";
        public const string TraderSellBond = "TraderSellBond";
        public const string TraderSellArtifact = "TraderSellArtifact";
        public const string MailCollectCount = "MailCollectCount";

        /// <summary>
        /// "CollectTheme01" to "CollectTheme04": collect every decoration of a theme.
        /// </summary>
        public static bool IsCollectThemeType(string achievementType)
        {
            return GetCollectThemeId(achievementType) > 0;
        }

        /// <summary>
        /// The decoration ThemeId a CollectTheme achievement counts, as UserService.AchievementsBuffsDecorations.cs counts them
        /// when a decoration is bought: theme 2 is CollectTheme01, 3 is 02, 4 is 03 and 1 is 04.
        /// 0 for any other type.
        /// </summary>
        public static int GetCollectThemeId(string achievementType)
        {
            switch (achievementType)
            {
                case "CollectTheme01":
                    return 2;
                case "CollectTheme02":
                    return 3;
                case "CollectTheme03":
                    return 4;
                case "CollectTheme04":
                    return 1;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Counters of UserStats, as the case labels of UserService.UpdateStatsAction name them.
    /// </summary>
    public static class StatsType
    {
        public const string NoPayLeaveCount = "NoPayLeaveCount";
        public const string TraderCoinGetchaCount = "TraderCoinGetchaCount";
        public const string TraderGemGetchaCount = "TraderGemGetchaCount";
        public const string TraderCoinDuplicateCount = "TraderCoinDuplicateCount";
        public const string TraderGemDuplicateCount = "TraderGemDuplicateCount";
        public const string RecommendTraderGemCount = "RecommendTraderGemCount";
        public const string KatchingMomentCount = "KatchingMomentCount";
    }

    /// <summary>
    /// More counters of UserStats, as the case labels of UserService.UpdateStatsAction name them.
    /// </summary>
    public static class PlayerStatsType
    {
        public const string MailWithVideoGems = "MailWithVideoGems";
        public const string MailWithoutVideoGems = "MailWithoutVideoGems";
        public const string VideoViews = "VideoViews";
        public const string TraderCoinProfit = "TraderCoinProfit";
        public const string TraderCoinLoss = "TraderCoinLoss";
        public const string TraderGemProfit = "TraderGemProfit";
        public const string TraderGemLoss = "TraderGemLoss";
        public const string RecoverGemCount = "RecoverGemCount";
    }

    /// <summary>
    /// The currencies, as EarnCurrency, SpendCurrency and the config tables name them.
    /// </summary>
    public static class Currency
    {
        public const string Coin = "Coin";
        public const string Gem = "Gem";
        public const string Learning = "Learning";
    }

    /// <summary>
    /// The currencies an investment is traded in (TraderInvestment.CurrencyType).
    /// </summary>
    public static class CurrencyType
    {
        public const string Coin = "Coin";
        public const string Gem = "Gem";
    }

    /// <summary>
    /// Mail types (Mail.MailType).
    /// </summary>
    public static class MailType
    {
        public const string GemDrop = "GemDrop";
        public const string CoinDrop = "CoinDrop";
    }

    /// <summary>
    /// News types (News.NewsType), as UserService.PushNews looks them up.
    /// </summary>
    public static class NewsType
    {
        public const string SendOnVacation = "SendOnVacation";
        public const string BuyTraderInvestment = "BuyTraderInvestment";
        public const string SellTraderInvestment = "SellTraderInvestment";
    }

    /// <summary>
    /// Investment types (TraderInvestment.InvestmentType).
    /// </summary>
    public static class InvestmentType
    {
        public const string Stock = "Stock";
        public const string Bond = "Bond";
        public const string Artifact = "Artifact";
    }

    /// <summary>
    /// Trader grades (Trader.TraderGrade).
    /// </summary>
    public static class TraderGrade
    {
        public const string Normal = "Normal";
        public const string Premium = "Premium";
    }

    /// <summary>
    /// Who says a bubble text (BubbleText.BubbleCharacterType).
    /// </summary>
    public static class ObjectType
    {
        public const string Trader = "Trader";
    }

    /// <summary>
    /// Bubble text types (BubbleText.BubbleTextType).
    /// </summary>
    public static class BubbleTextType
    {
        public const string FrenzyEnd = "FrenzyEnd";
    }

    /// <summary>
    /// The kinds of customisation item (PlayerCustom.Type), in the order of the customisation
    /// panel's tabs.
    /// </summary>
    public static class PlayerCustomType
    {
        public static readonly string[] PlayerCustomTypeArr = { "Accessory", "Head", "Body", "Fire" };
    }

    /// <summary>
    /// Actions of the player character (UserPlayer.ActionType); PlayerView passes the names.
    /// </summary>
    public enum PlayerActionType
    {
        Idle,
        DisableTransition,
        Disabled,
        DisableReturn,
    }

    /// <summary>
    /// Actions of the police visit (UserPolice.ActionType); the views pass the names.
    /// </summary>
    public enum PoliceActionType
    {
        Cooldown,
        StandbyComeTransition,
        Standby,
        StandbyLeaveTransition,
        ComeTransition,
        Active,
        BribeSuccess,
        BribeFail,
        LeaveTransition,
    }

    /// <summary>
    /// Actions of the trader recommendation visit (UserRecommendTrader.ActionType); the view passes
    /// the names.
    /// </summary>
    public enum RecommendTraderActionType
    {
        Cooldown,
        ComeTransition,
        Active,
        LeaveTransition,
    }
}
