/*
 * Level-unlockable slot that stores only the id of the item placed in it and resolves the ItemDto
 * from the scene's ItemsManager when read. Its JSON and hashtable forms carry three keys: itemID,
 * unlockingLevel and isUnlocked. Assigning ItemID notifies listeners with CHANGE.
 */
using System;
using System.Collections;

using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.common.lockable;


namespace com.nordevo.project.phonefight.model.item.dto
{
	public class ItemSlot : ByLevelUnlockable, IJsonable
	{
		private string itemID;//the item isnt in this class, its just its ID in the database

		public ItemSlot(string json)
		{
			this.FromJson(json);
		}

		public ItemSlot(Hashtable ht)
		{
			this.FromHashtable(ht);
		}

		/// <summary>
		/// Starts with no item and the given unlock level.
		/// </summary>
		public ItemSlot(int unlockingLevelIndex)
		{
			this.unlockingLevel = unlockingLevelIndex;
		}

		//json
		private IStringToObject jsonParser
        {
            get
            {
                return MainScene.Scene.JsonParser;
            }
        }

		public string ToJson()
		{
			return jsonParser.EncodeHashtable(this.ToHashtable());
		}

		public bool FromJson(string json)
		{
			Hashtable ht = this.jsonParser.DecodeToHashtable(json);
			return this.FromHashtable(ht);
		}

		//hashtable
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			ht.Add("itemID",itemID);
			ht.Add("unlockingLevel",unlockingLevel);
			ht.Add("isUnlocked",isUnlocked);
			return ht;
		}

		public bool FromHashtable(Hashtable ht)
		{
			if (ht == null) return false;

			// isUnlocked must be present and boolean, since unboxing a missing value throws; a
			// missing unlockingLevel becomes 0 through Convert.ToInt32.
			this.itemID = (string)ht["itemID"];
			this.unlockingLevel = Convert.ToInt32(ht["unlockingLevel"]);
			this.isUnlocked = (bool)ht["isUnlocked"];
			

			return true;
		}

		public string ItemID
		{
			// An empty id reads as null, so callers have only one empty case to test.
			get { return (this.itemID == string.Empty) ? null : this.itemID; }
			set {
					//conditions to change
					if (itemID == value)
						return;

					// A locked slot refuses a new item but can still be cleared with null;
					// assigning the current value neither stores nor notifies.
					if (value != null && IsLocked)
						return;

					this.itemID = value;

					DispatchNotif(new com.nordevo.fw.unity.notif.Notif(com.nordevo.fw.unity.notif.Notif.CHANGE));
				}
		}

		public ItemDto ItemDto
		{
			get
			{
				if (ItemID == null || ItemID == string.Empty)
					return null;

				// Looked up again on every read instead of cached.
				return itemsManager.GetItem(ItemID);
			}
		}

		private ItemsManager itemsManager
		{
			get {return MainScene.Scene.ItemsManager;}
		}
	}
}
