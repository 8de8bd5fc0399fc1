/*
 * Hosts a single SmartFace view and drives it from a SmartFaceParam. SetParams stores the param (a
 * string is parsed into one), and once the UI is initialised it builds the face: update, open,
 * fire the open hooks, then send an analytics event. Closing is driven by the shared_smartface_*
 * notifications. On close, the face either closes or, if it must stay open, only runs its exit
 * hooks. On closed, the exit hooks run, the param is cleared and, when the current state is
 * "smartface", a return to the previous compatible state is requested. HasSmartFace reflects only
 * whether a param is held.
 */
using System;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.notif;


namespace com.nordevo.project.phonefight.view.ui.smartface
{
	public class SmartFaceUI : MobiMasterUI
	{
		//ELEMENTS
		protected SmartFace smartface;

		//PARAMS
		protected SmartFaceParam smartfaceParam ;

		#region CONSTRUCTOR
		
		public SmartFaceUI() 
		{
			Name = "SmartFaceUI";
			init();
		}
		
		#endregion
		
		#region GET

		/// <summary>
		/// Read from the scene on every access instead of being cached.
		/// </summary>
		protected StatesManager statesManager { get { return MainScene.Scene.StatesManager ; } }
		
		#endregion
		
		#region INIT

		/// <summary>
		/// The listeners are registered here, in the constructor path, so close and closed
		/// notifications are handled even before InitializeUI runs.
		/// </summary>
		protected virtual void init() 
		{
			smartface = new SmartFace();
			AddChild (smartface);

			AddNotifListener( "shared_smartface_close", onSmartFaceClose);
			AddNotifListener( "shared_smartface_closed", onSmartFaceClosed);
			AddNotifListener( "shared_smartface_open", onSmartFaceOpen);
			AddNotifListener( "shared_smartface_opened", onSmartFaceOpened);
		}
		
		/// <summary>
		/// Builds the face here only if SetParams ran before initialisation. A later SetParams
		/// builds it immediately instead.
		/// </summary>
		public override void InitializeUI()
		{
			if ( smartfaceParam != null ) 
				buildSmartFace ( smartfaceParam ) ;
				
			isInit = true;
		}
		
		#endregion
		
		#region SMART FACE
		
		/// <summary>
		/// The face is updated before Open so it opens with the new content. The open hooks then
		/// fire in a fixed order: JSON, then Notif, then callback.
		/// </summary>
		protected void buildSmartFace ( SmartFaceParam param ) 
		{
			DebugUtils.Channel("sfJordan").LogError("buildSmartFace");
				
			if ( param != null) 
			{
				smartface.Update ( param );

				smartface.Open();
				
				if ( param.HasOpenAction ) 
				{
					if ( param.OpenJson != null) 
						DispatchNotif ( new JsonNotif( "NTF_CMD_PROCESS_JSON_ACTION", true, param.OpenJson ) );
					if ( param.OpenNotif != null) 
						DispatchNotif (param.OpenNotif);
					if ( param.OpenAction != null) 
						param.OpenAction ( ) ;
				}

				// log
				string id = param.SmartFaceID;

				// Everything after the first "_track_" becomes the event suffix. For example,
				// "intro_track_shop" sends "SmartFaceViewshop". An ID that ends in "_track_" gives
				// an empty suffix, so no event is sent.
				if(id != null && id.Length != 0)
				{
					string prefix = "_track_";
					if(id.Contains(prefix))
					{
						int pos = id.IndexOf(prefix);
						pos = pos + prefix.Length;
						string track = id.Substring(pos);

						if(track != null && track.Length != 0)
						{
							AnalyticsNotif notif = new AnalyticsNotif();
							notif.InitSimpleEvent("SmartFaceView"+track);
							DispatchNotif(notif);
						}
					}
				}
			}
		}

		// close sma fase
		protected void closeSmartFace() 
		{
			smartface.Close();
		}

		/// <summary>
		/// Only drops the param, so HasSmartFace becomes false. The SmartFace view itself is not
		/// closed here.
		/// </summary>
		public void killSmartFace ()
		{
			DebugUtils.Channel("sfJordan").LogError("killSmartFace");
			smartfaceParam = null;
		}
		
