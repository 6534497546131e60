/*
 * Drives the game's periodic work from a background System.Threading.Timer and Unity's
 * FixedUpdate. The timer callback only raises a counter and a flag every 0.05 seconds. FixedUpdate
 * reads them on the main thread: it runs the coin update on every flagged step and spreads buff
 * timing, game progress and saving or sorting over a four-tick cycle. Init must run first, because
 * it computes GameTime from the stored play time and sign-out time, marks the manager ready for
 * pause events and starts the timer. Pausing or quitting stops the timer, stores the sign-out time
 * and commits pending data.
 */
using UnityEngine;
using System;
using System.Threading;
using Melsatra;
using IXNETEC.Services;
using IXNETEC.Models;
using IXNETEC.Views;

namespace IXNETEC.Managers
{
    public class GameTimeManager : MonoBehaviour
    {
        /// <summary>
        /// Each service reference below is fetched from SC.Resolve on first read and kept in its
        /// field, so later reads reuse it.
        /// </summary>
        private IsoSortingManager _IsoSortingManager;
        public IsoSortingManager IsoSortingManager
        {
            get
            {
                if(_IsoSortingManager == null)
                {
                    _IsoSortingManager = SC.Resolve<IsoSortingManager>();
                }

                return _IsoSortingManager;
            }
        }

        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                if(_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }

                return _UserService;
            }
        }

        private StatisticsService _StatisticsService;
        public StatisticsService StatisticsService
        {
            get
            {
                if (_StatisticsService == null)
                {
                    _StatisticsService = SC.Resolve<StatisticsService>();
                }

                return _StatisticsService;
            }
        }

        /// <summary>
        /// Set by Init; until then OnApplicationPause ignores pause and resume events.
        /// </summary>
        private bool _inited = false;
        private Timer _tickTimer;

        /// <summary>
        /// Step within the four-tick cycle, from 0 to 4. TickCallback raises it and FixedUpdate
        /// resets it after step 4.
        /// </summary>
        private int _updateCount = 0;
        private bool _shouldUpdate = false;

        private void Start()
        {
            GameTime.Time = Time.time;
            GameTime.TimeScale = Time.timeScale;
        }

        /// <summary>
        /// One cycle: ticks raise the count to 1, 2, 3 and 4. Counts 1 and 3 update the coin hold
        /// buff and count 2 updates game progress. Count 4 resets the count and does at most one of
        /// database commit, unit-of-work commit or topological sort, in that priority, then logs
        /// stats if flagged. Only the current count is read, so when several ticks arrive between
        /// two FixedUpdate calls the steps in between do not run.
        /// </summary>
        private void FixedUpdate()
        {
            GameTime.Time = Time.time;
            GameTime.TimeScale = Time.timeScale;

            if(_shouldUpdate == true)
            {
                UserService.UpdateMassiveEarnCoin();

                if(_updateCount == 1 || _updateCount == 3)
                {
                    _shouldUpdate = false;
                    UserService.UpdateCoinHoldBuffRemainTime();
                }
                else if(_updateCount == 2)
                {
                    _shouldUpdate = false;

                    UserService.UpdateGameProgress();
                }
                else if(_updateCount >= 4)
                {
                    _shouldUpdate = false;
                    _updateCount = 0;

                    if(UserService.ShouldCommitDatabase)
                    {
                        UserService.CommitDatabase();
                    }
                    else if(UserService.ShouldCommitUnitOfWork)
                    {
                        UserService.CommitUnitOfWork();
                    }
                    else if(UserService.ShouldTopoSort)
                    {
                        IsoSortingManager.TopoSort();
                    }

                    if(UserService.ShouldSendStats)
                    {
                        // The flag is cleared before logging, so one request leads to one
                        // LogProgression call.
                        UserService.UpdateShouldSendStats(false);

                        StatisticsService.LogProgression();
                    }
                }
            }
        }

        /// <summary>
        /// Pass true on first launch so that the first ResumeGame call skips ResumeUpdateGameTime
        /// once; that call also clears the flag.
        /// </summary>
        public void Init(bool firstLaunch)
        {
            GameTime.Calculate(UserService.UserData.GameTime, UserService.UserData.SignOutTime, DateTime.Now);

            _inited = true;

            _firstLaunch = firstLaunch;

            // Passing false tells ResumeUpdateGameTime, whenever it runs, that this resume does
            // not come from a pause.
            ResumeGame(false);
        }

        /// <summary>
        /// Creates the timer only when none exists, so repeated resumes never start a second one.
        /// The first tick comes 0.05 s after creation, then one every 0.05 s.
        /// </summary>
        public void InitTimer()
        {
            if(_tickTimer == null)
            {
                //use a Timer as we need work even when the app goes to background
                _tickTimer = new Timer(this.TickCallback, null, TimeSpan.FromSeconds(0.05f), TimeSpan.FromSeconds(0.05f));
            }
        }

        /// <summary>
        /// Disposes the timer and nulls the field so that InitTimer can create a fresh one on
        /// resume.
        /// </summary>
        private void KillTimer()
        {
            if(_tickTimer != null)
            {
                _tickTimer.Dispose();
                _tickTimer = null;
            }
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread rather than Unity's main thread; this one
        /// only sets fields and leaves the service calls to FixedUpdate. The count stops at 4 until
        /// FixedUpdate resets it.
        /// </summary>
        public void TickCallback(object state)
        {
            if(_updateCount < 4)
            {
                _updateCount += 1;
            }
            _shouldUpdate = true;
        }

        /// <summary>
        /// Unity calls this when the app goes to or returns from the background. Pausing saves and
        /// stops the timer; resuming restarts it and recomputes game time.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if(!_inited)
            {
                return;
            }

            if(pause == true)
            {
                Debug.Log("pause game");
                PauseGame();
            }
            else
            {
                Debug.Log("resume game");
                ResumeGame();
            }
        }

        private bool _firstLaunch = false;

        /// <summary>
        /// Restarts the timer. Except on the first call after a first launch, it lets UserService
        /// advance game time from the stored sign-out time to now, then recomputes GameTime from
        /// the updated data.
        /// </summary>
        public void ResumeGame(bool fromPause = true)
        {
            InitTimer();

            if(_firstLaunch == true)
            {
                _firstLaunch = false;
            }
            else
            {
                UserService.ResumeUpdateGameTime(UserService.UserData.SignOutTime, DateTime.Now, fromPause);
            }
                
            GameTime.Calculate(UserService.UserData.GameTime, UserService.UserData.SignOutTime, DateTime.Now);
        }

        /// <summary>
        /// Stops the timer before saving, then records the sign-out time and commits the unit of
        /// work before the database. ResumeGame later reads the sign-out time written here.
        /// </summary>
        public void PauseGame()
        {
            KillTimer();

            UserService.UpdateSignOutTime();

            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();
        }

        /// <summary>
        /// Runs the same steps as PauseGame, for app exit.
        /// </summary>
        public void QuitGame()
        {
            KillTimer();

            UserService.UpdateSignOutTime();

            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();
        }
    }
}
