/*
 * Scene model, registered under the AudioManagerMediator actor ID, whose private accessors are
 * shortcuts to the scene's SoundManager, StatesManager, MobiManager and CareActionsManager. Each
 * accessor reads MainScene.Scene on every use, so the class keeps no state, and Destroy only
 * defers to the base class.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.model.assets;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.user;
using UnityEngine;
using com.nordevo.project.phonefight.model.db; 


namespace com.nordevo.project.phonefight.model.audio
{
	public class AudioManagerMediator : AbstractModel
	{
		public const string AudioManagerMediatorActorID = "AudioManagerMediator";
		
		public AudioManagerMediator (string sceneId)
			: base("AudioManagerMediator", sceneId)
		{
			
		}
		
		private SoundManager soundManager
		{
			get { return (MainScene.Scene.SoundManager); }
		}
		
		private StatesManager statesManager
		{
			get { return (MainScene.Scene.StatesManager); }
		}
		
		private MobiManager mobiManager
		{
			get { return (MainScene.Scene.MobiManager); }
		}
		
		private MobiState mobiState
		{
			// Goes through mobiManager, so it returns whatever MobiState that manager holds at the
			// time of the call.
			get { return (mobiManager.MobiState); }
		}
		
		private CareActionsManager careActionsManager
		{
			get { return (MainScene.Scene.CareActionsManager); }
		}
		
		public override void Destroy ()
		{
			base.Destroy ();
		}
		
	}
}
