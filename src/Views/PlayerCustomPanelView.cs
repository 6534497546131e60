/*
 * Runs a character look panel where the player browses items per category tab, previews them on an
 * animated character, and buys, claims or equips them. Init builds a pool of element views once,
 * sized to the largest category, and ChangeTap then runs the old tab's leave handler and the new
 * tab's enter handler, which fills the pool from that category's item ids. Clicking an element
 * previews it through WearPlayerCustom, which records the id in CurrentWearDictionary and swaps
 * that category's sprites in the idle animation. Leaving a tab runs CheckWearWhenLeave, which
 * equips an owned preview or rolls back to the saved item, and Close also saves an edited player
 * name.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using IXNETEC.Business;

namespace IXNETEC.Views
{
  public class PlayerCustomPanelView : BasePanelView
  {
    /// <summary>
    /// Name of the only animation clip this panel reads sprites for, assigns sprites into and
    /// plays.
    /// </summary>
    const string IdleAnimationName = "idle";

    /// <summary>
    /// Tab values double as indexes into BtnTap and ImageTapActive. None (-1) means no tab is open,
    /// and SwitchTapOn ignores it because it fails the range check.
    /// </summary>
    enum TapIndex
    {
      None = -1,
      Accessory = 0,
      Head,
      Body,
      Fire,
      Max
    }

    public Button BtnBuy;
    public Image ImageBuyCurrency;
    public Text TextBuyAmount;
    public Button BtnClaim;

    /// <summary>
    /// BtnTap[i] and ImageTapActive[i] are paired per TapIndex value: the button shows while the
    /// tab is inactive and the image shows while it is active.
    /// </summary>
    public Button[] BtnTap;
    public Image[] ImageTapActive;

    public Image ImageSkillAmountBg;
    public Text TextSkillAmount;
    public Text TextDesc;
    public Text TextSkillDesc;
    public InputField TextPlayerName;
    public LayoutGroup Grid;
    public GameObject PlayerCustomElementPrefab;

    public ImageCharaterAnimator Animator;

    public Image ImageLock;
    public Image ImageLockCurrency;
    public Text TextLockAmount;
    public Text TextLock;

    /// <summary>
    /// Pool of element views shared by all tabs, filled once in Init and reused; slots a tab does
    /// not need stay inactive.
    /// </summary>
    List<PlayerCustomElementView> _playerCustomElementList;
    List<PlayerCustomElementView> PlayerCustomElementList
    {
      get
      {
        if (_playerCustomElementList == null)
        {
          _playerCustomElementList = new List<PlayerCustomElementView>();
        }
        return _playerCustomElementList;
      }
    }

    /// <summary>
    /// Element currently highlighted in the grid; SwitchOffAllElement clears it whenever a tab is
    /// left.
    /// </summary>
    PlayerCustomElementView _selectedPCEV;

    /// <summary>
    /// Starts as None so the first ChangeTap runs no leave handler.
    /// </summary>
    TapIndex _currentTap = TapIndex.None;

    string _gender;
    /// <summary>
    /// Computed once from the player and cached, so a later gender change is not seen by this
    /// instance.
    /// </summary>
    string Gender
    {
      get
      {
        if (_gender == null)
        {
          _gender = UserService.UserPlayer.IsMale() ? "Male" : "Female";
        }
        return _gender;
      }
    }

    /// <summary>
    /// Templates go through translation first, then string.Format fills {0}.
    /// </summary>
    const string MaxCoinMsgStr = "Hold {0} to unlock this look";
    const string AchievementMsgStr = "Complete Achievement {0}";

    /// <summary>
    /// Guards the one-time pool creation and tab reset, so calling Init on every open does not
    /// instantiate more elements.
    /// </summary>
    bool _init;

    /// <summary>
    /// Called each time the panel opens; the part after the guard refreshes the name field, texts,
    /// character and tab on every call.
    /// </summary>
    public void Init()
    {
      if (!_init)
      {
        _init = true;

        //init element lists
        var maxElement = 0;
        // Pool size is the largest item count across categories for the current gender, so any
        // tab's list fits; counts 5, 3, 8 and 2 give 8 elements.
        foreach (var type in PlayerCustomType.PlayerCustomTypeArr)
        {
          var count = UserService.GetPlayerCustomItemTypeCount(type, Gender);
          if (count > maxElement)
          {
            maxElement = count;
          }
        }

        for (int i = 0; i < maxElement; i++)
        {
          var obj = GameObject.Instantiate<GameObject>(PlayerCustomElementPrefab);
          // Parenting under Grid lets the layout group arrange the elements, and scale is reset to
          // one after reparenting.
          obj.transform.SetParent(Grid.transform);
          obj.transform.localScale = Vector3.one;
          var script = obj.GetComponent<PlayerCustomElementView>();
          PlayerCustomElementList.Add(script);
          obj.SetActive(false);
        }


        // All tabs start in the inactive state, and the Head tab's button and active image are
        // both hidden, so index 1 has no visible control.
        SwitchTapOn(TapIndex.Accessory, false);
        BtnTap[1].gameObject.SetActive(false);
        ImageTapActive[1].gameObject.SetActive(false);
        SwitchTapOn(TapIndex.Body, false);
        SwitchTapOn(TapIndex.Fire, false);
      }


      TextPlayerName.text = UserService.UserData.PlayerName;
      UpdateTranslateText();
      // Loads the saved look for every category before any tab opens, so CurrentWearDictionary
      // matches stored equipment.
      ResetCharacterToSavedCloth();
      // The background sprite stays hidden until the Fire tab is entered.
      Animator.BgSprite.gameObject.SetActive(false);
      ChangeTap(TapIndex.Accessory);
    }

    /// <summary>
    /// Maps each category type to the item id being previewed. Every type starts at 0, which the
    /// rollback code treats as nothing worn.
    /// </summary>
    Dictionary<string, int> _currentWearDictionary;
    Dictionary<string, int> CurrentWearDictionary
    {
      get
      {
        if (_currentWearDictionary == null)
        {
          _currentWearDictionary = new Dictionary<string, int>();
          foreach (var type in PlayerCustomType.PlayerCustomTypeArr)
          {
            _currentWearDictionary[type] = 0;
          }
        }
        return _currentWearDictionary;
      }
    }

    /// <summary>
    /// Applies each saved item without playing, then starts the idle animation once at the end.
    /// </summary>
    void ResetCharacterToSavedCloth()
    {
      foreach (var type in PlayerCustomType.PlayerCustomTypeArr)
      {
        var wearId = UserService.GetWearedPlayerCustomIdByType(type);
        WearPlayerCustom(wearId, false);
      }

      Animator.Play(IdleAnimationName, true);
    }

    /// <summary>
    /// When GetUserPlayerCustom returns null, as the rollback code expects for id 0, neither the
    /// dictionary nor the character changes.
    /// </summary>
    void WearPlayerCustom(int playerCustomId, bool play = true)
    {
      var stringSpriteArr = UserService.GetPlayerCustomAnimationSpriteName(playerCustomId, IdleAnimationName, true);
      var upc = UserService.GetUserPlayerCustom(playerCustomId);
      if (upc != null)
      {
        CurrentWearDictionary[upc.PlayerCustom.Type] = playerCustomId;
        AssignCharacterAnimation(upc.PlayerCustom.Type, stringSpriteArr, play);
      }
    }

    /// <summary>
    /// Replaces one category's frames in the idle animation. A null sprite list clears only the
    /// accessory slot and returns without refreshing, so other types keep their last frames.
    /// </summary>
    void AssignCharacterAnimation(string type, string[] spriteStrArr, bool play = true)
    {
      var info = Animator.GetAnimationInfo(IdleAnimationName);

      if (spriteStrArr == null)
      {
        if (type == "Accessory")
        {
          Animator.AccessorySprite.gameObject.SetActive(false);
          info.AssignSprite("body", "accessory", null);
        }
        return;
      }

      // Each name is resolved from the map atlas in turn, so frame order follows the order of the
      // returned names.
      var spriteArr = new Sprite[spriteStrArr.Length];
      for (int i = 0; i < spriteStrArr.Length; i++)
      {
        spriteArr[i] = ViewManager.MapAtlas.GetSprite(spriteStrArr[i]);
      }

      // Fire goes into the "bg" part, while the other three categories go into parts of "body". An
      // unknown type changes no slot but still refreshes and plays.
      if (type == "Accessory")
      {
        Animator.AccessorySprite.gameObject.SetActive(true);
        info.AssignSprite("body", "accessory", spriteArr);
      }
      else if (type == "Head")
      {
        Animator.HeadSprite.gameObject.SetActive(true);
        info.AssignSprite("body", "head", spriteArr);
      }
      else if (type == "Body")
      {
        Animator.BodySprite.gameObject.SetActive(true);
        info.AssignSprite("body", "body", spriteArr);
      }
      else if (type == "Fire")
      {
        Animator.BgSprite.gameObject.SetActive(true);
        info.AssignSprite("bg", "bg", spriteArr);
      }

      Animator.UpdateSprite();

      if (play)
      {
        Animator.Play(IdleAnimationName, true);
      }
    }

    /// <summary>
    /// Also re-renders the selected element's detail text so its translated description follows a
    /// language change.
    /// </summary>
    public override void UpdateTranslateText()
    {
      base.UpdateTranslateText();
      for (int i = 0; i < PlayerCustomElementList.Count; i++)
      {
        PlayerCustomElementList[i].UpdateTranslateText();
      }
      if (_selectedPCEV != null)
      {
        UpdateUpcInfo(_selectedPCEV.GetUserPlayerCustom());
      }
    }

    /// <summary>
    /// Switching to None first runs the current tab's leave handler, which commits or rolls back
    /// the previewed item before the panel closes.
    /// </summary>
    public override void Close(bool transition = true)
    {
      ChangeTap(TapIndex.None);
      Animator.Stop();
      // Saves only when the edited text differs from the stored name, so closing without edits
      // writes nothing.
      if (TextPlayerName.text != UserService.UserData.PlayerName)
      {
        UserService.UserData.PlayerName = TextPlayerName.text;
        IXNETEC.Models.UserDataDao.Save(UserService.UserData);
      }
      base.Close(transition);
    }

    public void OnBtnCloseClick()
    {
      SoundManager.PlayButtonGeneral();
      Close();
    }

    public void OnBtnClaimClick()
    {
      SoundManager.PlayButtonGeneral();

      if (_selectedPCEV != null)
      {
        var upc = _selectedPCEV.GetUserPlayerCustom();
        // Claims only when the item reports it can be claimed; the element is then selected again
        // and the claim button hidden.
        if (upc.CanClaim())
        {
          UserService.ClaimPlayerCustom(_selectedPCEV.GetUserPlayerCustom().PlayerCustomId, true);
          _selectedPCEV.Select();
          BtnClaim.gameObject.SetActive(false);
        }
      }
    }

    public void OnBtnBuyClick()
    {
      SoundManager.PlayButtonGeneral();
      if (_selectedPCEV != null)
      {
        PlayerCustom pc = _selectedPCEV.GetUserPlayerCustom().PlayerCustom;
        var unlockType = pc.UnlockType;
        // Claim-type items are never bought here. If the player can pay, the item is bought.
        // Otherwise only gem items open the currency store with the needed amount, and other
        // currencies do nothing.
        if (pc.IsClaimCustom() == false)
        {
          if (UserService.CanSpendCurrency(unlockType, pc.GetIntUnlockValue()))
          {

            UserService.BuyPlayerCustom(_selectedPCEV.GetUserPlayerCustom().PlayerCustomId, true);
            _selectedPCEV.Select();
            BtnBuy.gameObject.SetActive(false);
          }
          else if (unlockType == "Gem")
          {
            ViewManager.CurrencyStorePanelView.Show(true);
            ViewManager.CurrencyStorePanelView.Init(unlockType, pc.GetIntUnlockValue());
          }
        }
      }
    }

    /// <summary>
    /// Maps a button's integer index to a tab, and any value outside 0 to 3 falls back to
    /// Accessory.
    /// </summary>
    public void OnBtnTapClick(int index)
    {
      TapIndex tapIndex = TapIndex.None;
      switch (index)
      {
        case 0: tapIndex = TapIndex.Accessory; break;
        case 1: tapIndex = TapIndex.Head; break;
        case 2: tapIndex = TapIndex.Body; break;
        case 3: tapIndex = TapIndex.Fire; break;
        default: tapIndex = TapIndex.Accessory; break;
      }
      ChangeTap(tapIndex);
    }

    /// <summary>
    /// The old tab's leave handler runs before _currentTap changes, then the new tab's enter
    /// handler runs. Choosing the open tab again therefore leaves and re-enters it, rebuilding the
    /// grid.
    /// </summary>
    void ChangeTap(TapIndex index)
    {
      switch (_currentTap)
      {
        case TapIndex.Accessory:
          OnLeaveTapAccessory();
          break;

        case TapIndex.Head:
          OnLeaveTapHead();
          break;

        case TapIndex.Body:
          OnLeaveTapBody();
          break;

        case TapIndex.Fire:
          OnLeaveTapFire();
          break;
      }

      _currentTap = index;

      switch (_currentTap)
      {
        case TapIndex.Accessory:
          OnEnterTapAccessory();
          break;

        case TapIndex.Head:
          OnEnterTapHead();
          break;

        case TapIndex.Body:
          OnEnterTapBody();
          break;

        case TapIndex.Fire:
          OnEnterTapFire();
          break;
      }
    }

    void SwitchTapOn(TapIndex index, bool on)
    {
      var i = (int)index;
      // The bounds check turns None and Max into no-ops.
      if (i >= 0 && i < ImageTapActive.Length && i < BtnTap.Length)
      {
        ImageTapActive[i].gameObject.SetActive(on);
        BtnTap[i].gameObject.SetActive(!on);
      }
    }

    /// <summary>
    /// Also drops the selection, so a highlight does not carry into the next tab.
    /// </summary>
    void SwitchOffAllElement()
    {
      //element
      var max = PlayerCustomElementList.Count;
      for (int i = 0; i < max; i++)
      {
        PlayerCustomElementList[i].gameObject.SetActive(false);
      }

      if (_selectedPCEV != null)
      {
        _selectedPCEV.Deselect();
      }
      _selectedPCEV = null;
    }

    /// <summary>
    /// Fills pool slots from the id list in order. Ids past the pool size are skipped, and an id
    /// with no record leaves its slot untouched.
    /// </summary>
    void UpdateElementView(List<int> itemList)
    {
      var rt = Grid.GetComponent<RectTransform>();
      if (rt != null)
      {
        // Scrolls the grid back to the top by zeroing the y of its anchored position.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0f);
      }

      //Reset Button & Lock
      BtnClaim.gameObject.SetActive(false);
      BtnBuy.gameObject.SetActive(false);
      ImageLock.gameObject.SetActive(false);

      //element
      if (itemList == null)
      {
        SwitchOffAllElement();
        return;
      }
      var itemListCount = itemList.Count;
      var maxElement = PlayerCustomElementList.Count;
      for (int i = 0; i < itemListCount; i++)
      {
        if (i >= maxElement)
        {
          break;
        }
        var upc = UserService.GetUserPlayerCustom(itemList[i]);
        if (upc != null)
        {
          PlayerCustomElementList[i].Init(upc, PlayerCustomElementCallback);
          PlayerCustomElementList[i].gameObject.SetActive(true);

          // The worn item becomes the selection and fills the detail texts; if several are marked
          // worn, the last one wins.
          if (upc.Wear)
          {
            _selectedPCEV = PlayerCustomElementList[i];
            UpdateUpcInfo(upc);
          }
        }
      }
    }

    /// <summary>
    /// Called when an element is tapped. Tapping the selected element again matters only when it is
    /// not owned: the preview rolls back to the saved item. Tapping a different element selects it,
    /// shows its claim, buy or lock state, and previews it.
    /// </summary>
    void PlayerCustomElementCallback(PlayerCustomElementView ev)
    {
      if (_selectedPCEV == ev)
      {
        if (_selectedPCEV.GetUserPlayerCustom().IsOwned() == false)
        {
          _selectedPCEV.Deselect();

          //Rollback
          var oriUpcId = UserService.GetWearedPlayerCustomIdByType(_selectedPCEV.GetUserPlayerCustom().PlayerCustom.Type);
          WearPlayerCustom(oriUpcId, true);
          // Id 0 has no record, so nothing worn is drawn by clearing the type.
          if (oriUpcId == 0)
            AssignCharacterAnimation(_selectedPCEV.GetUserPlayerCustom().PlayerCustom.Type, null);

          // Selects again the active element whose id matches the saved item; inactive elements
          // are skipped before their record is read. If none matches, _selectedPCEV stays on the
          // deselected element.
          for (int i = 0; i < PlayerCustomElementList.Count; i++)
          {
            var pce = PlayerCustomElementList[i];
            if (pce.isActiveAndEnabled && pce.GetUserPlayerCustom().PlayerCustomId == oriUpcId)
            {
              _selectedPCEV = PlayerCustomElementList[i];
              _selectedPCEV.Select();
              UpdateUpcInfo(_selectedPCEV.GetUserPlayerCustom());
              break;
            }
          }

          BtnClaim.gameObject.SetActive(false);
          BtnBuy.gameObject.SetActive(false);
          ImageLock.gameObject.SetActive(false);
        }
      }
      else
      {
        if (_selectedPCEV != null)
        {
          _selectedPCEV.Deselect();
        }
        _selectedPCEV = ev;
        _selectedPCEV.Select();

        var upc = _selectedPCEV.GetUserPlayerCustom();

        UpdateUpcInfo(upc);

        BtnClaim.gameObject.SetActive(false);
        BtnBuy.gameObject.SetActive(false);
        ImageLock.gameObject.SetActive(false);
        // A claimable item shows the claim button. An unowned claim-type item shows a text-only
        // lock, and an unowned purchasable item shows the buy button with its currency icon and
        // short amount. Owned items show none of these.
        if (upc.CanClaim())
        {
          BtnClaim.gameObject.SetActive(true);
        }
        else if (upc.IsOwned() == false)
        {
          if (upc.PlayerCustom.IsClaimCustom())
          {
            ImageLock.gameObject.SetActive(true);
            ImageLockCurrency.gameObject.SetActive(false);
            TextLockAmount.gameObject.SetActive(false);
            TextLock.gameObject.SetActive(true);
          }
          else
          {
            BtnBuy.gameObject.SetActive(true);
            // The icon name comes from the lowercased unlock type, so "Gem" gives "icon_gem".
            var spriteName = string.Format("icon_{0}", upc.PlayerCustom.UnlockType.ToLower());
            ImageBuyCurrency.sprite = ViewManager.UIAtlas.GetSprite(spriteName);
            TextBuyAmount.text = Converters.ShortenNumberText(upc.PlayerCustom.GetIntUnlockValue());

            // For a non-gem currency the player cannot afford, the lock replaces the buy button
            // and shows the same icon and amount. Gem items keep the buy button because
            // OnBtnBuyClick sends them to the store.
            if (upc.PlayerCustom.UnlockType != "Gem" && UserService.CanSpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue()) == false)
            {
              BtnBuy.gameObject.SetActive(false);
              ImageLock.gameObject.SetActive(true);
              ImageLockCurrency.gameObject.SetActive(true);
              TextLockAmount.gameObject.SetActive(true);
              TextLock.gameObject.SetActive(false);
              ImageLockCurrency.sprite = ImageBuyCurrency.sprite;
              TextLockAmount.text = TextBuyAmount.text;
            }
          }
        }

        // The preview applies whether or not the item is owned; CheckWearWhenLeave decides later
        // whether it is kept.
        WearPlayerCustom(upc.PlayerCustomId, true);
      }
    }

    /// <summary>
    /// Owned, purchasable or claimable items show their skill info, and locked claim-type items
    /// show their unlock condition instead. A null record changes nothing.
    /// </summary>
    void UpdateUpcInfo(UserPlayerCustom upc)
    {
      if (upc != null)
      {
        if (upc.IsOwned() || upc.PlayerCustom.IsClaimCustom() == false || upc.CanClaim())
        {
          if (upc.PlayerCustom.PlayerCustomSkill == null)
          {
            ImageSkillAmountBg.gameObject.SetActive(false);
            TextSkillAmount.text = TextSkillDesc.text = TextDesc.text = string.Empty;
          }
          else
          {
            ImageSkillAmountBg.gameObject.SetActive(true);
            var desc = UserService.GetTranslatedMessage(upc.PlayerCustom.PlayerCustomSkill.Description);
            var skillAmount = upc.PlayerCustom.SkillAmount;
            // [AMOUNT] in the description gets the absolute value, while the badge keeps the sign,
            // so a skill amount of 5 shows "+5%".
            var amount = Mathf.Abs(skillAmount);
            TextDesc.text = string.Empty;
            TextSkillDesc.text = desc.Replace("[AMOUNT]", amount.ToString());
            TextSkillAmount.text = skillAmount >= 0.0f ? string.Format("+{0}%", skillAmount) : string.Format("{0:0.0}%", skillAmount.ToString());
          }
        }
        else
        {
          ImageSkillAmountBg.gameObject.SetActive(false);
          TextSkillAmount.text = string.Empty;
          string desc = string.Empty;
          if (upc.PlayerCustom.UnlockType == "Max Coin")
          {
            desc = UserService.GetTranslatedMessage(MaxCoinMsgStr);
            desc = string.Format(desc, Converters.ShortenNumberText(upc.PlayerCustom.GetIntUnlockValue()));
          }
          else if (upc.PlayerCustom.UnlockType == "Achievement")
          {
            // The unlock value is split on underscores and must give exactly two parts; the first
            // part is translated into the message, and any other count leaves the description
            // empty.
            var affixArr = upc.PlayerCustom.UnlockValue.Split('_');
            if (affixArr.Length == 2)
            {
              desc = UserService.GetTranslatedMessage(AchievementMsgStr);
              desc = string.Format(desc, UserService.GetTranslatedMessage(affixArr[0]));
            }
          }

          TextDesc.text = desc;
          TextSkillDesc.text = string.Empty;
        }
      }
    }

    void OnEnterTapAccessory()
    {
      SwitchTapOn(TapIndex.Accessory, true);
      var itemList = UserService.GetPlayerCustomIdListByType("Accessory", Gender);
      UpdateElementView(itemList);
    }

    void OnLeaveTapAccessory()
    {
      SwitchTapOn(TapIndex.Accessory, false);
      SwitchOffAllElement();

      CheckWearWhenLeave("Accessory");

    }

    void OnEnterTapHead()
    {
      SwitchTapOn(TapIndex.Head, true);
      var itemList = UserService.GetPlayerCustomIdListByType("Head", Gender);
      UpdateElementView(itemList);
    }

    void OnLeaveTapHead()
    {
      SwitchTapOn(TapIndex.Head, false);
      SwitchOffAllElement();
      CheckWearWhenLeave("Head");
    }

    void OnEnterTapBody()
    {
      SwitchTapOn(TapIndex.Body, true);
      var itemList = UserService.GetPlayerCustomIdListByType("Body", Gender);
      UpdateElementView(itemList);
    }

    void OnLeaveTapBody()
    {
      SwitchTapOn(TapIndex.Body, false);
      SwitchOffAllElement();
      CheckWearWhenLeave("Body");
    }

    void OnEnterTapFire()
    {
      SwitchTapOn(TapIndex.Fire, true);
      var itemList = UserService.GetPlayerCustomIdListByType("Fire", Gender);
      UpdateElementView(itemList);
      // The background sprite is shown so that Fire previews are visible.
      Animator.BgSprite.gameObject.SetActive(true);
    }

    void OnLeaveTapFire()
    {
      // The previewed Fire item is resolved before the background is hidden and the grid cleared.
      CheckWearWhenLeave("Fire");

      Animator.BgSprite.gameObject.SetActive(false);
      SwitchTapOn(TapIndex.Fire, false);
      SwitchOffAllElement();
    }

    /// <summary>
    /// Compares the previewed id with the saved id for the category and does nothing when they
    /// match. An owned preview is equipped and flags TriggerEquip. An unowned one restores the
    /// saved look. An id with no record, such as 0, resets the entry to 0 and unequips the
    /// category.
    /// </summary>
    void CheckWearWhenLeave(string type)
    {
      var selectedWearId = CurrentWearDictionary[type];
      var userWearId = UserService.GetWearedPlayerCustomIdByType(type);
      if (selectedWearId != userWearId)
      {
        var upc = UserService.GetUserPlayerCustom(selectedWearId);
        if (upc != null)
        {
          if (upc.IsOwned())
          {
            UserService.EquipPlayerCustom(selectedWearId);
            UserService.UserPlayer.TriggerEquip = true;
          }
          else
          {
            CurrentWearDictionary[type] = userWearId;
            WearPlayerCustom(userWearId, true);
            if (userWearId == 0)
              AssignCharacterAnimation(type, null);
          }
        }
        else
        {
          CurrentWearDictionary[type] = 0;
          UserService.UnequipPlayerCustom(type, true);
          UserService.UserPlayer.TriggerEquip = true;
        }
      }
    }
  }
}
