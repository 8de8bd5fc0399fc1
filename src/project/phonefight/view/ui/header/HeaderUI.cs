/*
 * Header panel that builds a yellow bar the width of the scene when initialized and starts hidden.
 * Open makes it visible and marks it opened. Close only marks it closed and does not change its
 * visibility.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model;

using com.nordevo.project.phonefight.view.display;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.header
{
	public class HeaderUI:UI   {
		
		private	int nWidth;
		private	int nHeight;
	
		public HeaderUI () {
		}
		
	
		
		public override void InitializeUI(){
			DebugUtils.LOG ("Init Header");
			nWidth=MainScene.WIDTH;
			nHeight=40;
			
			Shape sh=Pools.Shape.Create(nWidth,nHeight,Color.yellow);
			// With the bar 40 high, its Y is MainScene.HEIGHT minus 40.
			sh.Y=MainScene.HEIGHT-nHeight;
			AddChild (sh);
			
			this.Visible=false;
			
		}
		
		public override void Open(){
			DebugUtils.LOG ("Open Header");
			this.Visible=true;
			setOpened();
		}
		
		public override void Close(){
			DebugUtils.LOG ("Close Header");
			
			setClosed();
		}
		public override void Destroy ()
		{
			DebugUtils.LOG ("Destroy Header");
			base.Destroy ();
			
		}
		
		
		
		
	}
}
