/*
 * Shows one user achievement as a list row with icon, title, rating stars, a progress bar and a
 * reward button. Init caches the surrounding scroll rect, stores the achievement, subscribes to
 * its Rating and Amount, and refreshes translated labels. UpdateDisplay picks which of three
 * states is visible: a collectable reward, progress, or the maximum rating reached.
 */
using System;
using System.Collections.Generic;
using IXNETEC.Business;
using IXNETEC.Managers;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using System.Linq.Expressions;

namespace IXNETEC.Views
{
	public class AchievementElementView : BaseElementView
	{
		public UserAchievement UserAchievement { get; set; }

		public Image AchievementIcon;
		public Text AchievementTitleText;
		public List<GameObject> RatingList;
		public GameObject RewardContainer;
		public Text RewardAmountText;
		public Button RewardButton;

		public GameObject ReachMax;
		public GameObject AmountBar;
		public Image AmountProgress;
		public Text AmountText;

		public void Init(UserAchievement userAchievement)
		{
			UpdateScrollRect();

			UserAchievement = userAchievement;

			// Resubscribe also runs both handlers at once, so the row reflects the current state
			// without waiting for a change.
			Resubscribe();
			UpdateTranslateText();
		}

		public void Resubscribe()
		{
			// New subscriptions are added without clearing the old ones. The menu panel clears
			// them in Close before it calls Resubscribe again.
			AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, () => UserAchievement.Rating, OnRatingChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe(UserAchievement, () => UserAchievement.Amount, OnAmountChanged));

			OnRatingChanged();
      OnAmountChanged();
    }

		public void OnRatingChanged()
		{
			AchievementIcon.sprite = ViewManager.IconAtlas.GetSprite(UserAchievement.Achievement.Icon);
			AchievementTitleText.text = UserService.GetTranslatedMessage(UserAchievement.Achievement.Title);

			for(int i = 0; i < RatingList.Count; i++)
			{
				// Star i is lit when i is below Rating: a rating of 2 lights stars 0 and 1.
				RatingList[i].SetActive(i < UserAchievement.Rating);
			}

			UpdateDisplay();

			RewardAmountText.text = UserAchievement.Achievement.RewardAmount.ToString();
		}

		public void OnAmountChanged() {
			UpdateDisplay();
		}

		public void OnUserGemChanged()
		{
			UpdateDisplay();
		}

		private void UpdateDisplay()
		{
			AmountText.text = Converters.FloorNumberText(UserAchievement.Amount) + "/" + Converters.ShortenNumberText(UserAchievement.Achievement.Amount);
			// Example: 30 of a 120 target fills the bar to 0.25.
			AmountProgress.fillAmount = (float)UserAchievement.Amount / UserAchievement.Achievement.Amount;

			var canCollectReward = UserService.CanCollectUserAchievementReward(UserAchievement);
			// A row is at its maximum once its rating equals the achievement's Rating.
			var reachMax = UserAchievement.Rating == UserAchievement.Achievement.Rating;

			// The three targets are mutually exclusive. A collectable reward below the maximum
			// shows the button, no reward below the maximum shows the bar, and the maximum shows
			// ReachMax. The activeSelf checks skip redundant SetActive calls.
			if (RewardButton.gameObject.activeSelf != (canCollectReward && !reachMax))
			{
				RewardButton.gameObject.SetActive(canCollectReward && !reachMax);
			}

			if (AmountBar.gameObject.activeSelf != (!canCollectReward && !reachMax))
			{
				AmountBar.gameObject.SetActive(!canCollectReward && !reachMax);
			}

			if (ReachMax.gameObject.activeSelf != reachMax)
			{
				ReachMax.gameObject.SetActive(reachMax);
				// RewardContainer is toggled only when ReachMax changes, so it stays the opposite
				// of ReachMax.
				RewardContainer.gameObject.SetActive(!reachMax);
			}
		}

		public void OnRewardButtonClick()
		{
			if (UserService.CanCollectUserAchievementReward(UserAchievement))
			{
				var amount = UserAchievement.Achievement.RewardAmount;
				// Currency is credited only when the effect callback fires, but the reward is
				// marked collected right away. The amount is captured beforehand, while RewardType
				// is read when the callback runs.
				EffectManager.UIPopGemEffect(RewardButton.transform.position, amount, () => {
					UserService.EarnCurrency(UserAchievement.Achievement.RewardType, amount);
          UserService.UpdateStatsAction("AchievementGems", amount);
				});
				UserService.CollectUserAchievementReward(UserAchievement);
			}
		}
	}
}
