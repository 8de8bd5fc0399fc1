/*
 * Base class for a named server action. Init supplies the name, the scene that subclasses use to
 * build parameters and handle results, and the information provider. Results and errors arrive
 * through OnResult_ and OnError_, which park the value in a field and defer the overridable
 * OnResult or OnError to the next frame through the default scene's framer. The default handlers
 * only log.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using UnityEngine;

namespace com.nordevo.fw.unity.service
{
	public class RemoteAction
	{
		protected string name;
		protected BasicRemoteActionInformationsProvider dependenciesProvider;
		protected Scene scene;

		private System.Object tmpRes;
		private Error tmpErr;
		
		public RemoteAction()
		{
		}
		
		public void Init( string name, Scene scene, BasicRemoteActionInformationsProvider dependenciesProvider)
		{
			this.dependenciesProvider = dependenciesProvider;
			this.scene = scene;
			this.name = name;
		}
		
		public virtual Hashtable GetParams()
		{
			return new Hashtable();
		}
		
		public void OnResult_( System.Object result )
		{
			// One slot per kind: a second result that arrives before the deferred call runs
			// replaces the first.
			tmpRes = result;
			Scene.DefaultScene.Framer.DeferCallForNextFrame( onResultDefered );
		}
		
		private void onResultDefered( Notif n )
		{
			OnResult( tmpRes );
			tmpRes = null;
		}
		
		virtual public void OnResult( System.Object result )
		{
			DebugFW.LOG(result);
		}

		public void OnError_( Error error )
		{
			tmpErr = error;
			Scene.DefaultScene.Framer.DeferCallForNextFrame( onErrorDefered );
		}

		private void onErrorDefered(Notif n)
		{
			OnError(tmpErr);
			tmpErr = null;
		}
		
		virtual public void OnError( Error error )
		{
			DebugFW.ERROR(error);
		}
		
		public virtual string Name { get { return name; } }
	}
}
