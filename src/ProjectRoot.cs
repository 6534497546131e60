/*
 * Brings the game up in a fixed order. Awake registers per-skin application details and opens the
 * SQLite databases. Once the database connects, the user service starts and a coroutine registers
 * sound, statistics, Google Play, ad, attribution and Facebook services, waits for the user
 * preload, and seeds all user tables in one transaction. Only after that are the social, purchase,
 * sorting, time, effect, view, notification and analytics pieces registered. _firstLaunch and
 * _showWhatsNew are set during loading and passed to the time and view managers. Quit and
 * ResetGame tear these pieces down and close the database.
 */
using UnityEngine;

using Melsatra;
using Melsatra.Data;
using Melsatra.FacebookService;
using IXNETEC.Business;
using IXNETEC.Managers;
using IXNETEC.Models;
using IXNETEC.Services;

using SQLite4Unity3d;

using DG.Tweening;

using System;
using System.Collections;
using System.Collections.Generic;

public class ProjectRoot : MonoBehaviour
{
    #region Property

    public TTBSQLiteDatabaseService Database;
    public UserService UserService;
    public AdColonyService AdColonyService;
    public IAPService IAPService;
    public ApplicationSkin ApplicationSkin;

    public IXNETECApplicationDetails[] ApplicationDetailsSettings;
    /// <summary>
    /// Indexes the settings array by the skin enum's integer value, so the array order must match
    /// the enum order.
    /// </summary>
    public ApplicationDetails CurrentApplicationDetails { get { return this.ApplicationDetailsSettings[(int)this.ApplicationSkin]; } }

    bool _firstLaunch = false;
    bool _showWhatsNew = false;

    #endregion

    #region Function

    void Awake()
    {
        // Caps rendering at 30 frames per second.
        Application.targetFrameRate = 30;

        // register application detail
        foreach (ApplicationSkin skin in Enum.GetValues(typeof(ApplicationSkin)))
        {
            // Only skins not yet present are added, so any details already registered for a skin
            // are left as they are.
            if (!ApplicationDetails.Has(skin))
            {
                ApplicationDetails.Add(skin, ApplicationDetailsSettings[(int)skin]);
            }
        }

        ApplicationDetails.CurrentSkin = ApplicationSkin;

        // The rest of startup runs only when the database callback reports success.
        RegisterDatabase((success) => {
            if (success)
            {
                RegisterUserService();
            }
        });
    }

    void RegisterDatabase(Action<bool> cb)
    {
        UnitOfWork unitOfWork = null;

        // Runs on connect. It compares the stored version with the current one to decide on What's
        // New and to upgrade the schema, then stores the current version and publishes the
        // connection and unit of work.
        Action<SQLiteConnection> connected = (connection) => {
            // The default is the current version, so a first run with no stored key sees no change
            // and raises no What's New.
            var previousVersion = PlayerPrefs.GetString("app_version", IXNETECApplicationDetails.CurrentDetails.ApplicationVersion);
            if (previousVersion != IXNETECApplicationDetails.CurrentDetails.ApplicationVersion)
            {
                _showWhatsNew = true;
            }

            Debug.Log("previous version: " + previousVersion + ", current version: " + IXNETECApplicationDetails.CurrentDetails.ApplicationVersion);
            IList<int> upgradeVersionList = ApplicationDetails.GetApplicationVersion(previousVersion);
            // The upgrade list is derived from the previous version and applied before the new
            // version is stored.
            Database.Upgrade(upgradeVersionList);

            PlayerPrefs.SetString("app_version", IXNETECApplicationDetails.CurrentDetails.ApplicationVersion);

            // unitOfWork is assigned below before Init is called, so it is already set whenever
            // this callback runs.
            IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
            unitOfWork.Connection = connection;
            IDataAccessObjectExtensionMethods.Connection = connection;

            if (cb != null)
            {
                cb(true);
            }
        };

        unitOfWork = new UnitOfWork();
        SC.RegisterSingleton<IUnitOfWork>(unitOfWork);

        Database = new TTBSQLiteDatabaseService();
        Database.Connected += connected;
        // Clears the static connection and unit of work that the connect handler set.
        Database.Disconnected += () => {
            IDataAccessObjectExtensionMethods.UnitOfWork = null;
            unitOfWork.Connection = null;
            IDataAccessObjectExtensionMethods.Connection = null;
        };

        // Both handlers are attached before Init, so a connection made during Init is still
        // handled.
        Database.Init("user.gamedata", "app.gamedata");

        SC.RegisterSingleton<TTBSQLiteDatabaseService>(Database);
    }

    void RegisterUserService()
    {
        UserService = new UserService();
        SC.RegisterSingleton<UserService>(UserService);

        UserService.InitLanguage();

		// Needs a GameObject named ViewManager in the scene. Find returns null when none exists,
		// and the GetComponent call would then throw.
		var viewManager = GameObject.Find("ViewManager").GetComponent<ViewManager>();
		if (viewManager.LoadingMessage != null)
		{
			viewManager.LoadingMessage.text = UserService.GetInitLoadingMessage();
		}

        // The rest of loading runs as a coroutine so that it can wait for PreloadAsync.
        StartCoroutine(PreloadUserService());
    }