		#endregion
		
		#region UI
		
		override public void SetParams ( object param ) 
		{
			// Before init, the old params are only overwritten. After init, a new face param first
			// drops the current face, which is then rebuilt below.
			if(isInit)
			{
				// si les params sont ceux d'un nouveau smartface, on vient de réutiliser ce smartface : on détruit proprement l'ancien
				if (HasSmartFace && (param is SmartFaceParam || param is string)) 
					killSmartFace ( ) ;
			}

			// Any other param type (another UI's param forwarded by the state) leaves the current face as it was.
			if ( param is SmartFaceParam ) 
			{
			 	smartfaceParam = (SmartFaceParam)param;
				DebugUtils.Channel("sfJordan").LogError("SetParams SF 1");
			}
			if ( param is string ) 
			{
				smartfaceParam = new SmartFaceParam( (string)param );
				DebugUtils.Channel("sfJordan").LogError("SetParams SF 2");
			}
			
			if (isInit) 
			{
				if ( smartfaceParam != null ) 
					buildSmartFace (smartfaceParam) ;
			}
		}
		
		override public void Destroy() 
		{
			if ( smartface != null) 
				smartface.Destroy();

			base.Destroy();
		}

		public void CloseSmartFaceWithoutExitActions()
		{
			if(smartface != null)
				smartface.CloseWithoutExitActions();
		}

		override public void Open()
		{
			base.Open();
		}
		
		override public void Close()
		{
			base.Close();
		}
		
		#endregion

		#region NOTIF HANDLER

		/// <summary>
		/// With no param held, the view is simply closed. A param marked HasToStayOpen keeps the
		/// face on screen but still runs its exit hooks. Otherwise only Close is called here, and
		/// the exit hooks run in onSmartFaceClosed.
		/// </summary>
		protected void onSmartFaceClose( Notif n)
		{
			DebugUtils.Channel("sfJordan").LogError("onSmartFaceClose");

			if ( smartfaceParam == null ) 
			{
				DebugUtils.Channel("sfJordan").LogError("onSmartFaceClose param NULL");
				
				if ( smartface != null) 
					closeSmartFace ( ) ;
			} 
			else 
			{
				DebugUtils.Channel("sfJordan").LogError("onSmartFaceClose param");
				if (!smartfaceParam.HasToStayOpen) 
					closeSmartFace ( ) ;
				else 
					executeClosingActions();
			}
		}
		
		
		/// <summary>
		/// Exit hooks run before the param is cleared and before any state change is requested.
		/// </summary>
		protected void onSmartFaceClosed( Notif n)
		{
			executeClosingActions();
			
			smartfaceParam = null;

			// The previous state is restored only when the smart face has its own state and the
			// state before it is in SMARTFACE_COMPATIBLE_STATES_LIST. Otherwise the current state
			// is left unchanged.
			if(statesManager.CurrentState == "smartface") 
			{
				if (States.SMARTFACE_COMPATIBLE_STATES_LIST.Contains( statesManager.PrevState)) 
				{
					DispatchNotif(new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE")) ;
				}
			}
		}


		/// <summary>
		/// The exit hooks are read from the SmartFace view, not from the param, and fire in this
		/// order: JSON (flagged IsFromSmartFace), then Notif, then callback.
		/// </summary>
		private void executeClosingActions()
		{
			if(smartface != null)
			{
				if(smartface.ExitJson != null) 
				{
					var no = new JsonNotif( "NTF_CMD_PROCESS_JSON_ACTION", true, smartface.ExitJson );
					no.IsFromSmartFace = true;
					DispatchNotif(no);
				}
			
				if(smartface.ExitNotif != null) 
					DispatchNotif(smartface.ExitNotif);

				if(smartface.ExitAction != null) 
					smartface.ExitAction();
			}
		}
		
		protected void onSmartFaceOpen( Notif n)
		{
		}
		
		
		protected void onSmartFaceOpened( Notif n)
		{
		}

		#endregion
		
		#region EVENT
		
		/// <summary>
		/// True while a param is stored, whether or not the view is currently open.
		/// </summary>
		public bool HasSmartFace 
		{
			get { return this.smartfaceParam != null; }
		}
		

		#endregion
	}
}
