/*
 * Shows the player's chosen office decorations in the scene and keeps them current. Init first
 * maps the children of the object tagged DecorationContainer to named slots and spot lists, then
 * draws every UserDecorationType, subscribes to property changes and refreshes the iso sorting
 * list; AssignDecoration relies on the slots already being mapped. Slot-type decorations are
 * replaced by instantiating a prefab under the slot. Desks, computers, chairs and the boss spot
 * instead swap sprites from the map atlas, and the per-spot ones show or hide according to the
 * matching trader spot's Show flag. The fortune spot instance also serves as the origin for coin,
 * learning and gem effects.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Linq.Expressions;
using IXNETEC.Business;
using IXNETEC.Managers;
using System.Collections.Generic;

namespace IXNETEC.Views
{
	/// <summary>
	/// Holds either a slot parent (Transform only) or one sprite position (DecorationImage plus the
	/// numeric Spot taken from its name); ReferenceDecorationObject fills one kind or the other,
	/// never both.
	/// </summary>
	public class DecorationObject
	{
		public Transform Transform;
		public SpriteRenderer DecorationImage;
		public int Spot;
	}
	public class DecorationListView : BaseView
	{
		public DecorationObject Entertainment;
		public DecorationObject DecorationPiece;
		public DecorationObject WallPiece;
		public DecorationObject OfficePiece;
		public DecorationObject OfficeCompanion;

		/// <summary>
		/// One entry per numbered spot; in AssignDecoration the Spot parity decides whether front
		/// or back sprites are used.
		/// </summary>
		public List<DecorationObject> DeskList = new List<DecorationObject>();
		public List<DecorationObject> ComputerList = new List<DecorationObject>();
		public List<DecorationObject> ChairList = new List<DecorationObject>();
		public List<DecorationObject> ChairArmList = new List<DecorationObject>();
		
		public DecorationObject FortuneSpot;
		public DecorationObject Mat;
		public DecorationObject BossChair;
		public DecorationObject BossDesk;
		public DecorationObject BossFailSpot;
		public DecorationObject Background;
		/// <summary>
		/// Instance created under the fortune spot; the effect handlers skip their work while it is
		/// null.
		/// </summary>
		private Transform _fortuneSpotTransform;

		IsoSortingManager _IsoSortingManager;
		/// <summary>
		/// Resolved on first access and cached for later calls.
		/// </summary>
		public IsoSortingManager IsoSortingManager
		{
			get
			{
				if(_IsoSortingManager == null)
				{
					_IsoSortingManager = Melsatra.SC.Resolve<IsoSortingManager>();
				}
				return _IsoSortingManager;
			}
		}

		public void Init()
		{
			ReferenceDecorationObject();
			AssignAllDecoration();
			Subscribe ();
			IsoSortingManager.UpdateIsoObjectList();
		}

		public void Subscribe()
		{
			// Every decoration type gets a DecorationId subscription; only the Fortune Spot entry
			// also gets the three trigger subscriptions below.
			foreach(UserDecorationType userDecorationType in UserService.UserDecorationTypeList)
			{
				// Each subscription's lambda and callback argument use this per-iteration local,
				// and the handlers cast their object parameter back to UserDecorationType.
				UserDecorationType userDecorationType_ = userDecorationType;
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserDecorationType,int>(
					userDecorationType_, 
					() => userDecorationType_.DecorationId, 
					OnDecorationIdChanged, 
					userDecorationType_
				));

				if (userDecorationType.DecorationType != "Fortune Spot")
				{
					continue;
				}

				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserDecorationType,int>(
					userDecorationType_, 
					() => userDecorationType_.TriggerEarnCoin, 
					OnTriggerEarnCoinChanged, 
					userDecorationType_
				));

				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserDecorationType,int>(
					userDecorationType_, 
					() => userDecorationType_.TriggerEarnLearning, 
					OnTriggerEarnLearningChanged, 
					userDecorationType_
				));

				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserDecorationType,int>(
					userDecorationType_, 
					() => userDecorationType_.TriggerPopGem, 
					OnTriggerPopGemChanged, 
					userDecorationType_
				));
				
			}


			// Any trader spot's Show change redraws the per-spot pieces, because their visibility
			// reads that flag.
			foreach(UserTraderSpot userTraderSpot in UserService.UserTraderSpotList)
			{
				UserTraderSpot userTraderSpot_ = userTraderSpot;
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserTraderSpot, bool>(
					userTraderSpot_,
					() => userTraderSpot_.Show, 
					OnShowChanged 
				));
			}
		}

		/// <summary>
		/// Redraws only the changed type, then rebuilds and re-sorts the iso list, since objects
		/// may have been destroyed or created.
		/// </summary>
		public void OnDecorationIdChanged(object userDecorationType)
		{
			AssignDecoration(userDecorationType as UserDecorationType);
			IsoSortingManager.UpdateIsoObjectList();
			IsoSortingManager.TopoSort();
		}

		/// <summary>
		/// _fortuneSpotTransform is set only when a fortune spot prefab was instantiated; without
		/// one, the trigger change shows nothing.
		/// </summary>
		public void OnTriggerEarnCoinChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform != null)
			{
				EffectManager.EarnCoinEffect(_fortuneSpotTransform.position);
			}
		}

		public void OnTriggerEarnLearningChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform != null)
			{
				EffectManager.EarnLearningEffect(_fortuneSpotTransform.position);
			}
		}

		public void OnTriggerPopGemChanged(object userDecorationType)
		{
			if(_fortuneSpotTransform == null)
			{
				return;
			}

			// The current trigger value is the gem count; zero or negative values show no effect
			// and grant nothing.
			int gemAmount = (userDecorationType as UserDecorationType).TriggerPopGem;

			if(gemAmount > 0)
			{
				// Gems are granted only when the pop effect calls back, using the amount captured
				// here.
				EffectManager.PopGemEffect(_fortuneSpotTransform.position, gemAmount, () => {
					UserService.EarnGem(gemAmount);
				});
			}
		}

		/// <summary>
		/// Redraws the three sprite types whose per-spot visibility depends on trader spot Show,
		/// then rebuilds the iso list; the redraw does not depend on which spot changed.
		/// </summary>
		public void OnShowChanged()
		{
			ViewManager.DecorationListView.AssignDecoration (UserService.GetUserDecorationType ("Desk"));
			ViewManager.DecorationListView.AssignDecoration (UserService.GetUserDecorationType ("Chair"));
			ViewManager.DecorationListView.AssignDecoration (UserService.GetUserDecorationType ("Computer"));

			IsoSortingManager.UpdateIsoObjectList ();
		}


		public void ReferenceDecorationObject()
		{
			// Cleared first so that calling this again does not add duplicate entries.
			DeskList.Clear();
			ComputerList.Clear();
			ChairList.Clear();
			ChairArmList.Clear();

			GameObject decorationListObject = GameObject.FindGameObjectWithTag("DecorationContainer");
			DecorationObject decorationObject = null;

			foreach (Transform child1 in decorationListObject.transform)
			{
				// Children with these names become single slots whose prefab is swapped in
				// AssignDecoration; other names, such as Desk or Boss Spot, are handled only
				// through their own children below.
				switch (child1.name)
				{
				case "Entertainment":
					Entertainment = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Decoration Piece":
					DecorationPiece = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Wall Piece":
					WallPiece = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Office Piece":
					OfficePiece = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Office Companion":
					OfficeCompanion = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Fortune Spot":
					FortuneSpot = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Mat":
					Mat = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Boss Fail Spot":
					BossFailSpot = new DecorationObject {
						Transform = child1,
					};
					break;

				case "Background":
					Background = new DecorationObject {
						Transform = child1,
					};
					break;
				}

				// Every grandchild, under any child, becomes a sprite entry. Its name must end in
				// an underscore and an integer (a name ending _3 gives Spot 3), or int.Parse
				// throws. Entries under children not listed in the switch below are built and then
				// dropped.
				foreach (Transform child2 in child1)
				{
					decorationObject = new DecorationObject {
						DecorationImage = child2.GetComponent<SpriteRenderer>(),
						Spot = int.Parse (child2.name.Split('_').Last()),
					};

					switch (child1.name)
					{
					case "Desk":
						DeskList.Add (decorationObject);
						break;

					case "Computer":
						ComputerList.Add (decorationObject);
						break;

					case "Chair":
						// Names containing Arm go to the arm list, which AssignDecoration hides by
						// alpha instead of deactivating.
						if (child2.name.Contains ("Arm")) 
						{
							ChairArmList.Add (decorationObject);
						}
						else 
						{
							ChairList.Add (decorationObject);
						}
						break;

					case "Boss Spot":
						// If several children match, the last one processed wins for each of
						// BossDesk and BossChair.
						if(child2.name.Contains("Desk"))
						{
							BossDesk = decorationObject;
						}
						else
						{
							BossChair = decorationObject;
						}
						break;

					}
				}
			}
		}

		/// <summary>
		/// Draws each type in list order; types with no case in AssignDecoration are ignored.
		/// </summary>
		public void AssignAllDecoration()
		{
			foreach (UserDecorationType userDecorationType in UserService.UserDecorationTypeList)
			{
				AssignDecoration(userDecorationType);
			}
		}

		/// <summary>
		/// Sprite types pick a suffixed atlas name per spot and hide the spot when the sprite is
		/// missing or the trader spot is not shown. Prefab types destroy the slot's current
		/// children and instantiate the decoration prefab from the Decorations resources folder. A
		/// null Decoration empties the slot or hides the sprites.
		/// </summary>
		public void AssignDecoration(UserDecorationType userDecorationType)
		{

			Sprite decoration = null;
			switch (userDecorationType.DecorationType)
			{
				case "Desk":
					foreach (DecorationObject item in DeskList)
					{
						// Desks and computers use _back on odd spots and _front on even ones: with
						// Image X, spot 3 draws X_back and spot 2 draws X_front.
						if(item.Spot % 2 == 1)
						{
							decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back");
						}
						else
						{
							decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_front");
						}

						if(decoration != null)
						{
							item.DecorationImage.sprite = decoration;
							// The sprite is set even when hidden, so it is ready once the trader
							// spot shows again.
							item.DecorationImage.gameObject.SetActive(UserService.GetUserTraderSpot(item.Spot).Show);
						}
						else
						{
							item.DecorationImage.gameObject.SetActive(false);
						}
					}
					break;

				case "Computer":
					foreach (DecorationObject item in ComputerList)
					{
						if(item.Spot % 2 == 1)
						{
							decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back");
						}
						else
						{
							decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_front");
						}


						if(decoration != null)
						{
							item.DecorationImage.sprite = decoration;
							item.DecorationImage.gameObject.SetActive(UserService.GetUserTraderSpot(item.Spot).Show);
						}
						else
						{
							item.DecorationImage.gameObject.SetActive(false);
						}
					}
					break;

				case "Entertainment":
					// Old children are removed first; GameObject.Destroy takes effect at the end
					// of the frame.
					foreach (Transform child in Entertainment.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject entertainmentPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						// A missing prefab leaves the slot empty.
						if (entertainmentPrefab != null)
						{
							GameObject entertainmentObject = GameObject.Instantiate(entertainmentPrefab);
							// Setting parent keeps the instance's world position, so the prefab's
							// own placement is kept rather than offset by the slot.
							entertainmentObject.transform.parent = Entertainment.Transform;
						}
					}
					break;

				case "Decoration Piece":
					foreach (Transform child in DecorationPiece.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject decorationPiecePrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (decorationPiecePrefab != null)
						{
							GameObject decorationPieceObject = GameObject.Instantiate(decorationPiecePrefab);
							decorationPieceObject.transform.parent = DecorationPiece.Transform;
						}
					}
					break;

				case "Wall Piece":
					foreach (Transform child in WallPiece.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject wallPiecePrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (wallPiecePrefab != null)
						{
							GameObject wallPieceObject = GameObject.Instantiate(wallPiecePrefab);
							wallPieceObject.transform.parent = WallPiece.Transform;
						}
					}
					break;

				case "Office Piece":
					foreach (Transform child in OfficePiece.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject officePiecePrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (officePiecePrefab != null)
						{
							GameObject officePieceObject = GameObject.Instantiate(officePiecePrefab);
							officePieceObject.transform.parent = OfficePiece.Transform;
						}
					}

					break;

				case "Office Companion":
					foreach (Transform child in OfficeCompanion.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject officeCompanionPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (officeCompanionPrefab != null)
						{
							GameObject officeCompanionObject = GameObject.Instantiate(officeCompanionPrefab);
							officeCompanionObject.transform.parent = OfficeCompanion.Transform;
						}
					}
					break;


				
				case "Chair":
					foreach (DecorationObject item in ChairList)
					{
						// Chairs reverse the desk rule: even spots use _back and odd spots use
						// _front, so with Image X, spot 3 draws X_front.
						if(item.Spot % 2 == 0)
						{
							decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back");
						}
						else
						{
							decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_front");
						}


						if(decoration != null)
						{
							item.DecorationImage.sprite = decoration;
							item.DecorationImage.gameObject.SetActive(UserService.GetUserTraderSpot(item.Spot).Show);
						}
						else
						{
							item.DecorationImage.gameObject.SetActive(false);
						}
					}

					foreach (DecorationObject item in ChairArmList)
					{
						// Arms always use the _back_arm sprite, whatever the spot number.
						decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_back_arm");

						if(decoration != null)
						{
							item.DecorationImage.sprite = decoration;
							// Arms stay active and are hidden by zero alpha instead.
							item.DecorationImage.color = UserService.GetUserTraderSpot(item.Spot).Show ? new Color(1f,1f,1f,1) : new Color(1f,1f,1f,0);
						}
						else
						{
							item.DecorationImage.color = new Color(1f,1f,1f,0);
						}
					}
					break;

				case "Fortune Spot":
					foreach (Transform child in FortuneSpot.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject fortuneSpotPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (fortuneSpotPrefab != null)
						{
							GameObject fortuneSpotObject = GameObject.Instantiate(fortuneSpotPrefab);
							fortuneSpotObject.transform.parent = FortuneSpot.Transform;
							// Remembered as the origin for the fortune spot effects.
							_fortuneSpotTransform = fortuneSpotObject.transform;
						}
					}

					break;

				case "Mat":
					foreach (Transform child in Mat.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject matPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (matPrefab != null)
						{
							GameObject matObject = GameObject.Instantiate(matPrefab);
							matObject.transform.parent = Mat.Transform;
						}
					}
					break;

				case "Boss Spot":
					// The desk uses the bare image name and the chair adds _chair; both show
					// whenever their sprite exists, regardless of trader spots.
					decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image);

					if(decoration != null)
					{
						BossDesk.DecorationImage.sprite = decoration;
						BossDesk.DecorationImage.gameObject.SetActive(true);
					}
					else
					{
						BossDesk.DecorationImage.gameObject.SetActive(false);
					}


					decoration = (userDecorationType.Decoration == null) ? null : GetDecorationSprite(userDecorationType.Decoration.Image + "_chair");

					if(decoration != null)
					{
						BossChair.DecorationImage.sprite = decoration;
						BossChair.DecorationImage.gameObject.SetActive(true);
					}
					else
					{
						BossChair.DecorationImage.gameObject.SetActive(false);
					}
					break;

				case "Boss Fail Spot":
					foreach (Transform child in BossFailSpot.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject bossFailSpotPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (bossFailSpotPrefab != null)
						{
							GameObject bossFailSpotObject = GameObject.Instantiate(bossFailSpotPrefab);
							bossFailSpotObject.transform.parent = BossFailSpot.Transform;
						}
					}
					break;

				case "Background":
					foreach (Transform child in Background.Transform)
					{
						GameObject.Destroy(child.gameObject);
					}

					if (userDecorationType.Decoration != null)
					{
						GameObject backgroundPrefab = Resources.Load("Decorations/" + userDecorationType.Decoration.Prefab) as GameObject;
						if (backgroundPrefab != null)
						{
							GameObject backgroundObject = GameObject.Instantiate(backgroundPrefab);
							backgroundObject.transform.parent = Background.Transform;
						}
					}
					break;
			}
		}

		public Sprite GetDecorationSprite(string spriteName)
		{
			// Callers treat a null result as a reason to hide the sprite.
			return ViewManager.MapAtlas.GetSprite(spriteName);
		}


	}
}
