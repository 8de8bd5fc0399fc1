/*
 * Carries a touch event's local and screen coordinates, movement deltas and touch id, under one of
 * three type names.
 */
using UnityEngine;

namespace com.nordevo.fw.unity.notif
{	
	public class TouchNotif : Notif
	{
		/// <summary>
		/// These are static fields, not constants, so they can't serve as switch case labels.
		/// </summary>
		public static string DOWN 				= "touchDown";
		public static string MOVE 				= "touchMove";
		public static string UP 				= "touchUp";
		
		public float LocalX;
		public float LocalY;
		public float ScreenX;
		public float ScreenY;
		public int TouchId;
		public float DeltaX;
		public float DeltaY;
		
		/// <summary>
		/// Deltas and TouchId start at zero and are set afterwards.
		/// </summary>
		public TouchNotif(string type, bool bubbles, float localX, float localY, float screenX, float screenY) 
			: base(type, bubbles)
		{		
			LocalX		= localX;
			LocalY		= localY;			
			ScreenX		= screenX;
			ScreenY		= screenY;
			DeltaX		= 0;
			DeltaY		= 0;
			TouchId		= 0;
		}
		
		public TouchNotif(string type, bool bubbles) : this (type, bubbles, 0, 0, 0, 0)
		{
			
		}
		
		/// <summary>
		/// Copies the deltas and Target but not TouchId; the dispatcher overwrites Phase on the
		/// clone.
		/// </summary>
		public override Notif Clone()
		{
			return new TouchNotif(type, bubbles, LocalX, LocalY, ScreenX, ScreenY){DeltaX=DeltaX, DeltaY=DeltaY, Target=Target};
		}
		
		public override string ToString()
		{
			return string.Format("[TouchNotif: type={0} phase={1} target={2} localX={3} localX={4} screenX={5} screenY={6} deltaX={7} deltaY={8}]", 
			                     this.type, 
			                     this.Phase,
			                     this.Target,
			                     LocalX,
			                     LocalY,
			                     ScreenX,
			                     ScreenY,
			                     DeltaX,
			                     DeltaY);
		}
	}
}
