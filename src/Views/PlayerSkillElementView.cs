/*
 * Renders one row of the player skill list for a single UserSkill and keeps it in step with that
 * skill's level and lock state through subscriptions. Init binds the skill and sets the icon. For
 * skill 101 it also sets the player's own head and body sprites. It then calls Resubscribe to wire
 * the change callbacks and UpdateTranslateText to fill in the texts. OnLevelChanged drives the
 * description, lock panel, cost and button visibility, and ends in UpdateButtonBackground, which
 * the parent panel also reaches on learning changes. The upgrade handlers pass step counts of 1,
 * 10 or 100 to UserService.UpgradeUserSkill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using IXNETEC.Business;
using IXNETEC.Services;

namespace IXNETEC.Views
{
    public class PlayerSkillElementView : BaseElementView
    {
        public Image SkillIcon;
        public Image PlayerBody;
        public Image PlayerHead;
        public Text SkillNameText;
        public Text SkillLevelText;
        public Text SkillDescriptionText;
        public Button UpgradeButton;
        public Image UpgradeBackground;
        public Text UpgradeText;
        public Text UpgradeCostText;
        public Image UpgradeCostIcon;
        public GameObject LockedContainer;
        public Text RequireText;
        public Text LockedText;

        // Skill Upgrade Batch
        public Image StepUpgradeTenBackground;
        public Text StepUpgradeTenText;
        public Image StepUpgradeTenIcon;
        public Image StepUpgradeHundredBackground;
        public Text StepUpgradeHundredText;
        public Image StepUpgradeHundredIcon;

        /// <summary>
        /// Holds the current button label so it can be wrapped in a grey colour tag when the
        /// upgrade can't be paid.
        /// </summary>
        private string _upgradeButtonText;

        /// <summary>
        /// The bound skill; it is null until Init runs, which is why UpdateTranslateText and
        /// UpdateSkillName check it.
        /// </summary>
        public UserSkill UserSkill { get; set; }

        public void Init(UserSkill userSkill)
        {
            UpdateScrollRect();
            UserSkill = userSkill;
            SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(userSkill.Skill.Icon);

            // Skill 101 stands for the player character, so its row shows the player's head and
            // body from the map atlas for the current character id.
            if (userSkill.SkillId == 101)
            {
                PlayerHead.gameObject.SetActive(true);
                PlayerBody.gameObject.SetActive(true);

                PlayerHead.sprite = ViewManager.MapAtlas.GetSprite("player_" + UserService.UserPlayer.PlayerCharacterId + "_head_front_3");
                PlayerBody.sprite = ViewManager.MapAtlas.GetSprite("player_" + UserService.UserPlayer.PlayerCharacterId + "_stand_body_front_3");

                //Player head
                if (PlayerHead.sprite != null)
                {
                    PlayerHead.SetNativeSize();
                    // Resizes to the sprite's pixel size, then shifts the image by half the
                    // texture size minus the sprite pivot: a width of 40 with pivot x 10 gives x =
                    // 10.
                    PlayerHead.rectTransform.anchoredPosition = new Vector2(PlayerHead.sprite.textureRect.width / 2 - PlayerHead.sprite.pivot.x, PlayerHead.sprite.textureRect.height / 2 - PlayerHead.sprite.pivot.y);
                }

                //Player body
                if (PlayerBody.sprite != null)
                {
                    PlayerBody.SetNativeSize();
                    // Same offset as the head, lowered a further 12 units for the body.
                    PlayerBody.rectTransform.anchoredPosition = new Vector2(PlayerBody.sprite.textureRect.width / 2 - PlayerBody.sprite.pivot.x, PlayerBody.sprite.textureRect.height / 2 - PlayerBody.sprite.pivot.y - 12);
                }
            }
            else
            {
                PlayerHead.gameObject.SetActive(false);
                PlayerBody.gameObject.SetActive(false);
            }

            // Resubscribe already calls OnLevelChanged, so the row is fully drawn once Init
            // returns.
            Resubscribe();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Skipped before Init, when no skill is bound yet.
            if (UserSkill != null)
            {
                UpdateSkillName();
                OnLevelChanged();
            }
        }

        private void UpdateSkillName()
        {
            if (UserSkill != null && UserService.UserData != null)
            {
                if (UserSkill.SkillId == 101)
                {
                    // Skill 101 is titled with the player's chosen name instead of a translated
                    // skill name, and Resubscribe keeps it current when the name changes.
                    SkillNameText.text = "CEO " + UserService.UserData.PlayerName;
                }
                else
                {
                    SkillNameText.text = UserService.GetTranslatedMessage(UserSkill.Skill.Name);
                }
            }
        }

        /// <summary>
        /// Registers level and lock callbacks through AddDisposable, so the panel's Close can
        /// release them with ClearDisposables. The panel calls this again on reopen instead of
        /// recreating the row.
        /// </summary>
        public void Resubscribe()
        {
            AddDisposable(
                UserSkill.Subscribe(() => UserSkill.Level, OnLevelChanged)
            );

            AddDisposable(
                UserSkill.Subscribe(() => UserSkill.Locked, OnLockedChanged)
            );

            if (UserSkill.SkillId == 101)
            {
                AddDisposable(
                    UserService.UserData.Subscribe(() => UserService.UserData.PlayerName, UpdateSkillName)
                );
            }

            // Draws the current state right away, including the button background.
            OnLevelChanged();
            OnUserLearningChanged();
        }

        public void OnLevelChanged()
        {
            // Locked skills show a half-grey icon, and the level label stays empty at level 0.
            SkillIcon.color = UserSkill.Locked ? new Color(0.5f, 0.5f, 0.5f, 1) : Color.white;
            SkillLevelText.text = UserSkill.Level > 0 ? "<color=white>" + UserService.GetTranslatedMessage("LV") + "</color> " + UserSkill.Level : string.Empty;

            string skillDescription = UserService.GetTranslatedMessage(UserSkill.Skill.Description);
            // The [AMOUNT] and [DURATION] placeholders take their values from the current upgrade
            // once one exists and from the next upgrade otherwise, so a skill that hasn't been
            // learned previews its first level's values.
            skillDescription = UserSkill.CurrentSkillUpgrade != null ? skillDescription.Replace("[AMOUNT]", UserSkill.CurrentSkillUpgrade.Amount.ToString()) : skillDescription.Replace("[AMOUNT]", UserSkill.NextSkillUpgrade.Amount.ToString());
            skillDescription = UserSkill.CurrentSkillUpgrade != null ? skillDescription.Replace("[DURATION]", UserSkill.CurrentSkillUpgrade.Duration.ToString()) : skillDescription.Replace("[DURATION]", UserSkill.NextSkillUpgrade.Duration.ToString());
            SkillDescriptionText.text = skillDescription;

            // The lock panel also serves as the max-level notice: it shows when the skill is
            // locked or when no next upgrade exists, and the upgrade button shows in exactly the
            // opposite case.
            LockedContainer.SetActive(UserSkill.NextSkillUpgrade == null || UserSkill.Locked);
            UpgradeButton.gameObject.SetActive(UserSkill.NextSkillUpgrade != null && !UserSkill.Locked);
            if(UserSkill.Locked)
            {  
                LockedText.text = UserService.GetTranslatedMessage("Locked");
                Skill skill = UserService.GetSkill(UserSkill.Skill.RequireSkillId);
                // Locked rows state the required CEO level, taken from the skill's
                // RequireSkillLevel.
                RequireText.text = UserService.GetTranslatedMessage("need CEO level") + " " + UserSkill.Skill.RequireSkillLevel;
            }
            else
            {
                if(UserSkill.NextSkillUpgrade == null)
                {
                    RequireText.text = UserService.GetTranslatedMessage("Reach Max");
                    RequireText.fontSize = 10;
                    LockedText.text = string.Empty;
                }
                // Cost text and currency icon are cleared when no next upgrade exists; the icon
                // sprite name is built from the lowercased currency type.
                UpgradeCostText.text = UserSkill.NextSkillUpgrade != null ? UserSkill.NextSkillUpgrade.CurrencyCost.ShortenNumberText() : string.Empty;
                UpgradeCostText.gameObject.SetActive(UserSkill.NextSkillUpgrade != null);
                UpgradeCostIcon.sprite = UserSkill.NextSkillUpgrade != null ? ViewManager.UIAtlas.GetSprite("icon_" + UserSkill.NextSkillUpgrade.CurrencyType.ToLower()) : null;
            }

            //refresh background color of upgradeButton
            UpgradeButton.enabled = UserSkill.NextSkillUpgrade != null && !UserSkill.Locked;
            UpdateButtonBackground();
        }

        public void OnLockedChanged()
        {
            OnLevelChanged();
        }

        public void OnUserLearningChanged()
        {
            UpdateButtonBackground();
        }

        private void UpdateButtonBackground()
        {
            // The label reads Unlock at level 0 and Level up afterwards. The button turns grey
            // with grey text unless the skill is unlocked, has a next upgrade and its cost can be
            // paid.
            _upgradeButtonText = UserSkill.Level == 0 ? UserService.GetTranslatedMessage("Unlock") : UserService.GetTranslatedMessage("Level up");
            var currencyEnough = !UserSkill.Locked && UserSkill.NextSkillUpgrade != null && UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost);
            UpgradeText.text = currencyEnough ? _upgradeButtonText : "<color=#666666>" + _upgradeButtonText + "</color>";
            UpgradeBackground.sprite = currencyEnough ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
        }

        public void OnUpgradeButtonClick()
        {
            // The button stays enabled while grey, so affordability is checked again here. On
            // success it plays the buy sound, upgrades one level, reports the tutorial step and
            // has the panel re-evaluate scrolling.
            if (UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost))
            {
                SoundManager.PlayButtonBuy();
                UserService.UpgradeUserSkill(UserSkill, 1);
                UserService.CheckFinishTutorial("PlayerSkillUpgrade");
                ViewManager.PlayerSkillMenuPanelView.UpdateEnableScrollRect();
            }
        }


        // Skill Upgrade Batch

        public void OnStepUpgradeTenButtonClick()
        {
            // The batch steps hand the count straight to UpgradeUserSkill, without the currency
            // check, sound or tutorial step of the single upgrade.
            UserService.UpgradeUserSkill(UserSkill, 10);
        }

        public void OnStepUpgradeHundredButtonClick()
        {
            UserService.UpgradeUserSkill(UserSkill, 100);
        }

    }
}
