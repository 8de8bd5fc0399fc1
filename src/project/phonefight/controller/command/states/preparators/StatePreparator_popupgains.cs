/*
 * Prepares the gains popup state by turning stateParam into a PopupGainsParam, built from the
 * hashtable that getHashtableForUI finds for "PopupGainsUI" or taken as is. If neither applies,
 * prepare returns true without further work. For a level-up it collects the level's gains,
 * dispatches a LevelUpNotif carrying a LevelUpPushData, and stacks the sprite of each pushed item,
 * care action or skin. For a mission it collects the mission's gains. Every gain picto is then
 * stacked under "uiPopupGains", the typed parameter replaces stateParam, and base.prepare() gives
 * the final result.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_popupgains : StatePreparator
	{
		public StatePreparator_popupgains(object param) : base("popupgains", param)
		{
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.popup.PopupGainsParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "PopupGainsUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.popup.PopupGainsParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.popup.PopupGainsParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.popup.PopupGainsParam)stateParam;
				}
			}
			if (p == null)
			{
				// Without a usable param nothing is collected or stacked, and base.prepare() is
				// skipped.
				return true;
			}

			if (p.PopupType == "levelup")
			{
				p.Level.CollectGains();
				com.nordevo.project.phonefight.model.level.LevelUpPushData pushes = 
					new com.nordevo.project.phonefight.model.level.LevelUpPushData();
				// The notif gets the next level number, e.g. 4 when Index is 3.
				MainScene.Scene.DispatchNotif(
					new com.nordevo.project.phonefight.notif.LevelUpNotif(pushes, p.Level.Index + 1));
				// pushes is read only after DispatchNotif returns, so whatever the notif's
				// handlers put into it decides which sprites are stacked.
				if (pushes.PushesNum > 0)
				{
					// push Items
					if (pushes.PushType == com.nordevo.project.phonefight.model.level.LevelUpPushType.Item)
					{
						foreach (com.nordevo.project.phonefight.model.item.dto.ItemDto loopDto in pushes.PushesItem)
						{
							stackAsset(loopDto.SpriteAssetIdMedium.AssetID, "uiPopupGains");
						}
					}
					// push Care
					if (pushes.PushType == com.nordevo.project.phonefight.model.level.LevelUpPushType.Care)
					{
						foreach (com.nordevo.project.phonefight.model.care.CareActionDto loopDto in 
							pushes.PushesCare)
						{
							stackAsset(loopDto.SpriteAssetIdMedium.AssetID, "uiPopupGains");
						}
					}
					// push Skins
					if (pushes.PushType == com.nordevo.project.phonefight.model.level.LevelUpPushType.Skin)
					{
						foreach (com.nordevo.project.phonefight.model.skins.SkinItem loopDto in pushes.PushesSkin)
						{
							stackAsset(loopDto.SpriteAssetIdMedium.AssetID, "uiPopupGains");
						}
					}
				}
				p.LevelUpPushes = pushes;
			}

			if (p.PopupType == "mission")
			{
				p.Mission.CollectGains();
			}

			if (p.PopupType == string.Empty)
			{
				foreach (com.nordevo.project.phonefight.model.gainandloss.CollectableGain _loop_gain in p.Gains)
				{
					// DoNotCollect only skips Collect; the pictos of these gains are still stacked
					// below.
					if (!p.DoNotCollect)
					{
						_loop_gain.Collect();
					}
				}
			}

			if (p.Gains != null)
			{
				foreach (com.nordevo.project.phonefight.model.gainandloss.CollectableGain gainLoop in p.Gains)
				{
					stackAsset(gainLoop.GainPicto.AssetID, "uiPopupGains");
				}
			}

			// stateParam now holds the typed object, with LevelUpPushes filled for a level-up,
			// when base.prepare() runs.
			stateParam = p;

			return base.prepare();
		}
	}
}
