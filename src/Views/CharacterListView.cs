using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Managers;
using Melsatra;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// The characters of the office: the player, a trader at each seat that has one, and the
    /// visitors (police, investor, salesman, recommended trader), with the spots and the paths
    /// they walk; and the characters the panels show (ShowRender…).
    /// </summary>
    public class CharacterListView : BaseView
    {
        private static readonly Vector3 FACE_LEFT = Vector3.zero;
        private static readonly Vector3 FACE_RIGHT = new Vector3(0f, 180f, 0f);

        [Header("Characters")]
        public PlayerView PlayerView;
        public PoliceView PoliceView;
        public InvestorView InvestorView;
        public DecorationTraderView DecorationTraderView;
        public RecommendTraderView RecommendTraderView;
        public GameObject TraderPrefab;

        /// <summary>
        /// One a trader seated at a shown spot.
        /// </summary>
        public List<TraderView> TraderViewList = new List<TraderView>();

        [Header("Spots")]
        public IsoSpot PlayerSpot;
        public IsoSpot PlayerDisabledSpot;
        public IsoSpot DoorSpot;
        public IsoSpot TriggerSpot;
        public IsoSpot VisitorSpot;
        public IsoSpot PoliceStandbySpot;
        public IsoSpot BuySpot;
        public IsoSpot SellSpot;
        public IsoSpot BuyPushedSpot;
        public IsoSpot SellPushedSpot;

        /// <summary>
        /// The seat of each trader spot (UserTraderSpot.Spot), the scene's "SeatSpot&lt;spot&gt;".
        /// </summary>
        public Dictionary<int, IsoSpot> SeatSpotDictionary = new Dictionary<int, IsoSpot>();

        [Header("Render")]
        public CharacterAnimator RenderTrader;
        public CharacterAnimator RenderPolice;
        public CharacterAnimator RenderInvestor;
        public CharacterAnimator RenderDecorationTrader;

        /// <summary>
        /// Gives each character its paths, then starts it; seats the traders and follows their
        /// spots, and starts each seat's wake-up button ("TraderButton&lt;spot&gt;").
        /// </summary>
        public void Init()
        {
            PlayerView.AssignCharacterPath(CharacterPathType.DisableTransition, Path(Walk(PlayerSpot, FACE_RIGHT), Stand(PlayerDisabledSpot, "KneeFail", FACE_LEFT)));
            PlayerView.AssignCharacterPath(CharacterPathType.DisableReturn, Path(Walk(PlayerDisabledSpot, FACE_LEFT), Stand(PlayerSpot, "SitWork", FACE_LEFT)));

            AssignVisitorPath(PoliceView, PoliceStandbySpot);
            PoliceView.AssignCharacterPath(CharacterPathType.StandbyComeTransition, Path(Walk(DoorSpot, FACE_LEFT), Stand(PoliceStandbySpot, "StandIdleBack", FACE_RIGHT)));
            PoliceView.AssignCharacterPath(CharacterPathType.StandbyLeaveTransition, Path(Walk(PoliceStandbySpot, FACE_RIGHT), Stand(DoorSpot, "StandIdleBack", FACE_RIGHT)));
            PoliceView.AssignCharacterPath(CharacterPathType.LeaveWithTraderTransition, Path(Walk(VisitorSpot, FACE_RIGHT), Walk(TriggerSpot, FACE_RIGHT), Stand(DoorSpot, "StandIdleBack", FACE_RIGHT)));
            AssignVisitorPath(InvestorView, DoorSpot);
            AssignVisitorPath(DecorationTraderView, DoorSpot);
            AssignVisitorPath(RecommendTraderView, DoorSpot);

            PlayerView.Init(UserService.UserPlayer);
            PoliceView.Init(UserService.UserPolice, TriggerSpot);
            InvestorView.Init(UserService.UserTapEvent, TriggerSpot);
            DecorationTraderView.Init(UserService.UserDecorationTrader);
            RecommendTraderView.Init(UserService.UserRecommendTrader);

            foreach (UserTraderSpot userTraderSpot in UserService.UserTraderSpotList)
            {
                SeatSpotDictionary[userTraderSpot.Spot] = GameObject.Find("SeatSpot" + userTraderSpot.Spot).GetComponent<IsoSpot>();
                AddDisposable(PropertyWeakSubscription.Subscribe(userTraderSpot, () => userTraderSpot.UserTraderId, OnUserTraderSpotChanged, userTraderSpot));
                AddDisposable(PropertyWeakSubscription.Subscribe(userTraderSpot, () => userTraderSpot.Show, OnUserTraderSpotChanged, userTraderSpot));
                OnUserTraderSpotChanged(userTraderSpot);
                GameObject.Find("TraderButton" + userTraderSpot.Spot).GetComponent<TraderButtonView>().Init(userTraderSpot);
            }
        }

        /// <summary>
        /// Keeps one TraderView for the trader seated at the spot, none when the spot is empty or
        /// not shown.
        /// </summary>
        public void OnUserTraderSpotChanged(object state)
        {
            var userTraderSpot = (UserTraderSpot)state;
            var userTrader = userTraderSpot.Show ? userTraderSpot.UserTrader : null;
            var traderView = TraderViewList.FirstOrDefault(x => x.UserTraderSpot == userTraderSpot);
            if (traderView != null && traderView.UserTrader == userTrader)
            {
                return;
            }

            if (traderView != null)
            {
                TraderViewList.Remove(traderView);
                traderView.Dispose();
                Destroy(traderView.gameObject);
            }
            if (userTrader != null)
            {
                TraderViewList.Add(CreateTraderView(userTraderSpot));
            }
            var isoSortingManager = SC.Resolve<IsoSortingManager>();
            isoSortingManager.UpdateIsoObjectList();
            isoSortingManager.TopoSort();
        }

        public void ShowRenderTrader(int traderId, string body, string animationName, Vector3 facing)
        {
            RenderTrader.AssignCharacter(traderId, body);
            ShowRender(RenderTrader, animationName, facing);
        }

        public void ShowRenderPolice()
        {
            ShowRender(RenderPolice, "StandIdle", FACE_LEFT);
        }

        public void ShowRenderInvestor(string animationName, Vector3 facing)
        {
            ShowRender(RenderInvestor, animationName, facing);
        }

        public void ShowRenderDecorationTrader()
        {
            ShowRender(RenderDecorationTrader, "StandIdle", FACE_LEFT);
        }

        /// <summary>
        /// The panels show one render character at a time.
        /// </summary>
        private void ShowRender(CharacterAnimator render, string animationName, Vector3 facing)
        {
            foreach (var characterAnimator in new[] { RenderTrader, RenderPolice, RenderInvestor, RenderDecorationTrader })
            {
                characterAnimator.gameObject.SetActive(characterAnimator == render);
            }
            render.transform.localEulerAngles = facing;
            render.Play(animationName);
        }

        /// <summary>
        /// A trader's paths go from its seat to the desk and back, and out of the door with the
        /// police; the desk spots are pushed aside while the investor is in.
        /// </summary>
        private TraderView CreateTraderView(UserTraderSpot userTraderSpot)
        {
            var traderView = Instantiate(TraderPrefab).GetComponent<TraderView>();
            traderView.transform.SetParent(transform);
            var seat = SeatSpotDictionary[userTraderSpot.Spot];
            traderView.AssignCharacterPath(CharacterPathType.BuyTransition, Path(Walk(seat, FACE_RIGHT), Stand(BuySpot, "StandIdle", FACE_LEFT)));
            traderView.AssignCharacterPath(CharacterPathType.BuyReturn, Path(Walk(BuySpot, FACE_LEFT), Stand(seat, "Idle", FACE_LEFT)));
            traderView.AssignCharacterPath(CharacterPathType.SellTransition, Path(Walk(seat, FACE_RIGHT), Stand(SellSpot, "StandIdle", FACE_LEFT)));
            traderView.AssignCharacterPath(CharacterPathType.SellReturn, Path(Walk(SellSpot, FACE_LEFT), Stand(seat, "Idle", FACE_LEFT)));
            traderView.AssignCharacterPath(CharacterPathType.LeaveWithTraderTransition, Path(Walk(seat, FACE_RIGHT), Walk(TriggerSpot, FACE_RIGHT), Stand(DoorSpot, "StandIdleBack", FACE_RIGHT)));
            traderView.Init(userTraderSpot);
            return traderView;
        }

        /// <summary>
        /// A visitor comes in from where it waits (the door, or the police's standby spot), past
        /// the trigger spot just inside the door, to the visitor spot, and leaves by the door.
        /// </summary>
        private void AssignVisitorPath(CharacterView characterView, IsoSpot fromSpot)
        {
            characterView.AssignCharacterPath(CharacterPathType.ComeTransition, Path(Walk(fromSpot, FACE_LEFT), Walk(TriggerSpot, FACE_LEFT), Stand(VisitorSpot, "StandIdle", FACE_LEFT)));
            characterView.AssignCharacterPath(CharacterPathType.LeaveTransition, Path(Walk(VisitorSpot, FACE_RIGHT), Walk(TriggerSpot, FACE_RIGHT), Stand(DoorSpot, "StandIdleBack", FACE_RIGHT)));
        }

        private static List<CharacterPathObject> Path(params CharacterPathObject[] nodes)
        {
            return nodes.ToList();
        }

        /// <summary>
        /// A step walked to, toward the front (facing left) or the back; the first step of a path
        /// starts the walk from where the character is.
        /// </summary>
        private static CharacterPathObject Walk(IsoSpot isoSpot, Vector3 facing)
        {
            return new CharacterPathObject(isoSpot, facing == FACE_LEFT ? "StandWalk" : "StandWalkBack", facing, false);
        }

        private static CharacterPathObject Stand(IsoSpot isoSpot, string animationName, Vector3 facing)
        {
            return new CharacterPathObject(isoSpot, animationName, facing, false);
        }
    }
}
