/*
 * Reacts to a push notification the user has opened. The base Execute accepts only a JsonNotif,
 * stores it, and calls the virtual process(), which each subclass overrides, mostly to dispatch a
 * SetStateNotif that switches to the "care", "main" or "skinlist" state. The back-in-game reward
 * processor also grants gains listed in game settings. The skin-lab processor switches on the same
 * "ppnSkinLab…" type strings that the scheduler writes into its payloads.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.view.ui.skins.list;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.controller.command.pushnotif.process {
	
	/**
	 * Push notif processor high-level command. 
	 */
	public class CmdProcessPushNotifAbstract : fw.unity.controller.command.impl.Command {
		
		protected JsonNotif ntf;
		
		public CmdProcessPushNotifAbstract() {}
		
		
		/// <summary>
		/// base.Execute runs before ntf is stored, and process receives the notif's JsonData.
		/// </summary>
		public override bool Execute ( Notif n ) {
			if ( !( n is JsonNotif ) ) {
				return false;
			}
			
			base.Execute ( n );
			
			ntf = ( n as JsonNotif );
			return process ( ntf.JsonData );
		}
		
		
		/// <summary>
		/// The overrides here ignore js and work from ntf or global state instead.
		/// </summary>
		protected virtual bool process ( string js ) {
			return false;
		}
		
	}
	
		
	/**
	 * Awakening.
	 */
	public class CmdProcessPushNotifAwakening : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifAwakening() {}
		
		
		protected override bool process ( string js ) {
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "care" , null ) ) ;
			return true;
		}
	}
		
	

	/**
	 * Back In Game.
	 */
	public class CmdProcessPushNotifBackInGame : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifBackInGame() {}
		
		
		protected override bool process ( string js ) {
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "main" , null ) ) ;
			return true;
		}
	}
	

	/**
	 * Back In Game Reward.
	 */
	public class CmdProcessPushNotifBackInGameReward : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifBackInGameReward() {}
		
		
		/// <summary>
		/// Switches to the main state and then grants the gains read from the "PnBackInGameGains"
		/// JSON array (default "[]"). Each element is cast to Hashtable by the foreach and built
		/// into a GainLoss; an empty array dispatches no gains but still returns true.
		/// </summary>
		protected override bool process ( string js ) {
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "main" , null ) ) ;
			
			string jsGains = MainScene.Scene.DbManager.GameSettings.GetString ( "PnBackInGameGains" , "[]" );
			ArrayList arrGains = MainScene.Scene.JsonParser.DecodeToArrayList ( jsGains );
			if ( arrGains.Count < 1 ) {
				return true;
			}
			List<GainLoss> gls = new List<GainLoss> ();
			foreach ( Hashtable h in arrGains ) {
				gls.Add ( new GainLoss ( h ) );
			}
			
			MainScene.Scene.DispatchNotif ( new GainLossNotif ( "collectGains" , true , gls ) );
			return true;
		}
	}
	
	
	
	/**
	 * Back In Game Tuto.
	 */
	public class CmdProcessPushNotifBackInGameTuto : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifBackInGameTuto() {}
		
		
		/// <summary>
		/// Does nothing but return true, so the notification counts as handled.
		/// </summary>
		protected override bool process ( string js ) {
			return true;
		}
	}
	
	
	
	
	
	
	
	
	
	
	
	
	/**
	 * Care Bonus.
	 */
	public class CmdProcessPushNotifCareBonus : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifCareBonus() {}
		
		
		protected override bool process ( string js ) {
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "care" , null ) ) ;
			return true;
		}
	}
		
	
	

	
	
	
	
	/**
	 * Daily Reward.
	 */
	public class CmdProcessPushNotifDailyReward : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifDailyReward() {}
		
		
		protected override bool process ( string js ) {
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "main" , null ) ) ;
			return true;
		}
	}
		

	

	
	
	/**
	 * NRJ Recovery.
	 */
	public class CmdProcessPushNotifNrjRecovery : CmdProcessPushNotifAbstract {
		
		public CmdProcessPushNotifNrjRecovery() {}
		
		
		protected override bool process ( string js ) {
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "main" , null ) ) ;
			return true;
		}
	}
		
	
	
	
	
	/**
	 * Skin Lab.
	 */
	public class CmdProcessPushNotifSkinLab : CmdProcessPushNotifAbstract {
		
		private string skinCateg;
		
		public CmdProcessPushNotifSkinLab() {}
		
		
		/// <summary>
		/// Opens the skin list filtered to the category; an unmatched type returns false without
		/// changing state.
		/// </summary>
		protected override bool process ( string js ) {
			initStrings();
			if ( skinCateg == null ) {
				return false;
			}
			
			SkinListUIParam param = new SkinListUIParam ( skinCateg );
			
			MainScene.Scene.DispatchNotif ( new SetStateNotif ( "NTF_CMD_SET_STATE" , "skinlist" , param ) ) ;
			return true;
		}
		
		
		/// <summary>
		/// Maps payload types to skin categories; anything else leaves skinCateg null.
		/// </summary>
		private void initStrings () {
			skinCateg = null;
			switch ( ntf.Type ) {
			case "ppnSkinLabEye":
				skinCateg = "eye";
				break;
			case "ppnSkinLabBg":
				skinCateg = "bg";
				break;
			case "ppnSkinLabHair":
				skinCateg = "hair";
				break;
			case "ppnSkinLabMouth":
				skinCateg = "mouth";
				break;
			case "ppnSkinLabNose":
				skinCateg = "nose";
				break;
			}
		}
	}
		
	

}
