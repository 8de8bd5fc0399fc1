/*
 * Keeps the skin catalogue in memory and combines it with the player's saved skin state, so the UI
 * can query, filter, sort and randomly award skins, and so a timed skin generation can be started
 * and completed. Catalogue items come from dbManager and their owned, unlocked and new flags from
 * mobiState. initData builds the lookup maps lazily the first time any query needs them, and
 * rebuilds them when the skin database version changes. Change notifications from items are
 * written back into mobiState. A running generation is persisted in mobiState; when it is
 * destroyed, a random unlocked, unowned skin of its category is marked owned.
 */
using System; 
using System.Collections.Generic; 
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.model.skins.dto;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;

namespace com.nordevo.project.phonefight.model.skins
{
	/// <summary>
	/// Model actor registered under SkinManagerActorID; every public query calls initData first, so
	/// the maps below are never read before they are built.
	/// </summary>
	public class SkinManager : AbstractModel
	{
		#region API
		public const string SkinManagerActorID = "SkinManager";

		/// <summary>
		/// Bit flags that can be OR-ed together; None (0) applies no ownership or lock filter at
		/// all.
		/// </summary>
		public enum Filter
		{
			None = 0,
			Unlocked = 1 << 0,
			Locked = 1 << 1,
			Unowned = 1 << 2,
			Owned = 1 << 3
		}

		/// <summary>
		/// Bit flags; filterAndSort picks one comparer with Rarity taking precedence over Categ,
		/// then rank. Owned has no test of its own and so falls through to the rank comparer.
		/// </summary>
		public enum Sorter
		{
			Owned = 1 << 0,
			New = 1 << 1,
			Rarity = 1 << 2,
			Categ = 1 << 3
		}

		public const string ON_SKIN_ITEM_WON = "ON_SKIN_ITEM_WON";
		public const string ON_SKIN_END_GENERATION = "ON_SKIN_END_GENERATION";
		public const string ON_DB_UPDATE			   = "ON_DB_UPDATE";

		/// <summary>
		/// Subscribes to database type updates and sends the Glk2 key to native code as a JSON
		/// SetGlk command with i set to 2.
		/// </summary>
		public SkinManager(string sceneID) : base(SkinManagerActorID, sceneID)
		{ 
			dbManager.AddNotifListener("onDbTypeUpdate", onDbUpdate);
			Scene.NativeBridge.CallNative("{\"type\":\"SetGlk\", \"param\":{\"k\":\"" + glk2 + "\", \"i\":2}}");
		}

		public string Glk2
		{
			get
			{
				return glk2;
			}
		}

		private string glk2
		{
			get
			{
				return "GLK_KEY_PLACEHOLDER";
			}
		}

		/// <summary>
		/// Any category outside the six known ones, including null, gets the generic "skinlab"
		/// sprite.
		/// </summary>
		public com.nordevo.fw.unity.file.SpriteAssetID GetSpriteAssetIdForCateg(string skinCateg)
		{
			switch (skinCateg)
			{
				case "accessory": return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab_accessories");
				case "bg": return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab_bg");
				case "eye": return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab_eye");
				case "hair": return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab_hair");
				case "mouth": return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab_mouth");
				case "nose": return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab_nose");
			}

			return new com.nordevo.fw.unity.file.SpriteAssetID("skinlab");
		}

		public string GetSkinLabNameForCateg(string skinCateg)
		{
			switch (skinCateg)
			{
				case "accessory": return "Skin lab accessories";
				case "bg": return "Skin lab bg";
				case "eye": return "Skin lab eye";
				case "hair": return "Skin lab hair";
				case "mouth": return "Skin lab mouth";
				case "nose": return "Skin lab nose";
			}

			return "Skin Lab";
		}

		/// <summary>
		/// Only one generation can run at a time; LaunchSkinGeneration refuses to start another
		/// while this is true.
		/// </summary>
		public bool IsGeneratingSkin()
		{
			initData();
			return runningSkinGenerations.Count > 0;
		}

		/// <summary>
		/// Returns the first running generation, or null when none is running.
		/// </summary>
		public SkinGenerationRunning RunningSkinGeneration
		{
			get
			{
				initData();
				if (runningSkinGenerations.Count == 0)
				{
					return null;
				}
				return runningSkinGenerations[0];
			}
		}

		public string GeneratingSkinCateg
		{
			get
			{
				SkinGenerationRunning sgr = RunningSkinGeneration;
				if (sgr == null)
				{
					return null;
				}
				return sgr.SkinCateg;
			}
		}

