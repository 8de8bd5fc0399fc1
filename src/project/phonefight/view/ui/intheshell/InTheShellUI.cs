/*
 * A MobiMasterUI screen that creates a pooled loader background when initialized and shows it
 * between start and end notifications: onStart adds it as a child and onEnd removes it.
 */
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.model;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.intheshell
{
	public class InTheShellUI:MobiMasterUI   {
		Shape bg;
		
		public InTheShellUI () {
			
		}
		
		
		
		private StatesManager statesManager{
			get{return	MainScene.Scene.StatesManager;} 
		}
		
		
		override public void InitializeUI(){
			// The shape is created once here and reused by each add and remove.
			bg=Pools.Shape.Create("loader_bg");
			
			base.InitializeUI ();
			
		}
		
		private void onStart(Notif n){
			debug ("onStartLoading");
			AddChild (bg);
		}
		private void onEnd(Notif n){
			
			debug ("onEndLoading");
			RemoveChild (bg);
			
		}
		
		
		
	}
}
