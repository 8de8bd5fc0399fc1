/*
 * Collects, for an app state about to open, the asset IDs each of its UIs will need, and hands
 * them to the assets manager before the state is shown. A subclass's constructor fixes the state
 * ID and an optional background sound. Its prepare override turns the loose state parameter into a
 * typed UI parameter, records asset IDs with stackAsset, writes the typed parameter back into
 * stateParam and ends by calling the base prepare. The base prepare then submits each recorded
 * list under its UI ID, but only for UIs the states manager does not already hold. All managers
 * are reached through the MainScene.Scene singleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.utils.parsing;

using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.assets;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.item.dto;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator 
	{
		protected object stateParam;
		protected string stateID;
		protected string bgSoundId;
		/// <summary>
		/// Maps a UI ID to the distinct asset IDs that stackAsset recorded for it; prepare reads it
		/// to request loading per UI.
		/// </summary>
		protected Dictionary<string, List<string>> additionalAssets;
		
		
		public StatePreparator(string id, object param) 
		{
			stateID = id;
			stateParam = param;
			// Empty means no background sound; subclasses that want one overwrite it in their
			// constructor.
			bgSoundId = string.Empty;
			additionalAssets = new Dictionary<string, List<string>>();
		}
		
		
		public object StateParam  
		{
			get { return stateParam; }
			set { stateParam = value; }
		}

		public string StateID  
		{
			get { return stateID; }
			set { stateID = value; }
		}
		
		public string BgSoundId  
		{
			get { return bgSoundId; }
			set { bgSoundId = value; }
		}
		
		
		/// <summary>
		/// These accessors look up MainScene.Scene on each read and keep no reference, so the scene
		/// and its managers must exist when they are called.
		/// </summary>
		protected IStringToObject jsonParser
		{
			get { return MainScene.Scene.JsonParser; }
		}
		
		protected AssetsManager assetsManager
		{
			get { return MainScene.Scene.AssetsManager; }
		}

        protected StatesManager statesManager
		{
			get { return MainScene.Scene.StatesManager; }
		}
		
		protected ItemsManager itemsManager
		{
			get { return MainScene.Scene.ItemsManager; }
		}

        protected ShopManager shopManager
		{
			get { return MainScene.Scene.ShopManager; }
		}
		
		protected SkinManager skinManager
		{
			get { return MainScene.Scene.SkinManager; }
		}
		
		protected MobiState MyMobiState
		{
			get { return MainScene.Scene.MobiManager.MobiState; }
		}
		
		protected MobiManager mobiManager
		{
			get { return MainScene.Scene.MobiManager; }
		}

        protected FightsManager fightsManager
		{
			get { return MainScene.Scene.FightsManager; }
		}
		
		protected AssetsManagerMediator assetsMediator
		{
			get { return MainScene.Scene.AssetsManagerMediator; }
		}
		
		
		
		/// <summary>
		/// Submits each recorded asset list under its own UI ID, skipping any UI that the states
		/// manager already returns from GetUI. It always returns true. Subclasses return its result
		/// after stacking their own assets, so they must call it last.
		/// </summary>
		public virtual bool prepare()
		{
			foreach (KeyValuePair<string, List<string>> pair in additionalAssets)
			{
				if (isUiValidForStackAsset (pair.Key))
				{
					assetsManager.StackAssetsForUis(pair.Value, new List<string>() {pair.Key});
				}
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Turns stateParam into the parameter table of one UI. A string is decoded as JSON, a
		/// Hashtable is used as is, and any other type yields null. The entry under uiClassName is
		/// returned only if it is itself a Hashtable. For example, {"FightUI": {"x": 1},
		/// "fromWebview": true} with "FightUI" returns {"x": 1, "fromWebview": true}, and with
		/// "CareUI" returns null. A typed param built by a subclass is neither a string nor a
		/// Hashtable, so a second prepare call falls through to the subclass's type check.
		/// </summary>
		protected Hashtable getHashtableForUI(object stateParam, string uiClassName)
		{
			Hashtable stateparamHashtable = null;
			
			if (stateParam is string)
			{
				stateparamHashtable = jsonParser.DecodeToHashtable(stateParam as string);
			}
			else if (stateParam is Hashtable)
			{
				stateparamHashtable = stateParam as Hashtable;
			}
			
			if (stateparamHashtable != null && 
			    stateparamHashtable[uiClassName]  != null && 
			    stateparamHashtable[uiClassName] is Hashtable)
			{
				Hashtable uiHashtable = (Hashtable)stateparamHashtable[uiClassName];
				
				// The top-level fromWebview value is added to the inner table. That table is the
				// same instance held by the outer table, so the outer table changes too.
				if (stateparamHashtable["fromWebview"] != null)
				{
					uiHashtable.Add ("fromWebview", stateparamHashtable["fromWebview"]);
				}
				
				return uiHashtable;
			}
			
			return null;
		}
		
		
		/// <summary>
		/// True when the states manager has no UI with this ID yet; only then are assets stacked
		/// for it.
		/// </summary>
		protected bool isUiValidForStackAsset(string uiID)
		{
			return (statesManager.GetUI (uiID) == null);
		}
		
		
		protected void stackAsset(string assetID, string uiID)
		{
			if (statesManager.CurrentState != StateID) // On ne stacke pas les assets si on appelle le préparateur du state actif
			{
				if (!additionalAssets.ContainsKey (uiID))
				{
					additionalAssets.Add(uiID, new List<string>());
				}
				
				// Each asset ID is kept once per UI, so stacking the same skin or item twice adds
				// no duplicate request.
				if (!additionalAssets[uiID].Contains(assetID))
				{
					additionalAssets[uiID].Add(assetID);
				}
			}
		}
		
		
		protected void stackAsset(List<string> assetIDs, string uiID)
		{
			foreach (string assetId in assetIDs)
			{
				stackAsset (assetId, uiID);
			}	
		}
		
		
		/// <summary>
		/// Reads the big sprite asset ID of the shop item, using the result of GetItem directly.
		/// </summary>
		protected string getBigItemAssetID(string itemID)
		{
			return shopManager.GetItem(itemID).SpriteAssetIdBig.AssetID;
		}
		
		
		protected string getMediumItemAssetID(string itemID)
		{
			return shopManager.GetItem(itemID).SpriteAssetIdMedium.AssetID;
		}
		
		
		protected string getBigSkinAssetID(string skinID, com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors.AnchorId anchorId)
		{
			return skinManager.GetSkinItem(skinID, anchorId).SpriteAssetIdBig.AssetID;
		}
		
		
		protected string getMediumSkinAssetID(string skinID, com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors.AnchorId anchorId)
		{
			return skinManager.GetSkinItem(skinID, anchorId).SpriteAssetIdMedium.AssetID;
		}
		
		
		protected string getMediumGainAssetID(com.nordevo.project.phonefight.model.gainandloss.GainLoss gain)
		{
			if (gain != null)
			{
				return gain.SpriteAssetIdMedium.AssetID;
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Returns a new list of medium sprite asset IDs, skipping null gains and gains whose ID is
		/// null. A null or empty input gives an empty list, never null.
		/// </summary>
		protected List<string> getMediumGainListAssetID(List<com.nordevo.project.phonefight.model.gainandloss.GainLoss> gains)
		{
			List<string> assetIDs = new List<string>();
			
			if (gains != null && gains.Count > 0)
			{
				foreach (com.nordevo.project.phonefight.model.gainandloss.GainLoss gain in gains)
				{
					if (gain != null)
					{
						string assetId = getMediumGainAssetID(gain);
						
						if (assetId != null)
						{
							assetIDs.Add(assetId);
						}
					}
				}
			}
			
			return assetIDs;
		}
		
		
		protected void debug(string message)
		{
			DebugUtils.Channel ("StatePreparators").Log("StatePreparator : " + StateID + " : " + message);
		}
	}
}
