using IXNETEC.Managers;
using IXNETEC.Views;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace Run
{
    /// <summary>
    /// What the Unity scene held that the code relies on and the engine stand-in's on-demand
    /// scene cannot give: the ProjectRoot object with its inspector values; the office's
    /// decoration slots, which DecorationListView finds by walking the children of the object
    /// tagged "DecorationContainer" (no art: the slots are empty); the UI panels under the
    /// canvas, hidden until shown; and the few inspector values the views read as lists or as a
    /// start state (the police overlay's screen, the customisation panel's tab buttons, the name
    /// dialog's hidden confirm). Everything else the game looks up is made on demand.
    /// </summary>
    public static class SceneBuilder
    {
        public const string ApplicationVersion = "1.0.0";

        /// <summary>
        /// The office's seats, one a trader spot (general_config.max_trader_spot).
        /// </summary>
        private const int SeatCount = 4;

        /// <summary>
        /// Registers the builder for Application.LoadLevel, then builds the scene.
        /// </summary>
        public static ProjectRoot Start()
        {
            Application.SceneLoader = () => Build();
            return Build();
        }

        /// <summary>
        /// Builds ProjectRoot inactive, gives it its inspector values, then activates it, so its
        /// Awake sees them and the game starts.
        /// </summary>
        public static ProjectRoot Build()
        {
            BuildOffice();
            BuildUI();

            var gameObject = new GameObject("ProjectRoot");
            gameObject.SetActive(false);

            var projectRoot = gameObject.AddComponent<ProjectRoot>();
            projectRoot.ApplicationSkin = ApplicationSkin.Default;
            projectRoot.ApplicationDetailsSettings = new[] { Details() };

            gameObject.SetActive(true);
            return projectRoot;
        }

        /// <summary>
        /// The decoration container: a slot for each decoration type the office shows, and under
        /// Desk, Computer and Chair one sprite a seat, named by its spot number.
        /// </summary>
        private static void BuildOffice()
        {
            var container = new GameObject("DecorationContainer") { tag = "DecorationContainer" };
            foreach (var slot in new[] { "Entertainment", "Decoration Piece", "Wall Piece", "Office Piece", "Office Companion", "Fortune Spot", "Mat", "Boss Fail Spot", "Background" })
                Child(container, slot);

            var desk = Child(container, "Desk");
            var computer = Child(container, "Computer");
            var chair = Child(container, "Chair");
            for (var spot = 1; spot <= SeatCount; spot++)
            {
                Child(desk, "Desk_" + spot).AddComponent<SpriteRenderer>();
                Child(computer, "Computer_" + spot).AddComponent<SpriteRenderer>();
                Child(chair, "Chair_" + spot).AddComponent<SpriteRenderer>();
                Child(chair, "ChairArm_" + spot).AddComponent<SpriteRenderer>();
            }

            var boss = Child(container, "Boss Spot");
            Child(boss, "BossDesk_0").AddComponent<SpriteRenderer>();
            Child(boss, "BossChair_0").AddComponent<SpriteRenderer>();
        }

        /// <summary>
        /// The view manager with its views made on demand, its panels moved under its canvas and
        /// hidden.
        /// </summary>
        private static void BuildUI()
        {
            var gameObject = new GameObject("ViewManager");
            gameObject.SetActive(false);

            var viewManager = gameObject.AddComponent<ViewManager>();
            foreach (var view in gameObject.GetComponentsInChildren<BaseView>(true))
            {
                if (view.transform.parent == gameObject.transform && (view is BasePanelView || view is BaseBottomPanelView))
                {
                    view.transform.SetParent(viewManager.CanvasUI.transform);
                    view.gameObject.SetActive(false);
                }
            }
            // The police overlay shows one of its background screens: here one, without art.
            viewManager.PoliceOverlayView.ScreenList.Add(Child(viewManager.PoliceOverlayView.gameObject, "Screen"));

            // The name dialog opens with its confirm hidden behind the block, until a name and a
            // gender are given.
            viewManager.InitGamePanelView.ConfirmButton.gameObject.SetActive(false);

            // PlayerCustomPanelView's tabs by index: Accessory, Head, Body, Fire; each a button
            // and the highlight shown in its place while the tab is open.
            var custom = viewManager.PlayerCustomPanelView;
            custom.BtnTap = new Button[4];
            custom.ImageTapActive = new Image[4];
            for (var i = 0; i < 4; i++)
            {
                custom.BtnTap[i] = Child(custom.gameObject, "BtnTap" + i).AddComponent<Button>();
                custom.ImageTapActive[i] = Child(custom.gameObject, "ImageTapActive" + i).AddComponent<Image>();
            }

            gameObject.SetActive(true);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>
        /// One skin: the version, no cheats, a placeholder AdColony app id, so the game registers
        /// its ad service (the stand-in, which has no ad), and the other plugin ids empty, so the
        /// game's own empty-id branch leaves out attribution.
        /// </summary>
        private static IXNETECApplicationDetails Details()
        {
            return new IXNETECApplicationDetails
            {
                ApplicationVersion = ApplicationVersion,
                SkinName = ApplicationSkin.Default.ToString(),
                EnableCheat = false,
                AndroidIapKey = string.Empty,
                AndroidInfo = new AndroidInfo { LeaderboardId = string.Empty },
                AndroidPluginInfo = Plugins(),
                IosPluginInfo = Plugins()
            };
        }

        private static PluginInfo Plugins()
        {
            return new PluginInfo
            {
                AdColonyInfo = new AdColonyInfo { AppId = "placeholder", SecretKey = string.Empty, ZoneID = string.Empty },
                AdjustInfo = new AdjustInfo { AppToken = string.Empty },
                OneSignalInfo = new OneSignalInfo { AppId = string.Empty, GoogleProjectId = string.Empty }
            };
        }
    }
}
