/*
 * Keeps per-type handler lists and dispatches notifications in capture, target and bubble phases.
 * Normal handlers and capture handlers live in separate tables that map a type to an ArrayList. An
 * AT_TARGET dispatch on a DisplayObject first collects its Parent chain. It then sends a capture
 * clone from the root down, runs its own normal handlers, and, when Bubbles is set, sends a bubble
 * clone back up. During a dispatch the target loop skips handlers removed one by one, through
 * removedListeners, and stops after a RemoveAllNotif, through cleared; removedListeners is reset
 * when the dispatch ends.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;


namespace com.nordevo.fw.unity.notif
{	
	public class NotifDispatcher : PooledObject, INotifDispatcher
	{
		#region Variables
		/// <summary>
		/// Handlers for the target and bubbling phases.
		/// </summary>
		private Hashtable	listenersByType;
		/// <summary>
		/// Handlers for the capturing phase only.
		/// </summary>
		private Hashtable	listenersCaptureByType;
		/// <summary>
		/// Handlers removed while a dispatch runs, keyed by type.
		/// </summary>
		private Hashtable	removedListeners;
		
		protected bool		isDispatching;
		protected bool		destroyed;
		#endregion

		
		#region Constructor
		public NotifDispatcher():base()
		{
			listenersByType			= new Hashtable();
			listenersCaptureByType	= new Hashtable();
			removedListeners		= new Hashtable();
			
			destroyed				= false;
			cleared					= false;

		}
		#endregion
		
		#region Methods public
		
		public void AddNotifListener( String type, NotifHandler handler )
		{
			AddNotifListener(type, handler, false);
		}
		
		public void AddNotifListener( String type, NotifHandler handler, bool useCapture )
		{
			Hashtable listeners = !useCapture ? listenersByType : listenersCaptureByType;
			if( listeners == null ) return;
			
			// Re-enables target delivery that RemoveAllNotif switched off.
			cleared = false;
			
			if( listeners[type] == null )
			{
				listeners[type] = new ArrayList();
			}
			
			ArrayList listenersArray = (ArrayList) listeners[type];
			if( !listenersArray.Contains( handler ) )
				listenersArray.Add( handler );
		}
		
		public void RemoveNotifListener( String type, NotifHandler handler )
		{
			RemoveNotifListener(type, handler, false);
		}
		
		public void RemoveNotifListener( String type, NotifHandler handler, bool useCapture )
		{
			Hashtable listeners = !useCapture ? listenersByType : listenersCaptureByType;
			if( listeners == null ) return;
			
			ArrayList arrayListeners = (ArrayList) listeners[type];
			if( arrayListeners == null ) return;
			
			// A filtered copy replaces the list, so a dispatch loop already walking the old list
			// keeps stable indices.
			ArrayList newArrayListeners = new ArrayList();
			
			System.Int32 lenListeners = arrayListeners.Count;
			System.Int32 indexL		  = 0;
			for (indexL = 0; indexL < lenListeners; indexL++) 
			{
				if(handler.Equals(arrayListeners[indexL])) 
				{
					// The old list may still be walked, so the handler is also recorded for the
					// target loop to skip.
					if ( isDispatching )
					{
						ArrayList arrayRemoveds = (ArrayList)removedListeners[type];
						if ( arrayRemoveds == null ) 
							removedListeners.Add( type, arrayRemoveds = new ArrayList() );
						if ( !arrayRemoveds.Contains(handler) )
							arrayRemoveds.Add(handler);
					}
				}
				else
				{
					newArrayListeners.Add(arrayListeners[indexL]);
				}
			}
			
			listeners[type] = newArrayListeners;
		}
		
		
		public bool HasNotifListener( String type, NotifHandler handler )
		{
			return HasNotifListener( type, handler, false );
		}
		
		public bool HasNotifListener( String type, NotifHandler handler, bool useCapture )
		{
			Hashtable listeners = !useCapture ? listenersByType : listenersCaptureByType;
			if( listeners == null ) return false;
			
			if( listeners[type] == null ) return false;
			
			ArrayList listenersArray = (ArrayList)listeners[type];
			return listenersArray.Contains(handler);
		}
		
		public void DispatchNotif( Notif e )
		{
			if (released) return;
			
			if ( e == null ) return;
			
			isDispatching = true;
			
			// Only the first dispatcher sets Target; the clones sent to ancestors keep it.
			if ( e.Target == null) e.Target = this;
			
			e.CurrentTarget = this;
			
			DisplayObject ancestor 	= null;
			DisplayObject o 		= null;
			Notif n;
			NotifHandler listener;
			
			ArrayList ancestors = new ArrayList();
			
			switch(e.Phase)
			{
				case NotifPhase.CAPTURING_PHASE:
				case NotifPhase.BUBBLING_PHASE:
					// This branch runs every handler in the matching table without checking
					// removedListeners or cleared. The count is read once, so handlers added
					// meanwhile wait for the next notification.
					ArrayList arrayListeners = (ArrayList) ( e.Phase == NotifPhase.CAPTURING_PHASE ? listenersCaptureByType[e.Type] : listenersByType[e.Type]);
					if( arrayListeners != null )
					{
						System.Int32 len = arrayListeners.Count;
						System.Int32 index;
						for (index = 0; index < len; index++) 
						{
							listener = (NotifHandler)arrayListeners[index];
							listener( e );
						}
					}
					
					break;
				
				case NotifPhase.AT_TARGET:
					
					// get all ancestors of target ;
					if ( this is DisplayObject )
					{
						o = (DisplayObject)this;
						o = o.Parent;
					}
					
					// ancestors ends up nearest first: for this under P under G it holds [P, G]. A
					// dispatcher that is not a DisplayObject collects none.
					while( o != null )
					{
						ancestors.Add(o);
						o = o.Parent;
					}
					
					// capturing phase ;
					n = e.Clone();
					// Set explicitly because Clone may not copy Target, and a null Target would
					// make each ancestor claim it.
					n.Target = e.Target;
					n.Phase	= NotifPhase.CAPTURING_PHASE;
					
					System.Int32 lenAncestors = ancestors.Count;
					// The loop runs backwards, so capture goes root first: G, then P.
					for( ; (--lenAncestors) > -1; )
					{
						ancestor = (DisplayObject)ancestors[lenAncestors];
						ancestor.DispatchNotif(n);
					}
				
					// at target phase ;
					
					ArrayList arrayListeners1 = (ArrayList)listenersByType[e.Type];
					if ( arrayListeners1 != null )
					{
						System.Int32 lenListeners = arrayListeners1.Count;
						System.Int32 index;
						// cleared stops the remaining handlers after one of them calls
						// RemoveAllNotif; single removals are filtered through removedListeners.
						for (index = 0; index < lenListeners; index++) 
						{
							// add a check as the dispatchNotif may remove all notification listeners
							if ( cleared ) continue;
							
							listener = (NotifHandler)arrayListeners1[index];
							if ( removedListeners[e.Type] == null || !((ArrayList)removedListeners[e.Type]).Contains( listener ) )
							{	
								listener(e);
							}
						}
					}
					
					// bubbling phase ;
					if ( e.Bubbles )
					{
						n			= e.Clone();
						n.Target	= e.Target;
						n.Phase		= NotifPhase.BUBBLING_PHASE;
						
						System.Int32 lenAncestors1  = ancestors.Count;
						System.Int32 index;
						// Nearest first: P, then G, all sharing one clone.
						for (index = 0; index < lenAncestors1; index++) 
						{
							ancestor = (DisplayObject)ancestors[index];
							ancestor.DispatchNotif(n);
						}
					}
					break;
			}
			
			isDispatching		= false;
			// A fresh table, so this dispatch's removals don't hide handlers next time.
			removedListeners	= new Hashtable();
		}
		
					
		
		public void RemoveAllNotif()
		{
			cleared = true;
			listenersByType 		= new Hashtable();
			listenersCaptureByType	= new Hashtable();
		}
		
		public override void Destroy()
		{
			// A pool can veto destruction, which leaves the listeners in place.
			if( Pools.ShouldCancelDestroy(this) )
				return;
			
			RemoveAllNotif();
			
			base.Destroy();
			
			destroyed = true;
		}
		
		public override void Setup(params object[] objects)
		{
			base.Setup();
			
			// Rebuilds the tables for an instance reused from the pool.
			listenersByType 		= new Hashtable();
			listenersCaptureByType	= new Hashtable();
			removedListeners		= new Hashtable();
			
			destroyed				= false;
		}
		#endregion
	}
}
