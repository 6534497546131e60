/*
 * Lists news rows newest first, built only while the game language is English; in any other
 * language the list is emptied. Init tears down the previous rows and creates one NewsElementView
 * per record that has news. It then forces a canvas update so each row can size itself from its
 * text height, and calls UpdateTranslateText, which also clears the rows when the language is not
 * English.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using IXNETEC.Business;

namespace IXNETEC.Views
{
  /// <summary>
  /// Represents a game view.
  /// </summary>
  public class NewsMenuPanelView : BasePanelView
  {
    public List<NewsElementView> List = new List<NewsElementView>();
    
    public LayoutGroup NewsElementGrid;
    public GameObject NewsElementPrefab;
    
    public void Init()
    {
      // Old rows are disposed and destroyed before List is replaced, so repeated Init calls do not
      // stack rows.
      foreach (var elementView in List)
      {
        elementView.Dispose();
        Destroy(elementView.gameObject);
      }

      if (UserService.IsEnglish())
      {
        List = UserService.UserNewsRecordList.Where(x => x.News != null).OrderByDescending(x => x.PublishGameTime).Select(x => CreateElementView(x)).ToList();
        
        // Gives the new rows' text a computed layout so UpdateLayoutElement reads an up-to-date
        // preferredHeight.
        Canvas.ForceUpdateCanvases();
        foreach (var elementView in List)
        {
          elementView.UpdateLayoutElement();
        }
      }
      else
      {
        List.Clear();
      }
      
      UpdateTranslateText();
    }

    public override void UpdateTranslateText()
    {
      base.UpdateTranslateText();

      if (!UserService.IsEnglish())
      {
        foreach (var elementView in List)
        {
          elementView.Dispose();
          Destroy(elementView.gameObject);
        }
        
        List.Clear();
      }
    }
    
    public NewsElementView CreateElementView(UserNewsRecord userNewsRecord)
    {
      var elementObj = Instantiate(NewsElementPrefab);
      elementObj.transform.SetParent(NewsElementGrid.transform);
      elementObj.transform.localScale = Vector3.one;

      var elementView = elementObj.GetComponent<NewsElementView>();
      elementView.Init(userNewsRecord);

      return elementView;
    }
    
    public void OnCloseButtonClick()
    {
      SoundManager.PlayButtonGeneral();
      Close();
    }
    
    public override void Close(bool transition = true)
    {
      // On close the rows keep their objects but drop their disposables.
      foreach (var elementView in List)
      {
        elementView.ClearDisposables();
      }
      
      base.Close(transition);
    }
  }
}
