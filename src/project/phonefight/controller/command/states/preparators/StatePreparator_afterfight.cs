/*
 * Prepares the after-fight state from an AfterFightUIParam. It stacks, for uiAfterFight, every
 * asset that screen is given to show: gain sprites, a tournament gain sprite, both fighters' skins
 * and the pushed items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.view.ui.afterfight;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_afterfight : StatePreparator
	{
		public StatePreparator_afterfight (object param) : base ("afterfight", param)
		{
			BgSoundId = "sound_bg_fight_loading";
		}
		
		
		public override bool prepare ()
		{
			AfterFightUIParam param = null;
			
			if (stateParam != null)
			{
				Hashtable stateParamHashtable = getHashtableForUI(stateParam, "AfterFightUI");

				if (stateParamHashtable != null)
				{
					param = new AfterFightUIParam(stateParamHashtable);
				}
				else if (stateParam is AfterFightUIParam)
				{
					param = (AfterFightUIParam)stateParam;	
				}
			}
			
			// Without a usable param it returns true at once, unlike most sibling preparators.
			// Nothing is stacked and base prepare is not called.
			if (param == null)
			{
				return true;
			}
			
			//Stack les assets gain/loss
			if (param.Fight.Gains != null)
			{
				stackAsset(getMediumGainListAssetID(param.Fight.Gains), "uiAfterFight");
			}
			
			// The tournament gain sprite is stacked only when all four conditions hold: it is a
			// tournament fight, the next fight is this player's last, that fight is won, and a
			// gain is set.
			if (param.FightType == FightUIParam.FightTypes.TournamentFight && param.Tournament.IsNextFightLastOneForMe && param.Tournament.NextFight.IsWon && param.Tournament.Gain != null)
			{
				stackAsset(param.Tournament.Gain.SpriteAssetIdMedium.AssetID, "uiAfterFight");
			}
			
			//Stack les assets de skin du mobi principal
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiAfterFight");
			
			//Stack les assets de skin du mobi adverse
			stackAsset(param.OpponentDescription.MobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiAfterFight");
			
			//Stack les assets des objets poussés
			if (param.Fight.Pushes.Count > 0)
			{
				// Each pushed entry is an item ID, resolved to its medium shop sprite.
				foreach (string pushedItemId in  param.Fight.Pushes)
				{
					stackAsset(getMediumItemAssetID(pushedItemId), "uiAfterFight");
				}
			}
			
			stateParam = param;
			
			return base.prepare();
		}
	}
}
