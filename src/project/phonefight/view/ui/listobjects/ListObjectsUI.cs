/*
 * Builds and runs the equipment screen: a full-screen background, an equipment displayer with a
 * separator, a navigation bar, a title, and either a scrolling list of item families or a shop
 * button, depending on how many items the player owns. SetParams must run before InitializeUI,
 * because initialization reads uiParam for the navigation bar's return state and for the equipment
 * index stamped on each list entry. ON_EQUIPMENT_CHANGED notifications from the player state
 * refresh the displayer, the dimming fog and the shop button. The rest of the class drives
 * tutorial chains chosen by mission id. Each step clears the overlay and adds new components, and
 * each chain ends by dispatching the stored mission step notification back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.listobjects
{
	public class ListObjectsUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		/// <summary>
		/// Set only by SetParams. InitializeUI and createItemsScrollerData dereference it, so it
		/// must be assigned before either runs.
		/// </summary>
		protected ListObjectsUIParam uiParam;

		private Shape bg;

		/// <summary>
		/// Semi-transparent black band that is created once and then attached or detached by
		/// updateFog rather than being destroyed and recreated.
		/// </summary>
		protected Shape fog;

		/// <summary>
		/// Null until initList first runs. initList destroys and replaces it on every call, so at
		/// most one scroller is attached at a time.
		/// </summary>
		protected ScrollerV scroller;
		protected WheelContainer menu;


		protected NavigationBar navBar;

		/// <summary>
		/// Copied from the parameter's ItemCategory in SetParams.
		/// </summary>
		protected string selectedCategory;

		protected Shape equipmentSeparator;
		
		protected TextField titleTxt;

		private EquipmentDisplayer equipmentDisplayer;

		private MobiBt shopBt;

		public ListObjectsUI()
		{
		}

		/// <summary>
		/// Looked up on the scene at each access, so it always reflects the scene's current manager
		/// instead of a cached reference.
		/// </summary>
		private ItemsManager itemsManager
		{
			get
			{
				return MainScene.Scene.ItemsManager;
			}
		}

		private void menuChangeHandler(Notif n)
		{
		}

		override public void InitializeUI ()
		{	
			// The background covers the full scene size and is added first, so everything added
			// later draws over it.
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.DARK_GREY), MainScene.WIDTH, MainScene.HEIGHT);
			AddChild(bg);

			// The fog is sized and placed here but deliberately not added. updateFog decides
			// whether it is shown.
			fog = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.BLACK25), MainScene.WIDTH, MobiDisplay.Get(520));
			fog.Y = MobiDisplay.Get(100);
			fog.ForcedZValue = -900;
			// This subscription is paired with the removal in Destroy. Without that removal, the
			// player state would keep calling update on a destroyed screen.
			MainScene.Scene.MobiManager.MobiState.AddNotifListener("ON_EQUIPMENT_CHANGED", onEquipmentChanged);


			equipmentDisplayer = new EquipmentDisplayer(EquipmentDisplayer.EquipmentDisplayMode.Changeable);
			equipmentDisplayer.Y = MobiDisplay.Get(630);
			equipmentDisplayer.ForcedZValue = -900;
			this.AddChild(equipmentDisplayer);

			equipmentSeparator = Pools.Shape.Create("smartfooter_top_separator");
			// A negative vertical scale flips the separator graphic, and the +1 offset places it
			// just past the displayer's top edge.
			equipmentSeparator.ScaleY= -1;
			equipmentSeparator.Y = equipmentDisplayer.Y + 1;
			equipmentSeparator.ForcedZValue = -900;
			this.AddChild(equipmentSeparator);
			
			navBar = new NavigationBar (true, true);
			// Reading uiParam here is why SetParams has to come first: the navigation bar is told
			// which state to return to.
			navBar.ForcedStateName = uiParam.PreviousStateId;
			AddChild (navBar);
			
			titleTxt = Pools.TextField.Create( "font_tekton_38");
			titleTxt.ForcedZValue = -900;
			titleTxt.Text = assetsManager.GetString("txt_shared_wording", "LIST_OBJECTS_TITLE");
			// Subtracting the text width right-aligns the title so that it ends at the scaled x of
			// 630, whatever the localized string's length.
			titleTxt.X = MobiDisplay.Get(630) - titleTxt.Width;
			titleTxt.Y = navBar.Y + titleTxt.Height;
			AddChild(titleTxt);
			
			shopBt = new MobiBt ("shared_big_round_shop_bt");
			// Centres the button horizontally. Like the fog, it is configured but not added here;
			// updateShopBt attaches it only when the player owns fewer than 4 items.
			shopBt.X = (MainScene.WIDTH - shopBt.Width) / 2f;
			shopBt.Y = MobiDisplay.Get(250);
			shopBt.AddNotifListener(BtNotif.ACTIVATE, onShopClick);
			
			// isInit is raised before the list and visibility updates, so later SetParams calls
			// can tell the UI has already been built.
			isInit = true;
			// The item list is built only when the player owns at least 4 items. With fewer, or
			// with a null collection, only the shop button is offered. This matches the threshold
			// in updateShopBt.
			if (MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count >= 4)
			{
				initList ();
			}
			updateFog();
			updateShopBt();


			// The three equipment missions are started as a progression. P1 starts whenever it is
			// not yet achieved. P2 needs P1 achieved and at least 4 owned items. P3 needs P2
			// achieved and strictly more than 4 items. For example, with exactly 4 items and P1
			// achieved, P2 can start but P3 cannot until a fifth item is owned.
			if(!MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_Equipment_V14_P1"))
			{
				MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_Equipment_V14_P1");
			}
			if(MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_Equipment_V14_P1")
				&& !MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_Equipment_V14_P2")
				&& MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count >= 4 )
			{
				MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_Equipment_V14_P2");
			}
			if(MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_Equipment_V14_P2")
				&& !MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_Equipment_V14_P3")
				&& MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count > 4  )
			{
				MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_Equipment_V14_P3");
			}

		}


		/// <summary>
		/// Accepts three parameter shapes. A typed ListObjectsUIParam is used as given. A Hashtable
		/// must hold a nested Hashtable under the "ListObjectsUI" key, which is handed to the param
		/// constructor. Anything else, including null, yields a default parameter object.
		/// </summary>
		override public void SetParams (System.Object param)
		{			
			if(param is ListObjectsUIParam)
			{
				uiParam = (ListObjectsUIParam)param;
			}
			else if(param is Hashtable)
			{
				uiParam = new ListObjectsUIParam((Hashtable)((Hashtable)param)["ListObjectsUI"]);
			}
			else
			{
				uiParam = new ListObjectsUIParam();
			}
			
			selectedCategory = uiParam.ItemCategory;
			
			if (isInit)
			{
			}
		}

		
		private void onLiveAssetsLoaded (Notif n)
		{
			DebugMM.ALSAREX.LogError("ListObjectsUI onLiveAssetsLoaded");
			update();
		}

		/// <summary>
		/// Handler for ON_EQUIPMENT_CHANGED on the player state. It refreshes everything that
		/// depends on the current equipment.
		/// </summary>
		private void onEquipmentChanged (Notif n)
		{
			update();
		}

		/// <summary>
		/// Refreshes the displayer first, then re-evaluates fog and shop-button visibility from the
		/// current player state.
		/// </summary>
		private void update()
		{
			this.equipmentDisplayer.update();
			updateFog();
			updateShopBt();
		}

		private void updateFog()
		{
			// A slot id of -1 means no equipment slot is waiting for a change, so the fog dims the
			// area. When a slot is pending, the fog is removed.
			if(MainScene.Scene.MobiManager.MobiState.EquipmentPotentialSlotIdForChange == -1)
			{
				this.AddChild(fog);
			}
			else
			{
				this.RemoveChild(fog);
			}
		}

		private void updateShopBt()
		{
			// The shop button is shown while the player owns fewer than 4 items or the collection
			// is null. It is hidden from 4 items upward, the same count at which InitializeUI
			// builds the list.
			if(MainScene.Scene.MobiManager.MobiState.OwnedItems == null || MainScene.Scene.MobiManager.MobiState.OwnedItems.Count < 4)
			{
				this.AddChild(shopBt);
			}
			else
			{
				this.RemoveChild(shopBt);
			}
		}
		
		private void onShopClick(Notif n)
		{
			// Requests a switch to the "shop" state through the notification system instead of
			// opening the shop directly.
			DispatchNotif( new SetStateNotif("NTF_CMD_SET_STATE", "shop" , null));
		}

		private void onCategoryChange (Notif n)
		{
			initList();
		}

		
		/// <summary>
		/// Can be called repeatedly. The previous scroller is detached and destroyed before a new
		/// one is built, so rebuilding never stacks lists. The data is assigned after the scroller
		/// is added as a child.
		/// </summary>
		public void initList ()
		{			
			DebugMM.ALSAREX.LogError("initList");
			if (scroller != null)
			{
				RemoveChild(scroller);
				scroller.Destroy();
			}
			
			ArrayList data = null;
			data = createItemsScrollerData();
			
			// The scroller is created with ListObjectsItem as the type it is given for its
			// entries. The sizes are all passed through MobiDisplay.Get, so they scale with the
			// display.
			scroller = new ScrollerV (new Vector2(MobiDisplay.Get(634), MobiDisplay.Get(495)), MobiDisplay.Get(160), MobiDisplay.Get(5), typeof (ListObjectsItem));
			
			scroller.Y = MobiDisplay.Get(607);
			AddChild (scroller);
			
			scroller.Data = data;
	
		}
		
		/// <summary>
		/// Produces one ItemsHolderModel per family from GetSortedFamilies, keeping the manager's
		/// order and the item order inside each family. For example, families [[a,b],[c]] give two
		/// holders holding two items and one item. An empty family still yields an empty holder,
		/// and no families give an empty list.
		/// </summary>
		private ArrayList createItemsScrollerData ()
		{
			ArrayList result = new ArrayList ();

			List<List<ItemDto>> items = itemsManager.GetSortedFamilies();
			DebugMM.ALSAREX.LogError("createItemsScrollerData " + items.Count);
			foreach( List<ItemDto> itemsInFamily in items)
			{
				ItemsHolderModel family = new ItemsHolderModel();
				family.IsFamily = true;
				// Each family holder carries the equipment index from the screen parameters, which
				// is one more reason uiParam must be set before the list is built.
				family.ItemToChangeEquipmentIndex = uiParam.EquipmentIndex;
				for (int i = 0; i < itemsInFamily.Count; i++)
				{
					ItemDto itemDto = itemsInFamily[i];
					family.Add(itemDto);
				}
				result.Add(family);
			}
			return result;
		}

		/// <summary>
		/// Tears down the objects this screen created and unsubscribes both equipment handlers
		/// before base.Destroy runs.
		/// </summary>
		public override void Destroy ()
		{
			equipmentDisplayer.Destroy();
			equipmentSeparator.Destroy();


			// The shop button's listener is removed before the button is destroyed, and the field
			// is nulled so a second Destroy skips this block.
			if(shopBt!= null)
			{
				shopBt.RemoveNotifListener(BtNotif.ACTIVATE, onShopClick);
				shopBt.Destroy();
				shopBt = null;
			}

			MainScene.Scene.MobiManager.MobiState.RemoveNotifListener("ON_EQUIPMENT_CHANGED", onEquipmentChanged);
			if (scroller != null)
			{
				scroller.Destroy ();
				scroller = null;
			}
			
			if (fog != null)
			{
				fog.Destroy ();
				fog = null;
			}
			
			// Also removes the tutorial's one-shot equipment listener. This covers the case where
			// the screen is destroyed while tutorial step 2 is still waiting for an equipment
			// change.
			MainScene.Scene.MobiManager.MobiState.RemoveNotifListener("ON_EQUIPMENT_CHANGED", onMission_Tuto_3_Equipment_Step_2_Equipment_Changed);
			base.Destroy ();
		}

		public override void Close ()
		{
			// Clears any tutorial overlay before the screen closes, so tutorial components do not
			// outlive the screen.
			MainScene.Scene.DispatchNotif (new TutoNotif ("NTF_CMD_TUTO_CLEAR"));
			base.Close ();
		}

		public override void Open ()
		{
			// Sends the "EquipmentView" analytics event before the base class opens the screen.
			AnalyticsNotif analNotif = new AnalyticsNotif();
			analNotif.InitSimpleEvent( "EquipmentView" );
			DispatchNotif(analNotif);
			
			base.Open ();
		}

		#region feature missions

		/// <summary>
		/// Fixed name that identifies this screen to the step-by-step mission system.
		/// </summary>
		public string UniqueName
		{
			get
			{
				return "uiListObjects";
			}
		}

		/// <summary>
		/// Stores the incoming step so that the end of each tutorial chain can dispatch it back. It
		/// then selects a chain by MissionId. Ids not listed in the switch are stored but start
		/// nothing.
		/// </summary>
		public void SetMissionStep(MissionStepNotif ntf)
		{			
			currentMissionStepNotif = ntf;
			DebugUtils.Channel( "missionAlsarex" ).LogError( UniqueName +" > SetMissionStep > "+ currentMissionStepNotif.StepId);
			switch( currentMissionStepNotif.MissionId )
			{
				case "3":
					Process_Mission_Tuto_3_Equipment();
					break;
				case "Mission_P_Equipment_V14_P1":
					ProcessParallelMissionP1();
					break;
				case "Mission_P_Equipment_V14_P2":
					ProcessParallelMissionP2();
					break;
				case "Mission_P_Equipment_V14_P3":
					ProcessParallelMissionP3();
					break;
			}
		}

		private void ProcessParallelMissionP1()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("Equip1Start");
			pm_p1_1();
		}
		
		/// <summary>
		/// First P1 step. Every step begins by clearing and then covering the overlay, so only the
		/// current step's components are visible. Four focus points 160 units apart on the same row
		/// are highlighted, and the OK button advances to pm_p1_2.
		/// </summary>
		private void pm_p1_1()
		{
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_COVER") );
			
			TutoSmartFaceParam tsfp = new TutoSmartFaceParam();
			tsfp.SmartFaceParam = new SmartFaceParam ();  
			tsfp.TutoComponentID = "smartface1";
			tsfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_1_MESSAGE");
			tsfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tsfp.SmartFaceParam.Enunciator = "none";
			tsfp.SmartFaceParam.OkTouchAction = pm_p1_2;
			tsfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_1_BUTTON");
			// IsClosable is false, so the player can leave the speech bubble only through its OK
			// button, which drives the chain forward.
			tsfp.SmartFaceParam.IsClosable = false;
			tsfp.PosX = MobiDisplay.Get(70);
			tsfp.PosY = MobiDisplay.Get(200);
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD" , tsfp) );
			
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(80) , MobiDisplay.Get(708),  "focus1")) );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(240) , MobiDisplay.Get(708),  "focus2")) );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(400) , MobiDisplay.Get(708),  "focus3")) );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(560) , MobiDisplay.Get(708),  "focus4")) );
		}
		
		/// <summary>
		/// Second P1 step. It shows another speech bubble, with no focus points, whose OK button
		/// ends the mission.
		/// </summary>
		private void pm_p1_2()
		{
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_COVER") );
			
			TutoSmartFaceParam tsfp = new TutoSmartFaceParam();
			tsfp.SmartFaceParam = new SmartFaceParam ();  
			tsfp.TutoComponentID = "smartface2";
			tsfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_3_MESSAGE");
			tsfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tsfp.SmartFaceParam.Enunciator = "none";
			tsfp.SmartFaceParam.OkTouchAction = onParallelMissionP1End;
			tsfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_3_BUTTON");
			tsfp.SmartFaceParam.IsClosable = false;
			tsfp.PosX = MobiDisplay.Get(70);
			tsfp.PosY = MobiDisplay.Get(200);
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD" , tsfp) );
		}
		
		/// <summary>
		/// Ends P1: it sends the end analytics event, clears the overlay and re-dispatches the
		/// stored step notification.
		/// </summary>
		private void onParallelMissionP1End()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("Equip1End");
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( currentMissionStepNotif );
		}

		private void ProcessParallelMissionP2()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("Equip2Start");
			pm_p2_1();
		}
		
		/// <summary>
		/// The single P2 step. A speech bubble and three focus points are shown on the row at
		/// scaled y 532, and OK ends the mission.
		/// </summary>
		private void pm_p2_1()
		{
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_COVER") );
			
			TutoSmartFaceParam tsfp = new TutoSmartFaceParam();
			tsfp.SmartFaceParam = new SmartFaceParam ();  
			tsfp.TutoComponentID = "smartface2";
			tsfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_2_MESSAGE");
			tsfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tsfp.SmartFaceParam.Enunciator = "none";
			tsfp.SmartFaceParam.OkTouchAction = onParallelMissionP2End;
			tsfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_2_BUTTON");
			tsfp.SmartFaceParam.IsClosable = false;
			tsfp.PosX = MobiDisplay.Get(70);
			tsfp.PosY = MobiDisplay.Get(110);
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD" , tsfp) );	
			
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(84) , MobiDisplay.Get(532),  "focus1")) );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(240) , MobiDisplay.Get(532),  "focus2")) );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(390) , MobiDisplay.Get(532),  "focus3")) );

		}
		
		private void onParallelMissionP2End()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("Equip2End");
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( currentMissionStepNotif );
		}

		private void ProcessParallelMissionP3()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("Equip3Start");
			pm_p3_1();
		}

		/// <summary>
		/// P3 has two speech-only steps that share the component id "smartface3". The first step's
		/// OK button leads to pm_p3_2, whose OK button ends the mission.
		/// </summary>
		private void pm_p3_1()
		{
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_COVER") );
			
			TutoSmartFaceParam tsfp = new TutoSmartFaceParam();
			tsfp.SmartFaceParam = new SmartFaceParam ();  
			tsfp.TutoComponentID = "smartface3";
			tsfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_4_MESSAGE");
			tsfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tsfp.SmartFaceParam.Enunciator = "none";
			tsfp.SmartFaceParam.OkTouchAction = pm_p3_2;
			tsfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_4_BUTTON");
			tsfp.SmartFaceParam.IsClosable = false;
			tsfp.PosX = MobiDisplay.Get(70);
			tsfp.PosY = MobiDisplay.Get(210);
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD" , tsfp) );
		}
			
		private void pm_p3_2()
		{
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_COVER") );
			
			TutoSmartFaceParam tsfp = new TutoSmartFaceParam();
			tsfp.SmartFaceParam = new SmartFaceParam ();  
			tsfp.TutoComponentID = "smartface3";
			tsfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_5_MESSAGE");
			tsfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tsfp.SmartFaceParam.Enunciator = "none";
			tsfp.SmartFaceParam.OkTouchAction = onParallelMissionP3End;
			tsfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_PM_EQUIPMENT_5_BUTTON");
			tsfp.SmartFaceParam.IsClosable = false;
			tsfp.PosX = MobiDisplay.Get(70);
			tsfp.PosY = MobiDisplay.Get(210);
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD" , tsfp) );
		}
		
		private void onParallelMissionP3End()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("Equip3End");
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_CLEAR") );
			DispatchNotif( currentMissionStepNotif );
		}

		/// <summary>
		/// Locks the top bar and the navigation bar for every step of mission "3". Only the step id
		/// "Mission_Tuto_3_Equipment_Step_2_Speech" then starts an overlay sequence.
		/// </summary>
		private void Process_Mission_Tuto_3_Equipment()
		{
			DebugUtils.Channel( "missionAlsarex" ).LogError( UniqueName +" > Process_Mission_Tuto_3_Equipment");
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_LOCK_TOPBAR"));
			navBar.Lock(true);
			
			if( currentMissionStepNotif.StepId == "Mission_Tuto_3_Equipment_Step_2_Speech" )
			{
				DebugUtils.Channel( "missionAlsarex" ).LogError( UniqueName +" > Process_Mission_Tuto_3_Equipment 2");
				onProcess_Mission_Tuto_3_Equipment_Step_2_Speech();
			}
		}
		
		#region Step 2
		/// <summary>
		/// Opens step 2. It highlights the four focus points on the row at scaled y 708 and shows a
		/// speech bubble whose OK button moves on to the finger prompt.
		/// </summary>
		private void onProcess_Mission_Tuto_3_Equipment_Step_2_Speech()
		{
			DebugUtils.Channel( "missionAlsarex" ).LogError( "onProcess_Mission_Tuto_3_Equipment_Step_2_Speech");
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(80) , MobiDisplay.Get(708),  "focus1")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(240) , MobiDisplay.Get(708),  "focus2")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(400) , MobiDisplay.Get(708),  "focus3")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(560) , MobiDisplay.Get(708),  "focus4")));
			
			TutoSmartFaceParam tfp = new TutoSmartFaceParam();
			tfp.TutoComponentID = "smartface1";
			tfp.SmartFaceParam = new SmartFaceParam ();  
			tfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_1_Message");
			tfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tfp.SmartFaceParam.Enunciator = "none";
			tfp.SmartFaceParam.IsClosable = false;
			tfp.SmartFaceParam.OkTouchAction = onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_1_Action;
			tfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_1_Button");
			tfp.PosX = MobiDisplay.Get(80);
			tfp.PosY = MobiDisplay.Get(50);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
		}
		
		private void onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_1_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));


			// The finger is first placed at twice the scene height, outside the scene. The update
			// notification for the same component id then moves it to (480, 460), with a target
			// offset of 10 units on each axis and a click animation.
			TutoFingerParam  tfp  = new TutoFingerParam();
			tfp.TutoComponentID = "finger_equipment";
			tfp.PosX = MainScene.WIDTH/2;
			tfp.PosY = MainScene.HEIGHT*2;
			tfp.Action = TutoFingerParam.TutoFingerAction.Place;
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_ADD" , tfp) );
			
			
			tfp = new TutoFingerParam();
			tfp.TutoComponentID = "finger_equipment";
			tfp.PosX = MobiDisplay.Get(480);
			tfp.PosY = MobiDisplay.Get(460);
			tfp.TargetX = tfp.PosX - MobiDisplay.Get(10);
			tfp.TargetY = tfp.PosY + MobiDisplay.Get(10);
			tfp.Action = TutoFingerParam.TutoFingerAction.Move;
			tfp.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif( new TutoNotif("NTF_CMD_TUTO_UPDATE" , tfp) );
			
			
			// This bubble has no OK action or text, so the chain cannot advance from it. Progress
			// waits for the equipment-change listener registered below.
			TutoSmartFaceParam tsfp = new TutoSmartFaceParam();
			tsfp.TutoComponentID = "smartface1_b";
			tsfp.SmartFaceParam = new SmartFaceParam ();  
			tsfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_1_b_Message");
			tsfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tsfp.SmartFaceParam.Enunciator = "none";
			tsfp.SmartFaceParam.IsClosable = false;
			tsfp.PosX = MobiDisplay.Get(80);
			tsfp.PosY = MobiDisplay.Get(50);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tsfp));


			// Registers a second ON_EQUIPMENT_CHANGED handler alongside the permanent one, so the
			// tutorial advances once the player actually changes equipment.
			MainScene.Scene.MobiManager.MobiState.AddNotifListener("ON_EQUIPMENT_CHANGED", onMission_Tuto_3_Equipment_Step_2_Equipment_Changed);
		}

		private void onMission_Tuto_3_Equipment_Step_2_Equipment_Changed (Notif n)
		{
			// Unsubscribes itself before doing anything else, so later equipment changes do not
			// replay this tutorial step.
			MainScene.Scene.MobiManager.MobiState.RemoveNotifListener("ON_EQUIPMENT_CHANGED", onMission_Tuto_3_Equipment_Step_2_Equipment_Changed);
			onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_1_b_Action();
		}
		
		private void onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_1_b_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));

			// Locks the equipment displayer so that it stays locked for the remaining tutorial
			// steps. Each following step repeats the lock.
			equipmentDisplayer.Lock(true);

			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(84) , MobiDisplay.Get(512),  "focus1")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(240) , MobiDisplay.Get(512),  "focus2")));
			
			TutoSmartFaceParam tfp = new TutoSmartFaceParam();
			tfp.TutoComponentID = "smartface1_c";
			tfp.SmartFaceParam = new SmartFaceParam ();  
			tfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_1_c_Message");
			tfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tfp.SmartFaceParam.Enunciator = "none";
			tfp.SmartFaceParam.IsClosable = false;
			tfp.SmartFaceParam.OkTouchAction = onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_1_c_Action;
			tfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_1_c_Button");
			tfp.PosX = MobiDisplay.Get(80);
			tfp.PosY = MobiDisplay.Get(50);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
		}
		
		/// <summary>
		/// Highlights a single point at scaled (600, 920) and shows the next bubble lower on
		/// screen, at scaled y 400.
		/// </summary>
		private void onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_1_c_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));

			equipmentDisplayer.Lock(true);

			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam( MobiDisplay.Get(600) , MobiDisplay.Get(920),  "focus1")));

			TutoSmartFaceParam tfp = new TutoSmartFaceParam();
			tfp.TutoComponentID = "smartface2";
			tfp.SmartFaceParam = new SmartFaceParam ();  
			tfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_2_Message");
			tfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo" , "shared");
			tfp.SmartFaceParam.Enunciator = "none";
			tfp.SmartFaceParam.IsClosable = false;
			tfp.SmartFaceParam.OkTouchAction = onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_2_Action;
			tfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_2_Button");
			tfp.PosX = MobiDisplay.Get(80);
			tfp.PosY = MobiDisplay.Get(400);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
		}
		
		/// <summary>
		/// Last explanatory bubble. It uses a different sprite from the earlier steps and shows no
		/// focus points.
		/// </summary>
		private void onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_2_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			equipmentDisplayer.Lock(true);

			TutoSmartFaceParam tfp = new TutoSmartFaceParam();
			tfp.TutoComponentID = "smartface3";
			tfp.SmartFaceParam = new SmartFaceParam ();  
			tfp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_3_Message");
			tfp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_smartface_luckybubble" , "shared");
			tfp.SmartFaceParam.Enunciator = "none";
			tfp.SmartFaceParam.IsClosable = false;
			tfp.SmartFaceParam.OkTouchAction = onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_3_Action;
			tfp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording" , "TUTO_Mission_Tuto_3_Equipment_Smartface_3_Button");
			tfp.PosX = MobiDisplay.Get(80);
			tfp.PosY = MobiDisplay.Get(400);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tfp));
		}

		/// <summary>
		/// Ends the tutorial. The stored step notification is dispatched first, then the state
		/// switches to "main".
		/// </summary>
		private void onMission_Tuto_3_Equipment_Step_2_Speech_SmartFace_3_Action()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

			DispatchNotif(currentMissionStepNotif);
			DispatchNotif(new SetStateNotif( "NTF_CMD_SET_STATE", "main", null));
		}

		#endregion

		/// <summary>
		/// Stores the ids of already succeeded missions. The list reference is assigned as given,
		/// without copying.
		/// </summary>
		public void InitWithMissionsHistory( List<string> successSbsMissionsIds )
		{	
			succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel( "missionAlsarex" ).LogError( UniqueName +" > InitWithMissionsHistory "); 
		}

		#endregion
	}
}
