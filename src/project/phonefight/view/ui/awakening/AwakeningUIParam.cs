/*
 * Carries a single awakening action string between UI states. It converts the string to and from a
 * Hashtable, or builds it from JSON through the base class.
 */
using System;
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.awakening
{
	internal class AwakeningUIParam : MMUIParam
	{
		/// <summary>
		/// These are action identifiers for AwakengingAction. Nothing here checks that an assigned
		/// value is one of them.
		/// </summary>
		public class AwakengingActions
		{
			public const String NONE ="awakening_none";
			public const String WAKE_UP ="awakening_wake_up";
			public const String GO_TO_SLEEP ="awakening_go_to_sleep";
			public const String CHECK_FOR_UPDATE ="awakening_check_for_update";
			
			public const String FORCE_CONTENT_UPDATE ="awakening_force_content_update";
			public const String FORCE_APP_UPDATE ="awakening_force_app_update";
			public const String FORCE_APP_QUIT ="awakening_force_app_quit";
		}
		
		
		protected String awakengingAction;
		
		public AwakeningUIParam ()
			:base()
		{	
		}
		
		public AwakeningUIParam ( Hashtable jsParam )
			:base()
		{	
			FromHashtable( jsParam );
		}
		
		public AwakeningUIParam ( String jsParam )
			:base()
		{	
			FromJson( jsParam );
		}
		
		public String AwakengingAction{
			get { return awakengingAction; }
			set { awakengingAction = value; }
		}
		
		public virtual Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable ();
			
			ht.Add ( "AwakengingAction", AwakengingAction );
			
			return ht;
		}
		
		/// <summary>
		/// Null input returns false and leaves the action unchanged. A missing key sets the action
		/// to null, and a non-string value makes the cast throw. The key must match the one
		/// ToHashtable writes, or a round trip loses the action.
		/// </summary>
		public virtual bool FromHashtable( Hashtable ht )
		{
			if ( ht == null )
			{
				return false;
			}
			AwakengingAction = ( String ) ht["AwakengingAction"];
			return true;
		}
	}
}
