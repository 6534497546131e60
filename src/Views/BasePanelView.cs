/*
 * Base for stacked panels. Show activates the panel, refreshes the ViewManager's background
 * overlay and pushes the panel on its stack. Close releases subscriptions, hides the panel,
 * refreshes the overlay and removes the panel from the stack. Transition hooks call their callback
 * immediately unless a subclass overrides them.
 */
using DG.Tweening;
using System;
using IXNETEC.Managers;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class BasePanelView : BaseView
	{
	  public TranslateTextObject[] TranslateTextList;
	  
	  public virtual void UpdateTranslateText() {
	    foreach(var translateText in TranslateTextList)
	    {
        if(translateText.TranslateText != null)
        {
  	      translateText.TranslateText.text = UserService.GetTranslatedMessage(translateText.TextValue);
        }
	    }
	  }
		
		public virtual void Show(bool transition = true)
		{
			if (transition)
			{
					TransitionIn(() => {
						this.gameObject.SetActive(true);
						// Both branches use the same order: activate, then update the overlay,
						// then push onto the stack.
						ViewManager.UpdateBgOverlay();
						ViewManager.AddShowPanelToStack(this);
					});
			}
			else
			{
				this.gameObject.SetActive(true);
				ViewManager.UpdateBgOverlay();
				ViewManager.AddShowPanelToStack(this);
			}
		}

		public virtual void Close(bool transition = true)
		{
			// Subscriptions are released before the transition begins, so a deferred hide cannot
			// trigger handlers.
			Dispose(true);
			if (transition)
			{
				TransitionOut(() => {
					this.gameObject.SetActive(false);
					ViewManager.UpdateBgOverlay();
					ViewManager.RemoveShowPanelInStack(this);
				});
			}
			else
			{
				this.gameObject.SetActive(false);
				ViewManager.UpdateBgOverlay();
				ViewManager.RemoveShowPanelInStack(this);
			}
			// Coroutines stop at once, even if an overridden TransitionOut has not yet called
			// back.
			StopAllCoroutines();
		}

		public virtual void TransitionIn(Action callback)
		{
			callback();
		}

		public virtual void TransitionOut(Action callback)
		{
			callback();
		}
	}
}
