/*
 * Base for elements inside a scroll list. It gives them lazily resolved services, a disposables
 * list released on Dispose or destruction, and visibility culling. Once UpdateScrollRect caches
 * the parent ScrollRect and the first child, a coroutine started on enable checks every 0.1
 * seconds whether the element lies within the scroll view's height and shows or hides the first
 * child to match. Until UpdateScrollRect has run, the coroutine does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IXNETEC.Managers;
using IXNETEC.Services;
using UnityEngine;
using UnityEngine.UI;

namespace IXNETEC.Views
{
    public abstract class BaseElementView : MonoBehaviour, IDisposable
    {
        private UserService _UserService;
        private ViewManager _ViewManager;
        private EffectManager _EffectManager;

        private SoundManager _SoundManager;
	    public TranslateTextObject[] TranslateTextList;

        /// <summary>
        /// Resolved from SC on first access and cached after that.
        /// </summary>
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = Melsatra.SC.Resolve<UserService>();
                }

                return _UserService;
            }
        }

        public ViewManager ViewManager
        {
            get
            {
                if (_ViewManager == null)
                {
                    _ViewManager = Melsatra.SC.Resolve<ViewManager>();
                }

                return _ViewManager;
            }
        }
        public EffectManager EffectManager
        {
            get
            {
                if (_EffectManager == null)
                {
                    _EffectManager = Melsatra.SC.Resolve<EffectManager>();
                }

                return _EffectManager;
            }
        }

        public SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                {
                    _SoundManager = Melsatra.SC.Resolve<SoundManager>();
                }

                return _SoundManager;
            }
        }

        private List<IDisposable> _disposables = new List<IDisposable>();

		private ScrollRect _scrollRect;
		private RectTransform _selfRectTransform;
		private RectTransform _scrollRectTransform;

		public void UpdateScrollRect()
		{
            // Only the first call caches anything. It throws if no ScrollRect exists among the
            // parents or if the element has no child.
            if (_scrollRect == null)
            {
                _selfRectTransform = GetComponent<RectTransform>();
                _scrollRect = this.gameObject.GetComponentInParent<ScrollRect>();
                _scrollRectTransform = _scrollRect.GetComponent<RectTransform>();

                _firstChild = transform.GetChild(0).gameObject;
            }
		}

		private GameObject _firstChild;

        public void OnEnable()
        {
			// Each enable starts a fresh loop, and OnDisable stops it, so only one loop runs at a
			// time.
			StartCoroutine(UpdateShowElement());
		}

		public void OnDisable()
		{
			StopAllCoroutines();
		}

		private bool _shouldShow;

		private IEnumerator UpdateShowElement()
		{
			while (true)
			{
				if (_scrollRect != null && _firstChild != null)
				{
                    // Converts the element's world position into the ScrollRect's local space and
                    // shows the element while its distance from the ScrollRect's origin, |y|, is
                    // below the rect's height. With a height of 800, y -600 is shown and y -900 is
                    // hidden.
                    _shouldShow = Mathf.Abs(_scrollRect.transform.InverseTransformPoint(_selfRectTransform.position).y) < _scrollRectTransform.rect.height;

					// SetActive is called only on a change, to avoid needless activation churn.
					if (_shouldShow != _firstChild.activeSelf)
					{
						_firstChild.SetActive(_shouldShow);
					}
				}

				yield return new WaitForSeconds(0.1f);
			}
		}

        private void OnDestroy()
        {
            // Destruction releases every registered subscription.
            Dispose();
        }

        protected void AddDisposable(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        protected void RemoveDisposable(IDisposable disposable)
        {
            // The disposable is disposed even if it was never in the list.
            disposable.Dispose();
            _disposables.Remove(disposable);
        }

        public void ClearDisposables()
        {
            // Does the same as Dispose(true). The list is emptied and can take new entries
            // afterwards.
            foreach(var disposable in _disposables)
            {
                disposable.Dispose();
            }

            _disposables.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }

                _disposables.Clear();
            }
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