		/// <summary>
		/// Returns false without side effects if a generation is already running. XP for the
		/// category is granted here at launch, not when the generation ends.
		/// </summary>
		public bool LaunchSkinGeneration(string skinCateg)
		{
			initData();
			if (IsGeneratingSkin())
			{
				return false;
			}

			SkinGenerationRunning sgr = new SkinGenerationRunning(DateUtils.NearestSecondUtcNow, skinCateg);
			// The destroy listener is attached before the generation is added and initialised, so
			// ending it at any point runs onDestroyRunningSkinGeneration.
			sgr.AddNotifListener("ON_SKIN_GENERATION_DESTROY", onDestroyRunningSkinGeneration);

			mobiState.XP += dbManager.GetSkinGenerationXpWon(sgr.SkinCateg);

			runningSkinGenerations.Add(sgr);
			// Assigning the list back to mobiState keeps the persisted state in step with the
			// in-memory list.
			mobiState.RunningSkinGenerations = runningSkinGenerations;

			AnalyticsNotif notif = new AnalyticsNotif();
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("Categ", skinCateg);
			notif.InitSimpleEvent("SkinLaunchLab", data);
			Scene.DispatchNotif(notif);

			// Init runs last, after the generation is already in the list, so its destroy handler
			// can find and remove it if it ends at once.
			sgr.Init();
			return true;
		}

		/// <summary>
		/// Pays to finish the current generation. A Purchase result of -1 fails, 1 completes it at
		/// once, and any other value waits for an asynchronous purchase notification.
		/// </summary>
		public bool HurryUp()
		{
			initData();
			if (!IsGeneratingSkin())
			{
				return false;
			}
			SkinGenerationRunning sgr = RunningSkinGeneration;
			int purResult = purchaseManager.Purchase(sgr);
			if (purResult == -1)
			{
				return false;
			}
			else if (purResult == 1)
			{
				sgr.Destroy();
				return true;
			}
			else
			{
				// The pending generation is held in asyncPurchasedGen until one of the two async
				// notifications arrives.
				asyncPurchasedGen = sgr;
				purchaseManager.AddNotifListener("onAsynchPruchaseErrorNTF", onSkinGenPurchaseResult);
				purchaseManager.AddNotifListener("onAsynchPruchaseResultNTF", onSkinGenPurchaseResult);
				return true;
			}
		}

		/// <summary>
		/// Either async notification removes both listeners, so one purchase result is handled only
		/// once. An error just drops the pending generation; success destroys it, which awards the
		/// skin.
		/// </summary>
		private void onSkinGenPurchaseResult(Notif n)
		{
			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onSkinGenPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onSkinGenPurchaseResult);

			if (asyncPurchasedGen == null)
			{
				return;
			}

			if (n.Type == "onAsynchPruchaseErrorNTF")
			{
				asyncPurchasedGen = null;
				return;
			}

			asyncPurchasedGen.Destroy();
			asyncPurchasedGen = null;
		}

		public SkinItem GetSkinItemEyes(string skinItemId)
		{
			return GetSkinItem(skinItemId, AnchorId.Eyes);
		}

		public SkinItem GetSkinItemHair(string skinItemId)
		{
			return GetSkinItem(skinItemId, AnchorId.Hair);
		}

		public SkinItem GetSkinItemMouth(string skinItemId)
		{
			return GetSkinItem(skinItemId, AnchorId.Mouth);
		}

		public SkinItem GetSkinItemNose(string skinItemId)
		{
			return GetSkinItem(skinItemId, AnchorId.Nose);
		}

		public SkinItem GetSkinItemSkin(string skinItemId)
		{
			return GetSkinItem(skinItemId, AnchorId.Skin);
		}

		public SkinItem GetSkinItem(string skinItemId)
		{
			return getSkinItem(skinItemId, null);
		}

		/// <summary>
		/// Missing ids fall back to a per-anchor placeholder item created on first use and reused
		/// afterwards. EyeL, EyeR and Eyes share one eyes placeholder. Any other anchor returns
		/// null on a miss.
		/// </summary>
		public SkinItem GetSkinItem(string skinItemId, AnchorId anchorId)
		{
			switch (anchorId)
			{
				case AnchorId.Skin:
					{
						if (defaultSkin == null)
						{
							defaultSkin = new SkinItemUnknownDefaultSkin();
						}
						return getSkinItem(skinItemId, defaultSkin);
					}
				case AnchorId.EyeL:
					{
						if (defaultEyes == null)
						{
							defaultEyes = new SkinItemUnknownDefaultEyes();
						}
						return getSkinItem(skinItemId, defaultEyes);
					}
				case AnchorId.EyeR:
					{
						if (defaultEyes == null)
						{
							defaultEyes = new SkinItemUnknownDefaultEyes();
						}
						return getSkinItem(skinItemId, defaultEyes);
					}
				case AnchorId.Eyes:
					{
						if (defaultEyes == null)
						{
							defaultEyes = new SkinItemUnknownDefaultEyes();
						}
						return getSkinItem(skinItemId, defaultEyes);
					}
				case AnchorId.Hair:
					{
						if (defaultHair == null)
						{
							defaultHair = new SkinItemUnknownDefaultHair();
						}
						return getSkinItem(skinItemId, defaultHair);
					}
				case AnchorId.Mouth:
					{
						if (defaultMouth == null)
						{
							defaultMouth = new SkinItemUnknownDefaultMouth();
						}
						return getSkinItem(skinItemId, defaultMouth);
					}
				case AnchorId.Nose:
					{
						if (defaultNose == null)
						{
							defaultNose = new SkinItemUnknownDefaultNose();
						}
						return getSkinItem(skinItemId, defaultNose);
					}
			}

			return getSkinItem(skinItemId, null);
		}

