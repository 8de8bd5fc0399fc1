/*
 * Carries the settings for the buy-details popup: which shop item or care action it shows, an
 * optional details type, and whether closing should jump to the content's own list. It can be
 * built empty, from a Hashtable or from a JSON string, and each constructor resets to defaults
 * first. DetailsType falls back to a type derived from whichever id is set. HasHeader and
 * HeaderMessage turn that type into header choices. Item and CareAction resolve ids through the
 * scene's shop and care action managers on each read.
 */
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.utils;
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupBuyDetailsParam : PopupParam
	{
		/// <summary>
		/// Plain string constants rather than an enum, so types can be compared directly with the
		/// string stored in detailsType.
		/// </summary>
		public class PopupBuyDetailsParamType
		{
			public const string ITEM = "PopupBuyDetailsParamTypeItem";
			public const string ITEM_EQUIPMENT = "PopupBuyDetailsParamTypeItemEquipment";
			public const string ITEM_GOTO_EQUIPMENT = "PopupBuyDetailsParamTypeItemGotoEquipment";
			public const string ITEM_GOLD_WON = "PopupBuyDetailsParamTypeItemGold";
			public const string ITEM_WON = "PopupBuyDetailsParamTypeItemWon";
			public const string PACK_WON = "PopupBuyDetailsParamTypePackWon";
			public const string ITEM_DAILY = "PopupBuyDetailsParamTypeItemDaily";
			public const string CARE_ACTION = "PopupBuyDetailsParamTypeCareAction";
			public const string PROMPT_FAMILY = "PopupBuyDetailsParamTypePromptFamily";
		}

		protected string itemId;

		protected IShopItem item;

		protected string careActionId;

		protected string detailsType;

		protected bool forceGotoContentState;

		public PopupBuyDetailsParam()
		{
			initValues();
		}
		
		public PopupBuyDetailsParam(Hashtable jsParam)
		{
			initValues();
			FromHashtable(jsParam);
		}
		
		public PopupBuyDetailsParam(string jsParam)
		{
			initValues();
			FromJson(jsParam);
		}

		protected ShopManager shopManager
		{
			get
			{
				return MainScene.Scene.ShopManager;
			}
		}
		
		protected CareActionsManager careActionsManager
		{
			get 
			{
				return MainScene.Scene.CareActionsManager;
			}
		}
		
		/// <summary>
		/// Defaults: no ids, no explicit type, no forced content state, and the popup can be
		/// closed.
		/// </summary>
		public override void initValues()
		{
			base.initValues();

			itemId = null;
			careActionId = null;
			
			isClosable = true;

			detailsType = null;

			forceGotoContentState = false;
		}

		public bool ForceGotoContentState 
		{
			get
			{
				return forceGotoContentState;
			}
			set
			{
				forceGotoContentState = value;
			}
		}
		
		public string ItemId
		{
			get
			{
				return itemId;
			}
			set
			{
				itemId = value;
				
				setAfterCloseStateId();
			}
		}
		
		public string CareActionId
		{
			get
			{
				return careActionId;
			}
			set
			{
				careActionId = value;
				
				setAfterCloseStateId();
			}
		}
		
		/// <summary>
		/// Returns the cached item when one was assigned; otherwise it looks the item up by ItemId
		/// on every read, and returns null when neither is set.
		/// </summary>
		public IShopItem Item
		{
			get
			{
				if (item != null) 
				{
					return item;
				}
				
				if (itemId != null) 
				{
					return shopManager.GetItem(itemId);
				}
				
				return null;
			}
			set
			{
				item = value;
				// Also copies the id, so ItemId and serialisation follow the assigned item; the
				// value must be non-null because its Id is read.
				itemId = item.Id;
			}
		}

		public CareActionDto CareAction 
		{
			get
			{
				if (careActionId != null)
				{
					return careActionsManager.GetActionDto(careActionId);
				}
				
				return null;
			}
		}

		public string DetailsType
		{
			set
			{
				detailsType = value;
			}
			
			// An explicit type wins. Otherwise an ItemId gives ITEM, then a care action id gives
			// CARE_ACTION, else null. With both ids set and no explicit type, the result is ITEM.
			get
			{
				if (detailsType != null)
				{
					return detailsType;
				}
				
				if (ItemId != null) 
				{
					return PopupBuyDetailsParamType.ITEM;
				}
				
				if (careActionId != null) 
				{
					return PopupBuyDetailsParamType.CARE_ACTION;
				}
				
				return null;
			}
		}

		public bool HasHeader
		{
			get
			{
				// These are the five types the header assigns a background to.
				return DetailsType == PopupBuyDetailsParamType.ITEM_DAILY ||
						DetailsType == PopupBuyDetailsParamType.ITEM_GOLD_WON ||
						DetailsType == PopupBuyDetailsParamType.ITEM_WON ||
						DetailsType == PopupBuyDetailsParamType.PACK_WON ||
						DetailsType == PopupBuyDetailsParamType.PROMPT_FAMILY;
			}
		}
		
		public string HeaderMessage
		{
			get
			{
				// Reads the field rather than the DetailsType property, so the derived ITEM and
				// CARE_ACTION fallbacks yield null here.
				if (detailsType == PopupBuyDetailsParamType.ITEM_DAILY)
					return MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_DAILY_MESSAGE");
				if (detailsType == PopupBuyDetailsParamType.ITEM_GOLD_WON)
					return MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_GOLD_MESSAGE");
				if (detailsType == PopupBuyDetailsParamType.ITEM_WON)
					return MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_ITEM_MESSAGE");
				if (detailsType == PopupBuyDetailsParamType.PACK_WON)
					return MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_GAIN_PACK_MESSAGE");
				if (detailsType == PopupBuyDetailsParamType.PROMPT_FAMILY)
					return MobiString.GetString("txt_shared_wording", "POPUP_BUYDETAILS_PROMPT_FAMILY_MESSAGE");

				return null;
			}
		}
		
		private void setAfterCloseStateId()
		{
		}

		 
		/// <summary>
		/// Returns false and changes nothing for a null table. Ids go through their property
		/// setters, and a missing ForceGotoContentState entry becomes false.
		/// </summary>
		public override bool FromHashtable(Hashtable ht)
		{
			if (ht == null)
			{
				return false;
			}
			
			base.FromHashtable(ht);
	
			ItemId = (string)ht["ItemId"];
			CareActionId = (string) ht["CareActionId"];
			
			ForceGotoContentState = ht["ForceGotoContentState"] == null ? false : (bool)ht["ForceGotoContentState"];
			return true;
		}
		/// <summary>
		/// Adds only the two ids and the force flag on top of the base entries, so a param rebuilt
		/// from this table derives its DetailsType from the ids.
		/// </summary>
		public override Hashtable ToHashtable()
		{
			Hashtable ht = base.ToHashtable();

			ht.Add("ItemId", ItemId);
			ht.Add("CareActionId", CareActionId);

			ht.Add("ForceGotoContentState", ForceGotoContentState);

			return ht;
		}
	}
}
