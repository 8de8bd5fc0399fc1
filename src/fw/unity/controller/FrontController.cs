/*
 * Maps notification types to command classes and, once a type is registered, listens for it on the
 * dispatcher given at construction. Each matching notification creates a new command instance
 * through reflection and calls Execute with it, so commands keep no state between notifications.
 * Registration refuses duplicates and types that do not implement ICommand; Remove and RemoveAll
 * detach listeners and mappings, and Destroy empties and drops the map.
 */
using System;
using System.Collections.Generic;

using com.nordevo.fw.unity.core;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.controller
{
	public class FrontController :  IDestroyable
	{
		protected INotifDispatcher dispatcher;

		/// <summary>
		/// Holds the command type per notification type; instances are made on demand in
		/// GetCommand.
		/// </summary>
		protected Dictionary<string,System.Type> d;

		public String CommandsFullQualifiedClassNamesPrefix = string.Empty;
		
		public FrontController( INotifDispatcher dispatcher ) {
			this.dispatcher = dispatcher;
			
			this.d = new Dictionary<string, System.Type>();
		}

		private void handleNotif( Notif n ) {
			ICommand command = GetCommand(n.Type);
			if (command is ICommand) {
				command.Execute(n);
			}
		}
		
		public void RemoveAll(  )
		{
			// Iterates over a copy because Remove deletes entries from d during the loop.
			foreach (KeyValuePair<string,System.Type> item in new List<KeyValuePair<string,System.Type>>(d)) {
				this.Remove(item.Key);
			}
		}
		public void Remove ( String notifType )
		{
			// The listener is removed even when no mapping exists for the type.
			dispatcher.RemoveNotifListener(notifType, handleNotif);

			if (d.ContainsKey(notifType)) {
			    d.Remove(notifType);
			}
		}

		public bool AddCommandClass ( String notifType, System.Type commandType ) {
			if ( this.IsRegistered(notifType) ) {
				DebugFW.ERROR(
					"FrontController.AddCommandClass : "+
					"Une commande est déjà inscrite pour ce type de Notif");
				return false;
			}

			if ( !(typeof(ICommand).IsAssignableFrom(commandType)) ) {
				DebugFW.ERROR(
					"FrontController.AddCommandClass : "+
					"Le Type commandType doit implémenter ICommand ! "+
					"(notifType = '"+notifType+"')"+
					"");
				return false;
			}

		    d.Add(notifType, commandType);
			dispatcher.AddNotifListener(notifType, handleNotif);
		    return true;
		}
		public bool AddCommandClass ( String notifType, System.String fullQualifiedCommandClassName ) {
			// The prefix is prepended, e.g. prefix "a.b." and name "CmdX" resolve "a.b.CmdX"; a
			// null type fails the ICommand check, since IsAssignableFrom(null) is false, and is
			// refused.
			return this.AddCommandClass(notifType, ClassUtils.GetType(this.CommandsFullQualifiedClassNamesPrefix+fullQualifiedCommandClassName));
		}

		public ICommand GetCommand ( String notifType ) {
		    System.Type commandClass = null;
		    
		    if ( !(d.TryGetValue(notifType, out commandClass)) ) {
		        return null;
		    }
		    
		    // Any exception from construction, such as a missing parameterless constructor, is
		    // swallowed and reported as null.
		    try {
		        Object o = Activator.CreateInstance(commandClass);
		        
		        if (o == null || !(o is ICommand)) {
		            return null;
		        }
		        return (ICommand) o;
		    } catch (System.Exception) {
		        return null;
		    }
		}
		
		public bool IsRegistered ( String notifType ) {
			// Builds a throwaway instance to answer, so a mapped type whose construction fails
			// counts as unregistered.
			return (GetCommand(notifType) is ICommand);
		}
		
		public void Destroy()
		{
			this.RemoveAll();
			
			this.d.Clear();
			this.d = null;
		}
	}
}