		/// <summary>
		/// Returns the catalogue item with this id, or the given default (possibly null) with a
		/// warning. A null id makes Dictionary.TryGetValue throw.
		/// </summary>
		private SkinItem getSkinItem(string skinItemId, SkinItem defaultItem)
		{
			initData();
			SkinItem si = null;
			dSkinItemsById.TryGetValue(skinItemId, out si);
			if (si != null)
			{
				return si;
			}

			if (defaultItem != null)
			{
				DebugMM.BEN.LogWarning("SKIN ITEM NULL => DEFAULT => " + defaultItem.CategoryId);		
			}
			else
			{
				DebugMM.BEN.LogWarning("SKIN ITEM NULL !!");		
			}
			return defaultItem;
		}

		public List<SkinItem> GetSkinItems(Filter filter)
		{
			return getSkinItems(filter, Sorter.Owned, null);
		}

		public List<SkinItem> GetSkinItems(Sorter sorter)
		{
			return getSkinItems(Filter.None, sorter, null);
		}

		public List<SkinItem> GetSkinItems(Filter filter, Sorter sorter)
		{
			return getSkinItems(filter, sorter, null);
		}

		public List<SkinItem> GetSkinItemsForCateg(string categId)
		{
			return getSkinItems(Filter.None, Sorter.Owned, categId);
		}

		public List<SkinItem> GetSkinItemsForCateg(string categId, Filter filter)
		{
			return getSkinItems(filter, Sorter.Owned, categId);
		}

		public List<SkinItem> GetSkinItemsForCateg(string categId, Sorter sorter)
		{
			return getSkinItems(Filter.None, sorter, categId);
		}

		public List<SkinItem> GetSkinItemsForCateg(string categId, Filter filter, Sorter sorter)
		{
			return getSkinItems(filter, sorter, categId);
		}

		/// <summary>
		/// Unlike the category queries, this returns null rather than an empty list when no item
		/// unlocks at that level.
		/// </summary>
		public List<SkinItem> GetSkinItemsUnlockedAtLevelIndex(int levelIndex, Filter filter, Sorter sorter)
		{
			initData();
			List<SkinItem> lskinItems;
			if (!dSkinItemsByUnlockLevelIndex.TryGetValue(levelIndex, out lskinItems))
			{
				return null;
			}

			return filterAndSort(lskinItems, filter, sorter);
		}

		public int GetSkinItemsNewCount()
		{
			return getNewCount(GetSkinItems(Filter.Owned));
		}

		public int GetSkinItemsNewCountForCateg(string categId)
		{
			return getNewCount(GetSkinItemsForCateg(categId, Filter.Owned));
		}

		/// <summary>
		/// Counts items whose IsNew is set; a null list counts as 0.
		/// </summary>
		private int getNewCount(List<SkinItem> list)
		{
			int res = 0;

			if (list == null)
			{
				return 0;
			}

			foreach (SkinItem skinItem in list)
			{
				if (skinItem.IsNew)
					res++;
			}

			return res;
		}

		public bool HasNewSkin()
		{
			return HasNewSkin((string)null);
		}

		/// <summary>
		/// Maps each id in mobiState.NewSkins to its category, then answers for the requested
		/// category. A null category means any of the six; an unknown category name returns false.
		/// </summary>
		public bool HasNewSkin(string skinCateg)
		{
			initData();
			bool eyes = false;
			bool hair = false;
			bool mouth = false;
			bool nose = false;
			bool bg = false;
			bool accessory = false;

			foreach (string newSkin in mobiState.NewSkins)
			{
				string categ = getSkinItem(newSkin, null).CategoryId;
				if (categ == "accessory")
				{
					accessory = true;
				}
				else if (categ == "bg")
				{
					bg = true;
				}
				else if (categ == "eye")
				{
					eyes = true;
				}
				else if (categ == "hair")
				{
					hair = true;
				}
				else if (categ == "mouth")
				{
					mouth = true;
				}
				else if (categ == "nose")
				{
					nose = true;
				}
			}

			if (skinCateg == null)
			{
				return eyes || hair || mouth || nose || bg || accessory;
			}
			else if (skinCateg == "accessory")
			{
				return accessory;
			}
			else if (skinCateg == "bg")
			{
				return bg;
			}
			else if (skinCateg == "eye")
			{
				return eyes;
			}
			else if (skinCateg == "hair")
			{
				return hair;
			}
			else if (skinCateg == "mouth")
			{
				return mouth;
			}
			else if (skinCateg == "nose")
			{
				return nose;
			}

			return false;
		}
		#endregion

