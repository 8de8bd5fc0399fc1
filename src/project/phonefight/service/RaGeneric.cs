/*
 * Sends whatever parameter object GenericServerCallsManager.GetNextServerCallParam returns,
 * converted with ToHashtable, and adds none of the shared basic parameters, since the class
 * extends RemoteAction directly.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;


namespace com.nordevo.project.phonefight.service
{
	public class RaGeneric : RemoteAction
	{
		public override Hashtable GetParams ()
		{
			return MainScene.Scene.GenericServerCallsManager.GetNextServerCallParam().ToHashtable();
		}

	}
}
