/*
 * Parameter object for the list-objects screen: an equipment slot index limited to 0 through 3, an
 * item category, the state to return to (searchfight by default) and an action marking the screen
 * as used for replacement or equipment. Each constructor starts from initValues, then loads from a
 * hashtable or JSON string if one is given. Only the index and the action are written by
 * ToHashtable and read back by FromHashtable.
 */
using System.Collections;

using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.view.ui.listobjects
{
	public class ListObjectsUIParam : MMUIParam
	{
		public enum ListObjectsAction : int
		{
			None = 0,
			Replacement = 1,
			Equipement = 2
		}
		
		protected int equipmentIndex;
		protected string itemCategory;
		protected string previousStateId;
		protected ListObjectsAction action;

		public ListObjectsUIParam ()
		{
			initValues();
		}

		public ListObjectsUIParam ( Hashtable jsParam )
		{
			initValues();
			FromHashtable( jsParam );
		}

		public ListObjectsUIParam ( string jsParam )
		{
			initValues();
			FromJson( jsParam );
		}

		private ItemsManager itemsManager
		{
			get
			{
				return MainScene.Scene.ItemsManager;
			}
		}

		private MobiState mobiState
		{
			get
			{
				return MainScene.Scene.MobiManager.MobiState;
			}
		}

		public virtual void initValues ()
		{
			uiParamName = "ListObjectsUIParam";
			
			previousStateId = "searchfight";
		}

		public int EquipmentIndex
		{
			get
			{
				return equipmentIndex;
			}
			set
			{
				// Out-of-range values fall back to 0 rather than clamping, so 4 and -1 both store
				// 0.
				if ( value >= 0 && value < 4 )
					equipmentIndex = value;
				else
					equipmentIndex = 0;
			}
		}
		
		public string PreviousStateId
		{
			get
			{
				return previousStateId;
			}
			set
			{
				previousStateId = value;
			}
		}
		
		/// <summary>
		/// Replacement and Equipement round-trip; unknown strings come back as None.
		/// </summary>
		public ListObjectsAction GetListObjectsActionFromString ( string s )
		{
			if (s == ListObjectsAction.Replacement.ToString())
				return ListObjectsAction.Replacement;
			if (s == ListObjectsAction.Equipement.ToString())
				return ListObjectsAction.Equipement;
				
			return ListObjectsAction.None;
		}
		
		public string ItemCategory
		{
			get
			{
				return itemCategory;
			}
			set
			{
				itemCategory = value;
			}
		}

		public ListObjectsAction Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
			}
		}

		override public Hashtable ToHashtable ()
		{
			Hashtable obj = new Hashtable();

			obj.Add( "EquipmentIndex", EquipmentIndex );
			obj.Add( "Action", Action.ToString() );

			return obj;
		}
		
		override public bool FromHashtable ( Hashtable ht )
		{
			if (ht == null)
				return false;

			// A missing key yields null; Convert.ToInt32 turns null into 0 and the action parser
			// turns null into None, so an empty hashtable gives index 0 and action None.
			EquipmentIndex = System.Convert.ToInt32( ht["EquipmentIndex"] );
			Action = GetListObjectsActionFromString( ((string)ht["Action"]) );

			return true;
		}
	}
}