		/// <summary>
		/// An unknown category yields a new empty list; a null category uses the whole catalogue.
		/// </summary>
		private List<SkinItem> getSkinItems(Filter filter, Sorter sorter, string categId)
		{
			initData();
			List<SkinItem> skinItems;
			if (categId != null)
			{
				if (!dSkinItemsByCateg.TryGetValue(categId, out skinItems))
				{
					return new List<SkinItem>();
				}
			}
			else
			{
				skinItems = allSkinItems;
			}

			return filterAndSort(skinItems, filter, sorter);
		}

		/// <summary>
		/// Always returns a new list, so callers may modify it. New items come first when
		/// Sorter.New is set, and each group is sorted on its own.
		/// </summary>
		private List<SkinItem> filterAndSort(List<SkinItem> skinItems, Filter filter, Sorter sorter)
		{
			bool srtNew = (sorter & Sorter.New) == Sorter.New;
			bool srtRarity = (sorter & Sorter.Rarity) == Sorter.Rarity;
			bool srtCateg = (sorter & Sorter.Categ) == Sorter.Categ;
			List<SkinItem> res_New = null;
			List<SkinItem> res_Old = null;
			List<SkinItem> res = null;
			// This shortcut skips shouldKeepSkinItem, so items beyond the last level index are
			// kept only when no filter and no New sort are requested.
			if (filter == Filter.None && !srtNew)
			{
				res = new List<SkinItem>(skinItems.ToArray());
				
				res.Sort(
				srtRarity ? rarityComp : srtCateg ? rankAndCategComp : rankComp
				);
				return res;
			}

			if (srtNew)
			{
				res_New = new List<SkinItem>();
				res_Old = new List<SkinItem>();
			}
			else
			{
				res = new List<SkinItem>();
			}

			foreach (SkinItem item in skinItems)
			{
				if (!shouldKeepSkinItem(item, filter))
				{
					continue;
				}

				if (srtNew)
				{
					if (item.IsNew)
					{
						res_New.Add(item);
					}
					else
					{
						res_Old.Add(item);
					}
				}
				else
				{
					res.Add(item);
				}
			}

			if (srtNew)
			{
				res_New.Sort(
				srtRarity ? rarityComp : srtCateg ? rankAndCategComp : rankComp
				);
				res_Old.Sort(
				srtRarity ? rarityComp : srtCateg ? rankAndCategComp : rankComp
				);
				res_New.AddRange(res_Old);
				return res_New;
			}

			res.Sort(
				srtRarity ? rarityComp : srtCateg ? rankAndCategComp : rankComp
			);
			return res;
		}

