/*
 * Resolves sprite asset identifiers for the UI through the scene's AssetsManager. Two methods
 * collect the distinct asset IDs of the promptables' medium or grouped sprites. The GetAvailable
 * methods return the requested SpriteAssetID only when the AssetsManager has sprite data for it,
 * and otherwise a fixed sprite from the "shared" asset. The mini care-action icon is chosen by
 * need type rather than by lookup.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.user;
using UnityEngine;
using com.nordevo.fw.unity.@file;



namespace com.nordevo.project.phonefight.model.assets
{
	public class AssetsManagerMediator : AbstractModel
	{
		public const string AssetsManagerMediatorActorID = "AssetsManagerMediator";

		public AssetsManagerMediator(string sceneId)
			: base("AssetsManagerMediator", sceneId)
		{
		}
		
		////////////////////////
		// Touchables
		
		public List<string> GetUniqueAssetsIdsMediumForPromptables (List<IPromptable> promptables)
		{
			// The order of first appearance is kept, and null sprites or null asset IDs are
			// skipped. Example: asset IDs a, b, a, null give [a, b].
			List<string> uniqueAssetIdMedium = new List<string> ();
			
			foreach (IPromptable prompt in promptables)
			{
				if (prompt.SpriteAssetIdMedium == null)
				{
					continue;
				}
				
				if (prompt.SpriteAssetIdMedium.AssetID == null)
				{
					continue;
				}
				
				if (uniqueAssetIdMedium.Contains (prompt.SpriteAssetIdMedium.AssetID))
				{
					continue;
				}
				
				uniqueAssetIdMedium.Add (prompt.SpriteAssetIdMedium.AssetID);
			}
			
			return uniqueAssetIdMedium;
		}
		
		public List<string> GetUniqueAssetsIdsGroupedForPromptables (List<IPromptable> promptables)
		{
			// Same skipping and de-duplication rules as the medium list, applied to the grouped
			// sprite IDs.
			List<string> uniqueAssetIdGrouped = new List<string> ();
			
			foreach (IPromptable prompt in promptables)
			{
				if (prompt.SpriteAssetIdGrouped == null )
				{
					continue;
				}
				
				if (prompt.SpriteAssetIdGrouped.AssetID == null )
				{
					continue;
				}
				
				if (uniqueAssetIdGrouped.Contains (prompt.SpriteAssetIdGrouped.AssetID))
				{
					continue;
				}
				
				uniqueAssetIdGrouped.Add (prompt.SpriteAssetIdGrouped.AssetID);
			}
			
			return uniqueAssetIdGrouped;
		}

		////////////////////////
		// Alternatives
		public SpriteAssetID GetAvailableSpriteAssetIdForCareAction(SpriteAssetID id) {
			// A null id and an id with no sprite data both return the fallback, built as a new
			// instance on each call.
			if (id != null) {
				var spriteData = am.GetSpriteData(id.SpriteID, id.AssetID);
				
				if (spriteData != null) {
					return id;
				}
			}
			
			return new SpriteAssetID("shared_main_menu_care_bt", "shared");
		}
		
		public SpriteAssetID GetAvailableSpriteAssetIdForItem(SpriteAssetID id) {
			if (id != null) {
				var spriteData = am.GetSpriteData(id.SpriteID, id.AssetID);
				
				if (spriteData != null) {
					return id;
				}
			}
			
			return new SpriteAssetID("shared_bubble_gift", "shared");
		}

		public SpriteAssetID GetAvailableSpriteAssetIdForItemMedium(SpriteAssetID id)
		{
			if (id != null) {
				var spriteData = am.GetSpriteData(id.SpriteID, id.AssetID);
				
				if (spriteData != null) {
					return id;
				}
			}
			return new SpriteAssetID("shared_icon_fight", "shared");
		}

		public SpriteAssetID GetAvailableSpriteAssetIdForSkin(SpriteAssetID id) {
			if (id != null) {
				var spriteData = am.GetSpriteData(id.SpriteID, id.AssetID);
				
				if (spriteData != null) {
					return id;
				}
			}
			
			return new SpriteAssetID("shared_icon_skin", "shared");
		}

		public SpriteAssetID GetAvailableSpriteAssetIdForSkinMedium(SpriteAssetID id)
		{
			if (id != null) {
				var spriteData = am.GetSpriteData(id.SpriteID, id.AssetID);
				
				if (spriteData != null) {
					return id;
				}
			}
			// Skin and SkinMedium use the same fallback sprite.
			return new SpriteAssetID("shared_icon_skin", "shared");
		}
		
		public SpriteAssetID GetAvailableSpriteAssetIdForCareAction(CareActionDto a)
		{
			if (a != null) {
				// Unlike the SpriteAssetID overload, this takes the ID from the DTO and returns
				// that same DTO instance when it is found.
				var spriteData = am.GetSpriteData(a.SpriteAssetID.SpriteID, a.SpriteAssetID.AssetID);
				
				if (spriteData != null)
				{
					return a.SpriteAssetID;
				}
			}
			return new SpriteAssetID("shared_main_menu_care_bt", "shared");
		}
		
		public SpriteAssetID GetAvailableSpriteAssetIdForCareActionMini(CareActionDto a)
		{
			if (a != null)
			{
				// Example: a FUN need gives shared_icon_fun_mini; a null DTO or any other need
				// type gives shared_icon_chrono.
				if (a.NeedType == CareNeed.Type.AFFECTION)
				{
					return new SpriteAssetID("shared_icon_affection_mini", "shared");
				}
				else if (a.NeedType == CareNeed.Type.FEEDING)
				{
					return new SpriteAssetID("shared_icon_feeding_mini", "shared");
				}
				else if (a.NeedType == CareNeed.Type.FUN)
				{
					return new SpriteAssetID("shared_icon_fun_mini", "shared");
				}
			}
			
			return new SpriteAssetID("shared_icon_chrono", "shared");
		}

		
		////////////////////////
		// Accessors
		
		private AssetsManager am
		{
			get { return (Scene.AssetsManager); }
		}
		
		private StatesManager sm
		{
			get { return (Scene.StatesManager); }
		}
		
		private MobiState ms
		{
			get { return (MainScene.Scene.MobiManager.MobiState); }
		}
		
		private Config config
		{
			get { return (Scene.Config); }
		}

		/// <summary>
		/// Only forwards to the base class; this class holds no resources of its own.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
		}
	}
}
