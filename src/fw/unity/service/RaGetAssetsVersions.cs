/*
 * Sends the two HD flags from the scene config as the request parameters and ignores the server's
 * reply.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;

using StringUtils = com.nordevo.fw.unity.utils.StringUtils;

namespace com.nordevo.fw.unity.service
{
	public class RaGetAssetsVersions : RemoteAction
	{
		#region Constructor
		public RaGetAssetsVersions() : base()
		{
			
		}
		#endregion
		
		#region Overridden methods
		
		override public Hashtable GetParams()
		{
			Hashtable rparams		= new Hashtable();
			rparams.Add( "isHD", scene.Config.ShouldPromptHdAssets );
            rparams.Add("isHDIPad", scene.Config.IsHdIPad);
            
			return rparams;
		}
		
		/// <summary>
		/// These empty overrides replace the base logging, so results and errors of this call are
		/// dropped silently.
		/// </summary>
		override public void OnError( Error error )
		{
		}
		
		override public void OnResult( System.Object result )
		{
		}
		#endregion
	}
}
