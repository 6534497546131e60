/*
 * Loads the clothing and accessory catalogue and the player's saved rows for it into memory,
 * indexes the catalogue by type and gender, and records which item is worn in each type together
 * with the skill bonuses of the worn items. Catalogue items are unlocked in three ways: by
 * reaching a max-coin threshold, by finishing an achievement, or by buying them with currency. A
 * catalogue item becomes a worn, skill-giving item only through EquipPlayerCustom and
 * SetWearDictionary. The skill region loads skills, upgrade tiers and the player's skill rows, and
 * raises a skill's level after charging the next tier's cost. The type and gender maps fill only
 * on the first read of PlayerCustomDictionary. InitAddAllUserPlayerCustom must run before the
 * unlock checks, because it builds the per-gender unlock queues that CheckMaxCoinUnlock and
 * CheckAchievementUnlock read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using IXNETEC.Services;
using System;

namespace IXNETEC.Services
{
    // UserService fully process player user data
	public partial class UserService {

        // get a random npc text of the given type
        public NpcText GetNpcText(string npcTextType, int traderId = 0)
        {
            // A trader id above zero also lets in texts with TraderId 0, so a trader gets both
            // generic lines and its own lines. Sorting on Random.value shuffles the matches, and
            // FirstOrDefault returns null when no text of that type exists.
            if (traderId > 0)
            {
                return NpcTextList.Where(x => x.NpcTextType == npcTextType && (x.TraderId == 0 || x.TraderId == traderId))
                    .OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            }

            return NpcTextList.Where(x => x.NpcTextType == npcTextType)
                .OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        #region PlayerCustom
        /// <summary>
        /// Maps type to gender ("Male" or "Female") to catalogue ids. It is empty until
        /// PlayerCustomDictionary is first read, because that getter is the only code here that
        /// fills it.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<int>>> PlayerCustomTypeToGenderDictionary
        {
            get
            {
                if (_playerCustomTypeToGenderDictionary == null)
                {
                    _playerCustomTypeToGenderDictionary = new Dictionary<string, Dictionary<string, List<int>>>();
                }

                return _playerCustomTypeToGenderDictionary;
            }
        }

        /// <summary>
        /// Holds the same type and gender layout as the map above, but only for ids below
        /// DefaultPlayerCustomIdBelow. InitDefaultWear takes the first id in each list as the
        /// starter item to wear.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<int>>> DefaultPlayerCustom
        {
            get
            {
                if (_defaultPlayerCustom == null)
                {
                    _defaultPlayerCustom = new Dictionary<string, Dictionary<string, List<int>>>();
                }

                return _defaultPlayerCustom;
            }
        }

        /// <summary>
        /// Reading this the first time builds the id lookup and both type and gender maps in a
        /// single pass. It also links each item's skill, which reads SkillList.
        /// </summary>
        [Preload]
        private Dictionary<int, PlayerCustom> PlayerCustomDictionary
        {
            get
            {
                if (_playerCustomDictionary == null)
                {
                    _playerCustomDictionary = new Dictionary<int, PlayerCustom>();
                    foreach (var item in PlayerCustomDao.GetAll())
                    {
                        _playerCustomDictionary[item.PlayerCustomId] = item;

                        if (!PlayerCustomTypeToGenderDictionary.ContainsKey(item.Type))
                        {
                            PlayerCustomTypeToGenderDictionary[item.Type] = new Dictionary<string, List<int>>();
                        }

                        if (!DefaultPlayerCustom.ContainsKey(item.Type))
                        {
                            DefaultPlayerCustom[item.Type] = new Dictionary<string, List<int>>();
                        }

                        // Pass 0 checks ForMale and pass 1 checks ForFemale, so an item that fits
                        // both genders is listed under both "Male" and "Female" for its type.
                        for (int i = 0; i < 2; i++)
                        {
                            string gender = i == 0 ? "Male" : "Female";
                            if ((i == 0 && item.ForMale()) || (i == 1 && item.ForFemale()))
                            {
                                if (!PlayerCustomTypeToGenderDictionary[item.Type].ContainsKey(gender))
                                {
                                    PlayerCustomTypeToGenderDictionary[item.Type][gender] = new List<int>();
                                }

                                PlayerCustomTypeToGenderDictionary[item.Type][gender].Add(item.PlayerCustomId);

                                if (item.PlayerCustomId < DefaultPlayerCustomIdBelow)
                                {
                                    if (!DefaultPlayerCustom[item.Type].ContainsKey(gender))
                                    {
                                        DefaultPlayerCustom[item.Type][gender] = new List<int>();
                                    }

                                    DefaultPlayerCustom[item.Type][gender].Add(item.PlayerCustomId);
                                }
                            }
                        }

                        // update playercustom skill
                        item.PlayerCustomSkill = item.SkillId > 0 ? GetSkill(item.SkillId) : null;
                    }
                }
                return _playerCustomDictionary;
            }
        }

        // get player custom by playercustomid
        public PlayerCustom GetPlayerCustom(int playerCustomId)
        {
            // Returns null for an unknown id instead of throwing, and callers such as
            // UserPlayerCustomDictionary test for that null.
            if (!PlayerCustomDictionary.ContainsKey(playerCustomId))
            {
                return null;
            }

            return PlayerCustomDictionary[playerCustomId];
        }

        /// <summary>
        /// Holds the player's saved rows, keyed by catalogue id. A later row with the same id
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<int, UserPlayerCustom> _userPlayerCustomDictionary = null;

        /// <summary>
        /// Each saved row is linked to its catalogue item, and owned, worn rows restore the worn
        /// slot and its skill bonus. Catalogue ids with no matching item get a null PlayerCustom
        /// and are not worn.
        /// </summary>
        [Preload]
        private Dictionary<int, UserPlayerCustom> UserPlayerCustomDictionary
        {
            get
            {
                if (_userPlayerCustomDictionary == null)
                {
                    // The field is set before the loop runs. SetWearDictionary calls
                    // GetUserPlayerCustom, which reads this property, and because the field is
                    // already set that call sees the rows loaded so far and does not start a
                    // second load.
                    _userPlayerCustomDictionary = new Dictionary<int, UserPlayerCustom>();
                    foreach (var item in UserPlayerCustomDao.GetAll())
                    {
                        _userPlayerCustomDictionary[item.PlayerCustomId] = item;

                        // This read also forces PlayerCustomDictionary to load, which fills the
                        // type and gender maps as a side effect.
                        item.PlayerCustom = GetPlayerCustom(item.PlayerCustomId);

                        if (item.IsOwned() && item.Wear && item.PlayerCustom != null)
                        {
                            SetWearDictionary(item.PlayerCustom.Type, item.PlayerCustomId);
                        }
                    }
                }

                return _userPlayerCustomDictionary;
            }
        }

        // get user player custom by playercustomid
        public UserPlayerCustom GetUserPlayerCustom(int playerCustomId)
        {
            if (!UserPlayerCustomDictionary.ContainsKey(playerCustomId))
            {
                return null;
            }

            return UserPlayerCustomDictionary[playerCustomId];
        }

        public void InitAddAllUserPlayerCustom()
        {
            // Adds a saved row for every catalogue item that does not have one yet, so later code
            // can expect a row for each id. Ids below DefaultPlayerCustomIdBelow start out owned.
            foreach (var item in PlayerCustomDictionary)
            {
                UserPlayerCustom upc = GetUserPlayerCustom(item.Key);

                if (upc == null)
                {
                    upc = new UserPlayerCustom
                    {
                        PlayerCustomId = item.Key,
                        Owned = 0,
                        Wear = false
                    };

                    if (upc.PlayerCustomId < DefaultPlayerCustomIdBelow)
                    {
                        upc.SetOwned();
                    }
                    UserPlayerCustomDao.Create(upc);
                    UserPlayerCustomDictionary[item.Key] = upc;
                    // PlayerCustom is linked after Create, so it is set on the cached row and was
                    // not part of the values passed to Create.
                    upc.PlayerCustom = item.Value;
                }
            }

            // The queues are built after the missing rows exist, so new locked items are queued
            // too. Default wear comes last so that it can equip rows that were just created.
            InitUnlockPlayerCustomQueue();
            InitDefaultWear();
        }

        /// <summary>
        /// Holds one queue per gender of catalogue ids that unlock by max coin, ordered from the
        /// lowest threshold to the highest. CheckMaxCoinUnlock uses the front of the queue.
        /// </summary>
        private Dictionary<string, Queue<int>> UnlockMaxCoinPlayerCustom
        {
            get
            {
                if (_unlockMaxCoinPlayerCustom == null)
                {
                    _unlockMaxCoinPlayerCustom = new Dictionary<string, Queue<int>>();
                }

                return _unlockMaxCoinPlayerCustom;
            }
        }

        /// <summary>
        /// Per gender, maps an achievement key such as "MaxCoin_3" to the one catalogue id it
        /// unlocks. CheckAchievementUnlock removes an entry once it has fired.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> UnlockAchievementPlayerCustomDictionary
        {
            get
            {
                if (_unlockAchievementPlayerCustomDictionary == null)
                {
                    _unlockAchievementPlayerCustomDictionary = new Dictionary<string, Dictionary<string, int>>();
                }

                return _unlockAchievementPlayerCustomDictionary;
            }
        }

        private void InitUnlockPlayerCustomQueue()
        {
            // Only items that are not owned, not yet claimable and of the claim type are queued.
            // Owned or claimable items need no further unlock check.
            IEnumerable<UserPlayerCustom> upcList = UserPlayerCustomDictionary.Values.Where(x => !x.IsOwned() && !x.CanClaim() && x.PlayerCustom.IsClaimCustom());

            IEnumerable<UserPlayerCustom> upcMaleList = upcList.Where(x => x.PlayerCustom.ForMale());
            IEnumerable<UserPlayerCustom> upcFemaleList = upcList.Where(x => x.PlayerCustom.ForFemale());
            
            for (int i = 0; i < 2; i++)
            {
                string gender = i == 0 ? "Male" : "Female";
                // Both genders are rebuilt from new, empty containers, so calling this again drops
                // all earlier queue state.
                UnlockMaxCoinPlayerCustom[gender] = new Queue<int>();
                UnlockAchievementPlayerCustomDictionary[gender] = new Dictionary<string, int>();

                IEnumerable<UserPlayerCustom> tempUpcList = i == 0 ? upcMaleList : upcFemaleList;
                List<UserPlayerCustom> maxCoinUnlockList = new List<UserPlayerCustom>();

                foreach (var item in tempUpcList)
                {
                    if (item.PlayerCustom.UnlockType == "Max Coin")
                    {
                        maxCoinUnlockList.Add(item);
                    }
                    else if (item.PlayerCustom.UnlockType == "Achievement")
                    {
                        // If two items of one gender share an UnlockValue, the one read later
                        // overwrites the earlier one in this map.
                        UnlockAchievementPlayerCustomDictionary[gender][item.PlayerCustom.UnlockValue] = item.PlayerCustomId;
                    }
                }

                // Sorting by the numeric unlock value lets CheckMaxCoinUnlock stop at the first
                // item the player cannot reach. For example, thresholds 2000, 100 and 500 are
                // queued as 100, 500, 2000.
                maxCoinUnlockList = maxCoinUnlockList.OrderBy(x => x.PlayerCustom.GetIntUnlockValue()).ToList();

                for (int j = 0; j < maxCoinUnlockList.Count; j++)
                {
                    UnlockMaxCoinPlayerCustom[gender].Enqueue(maxCoinUnlockList[j].PlayerCustomId);
                }
            }
        }

        public void InitDefaultWear(bool force = false)
        {
            // Entries set to 0 by UnequipPlayerCustom stay in the dictionary and still count. So
            // once anything has been worn, this runs only when force is true.
            if (WearedDictionary.Count == 0 || force)
            {
                // The gender is read from UserPlayer on each call rather than from the cached
                // PlayerGender, so a forced reset follows the player's current gender.
                string gender = UserPlayer.IsMale() ? "Male" : "Female";

                foreach (var playerCustomType in PlayerCustomType.PlayerCustomTypeArr)
                {
                    if (DefaultPlayerCustom.ContainsKey(playerCustomType) && DefaultPlayerCustom[playerCustomType].ContainsKey(gender) && DefaultPlayerCustom[playerCustomType][gender].Count > 0)
                    {
                        // EquipPlayerCustom does nothing if the row is missing or the item is
                        // already worn.
                        EquipPlayerCustom(DefaultPlayerCustom[playerCustomType][gender][0]);
                    }
                }
            }
        }

        public int GetPlayerCustomItemTypeCount(string type, string gender)
        {
            if (!PlayerCustomTypeToGenderDictionary.ContainsKey(type) || !PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender))
            {
                return 0;
            }

            return PlayerCustomTypeToGenderDictionary[type][gender].Count;
        }

        public List<int> GetPlayerCustomIdListByType(string type, string gender)
        {
            if (!PlayerCustomTypeToGenderDictionary.ContainsKey(type) || !PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender))
            {
                return null;
            }

            // Returns the stored list itself, not a copy, so a caller that changes it also changes
            // the index.
            return PlayerCustomTypeToGenderDictionary[type][gender];
        }

        /// <summary>
        /// Counts only items from the default threshold up, so the starter items (ids below
        /// DefaultPlayerCustomIdBelow) never add to the collected total.
        /// </summary>
        public int GetOwnedPlayerCustom()
        {
            return UserPlayerCustomDictionary.Values.Where(x => x.IsOwned() && x.PlayerCustomId >= DefaultPlayerCustomIdBelow).Count();
        }

        /// <summary>
        /// Set once on first read and then kept, so the unlock lookups keep the gender seen at that
        /// moment even if UserPlayer changes later.
        /// </summary>
        private string PlayerGender
        {
            get
            {
                if (_playerGender == null)
                {
                    _playerGender = UserPlayer.IsMale() ? "Male" : "Female";
                }

                return _playerGender;
            }
        }

        // check whether max coin will unlock any "not owned" playercustom item
        private void CheckMaxCoinUnlock()
        {
            // Marks items claimable from the front of the queue for as long as the player's max
            // coin reaches each threshold. For example, with a queue of 100, 500, 2000 and
            // PlayerMaxCoin 600, the first two become claimable and 2000 stays at the front. Ids
            // with no saved row are dropped.
            while(UnlockMaxCoinPlayerCustom[PlayerGender].Count > 0)
            {
                UserPlayerCustom upc = GetUserPlayerCustom(UnlockMaxCoinPlayerCustom[PlayerGender].Peek());
                if (upc == null)
                {
                    UnlockMaxCoinPlayerCustom[PlayerGender].Dequeue();
                    continue;
                }

                if (PlayerMaxCoin < upc.PlayerCustom.GetIntUnlockValue())
                {
                    break;
                }

                upc.SetCanClaim();
                UnlockMaxCoinPlayerCustom[PlayerGender].Dequeue();
            }

            // check achievement list
            UpdateAchievementAmount("MaxCoin", PlayerMaxCoin);
        }

        private void CheckAchievementUnlock(string achievementName, int rating)
        {
            // The key has the form name_rating. For example, "MaxCoin" with rating 3 gives
            // "MaxCoin_3", which must match the item's UnlockValue text exactly.
            string key = string.Format("{0}_{1}", achievementName, rating);
            if (UnlockAchievementPlayerCustomDictionary[PlayerGender].ContainsKey(key))
            {
                UserPlayerCustom upc = GetUserPlayerCustom(UnlockAchievementPlayerCustomDictionary[PlayerGender][key]);

                if (upc != null)
                {
                    upc.SetCanClaim();
                    UserPlayerCustomDao.Save(upc);
                    // Removing the key means a later report of the same achievement and rating
                    // finds nothing and unlocks nothing.
                    UnlockAchievementPlayerCustomDictionary[PlayerGender].Remove(key);
                }
            }
        }

        // claim player custom, wear it by default
        public void ClaimPlayerCustom(int playerCustomId, bool wear = true)
        {
            UserPlayerCustom upc = GetUserPlayerCustom(playerCustomId);
            
            // An item is claimed only after an unlock has marked it claimable. Items that are
            // merely locked or are already owned are ignored.
            if (upc != null && upc.CanClaim())
            {
                SetOwned(upc);
                UpdateAchievementAmount("CollectPlayerCustomization", 1);   // update collectcustomizationamount
                if (wear)
                {
                    EquipPlayerCustom(playerCustomId);
                }
            }
        }

        private void SetOwned(int playerCustomId)
        {
            SetOwned(GetUserPlayerCustom(playerCustomId));
        }

        /// <summary>
        /// Saves only on the change from not owned to owned, so repeated calls do not write again.
        /// </summary>
        private void SetOwned(UserPlayerCustom upc)
        {
            if (upc != null && !upc.IsOwned())
            {
                upc.SetOwned();
                UserPlayerCustomDao.Save(upc);
            }
        }

        // buy player custom
        public void BuyPlayerCustom(int playerCustomId, bool wear = true)
        {
            UserPlayerCustom upc = GetUserPlayerCustom(playerCustomId);
            // Claim-type items cannot be bought. For items that can be bought, UnlockType names
            // the currency and the numeric UnlockValue is the price, which is checked before it is
            // spent.
            if (!upc.PlayerCustom.IsClaimCustom() && CanSpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue()))
            {
                SpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue());
                SetOwned(upc);
                UpdateAchievementAmount("CollectPlayerCustomization", 1);   // update collectcustomizationamount
                if (wear)
                {
                    EquipPlayerCustom(playerCustomId);
                }
            }

            
        }

        // player custom wear
        // key: playercustomtype, value: playercustom id
        public Dictionary<string, int> WearedDictionary
        {
            get
            {
                if (_wearedDictionary == null)
                {
                    _wearedDictionary = new Dictionary<string, int>();
                }
                return _wearedDictionary;
            }
        }
        // wear item (only the currently wear item will be switch off)
        public void EquipPlayerCustom(int playerCustomId)
        {
            UserPlayerCustom upc = GetUserPlayerCustom(playerCustomId);
            if (upc != null && !upc.Wear)
            {
                UnequipPlayerCustom(upc.PlayerCustom.Type, false);
                SetWearDictionary(upc.PlayerCustom.Type, playerCustomId);

                upc.Wear = true;
                UserPlayerCustomDao.Save(upc);
                UserPlayer.TriggerEquip = true;
            }
        }

        // unwear player custom of specific type
        public void UnequipPlayerCustom(string playerCustomType, bool triggerEq = true)
        {
            if (WearedDictionary.ContainsKey(playerCustomType))
            {
                UserPlayerCustom upc = GetUserPlayerCustom(WearedDictionary[playerCustomType]);
                // Nothing is taken off unless the item recorded for the type is owned and marked
                // Wear. The slot is then set to 0 instead of being removed.
                if (upc != null && upc.IsOwned() && upc.Wear)
                {
                    SetWearDictionary(upc.PlayerCustom.Type, 0);
                    upc.Wear = false;
                    UserPlayerCustomDao.Save(upc);

                    if (triggerEq)
                    {
                        UserPlayer.TriggerEquip = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a skill id to the combined SkillData of all worn items that carry that skill. Only
        /// SetWearDictionary adds to or subtracts from it.
        /// </summary>
        private Dictionary<int, SkillData> WearContainSkillIdSet
        {
            get
            {
                if (_wearContainSkillIdSet == null)
                {
                    _wearContainSkillIdSet = new Dictionary<int, SkillData>();
                }

                return _wearContainSkillIdSet;
            }
        }
        

        /// <summary>
        /// The outgoing item's amount and rank go to ReduceAmount before the incoming item's go to
        /// AddAmount. For example, swapping a skill-5 item of amount 10 for another skill-5 item of
        /// amount 20 passes 10 to ReduceAmount and then 20 to AddAmount on the same entry.
        /// </summary>
        private void SetWearDictionary(string type, int playerCustomId)
        {
            // unset the original wear
            if (WearedDictionary.ContainsKey(type) && WearedDictionary[type]>0)
            {
                UserPlayerCustom upc = GetUserPlayerCustom(WearedDictionary[type]);

                if (upc!=null && upc.PlayerCustom != null && upc.PlayerCustom.SkillId > 0 && WearContainSkillIdSet.ContainsKey(upc.PlayerCustom.SkillId) && WearContainSkillIdSet[upc.PlayerCustom.SkillId].Count > 0)
                {
                    WearContainSkillIdSet[upc.PlayerCustom.SkillId].ReduceAmount(upc.PlayerCustom.SkillAmount, upc.PlayerCustom.SkillRank);
                }
            }

            WearedDictionary[type] = playerCustomId;

            // An id of 0 clears the slot, so nothing is added for it.
            if (playerCustomId > 0)
            {
                UserPlayerCustom upc = GetUserPlayerCustom(playerCustomId);

                if (upc != null && upc.PlayerCustom != null && upc.PlayerCustom.SkillId > 0)
                {
                    if (!WearContainSkillIdSet.ContainsKey(upc.PlayerCustom.SkillId))
                    {
                        WearContainSkillIdSet[upc.PlayerCustom.SkillId] = new SkillData();
                    }

                    WearContainSkillIdSet[upc.PlayerCustom.SkillId].AddAmount(upc.PlayerCustom.SkillAmount, upc.PlayerCustom.SkillRank);
                }
            }
        }

        /// <summary>
        /// Returns 0 both for a type that was never worn and for a slot that has been cleared.
        /// </summary>
        public int GetWearedPlayerCustomIdByType(string type)
        {
            if (WearedDictionary.ContainsKey(type))
            {
                return WearedDictionary[type];
            }
            return 0;
        }

        public bool HasPlayerCustomSkill(int skillId)
        {
            // The Count check means an entry left behind after every contributing item was taken
            // off counts as no skill.
            return WearContainSkillIdSet.ContainsKey(skillId) && WearContainSkillIdSet[skillId].Count > 0;
        }

        public float GetPlayerCustomSkillAmount(int skillId, int rank = 0)
        {
            if (HasPlayerCustomSkill(skillId))
            {
                float amount = WearContainSkillIdSet[skillId].GetAmount(rank);
                // The stored amount is divided by 100. For example, an amount of 15 comes back as
                // 0.15.
                return amount / 100f;
            }

            return 0f;
        }

        // playercustom animation
        public string[] GetPlayerCustomAnimationSpriteName(int playerCustomId, string animType = "idle", bool front = true)
        {
            PlayerCustom pc = GetPlayerCustom(playerCustomId);

            if (pc != null)
            {
                // The sprite names are built from ImageName, the type and the front or back side.
                // For example, "cap" as a Head item in idle, front, gives "cap_head_front_2" and
                // "cap_head_front_3". Any type not handled below returns null.
                if (pc.Type == "Accessory")
                {
                    if (string.IsNullOrEmpty(pc.ImageName))
                    {
                        return null;
                    }

                    // Accessory and Head items return null for "kneefail". Any animType other than
                    // "sit" or "kneefail" gets the two-sprite list.
                    if (animType == "kneefail")
                    {
                        return null;
                    }
                    else
                    {
                        if (animType == "sit")
                        {
                            string[] animNameList = new string[]
                        {
                        string.Format("{0}_accessory_{1}_3", pc.ImageName, front?"front":"back")
                        };

                            return animNameList;
                        }
                        else
                        {
                            string[] animNameList = new string[]
                        {
                        string.Format("{0}_accessory_{1}_2", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_accessory_{1}_3", pc.ImageName, front?"front":"back")
                        };

                            return animNameList;
                        }
                    }


                }
                else if (pc.Type == "Head")
                {
                    if (animType == "kneefail")
                    {
                        return null;
                    }
                    else
                    {
                        if (animType == "sit")
                        {
                            string[] animNameList = new string[]
                        {
                        string.Format("{0}_head_{1}_3", pc.ImageName, front?"front":"back")
                        };

                            return animNameList;
                        }
                        else
                        {
                            string[] animNameList = new string[]
                        {
                        string.Format("{0}_head_{1}_2", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_head_{1}_3", pc.ImageName, front?"front":"back")
                        };

                            return animNameList;
                        }
                    }
                }
                else if (pc.Type == "Body")
                {
                    if (animType == "kneefail")
                    {
                        string[] animNameList = new string[]
                        {
                        string.Format("{0}_fail", pc.ImageName)
                        };

                        return animNameList;
                    }
                    else
                    {
                        if (animType == "sit")
                        {
                            string[] animNameList = new string[]
                        {
                        string.Format("{0}_sit_body_{1}_1", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_sit_body_{1}_2", pc.ImageName, front?"front":"back")
                        };

                            return animNameList;
                        }
                        else
                        {
                            // For Body items, "idle" uses sprites 2 and 3 and any other standing
                            // animType uses 4, 5, 4, 6. The last list has four entries, and sprite
                            // 4 appears twice.
                            if (animType == "idle")
                            {
                                string[] animNameList = new string[]
                        {
                        string.Format("{0}_stand_body_{1}_2", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_stand_body_{1}_3", pc.ImageName, front?"front":"back")
                        };

                                return animNameList;
                            }
                            else
                            {
                                string[] animNameList = new string[]
                        {
                        string.Format("{0}_stand_body_{1}_4", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_stand_body_{1}_5", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_stand_body_{1}_4", pc.ImageName, front?"front":"back"),
                        string.Format("{0}_stand_body_{1}_6", pc.ImageName, front?"front":"back")
                        };

                                return animNameList;
                            }
                        }
                    }
                }
                else if (pc.Type == "Fire")
                {
                    // Fire items return the same four sprites whatever animType and front are.
                    string[] animNameList = new string[]
                        {
                        string.Format("{0}_1", pc.ImageName),
                        string.Format("{0}_2", pc.ImageName),
                        string.Format("{0}_3", pc.ImageName),
                        string.Format("{0}_4", pc.ImageName)
                        };

                    return animNameList;
                }
            }

            return null;
        }

        public string GetRandomPlayerCustomDisplayImageName(string gender, string type)
        {
            if (PlayerCustomTypeToGenderDictionary.ContainsKey(type) && PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender))
            {
                int count = PlayerCustomTypeToGenderDictionary[type][gender].Count;
                if (count > 0)
                {
                    // The integer Range excludes its upper bound, so rand is between 0 and count
                    // minus 1 and always a valid index.
                    int rand = UnityEngine.Random.Range(0, count);
                    var playerCustom = GetPlayerCustom(PlayerCustomTypeToGenderDictionary[type][gender][rand]);

                    if (playerCustom != null)
                    {
                        return playerCustom.GetDisplaySpriteName();
                    }
                    
                }
            }

            return null;
        }
#endregion
        #region Skill

        [Preload]
		public List<Skill> SkillList {
			get {
				if (_SkillList == null) {
					_SkillList = SkillDao.GetAll ().ToList ();
				}
				return _SkillList;
			}
		}

		// get Skill by SkillId
		public Skill GetSkill (int skillId)
		{
			// First throws InvalidOperationException when no skill has that id. Callers such as
			// the catalogue load and CreateUserSkill are affected.
			return SkillList.First (x => x.SkillId == skillId);
		}

		[Preload]
		public List<SkillUpgrade> SkillUpgradeList {
			get {
				if (_SkillUpgradeList == null) {
					_SkillUpgradeList = SkillUpgradeDao.GetAll ().ToList ();
				}
				return _SkillUpgradeList;
			}
		}

		// get SkillUpgrade by skillId, level
		public SkillUpgrade GetSkillUpgrade (int skillId, int level)
		{
			// Returns null when no tier exists at that level. For example, asking for the tier
			// above the top level makes NextSkillUpgrade null.
			return SkillUpgradeList.FirstOrDefault (x => x.SkillId == skillId && x.Level == level);
		}

		[Preload]
		public List<UserSkill> UserSkillList {
			get {
				// The field is set before the loop, so GetUserSkill inside UpdateUserSkillLocked
				// sees the full list and does not load it again.
				if (_UserSkillList == null) {
					_UserSkillList = UserSkillDao.GetAll ().ToList ();
					foreach (var userSkill in _UserSkillList) {
						userSkill.Skill = GetSkill (userSkill.SkillId);
						UpdateSkillInfo (userSkill);
						UpdateUserSkillLocked (userSkill);
					}
				}
				return _UserSkillList;
			}
		}

        // get userskill by skillId
		public UserSkill GetUserSkill (int skillId)
		{
			return UserSkillList.FirstOrDefault (x => x.SkillId == skillId);
		}

		// get player skill userskill list
		public List<UserSkill> PlayerSkillList {
			get {
				if (_PlayerSkillList == null) {
					// Built once and cached. GetPlayerSkill creates and saves a row for any
					// player-type skill that does not have one yet.
					_PlayerSkillList = SkillList.Where (x => x.SkillType == "Player")
						.Select (x => GetPlayerSkill (x.SkillId)).ToList ();
				}
				return _PlayerSkillList;
			}
		}

		public void InitUpdatePlayerSkill ()
		{
			// Each call creates and saves a row if the skill has none, so after this runs every
			// listed skill has a row.
			CoinTap = GetPlayerSkill (101);
			StockTradingLicense = GetPlayerSkill (102);
			ArtifactTradingLicense = GetPlayerSkill (103);
			BondTradingLicense = GetPlayerSkill (104);
			KatchingMoment = GetPlayerSkill (105);
			AutomatedTrading = GetPlayerSkill (106);
			MajorTrade = GetPlayerSkill (107);
			MotivationalSpeech = GetPlayerSkill (108);
		}

		// get the playerspill, if the playerspill doesn't exist then create one
		public UserSkill GetPlayerSkill (int skillId)
		{
			UserSkill userSkill = UserSkillList.FirstOrDefault (x => x.SkillId == skillId);

			if (userSkill == null) {
				userSkill = CreateUserSkill (GetSkill (skillId));
			}
			return userSkill;
		}

		public UserSkill CreateUserSkill (Skill skill, UserTrader userTrader = null)
		{
			UserSkill userSkill = new UserSkill () {
				SkillId = skill.SkillId,
				Level = (skill.SkillId == 101) ? 1 : 0,
				ActionType = "Idle",
				ActionRemainTime = 0
			};

			userSkill.Skill = skill;

			// Tier info and the lock state are set before Create, so the saved and cached row
			// already reflects them.
			UpdateSkillInfo (userSkill);
			UpdateUserSkillLocked (userSkill);

			UserSkillDao.Create (userSkill);

			// Reading UserSkillList here loads the saved rows first if they were not loaded yet,
			// so the new row is appended to the full list.
			UserSkillList.Add (userSkill);
			return userSkill;
		}

		public void UpgradeUserSkill (UserSkill userSkill, int step = 1)
		{
			int oldLevel = userSkill.Level;

			// one step only
			int upgrade = step;
			// Only a step of 1 checks and spends the next tier's cost here. A larger positive step
			// raises the level without spending in this method.
			if (upgrade == 1) {
				if (!CanSpendCurrency (userSkill.NextSkillUpgrade.CurrencyType, userSkill.NextSkillUpgrade.CurrencyCost)) {
					return;
				}
				SpendCurrency (userSkill.NextSkillUpgrade.CurrencyType, userSkill.NextSkillUpgrade.CurrencyCost);
			}
			if (upgrade > 0) {
				// Tier info is read with the step as an offset before Level changes. For example,
				// at level 2 with step 1, the current tier becomes level 3 and the next becomes
				// level 4, and then Level is set to 3.
				UpdateSkillInfo (userSkill, upgrade);
				userSkill.Level += upgrade;
				UserSkillDao.Save (userSkill);

				// Skills that require this one have their lock state checked again against the new
				// level.
				foreach (var item in UserSkillList.Where(x => x.Skill.RequireSkillId == userSkill.SkillId))
                {
                    // update
                    UpdateUserSkillLocked(item);
                }

				// unlock
				if (oldLevel == 0) {
                    // unlock newupgrade skill in dialog
                    PushNews("UnlockPlayerSkill", false);
                }
			}

			// Runs whenever the method gets past the currency check, including when step is 0.
			if (userSkill.SkillId == 101)
            {
                // reset tap event if coin upgrade
                ResetTapEvent();
                UpdateCurrentEarnCoin();
            }
		}

		private long GetStepUpgradeUserSkillCost (UserSkill userSkill, int step, int levelOffset = 0)
		{
			// Adds up the tier costs in the range level plus offset (exclusive) to level plus
			// offset plus step (inclusive). For example, at level 3 with step 2 and offset 0, it
			// sums the costs of levels 4 and 5.
			return SkillUpgradeList
				.Where (x => x.SkillId == userSkill.SkillId && x.Level > userSkill.Level + levelOffset && x.Level <= userSkill.Level + levelOffset + step)
				.Sum (x => x.CurrencyCost);

		}

		private void UpdateSkillInfo (UserSkill userSkill, int levelOffset = 0)
		{
			userSkill.CurrentSkillUpgrade = GetSkillUpgrade (userSkill.SkillId, userSkill.Level + levelOffset);
			userSkill.NextSkillUpgrade = GetSkillUpgrade (userSkill.SkillId, userSkill.Level + 1 + levelOffset);
		}

		private void UpdateUserSkillLocked (UserSkill userSkill)
		{
			var reqSkill = GetUserSkill (userSkill.Skill.RequireSkillId);
			// A skill is locked only when the skill it requires has a row whose level is below the
			// required level. For example, needing level 5 of a skill that is at level 3 locks it.
			// If the required skill has no row, the skill is not locked.
			userSkill.Locked = reqSkill != null && reqSkill.Level < userSkill.Skill.RequireSkillLevel;
		}

		public bool IsActivePlayerSkill (UserSkill userSkill)
		{
			// Returns true for every skill id except 101, 102, 103 and 104.
			return userSkill.SkillId != 101
			&& userSkill.SkillId != 102
			&& userSkill.SkillId != 103
			&& userSkill.SkillId != 104;
		}

        #endregion
    }
}
