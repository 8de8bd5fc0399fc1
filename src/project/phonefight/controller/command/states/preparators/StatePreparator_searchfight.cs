/*
 * Prepares the fight search state, which plays the fight loading background sound. It resolves a
 * SearchFightUIParam from the "SearchFightUI" hashtable or from stateParam, falling back to a
 * default one. It then stacks the medium sprite of every equipped item and the player's big skin
 * assets under "uiSearchFight".
 */
using System.Collections;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_searchfight : StatePreparator
	{
		public StatePreparator_searchfight(object param) : base("searchfight", param)
		{
			BgSoundId = "sound_bg_fight_loading";
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.fights.SearchFightUIParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "SearchFightUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.fights.SearchFightUIParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.fights.SearchFightUIParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.fights.SearchFightUIParam)stateParam;
				}
			}
			if (p == null)
			{
				// Unlike the popups, a missing param does not stop preparation; a default param is
				// used instead.
				p = new com.nordevo.project.phonefight.view.ui.fights.SearchFightUIParam();
			}


			foreach (com.nordevo.project.phonefight.model.item.dto.ItemDto itDto in 
				MyMobiState.EquipedItemsDto)
			{
				stackAsset(itDto.SpriteAssetIdMedium.AssetID, "uiSearchFight");
			}
			
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiSearchFight");
			
			stateParam = p;

			return base.prepare();
		}
	}
}
