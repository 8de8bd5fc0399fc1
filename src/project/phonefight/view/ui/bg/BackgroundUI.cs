/*
 * A half-transparent red overlay the size of the scene. InitializeUI builds it hidden, and each
 * lifecycle step writes a log line.
 */
using com.nordevo.fw.unity.view.display;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.bg
{
	public class BackgroundUI : UI
	{
	
		private int nWidth;
		private int nHeight;
		
		public BackgroundUI()
		
		{
		
		}
	
		public override void InitializeUI()
		
		{
			DebugUtils.LOG( "Init BG" );
			nWidth = MainScene.WIDTH;
			nHeight = MainScene.HEIGHT;

			// The size is read from MainScene once, at initialization.
			Shape bg = Pools.Shape.Create( nWidth, nHeight, Color.red );
			AddChild ( bg );
			Visible = false;
			Alpha = 0.5f;
			
		}	
		
		public override void Open()
		{
			DebugUtils.LOG( "Open BG" );
			Visible = true;
			setOpened ();
		}
		
		/// <summary>
		/// Close only calls setClosed. Visible stays true after the first Open, because nothing
		/// here hides the overlay again.
		/// </summary>
		public override void Close()
		{
			DebugUtils.LOG( "Close BG" );
			setClosed();
		}
		
		public override void Destroy ()
		{
			DebugUtils.LOG( "Destroy BG" );
			base.Destroy ();
		}
	}
}