		/// <summary>
		/// Items unlocking after the database's last level are dropped unless Owned is requested.
		/// Owned alone keeps owned items whatever their lock state. Unowned alone drops owned items
		/// and then applies the lock flags. Both or neither of Owned and Unowned apply only the
		/// lock flags. Example: Unlocked|Unowned keeps items that are neither owned nor locked.
		/// </summary>
		private bool shouldKeepSkinItem(SkinItem skinItem, Filter filter)
		{
			bool wF_Locked = (filter & Filter.Locked) == Filter.Locked;
			bool wF_Unlocked = (filter & Filter.Unlocked) == Filter.Unlocked;
			bool wF_Owned = (filter & Filter.Owned) == Filter.Owned;
			bool wF_Unowned = (filter & Filter.Unowned) == Filter.Unowned;

			if (skinItem.UnlockingLevelIndex > dbManager.GetLastLevelIndex() && !wF_Owned)
			{
				return false;
			}

			if (wF_Locked && wF_Unlocked && wF_Owned && wF_Unowned)
			{
				return true;
			}

			if (!wF_Locked && !wF_Unlocked && !wF_Owned && !wF_Unowned)
			{
				return true;
			}

			if (wF_Owned)
			{
				if (wF_Unowned)
				{
					if (wF_Locked && wF_Unlocked)
					{
						return true;
					}
					if (wF_Locked)
					{
						return skinItem.IsLocked;
					}
					if (wF_Unlocked)
					{
						return !skinItem.IsLocked;
					}
					return true;
				}
				else
				{
					return skinItem.IsOwned;
				}
			}
			else
			{
				if (wF_Unowned)
				{
					if (skinItem.IsOwned)
					{
						return false;
					}
					if (wF_Locked && wF_Unlocked)
					{
						return true;
					}
					if (wF_Locked)
					{
						return skinItem.IsLocked;
					}
					if (wF_Unlocked)
					{
						return !skinItem.IsLocked;
					}
					return true;
				}
				else
				{
					if (wF_Locked && wF_Unlocked)
					{
						return true;
					}
					if (wF_Locked)
					{
						return skinItem.IsLocked;
					}
					if (wF_Unlocked)
					{
						return !skinItem.IsLocked;
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Two notification types share this handler. ON_NEW_CHANGED updates mobiState's new list
		/// and re-dispatches the id. Any other change records ownership or unlocking in mobiState.
		/// </summary>
		private void onSkinItemChanged(Notif n)
		{
			SkinItem skinItem = (SkinItem)n.Target;

			if (n.Type == "ON_NEW_CHANGED")
			{
				if (skinItem.IsNew)
				{
					mobiState.AddNewSkin(skinItem.Id);
				}
				else
				{
					mobiState.RemoveNewSkin(skinItem.Id);
				}
				DispatchNotif(new StringNotif("ON_NEW_CHANGED", false, skinItem.Id));
				return;
			}

			if (skinItem.IsOwned)
			{
				mobiState.AddOwnedSkin(skinItem.Id);
				// An item won while still locked is recorded as unlocked too, so it no longer
				// counts as locked once the saved state is reloaded.
				if (skinItem.IsLocked)
				{
					mobiState.AddUnlockedSkin(skinItem.Id);
				}

				skinItem.IsNew = true;
				DispatchNotif(new StringNotif(ON_SKIN_ITEM_WON, false, skinItem.Id));
			}
			else
			{
				mobiState.AddUnlockedSkin(skinItem.Id);
			}
		}

		/// <summary>
		/// Completes a generation: it is removed from the running list, the list is persisted, and
		/// a random skin of the generation's category is marked owned. ON_SKIN_END_GENERATION is
		/// dispatched only if a skin was found.
		/// </summary>
		private void onDestroyRunningSkinGeneration(Notif n)
		{
			SkinGenerationRunning sgr = (SkinGenerationRunning)n.Target;
			sgr.RemoveNotifListener("ON_SKIN_GENERATION_DESTROY", onDestroyRunningSkinGeneration);

			if (runningSkinGenerations.Contains(sgr))
			{
				runningSkinGenerations.Remove(sgr);
			}
			mobiState.RunningSkinGenerations = runningSkinGenerations;

			SkinItem si = GetRandomSkinInUnlockedAndUnowned(sgr.SkinCateg);
			if (si == null)
			{
				return;
			}
			si.IsOwned = true;

			DispatchNotif(new StringNotif(ON_SKIN_END_GENERATION, false, si.Id));
		}

		public SkinItem GetRandomSkinInUnlockedAndUnowned()
		{
			return GetRandomSkinInUnlockedAndUnowned(true);
		}

		public SkinItem GetRandomSkinInUnlockedAndUnowned(string skinCateg)
		{
			return GetRandomSkinInUnlockedAndUnowned(skinCateg, true);
		}

		public SkinItem GetRandomSkinInUnlockedAndUnowned(List<SkinItem> toExcludeFromResult)
		{
			return GetRandomSkinInUnlockedAndUnowned(true, toExcludeFromResult);
		}

		public SkinItem GetRandomSkinInUnlockedAndUnowned(string skinCateg, List<SkinItem> toExcludeFromResult)
		{
			return GetRandomSkinInUnlockedAndUnowned(skinCateg, true, toExcludeFromResult);
		}

		public SkinItem GetRandomSkinInUnlockedAndUnowned(bool findOwnedSkinIfNeeded)
		{
			return GetRandomSkinInUnlockedAndUnowned(findOwnedSkinIfNeeded, null);
		}

		public SkinItem GetRandomSkinInUnlockedAndUnowned(string skinCateg, bool findOwnedSkinIfNeeded)
		{
			return GetRandomSkinInUnlockedAndUnowned(skinCateg, findOwnedSkinIfNeeded, null);
		}

		/// <summary>
		/// Shuffled category queue shared by successive random picks; callers remove entries from
		/// it as they try them.
		/// </summary>
		private List<string> categsCopyForRandom;

		/// <summary>
		/// Refills the queue with five categories (accessory is not among them) only when it is
		/// empty, and shuffles it with a Fisher–Yates pass. A partly consumed queue is returned as
		/// is, so later picks continue through the same order.
		/// </summary>
		private List<string> checkCategsCopyForRandom()
		{
			if (categsCopyForRandom == null || categsCopyForRandom.Count == 0)
			{
				categsCopyForRandom =  new List<string>() {"eye", "hair", "mouth",
															"nose", "bg"};

				Random rng = new Random();
				int n = categsCopyForRandom.Count;
				while (n > 1)
				{
					n--;
					int k = rng.Next(n + 1);
					string value = categsCopyForRandom[k];
					categsCopyForRandom[k] = categsCopyForRandom[n];
					categsCopyForRandom[n] = value;
				}
			}

			return categsCopyForRandom;
		}

		/// <summary>
		/// Tries categories from the shared queue in order. The first pass looks only at unlocked,
		/// unowned items. The second pass, on a fresh shuffle, also accepts locked unowned items.
		/// If both find nothing and findOwnedSkinIfNeeded is set, one further category falls back
		/// to unlocked items even if owned.
		/// </summary>
		public SkinItem GetRandomSkinInUnlockedAndUnowned(bool findOwnedSkinIfNeeded, List<SkinItem> toExcludeFromResult)
		{
			SkinItem result = null;
			string categ;
			List<string> categs = checkCategsCopyForRandom();

			while (result == null  && categs.Count > 0)
			{
				categ = categs[0];
				categs.Remove(categ);
				result = GetRandomSkinInUnlockedAndUnowned(categ, false, toExcludeFromResult);
			}

			if (result == null)
			{
				categs = checkCategsCopyForRandom();
				
				while (result == null && categs.Count > 0)
				{
					categ = categs[0];
					categs.Remove(categ);
					result = GetRandomSkinInUnlockedAndUnowned(categ, true, false, toExcludeFromResult);
				}
			}

			if (result != null)
			{
				return result;
			}

			if (findOwnedSkinIfNeeded)
			{
				categs = checkCategsCopyForRandom();
				categ = categs[0];
				categs.Remove(categ);
				return GetRandomSkinInUnlockedAndUnowned(categ, true, toExcludeFromResult);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Same as the four-argument overload with locked items not considered.
		/// </summary>
		public SkinItem GetRandomSkinInUnlockedAndUnowned(string skinCateg, bool findOwnedSkinIfNeeded, List<SkinItem> toExcludeFromResult)
		{
			return GetRandomSkinInUnlockedAndUnowned(skinCateg, false, findOwnedSkinIfNeeded, toExcludeFromResult);
		}

		/// <summary>
		/// Tries up to three selections in turn: unlocked and unowned, then any unowned if
		/// findLockedIfNeeded, then unlocked regardless of ownership if findOwnedSkinIfNeeded. A
		/// null category delegates to the cross-category search.
		/// </summary>
		public SkinItem GetRandomSkinInUnlockedAndUnowned(string skinCateg, bool findLockedIfNeeded, bool findOwnedSkinIfNeeded, List<SkinItem> toExcludeFromResult)
		{
			if (skinCateg == null)
			{
				return GetRandomSkinInUnlockedAndUnowned(findOwnedSkinIfNeeded, toExcludeFromResult);
			}

			List<SkinItem> selection = GetSkinItemsForCateg(skinCateg, Filter.Unlocked | Filter.Unowned, Sorter.Rarity);
			// The rarity sort is descending, so reversing gives ascending RarityScore, which
			// getRandomSkinInSelection relies on.
			selection.Reverse();

			SkinItem res = getRandomSkinInSelection(selection, toExcludeFromResult);
			if (res == null && findLockedIfNeeded)
			{
				selection = GetSkinItemsForCateg(skinCateg, Filter.Unowned, Sorter.Rarity);
				selection.Reverse();
				res = getRandomSkinInSelection(selection, toExcludeFromResult);
			}
			if (res == null && findOwnedSkinIfNeeded)
			{
				selection = GetSkinItemsForCateg(skinCateg, Filter.Unlocked, Sorter.Rarity);
				selection.Reverse();
				res = getRandomSkinInSelection(selection, toExcludeFromResult);
			}
			
			return res;
		}

		/// <summary>
		/// Removes excluded items from the given list in place, then picks uniformly among items
		/// whose RarityScore is at most mobiState.TryLuck. Example: scores [1,3,5,8] with TryLuck 4
		/// stop the backward scan at index 1, giving a pick from [1,3]. An empty list, or one where
		/// every score exceeds TryLuck, returns null.
		/// </summary>
		private SkinItem getRandomSkinInSelection(List<SkinItem> sortedSelection, List<SkinItem> toExcludeFromResult)
		{
			if(toExcludeFromResult != null)
			{
				foreach(SkinItem skin in toExcludeFromResult)
				{
					if(sortedSelection.Contains(skin))
					{
						sortedSelection.Remove(skin);
					}
				}
			}

			int tluck = mobiState.TryLuck;
			int index = sortedSelection.Count;
			int rarityScore = tluck + 1;
			// The list is in ascending order, so the first item from the end with score <= TryLuck
			// marks the end of the eligible prefix.
			while (index > 0 && rarityScore > tluck)
			{
				index--;
				rarityScore = sortedSelection[index].RarityScore;
			}

			if (rarityScore > tluck)
			{
				return null;
			}

			List<SkinItem> subSelection = sortedSelection.GetRange(0, index + 1);
			Random rng = new Random();
			index = rng.Next(subSelection.Count);

			if (subSelection.Count <= index)
			{
				return null;
			}
			return subSelection[index];
		}

		private void initData()
		{
			initData(false);
		}

		/// <summary>
		/// New catalogue ids get their flags from mobiState, listeners and entries in all four
		/// indexes. Ids already loaded are updated in place, so existing references stay valid and
		/// listeners are not added twice.
		/// </summary>
		private void initData(bool forceReload)
		{
			if (isDataInit && !forceReload)
			{
				return;
			}

			// The containers are created once and kept across forced reloads.
			if (allSkinItems == null)
			{
				dSkinItemsById = new Dictionary<string, SkinItem>();
				dSkinItemsByCateg = new Dictionary<string, List<SkinItem>>();
				dSkinItemsByUnlockLevelIndex = new Dictionary<int, List<SkinItem>>();
				allSkinItems = new List<SkinItem>();
			}

			List<SkinItem> list = dbManager.GetAllSkinItems();
			List<string> ownedSkins = mobiState.OwnedSkins;
			List<string> unlockedSkins = mobiState.UnlockedSkins;
			List<string> newSkins = mobiState.NewSkins;
			List<SkinItem> lskinItems;
			foreach (SkinItem sid in list)
			{
				if (!dSkinItemsById.ContainsKey(sid.Id))
				{
					if (unlockedSkins.Contains(sid.Id))
					{
						sid.IsLocked = false;
					}
					if (ownedSkins.Contains(sid.Id))
					{
						sid.IsOwned = true;
					}
					sid.IsNew = newSkins.Contains(sid.Id);
					sid.AddNotifListener(Notif.CHANGE, onSkinItemChanged);
					sid.AddNotifListener("ON_NEW_CHANGED", onSkinItemChanged);
					dSkinItemsById.Add(sid.Id, sid);

					if (!dSkinItemsByCateg.TryGetValue(sid.CategoryId, out lskinItems))
					{
						dSkinItemsByCateg.Add(sid.CategoryId, lskinItems = new List<SkinItem>());
					}
					lskinItems.Add(sid);

					if (!dSkinItemsByUnlockLevelIndex.TryGetValue(sid.UnlockingLevelIndex, out lskinItems))
					{
						dSkinItemsByUnlockLevelIndex.Add(sid.UnlockingLevelIndex, lskinItems = new List<SkinItem>());
					}
					lskinItems.Add(sid);

					allSkinItems.Add(sid);
				}
				else
				{
					SkinItem sidToUpdate  = dSkinItemsById[sid.Id];
					sidToUpdate.UpdateWithSkinItem(sid);
				}
			}

			// Saved generations are restored only on the first load. The loop uses a copy so it
			// stays valid if Init ends a generation and its handler removes it from
			// runningSkinGenerations.
			if (!isDataInit)
			{
				runningSkinGenerations = mobiState.RunningSkinGenerations;
				List<SkinGenerationRunning> _runningSkinGenerations = new List<SkinGenerationRunning>(runningSkinGenerations.ToArray());
				foreach(SkinGenerationRunning sgr in _runningSkinGenerations)
				{
					sgr.AddNotifListener("ON_SKIN_GENERATION_DESTROY", onDestroyRunningSkinGeneration);
					sgr.Init();
				}
			}

			isDataInit = true;
		}

		/// <summary>
		/// Reacts only to a StringNotif carrying "dbVersionSkins"; it reloads the catalogue and
		/// then tells listeners through ON_DB_UPDATE.
		/// </summary>
		private void onDbUpdate(Notif n)
		{
			if(null == n as StringNotif || 
			   (n as StringNotif).TheString != "dbVersionSkins")
			{
				return;
			}
			debugError("#################### onDbUpdate #####################");
			this.initData(true);
			
			DispatchNotif(new Notif(ON_DB_UPDATE));
		}

		#region member variables

		/// <summary>
		/// Set by initData; when it is false, queries trigger a full load.
		/// </summary>
		private bool isDataInit = false;

		private Dictionary<string, SkinItem> dSkinItemsById;
		private Dictionary<string, List<SkinItem>> dSkinItemsByCateg;
		private Dictionary<int, List<SkinItem>> dSkinItemsByUnlockLevelIndex;
		private List<SkinItem> allSkinItems;
		private List<SkinGenerationRunning> runningSkinGenerations;

		/// <summary>
		/// Generation waiting for an asynchronous hurry-up purchase result; null when none is
		/// pending.
		/// </summary>
		private SkinGenerationRunning asyncPurchasedGen;

		// comparer
		private IComparer<SkinItem> rankComp = new SkinItemComparer();
		private IComparer<SkinItem> rankAndCategComp = new SkinItemComparerCateg();
		private IComparer<SkinItem> rarityComp = new SkinItemComparerRarity();

		private SkinItemUnknownDefaultNose defaultNose;
		private SkinItemUnknownDefaultMouth defaultMouth;
		private SkinItemUnknownDefaultHair defaultHair;
		private SkinItemUnknownDefaultEyes defaultEyes;
		private SkinItemUnknownDefaultSkin defaultSkin;

		/// <summary>
		/// Owned items come before unowned. Unowned items are ordered by higher Ranking first.
		/// Owned items are ordered so that the one whose id sits later in mobiState.OwnedSkins
		/// comes first.
		/// </summary>
		private class SkinItemComparer : IComparer<SkinItem>
		{
			private MobiState mobiState
			{
				get
				{
					return MainScene.Scene.MobiManager.MobiState;
				}
			}
			
			public virtual int Compare(SkinItem x, SkinItem y)
			{
				if (y.IsOwned & !x.IsOwned)
				{
					return 1;
				}
				if (!y.IsOwned & x.IsOwned)
				{
					return -1;
				}
				if (!y.IsOwned & !x.IsOwned)
				{
					if (y.Ranking > x.Ranking)
					{
						return 1;
					}
					if (x.Ranking > y.Ranking)
					{
						return -1;
					}
					return 0;
				}
				
				if (mobiState.OwnedSkins.IndexOf(y.Id) > mobiState.OwnedSkins.IndexOf(x.Id))
				{
					return 1;
				}
				if (mobiState.OwnedSkins.IndexOf(x.Id) > mobiState.OwnedSkins.IndexOf(y.Id))
				{
					return -1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Orders items by category index in categsScores, highest first: hair, mouth, eye, nose,
		/// bg, then categories not in the list (index -1). Ties fall back to the rank order.
		/// </summary>
		private class SkinItemComparerCateg : SkinItemComparer
		{
			private List<string> categsScores = new List<string>() {"bg", "nose", "eye",
																	"mouth", "hair"};
			
			private int getGategScore(string categ)
			{
				return categsScores.IndexOf(categ);
			}

			public override int Compare(SkinItem x, SkinItem y)
			{
				int scoreX = getGategScore(x.CategoryId);
				int scoreY = getGategScore(y.CategoryId);

				if (scoreY > scoreX)
				{
					return 1;
				}
				if (scoreX > scoreY)
				{
					return -1;
				}
				return base.Compare(x, y);
			}
		}

		/// <summary>
		/// Orders items by higher RarityScore first.
		/// </summary>
		private class SkinItemComparerRarity : IComparer<SkinItem>
		{
			public int Compare(SkinItem x, SkinItem y)
			{
				if (y.RarityScore > x.RarityScore)
				{
					return 1;
				}
				if (x.RarityScore > y.RarityScore)
				{
					return -1;
				}
				return 0;
			}
		}

		#region private properties

		private com.nordevo.project.phonefight.model.db.DbManager dbManager
		{
			get
			{
				return MainScene.Scene.DbManager;
			}
		}

		private MobiState mobiState
		{
			get
			{
				return MainScene.Scene.MobiManager.MobiState;
			}
		}

		private PurchaseManager purchaseManager
		{
			get
			{
				return MainScene.Scene.PurchaseManager;
			}
		}

		/// <summary>
		/// Detaches every listener this manager added to the database, the items, the purchase
		/// manager and the running generations before the base teardown.
		/// </summary>
		public override void Destroy()
		{
			dbManager.RemoveNotifListener("onDbTypeUpdate", onDbUpdate);
			if (allSkinItems != null)
			{
				foreach (SkinItem skinItem in allSkinItems)
				{
					skinItem.RemoveNotifListener(Notif.CHANGE, onSkinItemChanged);
					skinItem.RemoveNotifListener("ON_NEW_CHANGED", onSkinItemChanged);
				}
			}

			purchaseManager.RemoveNotifListener("onAsynchPruchaseErrorNTF", onSkinGenPurchaseResult);
			purchaseManager.RemoveNotifListener("onAsynchPruchaseResultNTF", onSkinGenPurchaseResult);

			// allSkinItems and runningSkinGenerations are null until initData has run.
			if (runningSkinGenerations != null)
			{
				foreach (SkinGenerationRunning sgr in runningSkinGenerations)
				{
					sgr.RemoveNotifListener("ON_SKIN_GENERATION_DESTROY", onDestroyRunningSkinGeneration);
				}
			}

			base.Destroy();
		}

		private void debug(string m)
		{
			DebugUtils.Channel("devchannel").Log("SkinManager : " + m);
		}

		private void debugError(string m)
		{
			DebugUtils.Channel("devchannel").LogError("SkinManager : " + m);
		}
		#endregion
		#endregion
	}
}
