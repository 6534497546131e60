/*
 * Fills one news feed row from a UserNewsRecord: it substitutes bracketed placeholders in the news
 * text, picks an image, sizes it and shows how long ago the item was published. The trader,
 * decoration and investment lookups made for the text also decide the image, checked in that
 * order. A generic news icon is used when none of the three is found. NewsMenuPanelView creates
 * these rows and calls UpdateLayoutElement after a canvas update.
 */
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;

namespace IXNETEC.Views
{
  /// <summary>
  /// Represents a game view.
  /// </summary>
  public class NewsElementView : BaseElementView
  {
    public LayoutElement LayoutElement;
    
    public Image NewsBg;
    public Image NewsImage;
    
    public Text NewsDescriptionText;
    public Text NewsTimeText;
    
    public UserNewsRecord UserNewsRecord { get; set; }
    
    public void Init(UserNewsRecord userNewsRecord)
    {
      UserNewsRecord = userNewsRecord;
      
      var description = UserNewsRecord.News.Description;
      // A placeholder whose lookup below returns null is left in the text unchanged, while the
      // investment amount is substituted every time.
      description = description.Replace("[PLAYER_NAME]", UserService.UserData.PlayerName);
      
      var trader = UserService.GetTrader(UserNewsRecord.TraderId);
      if (trader != null)
      {
        description = description.Replace("[TRADER_NAME]", trader.Name);
      }
      
      var decoration = UserService.GetDecoration(UserNewsRecord.DecorationId);
      if (decoration != null)
      {
        description = description.Replace("[DECORATION_NAME]", decoration.Name);
      }
      
      var playerInvestment = UserService.GetPlayerInvestment(UserNewsRecord.InvestmentId);
      if (playerInvestment != null)
      {
        description = description.Replace("[INVESTMENT_NAME]", playerInvestment.InvestmentName);
      }
      
      description = description.Replace("[INVESTMENT_AMOUNT]", UserNewsRecord.InvestmentAmount.ToString());
      
      NewsDescriptionText.text = description;
      
      NewsBg.gameObject.SetActive(false);
      
      if (trader != null)
      {
        // Trader art takes precedence over decoration and investment when a record resolves more
        // than one.
        NewsImage.sprite = ViewManager.MapAtlas.GetSprite(string.Format("trader_{0}_head_front_1", trader.TraderId));
      }
      else if (decoration != null)
      {
        switch (decoration.DecorationType)
        {
          case "Desk":
          case "Computer":
          case "Chair":
            NewsImage.sprite = ViewManager.MapAtlas.GetSprite(decoration.Image + "_front");
            break;
          
          case "Boss Spot":
            var tableSprite = ViewManager.MapAtlas.GetSprite(decoration.Image);
            // Boss Spot decorations use the plain image when the atlas has one, otherwise the
            // image name with "_chair" appended.
            NewsImage.sprite = tableSprite != null ? tableSprite : ViewManager.MapAtlas.GetSprite(decoration.Image + "_chair");
            break;
          
          default:
            NewsImage.sprite = ViewManager.MapAtlas.GetSprite(decoration.Image);
            break;
        }
      }
      else if (playerInvestment != null)
      {
        // Only investment rows show the framed background, chosen by investment type in lower
        // case; for example, type "Stock" uses "button_frame_bg_stock".
        NewsBg.gameObject.SetActive(true);
        NewsBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + playerInvestment.InvestmentType.ToLower());
        NewsImage.sprite = ViewManager.IconAtlas.GetSprite(playerInvestment.Icon);
      }
      else
      {
        NewsImage.sprite = ViewManager.UIAtlas.GetSprite("icon_newsfeed");
      }
      
      // Trader and decoration sprites are resized by Converters.GetSpriteResize against 24 by 24,
      // while icons are set to exactly 24 by 24.
      if (trader != null || decoration != null)
      {
        NewsImage.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(NewsImage.sprite, 24f, 24f));
      }
      else
      {
        NewsImage.GetComponent<RectTransform>().SetSize(Vector2.one * 24f);
      }
      
      // Elapsed game time since publishing, truncated to int before formatting.
      NewsTimeText.text = Converters.UnitTimerText((int)(UserService.CurrentGameTime - UserNewsRecord.PublishGameTime)) + " ago";
    }
    
    public void UpdateLayoutElement()
    {
      // Depends on preferredHeight being current, which is why the list forces a canvas update
      // before calling this; 30 is added to that height.
      LayoutElement.minHeight = NewsDescriptionText.preferredHeight + 30;
    }
    
    public void OnGoButtonClick()
    {
      // Go acts only if the user holds the investment named by the record; otherwise the click
      // does nothing, not even a sound, and Show runs before Init.
      var userPlayerInvestment = UserService.GetUserPlayerInvestment(UserNewsRecord.InvestmentId);
      if (userPlayerInvestment != null)
      {
        SoundManager.PlayButtonGeneral();
        ViewManager.PlayerInvestmentPanelView.Show();
        ViewManager.PlayerInvestmentPanelView.Init(userPlayerInvestment);
      }
    }
    
    public void OnShareButtonClick()
    {
      SoundManager.PlayButtonGeneral();
    }
  }
}