    IEnumerator PreloadUserService()
    {
        RegisterSoundManager();

        RegisterStatisticsService();

        Debug.Log("try login google play.");
		GooglePlayGames.PlayGamesPlatform.Activate();
		// Sign-in starts only when the user is not already authenticated. The result is only
		// logged, and loading goes on without waiting for it.
		if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((success) => {
				if (success)
					Debug.Log("sign in play services");
				else
					Debug.Log("not sign in play services");
			}, true);
		}
		else
		{
			Debug.Log("We're already signed in play services");
		}

        RegisterAdColonyService();

        RegisterAdjustService();

        RegisterFacebookService();

        Debug.Log("start loading!");
        // Waits for the user service preload coroutine to finish before any user tables are
        // touched.
        yield return StartCoroutine(UserService.PreloadAsync());

        // begin db transaction
        Database.Connection.BeginTransaction();

        // Read before InitUserData; it stays true until InitGame marks the save as inited.
        _firstLaunch = UserService.CheckFirstLaunch();

        // These Init and Update calls run in this order inside the open transaction, so all their
        // writes are committed together.
        UserService.InitUserData();
        UserService.InitUserPlayer();
        UserService.InitAddAllUserAchievement();
        UserService.InitAddAllUserDecoration();
        UserService.InitUserDecorationType();
        UserService.InitUpdatePlayerSkill();
        UserService.UpdateTraderSkillAmount();
        UserService.InitAddAllUserTrader();
        UserService.InitUserTraderSpot();
        UserService.InitAddAllTraderInvestment();
        UserService.InitAddAllPlayerInvestment();
        UserService.InitAddUserTapEvent();
        UserService.InitAddUserPolice();
        UserService.InitUserMail();
        UserService.InitAddAllNewsRecord();
        UserService.InitUserDecorationTrader();
        UserService.InitUserRecommendTrader();
        UserService.InitAddAllUserBuff();
        UserService.InitUserTutorial();
        UserService.InitAddAllUserPlayerCustom();
        UserService.InitAddAllUserStoreProductBundle();
        UserService.UpdateCurrentEarnCoin();

        // commit
        Database.Connection.Commit();

        Debug.Log("complete loading!");

        // Sets DOTween's capacity to 250 tweeners and 70 sequences.
        DOTween.SetTweensCapacity(250, 70);

        RegisterSocialService();

        RegisterIAPService();

        RegisterIsoSortingManager();

        // GameTimeManager receives _firstLaunch, which is only set once the transaction above has
        // run.
        RegisterGameTimeManager();

        RegisterEffectManager();

        // The view manager receives _showWhatsNew, which was set in the connect callback.
        RegisterViewManager();

        RegisterNotificationService();

		RegisterGoogleAnalyticsManager();
		
