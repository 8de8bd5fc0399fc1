/*
 * Three commands that pass work to the server layer. CmdCall queues a named remote action and puts
 * "getToken" ahead of it when the device is not registered. CmdCallInjectToken adds a signature
 * and the mobi id to an outgoing call's parameter table. CmdGenericServerCall forwards call
 * parameters to GenericServerCallsManager.
 */
using System.Collections.Generic;
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.service;
using static com.nordevo.fw.unity.model.ServerCallsManager;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.model;

namespace com.nordevo.project.phonefight.controller.command.service {
	public class CmdCall : fw.unity.controller.command.impl.Command {
		
		public CmdCall () {}
		
		
		public override bool Execute ( Notif n ) {
			if ( !( n is ServiceCallNotif ) ) {
				return false;
			}
			
			base.Execute ( n );
			
			string remAct = ( n as ServiceCallNotif ).RemoteActionName ;
			RemoteActionUrgency urgency = ( n as ServiceCallNotif ).Urgency ;
			bool handle = true;
			// handle starts true, and only these three urgencies clear it; any other urgency, or a
			// null action name, makes Execute return false without queueing anything.
			switch ( urgency ) {
			case RemoteActionUrgency.RemoteActionUrgencyNow:
			case RemoteActionUrgency.RemoteActionUrgencyASAP:
			case RemoteActionUrgency.RemoteActionUrgencyLoosable:
				handle = false;
				break;
			}
			
			if ( remAct == null || handle ) {
				return false;
			}
			
			DbManager db = MainScene.Scene.DbManager;
			ServerCallsManager scm = MainScene.Scene.ServerCaller;
			
			List<string> actions = new List<string>();
			
			// Until registration exists, "getToken" is placed before the requested action in the
			// same list.
			if ( !db.IsRegistered() ) {
				DebugMM.BEN.LogError ( "GET TOKEN => CmdCall adds getToken for action = " + remAct );
				actions.Add ( "getToken" );
			}
			actions.Add ( remAct );
			
			
			scm.AddRemoteActionsSequence ( actions , urgency );
			return true;
		}
	}
	
	
	
	public class CmdCallInjectToken : fw.unity.controller.command.impl.Command {
		
		public CmdCallInjectToken () {}
		
		
		/// <summary>
		/// Changes the caller's CallParam table in place, and does nothing when the device is not
		/// registered.
		/// </summary>
		public override bool Execute ( Notif n ) {
			if ( !( n is ServerCallInjectionNotif ) ) {
				return false;
			}
			
			base.Execute ( n );
			
			
			Hashtable h = ( n as ServerCallInjectionNotif ).CallParam;
			
			
			DbManager db = MainScene.Scene.DbManager;
			if ( !db.IsRegistered() ) {
				return false;
			}
			
			// The query is serialized according to its type; any other type leaves null to be
			// passed to GetCallCryptedSignature.
			string query = null;
			if ( h["query"] is string ) {
				query = (string)h["query"];
			}
			else if ( h["query"] is Hashtable ) {
				query = MainScene.Scene.JsonParser.EncodeHashtable((Hashtable)h["query"]);
			}
			else if ( h["query"] is ArrayList ) {
				query = MainScene.Scene.JsonParser.EncodeArrayList((ArrayList)h["query"]);
			}
			string sign = db.GetCallCryptedSignature(query);
			
			
			
			// The "inject" table is created when missing. Hashtable.Add throws if "signature" or
			// "mid" is already present.
			Hashtable h2 = (Hashtable)( h["inject"] );
			if ( h2 == null ) {
				h.Add ( "inject" , h2 = new Hashtable () );
			}
			
			h2.Add ( "signature" , sign );
			h2.Add ( "mid" , MainScene.Scene.MobiManager.Dto.MobiID );
			
			return true;
		}
	}
	
	
	
	
	
	public class CmdGenericServerCall : fw.unity.controller.command.impl.Command {
		
		public CmdGenericServerCall () {}
		
		
		private GenericServerCallsManager genericServerCallsManager {
			get {
				return MainScene.Scene.GenericServerCallsManager ;
			}
		}
		
		
		/// <summary>
		/// A null CallParam returns false, after base.Execute has already run.
		/// </summary>
		public override bool Execute ( Notif n ) {
			if ( !( n is GenericServerCallActionNotif ) ) {
				return false;
			}
			GenericServerCallActionNotif gscaNotif = n as GenericServerCallActionNotif;
			
			base.Execute ( n );
			
			if ( gscaNotif.CallParam == null ) {
				return false;
			}
			
			genericServerCallsManager.Call ( gscaNotif.CallParam ) ;
			
			return true;
		}
	}
	
}
