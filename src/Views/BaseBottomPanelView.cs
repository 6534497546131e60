/*
 * Base for bottom panels. Show and Close toggle the GameObject, optionally through transition
 * hooks that run their callback immediately unless overridden. Unlike BasePanelView, it does not
 * touch the ViewManager's overlay or panel stack. Close also releases subscriptions and stops
 * coroutines.
 */
using DG.Tweening;
using System;
using IXNETEC.Managers;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
	public class BaseBottomPanelView : BaseView
	{
		public virtual void Show(bool transition = true)
		{
			if (transition)
			{
					TransitionIn(() => {
						this.gameObject.SetActive(true);
					});
			}
			else
			{
				this.gameObject.SetActive(true);
			}
		}

		public virtual void Close(bool transition = true)
		{
			// Subscriptions are released before hiding, so they are gone even while an overridden
			// transition is still running.
			Dispose(true);

			if (transition)
			{
				TransitionOut(() => {
					this.gameObject.SetActive(false);
				});
			}
			else
			{
				this.gameObject.SetActive(false);
			}

			// Runs right after TransitionOut is started, so it stops every coroutine on this
			// component, whether or not the hide callback has fired.
			StopAllCoroutines();
		}

		public TranslateTextObject[] TranslateTextList;

		public virtual void TransitionIn(Action callback)
		{
			callback();
		}

		public virtual void TransitionOut(Action callback)
		{
			callback();
		}

		public virtual void UpdateTranslateText() {
		  foreach(var translateText in TranslateTextList)
		  {
		    // Entries without a Text target are skipped.
		    if(translateText.TranslateText != null)
		    {
		      translateText.TranslateText.text = UserService.GetTranslatedMessage(translateText.TextValue);
		    }
		  }
		}
	}
}
