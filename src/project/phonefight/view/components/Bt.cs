/*
 * Turns a Shape into a push button. A touch down on the button marks it pressed, shows the down
 * state and starts listening to the scene for moves and releases. A move whose target is not the
 * button cancels the press. A release restores the up state and, if the press survived, dispatches
 * a BtNotif.ACTIVATE notification that bubbles according to Bubble. Subclasses draw the two states
 * by overriding displayUp and displayDown, and Lock adds a half-transparent look on top of
 * Activate and Deactivate.
 */
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.components
{
	public class Bt  : com.nordevo.fw.unity.view.display.Shape
	{
		#region protected and private attributes
		
		/// <summary>
		/// Set on touch down and cleared by a move off the button or by a release; touchUpHandler
		/// dispatches ACTIVATE only while it is set.
		/// </summary>
		protected bool activateWhenUp;
		protected bool pressed;
		protected bool activated;
		
		private bool bubble;

		#endregion	

		#region constructor and destructor

		public Bt():base()
		{
			bubble = true;
			pressed = false;
			activateWhenUp = false;
			Interactive = true;
			Activate();
		}
		
		#endregion
		
		#region event handlers	
		
		protected virtual void touchDownHandler(Notif ntf)
		{
			// Listening on the default scene rather than on the button catches moves and releases
			// that happen after the finger leaves the button's area.
			Scene.DefaultScene.AddNotifListener   (TouchNotif.MOVE, touchMoveHandler);
			Scene.DefaultScene.AddNotifListener   (TouchNotif.UP, touchUpHandler);
	
			activateWhenUp = true;
			pressed = true;
			displayDown();
		}
		
		protected virtual void touchMoveHandler(Notif ntf)
		{		
			
			// Once a move reports another target, the press is dropped; moving back onto the
			// button does not restore it.
			if(pressed && ntf.Target != this)
			{
				activateWhenUp = false;
				pressed = false;
				displayUp();
			}
		}
		
		protected virtual void touchUpHandler(Notif ntf)
		{
			// Detaching here limits the scene listeners to a single press; the next touch down
			// adds them again.
			Scene.DefaultScene.RemoveNotifListener(TouchNotif.MOVE, touchMoveHandler);
			Scene.DefaultScene.RemoveNotifListener(TouchNotif.UP, touchUpHandler);
			
			displayUp();
			if(activateWhenUp)
            {
				DispatchNotif(new BtNotif(BtNotif.ACTIVATE, bubble));
                activateWhenUp = false;
            }
		}
		
		#endregion
		
		#region protected methods
		
		protected virtual void displayUp()
		{
		}
		
		protected virtual void displayDown()
		{
		}
		
		#endregion
		
		#region public methods
		
		public override void Destroy()
		{
			Scene.DefaultScene.RemoveNotifListener   (TouchNotif.MOVE, touchMoveHandler);
			Scene.DefaultScene.RemoveNotifListener   (TouchNotif.UP, touchUpHandler);
			
			base.Destroy();
		}
		
		public virtual void Activate()
		{
			activated = true;
			AddNotifListener (TouchNotif.DOWN, touchDownHandler);
			AddNotifListener (TouchNotif.UP, touchUpHandler);
		}
		
		public virtual void Deactivate()
		{
			activated = false;
			RemoveNotifListener (TouchNotif.DOWN, touchDownHandler);
			RemoveNotifListener (TouchNotif.UP, touchUpHandler);
		}
		
		public virtual void Lock(bool isLocked)
		{
			if (isLocked)
            {
				Deactivate();
				Alpha = .5f;
			}
            else
            {
				Activate();
				Alpha = 1f;
			}
			
		}
		#endregion
		
		#region getters setters
		
		public bool Bubble
		{
			get
			{
				return bubble;
			}
			set
			{
				bubble = value;
			}
		}
		
		public bool Activated
		{
			get
			{
				return activated;
			}
			set
			{
				activated = value;
				if (activated)
				{
					Activate();
				}
				else
				{
					Deactivate();
				}
			}
		}
		
		#endregion
	}
}
