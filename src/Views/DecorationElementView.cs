/*
 * Shows one decoration slot. It subscribes to the slot's DecorationId and, on every change,
 * switches between the empty and filled containers. It also picks a sprite by slot type, fits it
 * into 24 by 24 and fills the translated name, description and type. The switch button opens the
 * decoration menu panel for this slot.
 */
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;

namespace IXNETEC.Views {
  public class DecorationElementView: BaseElementView {
    public Image DecorationImage;
    public Text DecorationNameText;
    public Text DecorationDescriptionText;
    public Text DecorationTypeText;
    public GameObject EmptyContainer;
    public GameObject DecorationContainer;

    public UserDecorationType UserDecorationType { get; set; }
    /// <summary>
    /// UserDecorationType is set before Resubscribe because the subscription and the first render
    /// read it.
    /// </summary>
    public void Init(UserDecorationType userDecorationType) {
      UpdateScrollRect();
      UserDecorationType = userDecorationType;
      Resubscribe();
      UpdateTranslateText();
    }

    public override void UpdateTranslateText() {
      base.UpdateTranslateText();
      UpdateDecorationNameAndDescription();
    }

    /// <summary>
    /// Subscribes to DecorationId changes, then renders once so the view is correct before any
    /// change fires.
    /// </summary>
    public void Resubscribe() {
      AddDisposable(PropertyWeakSubscription.Subscribe<UserDecorationType, int>(UserDecorationType, () => UserDecorationType.DecorationId, OnDecorationIdChanged));
      OnDecorationIdChanged();
    }

    public void OnDecorationIdChanged() {
      EmptyContainer.SetActive(UserDecorationType.Decoration == null);
      DecorationContainer.SetActive(UserDecorationType.Decoration != null);
      if (UserDecorationType.Decoration != null) {
        // Desk, Computer and Chair use the "_front" variant of the image name. Boss Spot tries the
        // plain name and falls back to the "_chair" variant when the atlas has no such sprite.
        // Every other type uses the plain name.
        switch (UserDecorationType.DecorationType) {
          case "Desk":
          case "Computer":
          case "Chair":
            DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecorationType.Decoration.Image + "_front");
            break;
          case "Boss Spot":
            var sprite = ViewManager.MapAtlas.GetSprite(UserDecorationType.Decoration.Image);
            if (sprite != null) {
              DecorationImage.sprite = sprite;
            } else {
              DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecorationType.Decoration.Image + "_chair");
            }
            break;
          default:
            DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecorationType.Decoration.Image);
            break;
        }
        // Sizes the image's rect from the chosen sprite with 24 by 24 bounds, so differently
        // shaped decorations fit the same slot.
        DecorationImage.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(DecorationImage.sprite, 24, 24));
        UpdateDecorationNameAndDescription();
      }
      // The type label is set even for an empty slot, so it still names what belongs there.
      DecorationTypeText.text = UserService.GetTranslatedMessage(UserDecorationType.DecorationType);
    }

    void UpdateDecorationNameAndDescription() {
      if (UserDecorationType.Decoration != null) {
        DecorationNameText.text = UserService.GetTranslatedMessage(UserDecorationType.Decoration.Name);
        DecorationDescriptionText.text = UserService.GetTranslatedMessage(UserDecorationType.Decoration.Description);
      }
    }

    public void OnSwitchButtonClick() {
      SoundManager.PlayButtonGeneral();
      // The menu panel is shown before Init passes it this slot.
      ViewManager.SwitchDecorationMenuPanelView.Show();
      ViewManager.SwitchDecorationMenuPanelView.Init(UserDecorationType);
    }
  }
}
