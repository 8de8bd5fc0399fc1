/*
 * Asks the server whether the installed bundle version is current by sending it with the basic
 * parameters, then passes the reply's store version and force-update flag to the bundle version
 * manager. The reply must hold appstoreVersion as a double and shouldForceUpdate as a bool, or the
 * casts throw. Errors only get RaBasic's token handling.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.item;

namespace com.nordevo.project.phonefight.service.app{
	public class RaCheckAppUpdate:RaBasic
	{
		com.nordevo.project.phonefight.model.app.BundleVersionManager bundleVersionManager{
			get{return MainScene.Scene.BundleVersionManager;}
		}
		
		public override Hashtable GetParams ()
		{
			Hashtable p = getBasicParams ();
			p.Add("curBundleVersion", bundleVersionManager.CurrentBundleVersion);
			return p;
		}
		
		public override void  OnError (Error error)
		{
			base.OnError (error);
		}
		
        public override void  OnResult (object result)
			{
			Hashtable r = (Hashtable)result;
			double appstoreVersion = (double)r["appstoreVersion"];
			bool shouldForceUpdate = (((bool)r["shouldForceUpdate"]));
			bundleVersionManager._____setCheckVersionResult (appstoreVersion,
                                                                shouldForceUpdate);
            }
	}
}
