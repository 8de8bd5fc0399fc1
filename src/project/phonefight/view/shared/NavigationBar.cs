/*
 * Builds the back-navigation bar, an optional background strip with a back button, and decides
 * what the shared back command does by writing a SetStateNotif into the static
 * CmdBack.BACK_SET_STATE_NOTIF. Every constructor, and each setter for the forced state, its
 * parameter and the eligible list, rebuilds that notif through updateCmdBack. A tap rebuilds it
 * again, then dispatches a bar-specific notif followed by the back command notif. Destroy clears
 * the static notif and lock.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.controller.command.states;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.topbar;
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class NavigationBar : Container
	{

		public static float HEIGHT = MobiDisplay.Get( 85 );
		public const string NAVIGATION_BAR_BACK = "navigation_bar_back";

		protected Shape bg;
		protected NavigationBarBt btBack;

		protected bool useDefaultAction;

		protected string defaultStateName;
		protected object defaultStateParam;

		protected string forcedStateName;
		protected object forcedStateParam;

		private List<string> eligiblePrevStates;

		public NavigationBar(bool hasBg, bool useDA)
		{
			useDefaultAction = useDA;
			// The previous state is captured once, at construction, as the default back target, so
			// later state changes do not move it.
			defaultStateName = MainScene.Scene.StatesManager.PrevState;

			bg = Pools.Shape.Create("shared_navigation_bar_bg_pix");
			bg.Width = MainScene.WIDTH;
			// The background is added even without hasBg, so alignment and Height stay the same;
			// it is only made transparent.
			bg.Alpha = 0.0f;
			AddChild( bg );
			if ( hasBg ){
				bg.Alpha = 1.0f;
			}

			btBack = new NavigationBarBt();
			AddChild( btBack );
			UDisplay.align( btBack, bg, DisplayAlign.Left );

			// The button's own offset replaces the X set by the left alignment above.
			btBack.X = btBack.GetDisplayPositionXZero();
			ApplyDefaultPos ();

			btBack.AddNotifListener(BtNotif.ACTIVATE, onTouchUp);

			// The forced-state constructors call this again after setting their fields, because
			// this chained call ran before those fields were set.
			updateCmdBack();
		}

		public NavigationBar():this(true, true){}

		public NavigationBar( string stateName ) : this(true, true) {
			forcedStateName = stateName;
			updateCmdBack();
		}

		public NavigationBar( string stateName, string stateParam ) : this(true, true) {
			forcedStateName = stateName;
			forcedStateParam = stateParam;
			updateCmdBack();
		}

		public NavigationBar( bool hasBg, string stateName ) : this(hasBg, true) {
			forcedStateName = stateName;
			updateCmdBack();
		}

		public NavigationBar( bool hasBg, string stateName, string stateParam ) : this(hasBg, true) {
			forcedStateName = stateName;
			forcedStateParam = stateParam;
			updateCmdBack();
		}

		public override void Destroy ()
		{
			// Resets the shared back state so a later screen does not inherit this bar's target or
			// lock.
			CmdBack.BACK_SET_STATE_NOTIF = null;
			CmdBack.BACK_LOCKED = false;
			base.Destroy ();
		}

		public string ForcedStateName
		{
			get
			{
				return forcedStateName;
			}
			set
			{
				forcedStateName = value;
				updateCmdBack();
			}
		}

		public object ForcedStateParam
		{
			get
			{
				return forcedStateParam;
			}
			set
			{
				forcedStateParam = value;
				updateCmdBack();
			}
		}

		public List<string> EligiblePrevStates
		{
			get{
				return eligiblePrevStates;
			}
			set{
				eligiblePrevStates = value;
				updateCmdBack();
			}
		}

		protected void onTouchUp(Notif n)
		{
			// Rebuilds the static notif just before dispatching, so the back command sees this
			// bar's current settings even if the static was changed since.
			updateCmdBack();

			DispatchNotif(new Notif(NAVIGATION_BAR_BACK, true));
			DispatchNotif(new SetStateNotif("NTF_CMD_BACK", true));
		}

		/// <summary>
		/// With useDefaultAction off, the back command gets null. Otherwise, with no forced state,
		/// the default goes to SET_STATE only if an eligible list exists and contains it, and every
		/// other case gives SET_PREVIOUS_STATE. A forced state goes to SET_STATE when there is no
		/// list or the list contains it. E.g. forced "shop" with list ["home"] falls back to
		/// SET_PREVIOUS_STATE.
		/// </summary>
		private void updateCmdBack()
		{
			SetStateNotif n = null;

			if (useDefaultAction)
			{
				//forced state name ?
				if( forcedStateName == null )
				{
					//eligible prev states ?
					if( eligiblePrevStates != null )
					{
						//if eligible
						if( eligiblePrevStates.Contains( defaultStateName ) )
						{
							n = new SetStateNotif("NTF_CMD_SET_STATE", defaultStateName, defaultStateParam);
						}
						else
						{
							n = new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE" );
						}
					}
					//if no elligible prev state
					else
					{
						n = new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE" );
					}
				}
				//if forced state name
				else
				{
					//eligible prev states ?
					if( eligiblePrevStates != null )
					{
						//if eligible
						if( eligiblePrevStates.Contains( forcedStateName ) )
						{
							n = new SetStateNotif("NTF_CMD_SET_STATE", forcedStateName, forcedStateParam);
						}
						//if not eligible
						else
						{
							n = new SetStateNotif("NTF_CMD_SET_PREVIOUS_STATE" );
						}
					}
					else
					{
						n = new SetStateNotif("NTF_CMD_SET_STATE", forcedStateName, forcedStateParam);
					}
				}

				CmdBack.BACK_SET_STATE_NOTIF = n;
			}
			else
			{
				CmdBack.BACK_SET_STATE_NOTIF = null;
			}
		}

		public void ApplyDefaultPos()
		{
			Y = YZero;
		}

		/// <summary>
		/// Dims and disables the button and sets the static BACK_LOCKED flag; Lock(false) reverses
		/// both, and Destroy also clears the flag.
		/// </summary>
		public void Lock( bool isLocked = true )
		{
			if( isLocked ){
				btBack.Deactivate();
				CmdBack.BACK_LOCKED = true;
			}
			else{
				btBack.Activate();
				CmdBack.BACK_LOCKED = false;
			}
		}

		public float YZero
		{
			get
			{
				// Scene height minus the top bar height and this bar's height; e.g. 1136 - 100 -
				// 85 gives 951.
				return MainScene.HEIGHT - TopBarUI.HEIGHT - Height;
			}
		}
	}
}
