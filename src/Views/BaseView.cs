/*
 * Root of the panel views. It resolves UserService, ViewManager, EffectManager and SoundManager
 * from SC on first use and caches them. It keeps a list of disposables, such as property
 * subscriptions, that Dispose, ClearDisposables or destruction release. It also schedules a
 * delayed database commit.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using IXNETEC.Managers;
using IXNETEC.Services;
using UnityEngine;

namespace IXNETEC.Views
{
    public abstract class BaseView : MonoBehaviour, IDisposable
    {
        private UserService _UserService;
        private ViewManager _ViewManager;
        private EffectManager _EffectManager;
        private SoundManager _SoundManager;

        /// <summary>
        /// The first access resolves the service from SC, and later accesses reuse the cached
        /// instance.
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

        public void InvokeCommitDatabase()
        {
            // Unity's Invoke finds the private CommitDatabase by name after 0.1 seconds, so
            // renaming that method breaks this call without a compile error. Each call schedules a
            // separate commit.
            Invoke("CommitDatabase", 0.1f);
        }

        private void CommitDatabase()
        {
            UserService.CommitDatabase();
        }

        private List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// Destruction releases every registered subscription.
        /// </summary>
        private void OnDestroy()
        {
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

        /// <summary>
        /// Does nothing when disposing is false. Subclass Close calls it directly with true, and
        /// because the list is cleared, a later Dispose will not dispose the same items twice.
        /// </summary>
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
    }
}
