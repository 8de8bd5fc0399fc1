/*
 * Prepares the skin menu state with the main background sound. It resolves a SkinMenuUIParam from
 * the "SkinMenuUI" hashtable or stateParam, or creates a default one. It stacks the player's big
 * skin assets under "uiMobiFace" before storing the param and calling base.prepare().
 */
using System.Collections;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_skinmenu : StatePreparator
	{
		public StatePreparator_skinmenu(object param) : base("skinmenu", param)
		{
			BgSoundId = "sound_bg_main";
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.skins.menu.SkinMenuUIParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "SkinMenuUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.skins.menu.SkinMenuUIParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.skins.menu.SkinMenuUIParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.skins.menu.SkinMenuUIParam)stateParam;
				}
			}
			if (p == null)
			{
				p = new com.nordevo.project.phonefight.view.ui.skins.menu.SkinMenuUIParam();
			}


			// Only the face view's assets are stacked; nothing is stacked under a menu UI name.
			stackAsset(MyMobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique(), "uiMobiFace");
			
			stateParam = p;

			return base.prepare();
		}
	}
}
