/*
 * Applies every gain in a notif, then opens a popup showing what was actually gained. Gains are
 * executed at once; the popup notif is kept in ntfEndProcess and dispatched only after the states
 * manager finishes any running transition, either on its onEndStateOpen notif or on the next
 * frame. While a tutorial UI is shown and not yet cleared, the popup is not dispatched.
 */
namespace com.nordevo.project.phonefight.controller.command.gainloss
{
	using System.Collections.Generic;

	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.model;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.model.gainandloss;
	using com.nordevo.project.phonefight.model.item.dto;
	using com.nordevo.project.phonefight.notif;
	using com.nordevo.project.phonefight.view.ui.popup;
	using com.nordevo.project.phonefight.view.ui.tuto;

	public class CmdCollectGains : Command
	{
		private Notif ntfEndProcess;

		public override bool Execute(Notif n) {
			ntfEndProcess = null;
			if(!(n is JsonNotif)) return false;

			GainLossNotif gainLossNotif = null;
			if(n is GainLossNotif) 
			{
				gainLossNotif = n as GainLossNotif;
			} 
			else 
			{
				JsonNotif jsonNotif = n as JsonNotif;
				// A plain JsonNotif is rebuilt as a GainLossNotif from its hash data, so both
				// kinds of notif follow the same path below.
				gainLossNotif = new GainLossNotif(jsonNotif.Type, jsonNotif.Bubbles, jsonNotif.HashData);
			}
			base.Execute(n);

			List<GainLoss> gainsList = gainLossNotif.Gains;
			List<GainLoss> executedGains = new List<GainLoss>();
			foreach(GainLoss gainLoss in gainsList) 
			{
				// Only gains whose Execute returns true are kept; if none succeed the command
				// returns false and no popup is prepared.
				if(gainLoss.Execute(null)) 
					executedGains.Add(gainLoss);
			}

			if(executedGains.Count <= 0) return false;

			GainLoss gli = executedGains[0];
			// Exactly one gain whose target is an item opens the item-won details popup; one
			// non-item gain or several gains open the gains popup instead.
			if(executedGains.Count == 1 && gli.Target is ItemDto) 
			{
				PopupBuyDetailsParam popupBuyDetailsParam = new PopupBuyDetailsParam();
				popupBuyDetailsParam.Item = gli.Target as ItemDto;
				popupBuyDetailsParam.DetailsType = "PopupBuyDetailsParamTypeItemWon";
				ntfEndProcess = new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", popupBuyDetailsParam);
			} 
			else 
			{
				PopupGainsParam popupGainsParam = new PopupGainsParam();
				popupGainsParam.PopupType = string.Empty;
				popupGainsParam.DoNotCollect = true;
				popupGainsParam.SetGainsFromGainLossList(executedGains);
				ntfEndProcess = new SetStateNotif("NTF_CMD_SET_STATE", "popupgains", popupGainsParam);
			}

			if(ntfEndProcess == null) return false;

			if(mStates.IsRunning) 
			{
				mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
				return true;
			}
			MainScene.Scene.Framer.DeferCallForNextFrame(onStatesManagerReady);
			return true;
		}

		private void onStatesManagerReady(Notif n) 
		{
			// The deferred call and the listener are both cleared first, so whichever path fired,
			// the callback is registered at most once when it re-subscribes below.
			MainScene.Scene.Framer.CancelDeferedCall(onStatesManagerReady);
			mStates.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);

			// A transition may have started since registration, so the popup waits for that
			// transition to end as well.
			if(mStates.IsRunning) 
			{
				mStates.AddNotifListener("onEndStateOpen", onStatesManagerReady);
				return;
			}

			if(ntfEndProcess == null) return;
			if(MainScene.Scene.StatesManager.GetUI("uiTuto") != null && !(MainScene.Scene.StatesManager.GetUI("uiTuto") as TutoUI).Cleared) {
				return;
			}
			MainScene.Scene.DispatchNotif(ntfEndProcess);
		}

		private StatesManager mStates {get{return MainScene.Scene.StatesManager;}}
	}
}