        // Achievement checking starts last, after every service and manager here has been
        // registered.
        UserService.InitCheckingAchievement();
    }

    public void RegisterStatisticsService()
    {
        var statisticsService = new StatisticsService();
        SC.RegisterSingleton<StatisticsService>(statisticsService);
        statisticsService.Init();
    }

    public void RegisterAdColonyService()
    {
        // AdColony is set up only when the current details carry an app id. Otherwise the
        // AdColonyService field stays null, which OnApplicationQuit and ResetGame check for.
        var adcolonyId = IXNETECApplicationDetails.CurrentDetails.AdcolonyInfo.AppId;
        if (!string.IsNullOrEmpty(adcolonyId))
        {
            AdColonyService = new AdColonyService();
            AdColonyService.Init();

            SC.RegisterSingleton<AdColonyService>(AdColonyService);
        }
        else
        {
            Debug.Log("Empty AdColony app id");
        }
    }

    public void RegisterAdjustService()
    {
        AdjustInfo adjustInfo = IXNETECApplicationDetails.CurrentDetails.AdjustInfo;
        var adjustAppToken = adjustInfo.AppToken;
        // Adjust is likewise skipped when the token is empty, and the service is not kept in a
        // field.
        if (!string.IsNullOrEmpty(adjustAppToken))
        {
            AdjustService adjustService = new AdjustService();
            adjustService.Init();

            SC.RegisterSingleton<AdjustService>(adjustService);
        }
        else
        {
            Debug.Log("Empty Adjust app token");
        }
    }

    public void RegisterFacebookService()
    {
        FacebookService facebookService = new FacebookService();
        // The init result is only logged. Registration does not wait for the callback.
        facebookService.FacebookInit((flag) => {
            Debug.Log("Facebook inited: " + flag.ToString());
        });
        SC.RegisterSingleton<FacebookService>(facebookService);
    }

    public void RegisterNotificationService()
    {
        OneSignalInfo oneSignalInfo = IXNETECApplicationDetails.CurrentDetails.OneSignalInfo;

        NotificationService notificationService = new NotificationService();
        SC.RegisterSingleton<NotificationService>(notificationService);
        // The app id and Google project id come from the current details' OneSignal settings.
        notificationService.Init(oneSignalInfo.AppId, oneSignalInfo.GoogleProjectId);
    }

    public void RegisterGoogleAnalyticsManager()
    {
        GoogleAnalyticsManager googleAnalyticsManager = GameObject.Find("GoogleAnalyticsManager").GetComponent<GoogleAnalyticsManager>();
        SC.RegisterSingleton<GoogleAnalyticsManager>(googleAnalyticsManager);
        googleAnalyticsManager.Init();
    }

    public void RegisterSocialService()
    {
        var socialService = new SocialService();
        SC.RegisterSingleton<SocialService>(socialService);

        // Social init starts at launch only when CanInitAtBegin allows it.
        if (socialService.CanInitAtBegin())
        {
            socialService.Init(null);
        }
    }

    public void RegisterIAPService()
    {
        IAPService = new IAPService();
        SC.RegisterSingleton<IAPService>(IAPService);
        // IAP init is given the user service, whose data is already loaded at this point.
        IAPService.Init(this.UserService);
    }

    void RegisterGameTimeManager()
    {
        var gameTimeManager = GameObject.Find("GameTimeManager").GetComponent<GameTimeManager>();
        SC.RegisterSingleton<GameTimeManager>(gameTimeManager);
        gameTimeManager.Init(_firstLaunch);
    }

    void RegisterEffectManager()
    {
        var effectManager = GameObject.Find("EffectManager").GetComponent<EffectManager>();
        SC.RegisterSingleton<EffectManager>(effectManager);
        effectManager.Init();
    }

    void RegisterViewManager()
    {
		var viewManager = GameObject.Find("ViewManager").GetComponent<ViewManager>();

        SC.RegisterSingleton<ViewManager>(viewManager);
        // The first-launch tutorial below starts only after the view manager has been registered
        // and initialised.
        viewManager.Init(_showWhatsNew);

        if (_firstLaunch)
        {
            // start tutorial for the first time.
            UserService.CheckStartTutorial(Tutorial.AskForNameDialog);
        }
    }

    void RegisterIsoSortingManager()
    {
        var isoSortingManager = GameObject.Find("IsoSortingManager").GetComponent<IsoSortingManager>();
        SC.RegisterSingleton<IsoSortingManager>(isoSortingManager);
        isoSortingManager.Init();
    }

    void RegisterSoundManager()
    {
        var soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
        SC.RegisterSingleton<SoundManager>(soundManager);
        soundManager.Init();
    }

    void OnApplicationQuit()
    {
        if(AdColonyService != null) {
            AdColonyService.ClearAllDelegate();
        }

        // A quit while loading comes before IAPService and the managers are registered.
        if (IAPService != null)
            IAPService.ClearAllDelegate();

        NotificationService notificationService;
        // TryResolve skips the notification and time steps when loading ended before these were
        // registered.
        if (SC.TryResolve(out notificationService))
            notificationService.ScheduleLocalNotification();
        GameTimeManager gameTimeManager;
        if (SC.TryResolve(out gameTimeManager))
            gameTimeManager.QuitGame();
        // The database is closed last, after the steps above that run while it is still connected.
        Database.Disconnect();
    }

    /// <summary>
    /// Wipes the save and restarts. It pauses time, tears down services as quit does, rebuilds the
    /// user database file, destroys every GameObject and reloads the current level. Unlike
    /// OnApplicationQuit, it uses IAPService and GameTimeManager without checks, so loading must
    /// have finished.
    /// </summary>
    public void ResetGame()
    {
        // Get Current time scale.
        var tScale = Time.timeScale;

        // Pausing stops time-scaled updates while objects are torn down. The saved scale is put
        // back after the reload call.
        Time.timeScale = 0;

        if(AdColonyService != null) {
            AdColonyService.ClearAllDelegate();
        }

        IAPService.ClearAllDelegate();

        SC.Resolve<GameTimeManager>().QuitGame();
        Database.Disconnect();

        // With overwrite true the user file is built anew from its SQL, which wipes the save.
        Database.GetFilePath("user.gamedata", true);

        // Stops coroutines on the first MonoBehaviour found on each object, then destroys the
        // object. Unity defers Destroy to the end of the frame, so this method finishes even
        // though its own object is in the list.
        foreach(var obj in FindObjectsOfType(typeof(GameObject))) {
            var mb = (obj as GameObject).GetComponent<MonoBehaviour>();
            if(mb != null) {
                mb.StopAllCoroutines();
            }
            Destroy(obj as GameObject);
        }

        // Kills all tweens and clears DOTween's state so that no tween keeps targeting destroyed
        // objects.
        DOTween.Clear(true);

        // Reloads the current scene, so Awake runs again and startup repeats against the rebuilt
        // user file.
        Application.LoadLevel(Application.loadedLevel);

        Time.timeScale = tScale;
    }

    #endregion
}
