/*
 * Runs the skin screen for one face-part category: it lists the player's owned skin items, offers
 * a machine that starts a skin generation, and shows either a countdown panel or a welcome panel
 * depending on whether a generation is running. SetParams has to run before InitializeUI, because
 * it fixes the category (part and uiParam) that the list, setGenerationStatus and every owned or
 * unowned query read. Generation state lives in the shared SkinManager, so IsGenerating reads it
 * instead of keeping a local flag, and each ON_SKIN_ITEM_WON notif refreshes that status and
 * reloads the list assets. SetMissionStep routes mission steps to scripted tutorial sequences that
 * add and remove overlay components through TutoNotif commands, advance through one-shot listeners
 * on the machine, list, skin manager and state manager, and report completion by dispatching the
 * stored step notif back. Destroy detaches the tutorial listeners whether or not they were ever
 * added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{
	/// <summary>
	/// UI Mobi Shop
	/// </summary>
	public class  SkinListUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		/// <summary>
		/// Category id copied from uiParam.SkinCatId in SetParams ("hair" when none is given); it
		/// drives the list contents, the owned/unowned queries, the welcome panel and the popup
		/// wording.
		/// </summary>
		private string part;
		private List<AnchorId> anchors;
        private NavigationBar navBar;
        private SkinList list;
        private Machina machina;
		private SkinChrono chrono;
		private SkinWelcome welcome;
		private bool generating;
		private MobiBt btCancel;
		private MobiBt btValid;
		/// <summary>
		/// Handle of the pending asset load for the list; kept so the next reloadList or Destroy
		/// can cancel it before it completes. Null until the first reload.
		/// </summary>
		private string listAssetsStackId;
		/// <summary>
		/// Parameters fixed by the first SetParams call before InitializeUI; later calls keep this
		/// object and only re-default its SkinCatId.
		/// </summary>
		private SkinListUIParam uiParam;
		
		/// <summary>
		/// One-shot delay used by the skin tutorial between a selection and the next tutorial step;
		/// created anew on each selection.
		/// </summary>
		private System.Timers.Timer missionSkinTimer;
		private System.Timers.ElapsedEventHandler missionSkinTimerHandler;
		
		/// <summary>
		/// Shortcut to the scene-wide skin manager; the rest of the class also reaches the same
		/// object through MainScene.Scene.SkinManager directly.
		/// </summary>
		private SkinManager skinManager { get { return MainScene.Scene.SkinManager; } }

		/// <summary>
		/// Applies a chosen skin item to the current mobi. An item can cover several anchors, so it
		/// is assigned to each of them before the change is saved.
		/// </summary>
		private void skinSelectedHandler(Notif ntf)
		{	
            var item = (SkinListItemNotif)ntf;
			var anchorIds = item.SkinItem.AnchorIds;
			// The loop pre-decrements, so it walks indices n-1 down to 0; with an empty anchor
			// list (n = 0) it ends at once and only the save below runs.
			int n = anchorIds.Count;
			//Affectation du skin
            while (--n > -1) 
			{
                MainScene.Scene.MobiManager.MobiState.Skin.SetSkinItem(anchorIds[n], item.SkinItem);
			}
			// Commits the assignment right away instead of waiting for btValid, so picking an item
			// from the list is persisted on its own.
			MainScene.Scene.MobiManager.MobiState.SaveSkinChanges();
		}

		/// <summary>
		/// Runs when the skin manager reports a won item: the generation has ended, so the
		/// machine/chrono/welcome state is recomputed and the list reloads to include the new owned
		/// item.
		/// </summary>
		private void onSkinItemWonHandler(Notif ntf)
		{
            setGenerationStatus();
            reloadList();
		}

			/// <summary>
			/// Handler for the machine's "generateSkin" notif. If the category still has unowned
			/// items, setting IsGenerating to true starts a generation (unless one is already
			/// running) and refreshes the panels.
			/// </summary>
			private void generateSkinHandler(Notif ntf)
			{
				if (skinManager.GetSkinItemsForCateg(part, SkinManager.Filter.Unowned).Count > 0)
				{
					IsGenerating = true;
				}
				else
				{
					IsGenerating = false;
					// Nothing is left to win here, so the status is refreshed without launching
					// anything and the player gets the "no more skins" popup.
					checkIfSkinsAreStillAvailable();
				}
			}

        /// <summary>
        /// Discards pending skin changes and takes both buttons off the display.
        /// </summary>
        private void btCancelHandler(Notif ntf)
        {
            MainScene.Scene.MobiManager.MobiState.CancelSkinChanges();
			RemoveChild(btValid);
            RemoveChild(btCancel);
        }

        /// <summary>
        /// Saves pending skin changes and takes both buttons off the display, as the cancel handler
        /// does.
        /// </summary>
        private void btValidHandler(Notif ntf)
        {
            MainScene.Scene.MobiManager.MobiState.SaveSkinChanges();
			RemoveChild(btValid);
			RemoveChild(btCancel);
        }

		/// <summary>
		/// Completion callback of the asset stack started in reloadList; the list is redrawn only
		/// once its owned items' assets have loaded.
		/// </summary>
		private void loadListAssetsCompleteHandler(Notif ntf)
		{
			list.Update();
		}

        private void navBarBackHandler(Notif ntf)
        {
        }

		/// <summary>
		/// One-shot: on the first won item after the "waiting" hint was shown, it unsubscribes and
		/// removes that hint by its component id.
		/// </summary>
		private void TUTO_Mission_Skin_SkinList_Waiting_onSkinItemWonHandler(Notif n)
		{
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", TUTO_Mission_Skin_SkinList_Waiting_onSkinItemWonHandler);
			TutoSmartFaceParam tuto_smartFaceParam =  new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface_skin_waiting";
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", tuto_smartFaceParam));
		}
		
		/// <summary>
		/// Same pattern as the waiting variant, for the "paying" hint added when the player owns 17
		/// skins.
		/// </summary>
		private void TUTO_Mission_Skin_SkinList_Paying_onSkinItemWonHandler(Notif n)
		{
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", TUTO_Mission_Skin_SkinList_Paying_onSkinItemWonHandler);
			TutoSmartFaceParam tuto_smartFaceParam =  new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface_skin_paying";
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", tuto_smartFaceParam));
		}
		
		/// <summary>
		/// Syncs the panels with SkinManager's generation state. While generating, the machine runs
		/// and the chrono replaces the welcome panel; otherwise the chrono is destroyed, the
		/// machine stops and the welcome panel is shown for the current category.
		/// </summary>
		private void setGenerationStatus()
		{
			if (IsGenerating)
			{
				// The chrono is created only when the running generation belongs to this screen's
				// category; a generation for another category still hides the welcome panel and
				// launches the machine, but shows no countdown.
				if (uiParam.SkinCatId == MainScene.Scene.SkinManager.GeneratingSkinCateg)
				{
                chrono = new SkinChrono();
				chrono.X = MobiDisplay.Get(4);
				// The chrono uses the same spot as the welcome panel, just below the machine (its
				// height plus 10 scaled units), since only one of the two is visible at a time.
				chrono.Y = (int)(machina.Height + MobiDisplay.Get(10));
				chrono.Show();
                AddChild(chrono, 0);
				}

				deleteWelcome();
                machina.Launch();

				// The tutorial hints depend on exact owned counts: at 15 owned skins the waiting
				// hint appears; at 17, and only if the running generation's category matches this
				// list, the paying hint appears. Any other count shows neither.
				if(MainScene.Scene.MobiManager.MobiState.OwnedSkins.Count == 15)
				{
					var smartFaceParam = new TutoSmartFaceParam();
						smartFaceParam.TutoComponentID = "smartface_skin_waiting";
						smartFaceParam.SmartFaceParam = new SmartFaceParam();
						smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
                          "TUTO_Mission_Skin_SkinList_Waiting_Message",
                          new string[]{});
						smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
						smartFaceParam.SmartFaceParam.Enunciator = "none";
						smartFaceParam.SmartFaceParam.IsClosable = false;
						smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Skin_SkinList_Waiting_Button");
						smartFaceParam.PosX = MobiDisplay.Get(130);
						smartFaceParam.PosY = MobiDisplay.Get(510);
						DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
						
						// The hint is removed by its own one-shot handler when the next item is
						// won.
						MainScene.Scene.SkinManager.AddNotifListener("ON_SKIN_ITEM_WON", TUTO_Mission_Skin_SkinList_Waiting_onSkinItemWonHandler);
				}
				
				if(MainScene.Scene.MobiManager.MobiState.OwnedSkins.Count == 17 && uiParam.SkinCatId == MainScene.Scene.SkinManager.RunningSkinGeneration.SkinCateg)
				{
					var smartFaceParam = new TutoSmartFaceParam();
						smartFaceParam.TutoComponentID = "smartface_skin_paying";
						smartFaceParam.SmartFaceParam = new SmartFaceParam();
						smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
						"TUTO_Mission_Skin_SkinList_Paying_Message",
						new string[]{});
						smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
						smartFaceParam.SmartFaceParam.Enunciator = "none";
						smartFaceParam.SmartFaceParam.IsClosable = false;
						smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Skin_SkinList_Paying_Button");
						smartFaceParam.PosX = MobiDisplay.Get(130);
						smartFaceParam.PosY = MobiDisplay.Get(530);
						DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
						
						MainScene.Scene.SkinManager.AddNotifListener("ON_SKIN_ITEM_WON", TUTO_Mission_Skin_SkinList_Paying_onSkinItemWonHandler);
				}
				
				// Each generating pass subscribes onSkinItemWonHandler, so the end of the
				// generation triggers this method again through the else branch and reloads the
				// list.
				MainScene.Scene.SkinManager.AddNotifListener("ON_SKIN_ITEM_WON", onSkinItemWonHandler);
			}
			else
			{
				// The chrono exists only after a generating pass for this category, so it may be
				// null here.
				if (chrono != null) deleteChrono();
                machina.Stop();
				
                // The welcome panel stays a child for the whole life of the screen; it is only
                // hidden and shown again, never recreated.
                welcome.SkinType = part;
				welcome.X = MobiDisplay.Get(4);
				welcome.Y = (int)(machina.Height + MobiDisplay.Get(10));
				welcome.Show();
			}
		}
		
		/// <summary>
		/// Enables the machine while the category has unowned items. Otherwise it disables the
		/// machine and opens a popup whose text matches the category.
		/// </summary>
		private void checkIfSkinsAreStillAvailable()
		{
			if (skinManager.GetSkinItemsForCateg(part, SkinManager.Filter.Unowned).Count > 0)
			{
                machina.Activate(true);
			}
			else
			{
                machina.Activate(false);
				
				// Parts outside the five handled cases keep empty message and button strings; the
				// popup is still dispatched.
				string message = string.Empty;
				string button = string.Empty;
				switch (part)
				{
					case "hair" :
						message = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_HAIR_MESSAGE");
						button = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_HAIR_BUTTON");
					break;
					case "mouth" :
						message = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_MOUTH_MESSAGE");
						button = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_MOUTH_BUTTON");
					break;
					case "eye" :
						message = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_EYE_MESSAGE");
						button = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_EYE_BUTTON");
					break;
					case "bg" :
						message = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_BG_MESSAGE");
						button = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_BG_BUTTON");
					break;
					case "nose" :
						message = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_NOSE_MESSAGE");
						button = MobiString.GetString("txt_shared_wording", "SKINLIST_NO_MORE_NOSE_BUTTON");
					break;
					default :
						message = string.Empty;
						button = string.Empty;
					break;
				}
				
				PopupMessageParam popupMessageParam = new PopupMessageParam();
				popupMessageParam.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_no_more_skin", "popupmessage");
				popupMessageParam.Message = message;
				popupMessageParam.MessageActionText = button;
				// When the popup closes, the state manager is directed back to the "skinlist"
				// state.
				popupMessageParam.AfterCloseStateId = "skinlist";
				MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", popupMessageParam));
			}
		}
		
		private void deleteChrono()
		{
			chrono.Destroy();
			chrono = null;
		}
		
		private void deleteWelcome()
		{
		    welcome.Hide();
		}
		
		/// <summary>
		/// Cancels any pending load, then loads the assets of the owned items of this category
		/// under the UI id "uiSkinList" (the same value as UniqueName) at very high priority. The
		/// list updates when they finish.
		/// </summary>
		private void reloadList()
		{
			if (listAssetsStackId != null) MainScene.Scene.AssetsManager.CancelStackForUis(listAssetsStackId);
			List<SkinItem> skinItems = MainScene.Scene.SkinManager.GetSkinItemsForCateg(part, SkinManager.Filter.Owned);
			// The mediator works on IPromptable, so the skin items are cast into a new list of
			// that type; the result is a list of asset ids without duplicates.
			List<string> assetIds = MainScene.Scene.AssetsManagerMediator.GetUniqueAssetsIdsGroupedForPromptables(
					     new List<com.nordevo.project.phonefight.model.common.prompt.IPromptable>(skinItems.Cast<com.nordevo.project.phonefight.model.common.prompt.IPromptable>()));
			this.listAssetsStackId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(assetIds, new List<string>{"uiSkinList"}, Priority.VERY_HIGH, loadListAssetsCompleteHandler);
		}
		
		/// <summary>
		/// Builds the cancel and validate buttons and wires their handlers; this method does not
		/// add them to the display.
		/// </summary>
		private void initBts()
		{
			btCancel = new MobiBt("skin_btcancel");
			// Cancel sits at the left under the machine, offset by 10 raw units rather than a
			// MobiDisplay.Get value as the chrono and welcome positions use.
			btCancel.Y = machina.Height + 10;
			btCancel.AddNotifListener(BtNotif.ACTIVATE, btCancelHandler);
			
			btValid = new MobiBt("skin_btvalid");
			// Right-aligned: its left edge is the screen width minus its own width, so a 120-wide
			// button on a 640-wide screen starts at x = 520.
			btValid.X = MainScene.WIDTH - btValid.Width;
			btValid.Y = btCancel.Y;
			btValid.AddNotifListener(BtNotif.ACTIVATE, btValidHandler);
		}

        #region IDisplayObject implementation
		
		/// <summary>
		/// Accepts either a SkinListUIParam as is, or a Hashtable whose "SkinListUI" entry is
		/// itself a Hashtable used to build one. Any other type, or null, yields default
		/// parameters.
		/// </summary>
		public override void SetParams(System.Object param)
		{
			SkinListUIParam localParam = null;
			//Utilisé par les caches
			if (param is SkinListUIParam) localParam = (SkinListUIParam)param;
			//Utilisé par le framework uis = paramètres encapsulés dans une hashtable générique
			if (param is Hashtable) localParam = new SkinListUIParam((Hashtable)((Hashtable)param)["SkinListUI"]);

			// Once InitializeUI has set isInit, uiParam is kept and the new parameters are
			// ignored, apart from the category default and copy below.
			if (isInit)
			{
				//Thread Safe
			}
			else
			{
				if (localParam != null)
				{
					uiParam = localParam;
				}
				else
				{
					//valeurs par défaut
					uiParam = new SkinListUIParam();
				}
			}

			// Runs on every call, so part always mirrors uiParam.SkinCatId, with "hair" standing
			// in for a missing category.
			if (uiParam.SkinCatId == null) uiParam.SkinCatId = "hair";
			part = uiParam.SkinCatId;
		}

		/// <summary>
		/// Creates the children off-screen for Open to tween in: the welcome panel above by its
		/// height, the navigation bar left by its width, the list 200 scaled units up and the
		/// machine above its own height plus 100.
		/// </summary>
		public override void InitializeUI()
		{	
			welcome = new SkinWelcome();
            welcome.Y = -welcome.Height;
            AddChild(welcome);

            navBar = new NavigationBar(false, "skinmenu");
			navBar.X = -navBar.Width;
			navBar.Y = navBar.YZero - MobiDisplay.Get(125f);
			AddChild(navBar);

            list = new SkinList(part);
			list.Y = MobiDisplay.Get(-200);
            list.AddNotifListener(SkinListItemNotif.SELECTED, skinSelectedHandler);
            AddChild(list);

            machina = new Machina();
			// The machine has to exist before initBts and setGenerationStatus, which both read its
			// height and call into it.
			machina.Y = -machina.Height - MobiDisplay.Get(100);
            machina.AddNotifListener("generateSkin", generateSkinHandler);
            AddChild(machina);
			
			initBts();
            setGenerationStatus();
            
			// Sets the machine's active state from the same unowned-items test that
			// checkIfSkinsAreStillAvailable uses, but without the popup on opening.
			if (skinManager.GetSkinItemsForCateg(part, SkinManager.Filter.Unowned).Count > 0)
			{
                machina.Activate(true);
			}
			else
			{
                machina.Activate(false);
			}
				
			// Saves the current skin state when the screen is built; a later CancelSkinChanges
			// (cancel button or EndClose) acts on changes made after this point.
			MainScene.Scene.MobiManager.MobiState.SaveSkinChanges();

			// From here on SetParams keeps the existing uiParam.
			isInit = true;
		}

		/// <summary>
		/// Tears down the screen. Tutorial listeners are removed first, while the machine, list and
		/// buttons still exist; after that each child is destroyed and nulled, and any pending
		/// asset load is cancelled.
		/// </summary>
		public override void Destroy()
		{
			// Removing a listener that was never added is part of the flow here, since only the
			// tutorial steps that actually ran registered theirs.
			if (machina != null)
			{
				machina.RemoveNotifListener("generateSkin", onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerate);
				machina.RemoveNotifListener("generateSkin", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerate);
				machina.RemoveNotifListener("generateSkin", onMissionSkinGenerate);
			}
			
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerated);
			
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerated);
			
			list.RemoveNotifListener(SkinListItemNotif.SELECTED, onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinSelected);
			list.RemoveNotifListener(SkinListItemNotif.SELECTED, onMissionSkinSelect);
			
			btValid.RemoveNotifListener(BtNotif.ACTIVATE, onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinValidated);
			
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_StartStateClose);
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMissionSkinStartStateClose);
			
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", TUTO_Mission_Skin_SkinList_Waiting_onSkinItemWonHandler);
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", TUTO_Mission_Skin_SkinList_Paying_onSkinItemWonHandler);

			// Each child is null-checked, destroyed and then nulled.
			if (navBar != null)
			{
                navBar.Destroy();
				navBar = null;
			}

			if (chrono != null)
			{
				chrono.Destroy();
				chrono = null;
			}

			if (welcome != null)
			{
				welcome.Destroy();
                welcome = null;
			}

			if (btCancel != null)
			{
				btCancel.Destroy();
				btCancel = null;
			}

			if (btValid != null)
			{
				btValid.Destroy();
				btValid = null;
			}

			// generateSkinHandler is unhooked just before the machine is destroyed, after the
			// tutorial handlers on the same notif.
			if (machina != null)
			{
				machina.RemoveNotifListener("generateSkin", generateSkinHandler);
				machina.Destroy();
				machina = null;
			}

			list.RemoveNotifListener(SkinListItemNotif.SELECTED, skinSelectedHandler);
			list.Destroy();
			
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onSkinItemWonHandler);
			
			// Stops a list asset load that might otherwise call loadListAssetsCompleteHandler on a
			// destroyed list.
			if (listAssetsStackId != null) MainScene.Scene.AssetsManager.CancelStackForUis(listAssetsStackId);

			// The base teardown runs last, once this class's children and listeners are gone.
			base.Destroy();
		}

		/// <summary>
		/// Entry animation, all tweens 0.3 s long: the screen slides to 120 scaled units, the
		/// machine drops in after 0.2 s with a Back ease-out, and the bar and list move in after
		/// 0.3 s; the list tween ends at 0.6 s and signals the end of opening.
		/// </summary>
		public override void Open()
		{
			Tween.Create(this).To(0.3f, TweenParams.Create().PositionY(MobiDisplay.Get(120f)));
			Tween.Create(navBar).Delay(0.3f).To(0.3f, TweenParams.Create().PositionX(0f));
			machina.Show();
			Tween.Create(machina).Delay(0.2f).To(0.3f, TweenParams.Create().PositionY(0f).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut));
			// OpenEndCommand is attached to the last tween to finish, so the open is reported once
			// every tween is done.
			Tween.Create(list).Delay(0.3f).To(0.3f, TweenParams.Create().PositionY(0).Easing(com.nordevo.fw.unity.tween.easing.Back.EaseOut).OnComplete(new OpenEndCommand(this)));
		}
		
		/// <summary>
		/// Exit animation: it clears any tutorial overlay, closes the list, slides the bar to twice
		/// its width off the left edge, hides the chrono and welcome panels, then moves the screen
		/// up by its height after 0.2 s, ending at 0.5 s with the close command.
		/// </summary>
		public override void Close()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			if (list != null) list.Close();
			
			Tween.Create(navBar).To(0.3f, TweenParams.Create().PositionX(-navBar.Width * 2));
			if (chrono != null) chrono.Hide();
			if (welcome != null) welcome.Hide();
			Tween.Create(this).Delay(0.2f).To(0.3f, TweenParams.Create().PositionY(-Height).OnComplete(new CloseEndCommand(this)));
		}
		
		/// <summary>
		/// Runs after the close animation; skin changes not saved since the last SaveSkinChanges
		/// are discarded, so leaving the screen without validating drops them.
		/// </summary>
		public override void EndClose()
		{
			base.EndClose();
			MainScene.Scene.MobiManager.MobiState.CancelSkinChanges();
		}
		#endregion
		
		/// <summary>
		/// Reads generation state from SkinManager on each access rather than caching it.
		/// </summary>
		public bool IsGenerating
		{
			get
			{
				return (MainScene.Scene.SkinManager.IsGeneratingSkin());
			}
			set
			{
				// Assigning true launches a generation for this category, with its sound, only if
				// none is already running. Assigning false does not stop a running one; it only
				// refreshes the panels.
				if (value && !MainScene.Scene.SkinManager.IsGeneratingSkin())
				{
					MainScene.Scene.SoundManager.PlayFX("sound_fx_skin_machina");
					MainScene.Scene.SkinManager.LaunchSkinGeneration(part);
				}
				
				// Runs for both values, so every assignment resyncs the chrono, welcome panel and
				// machine.
				setGenerationStatus();
			}
		}
		
		/// <summary>
		/// Also used as the UI id when stacking the list's assets in reloadList.
		/// </summary>
		public string UniqueName {get {return "uiSkinList";}}
		/// <summary>
		/// Stores the step notif so handlers can dispatch it back when the step is done, then
		/// routes by mission id. Mission ids other than the three listed are ignored.
		/// </summary>
		public void SetMissionStep(MissionStepNotif ntf)
		{
			currentMissionStepNotif = ntf;
			DebugUtils.Channel("missionDebug").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			switch (currentMissionStepNotif.MissionId)
			{
				case "1" :
					Process_Mission_Tuto_1_Awakening();
				break;
				case "Mission_P_Skin" :
					ProcessParallelMission();
				break;
				case "Mission_Tuto_Skin" :
					processMissionSkin();
				break;
			}
		}
		
		/// <summary>
		/// First step of the skin tutorial: locks the navigation bar and pushes it 1000 scaled
		/// units off-screen, shows the first hint, animates a finger tapping the list, and locks
		/// the machine until an item is picked.
		/// </summary>
		private void processMissionSkin()
		{
			MainScene.Scene.SendAnalyticsLinearTuto("SkinListSf1");
			
			navBar.Lock(true);
			navBar.X = -MobiDisplay.Get(1000);
			
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface1";
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_Mission_Skin_SkinList_1_Message",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(130);
			smartFaceParam.PosY = MobiDisplay.Get(530);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));

			// The finger is first placed off-screen to the right, then an update moves it to (200,
			// 300) scaled with a tap aimed 200 units above.
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MainScene.HEIGHT / 3 * 2;
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_fingerParam));
			tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MobiDisplay.Get(300);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX;
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY - MobiDisplay.Get(200);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			
			// One-shot: onMissionSkinSelect unsubscribes itself on the first selection, which
			// skinSelectedHandler also handles.
			list.AddNotifListener(SkinListItemNotif.SELECTED, onMissionSkinSelect);
			
			machina.Lock(true);
		}
		
		/// <summary>
		/// After the first selection it clears the overlay and waits 2000 ms before the next
		/// tutorial step.
		/// </summary>
		private void onMissionSkinSelect(Notif n)
		{
			MainScene.Scene.SendAnalyticsLinearTuto("SkinListSkinSelected");
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			list.RemoveNotifListener(SkinListItemNotif.SELECTED, onMissionSkinSelect);

			// AutoReset false makes the timer fire a single Elapsed event; setting Enabled already
			// starts it, and the Start call has the same effect.
			ElapsedEventHandler timerHandler = new ElapsedEventHandler(onMissionSkinSelectTimer);
			missionSkinTimer = new System.Timers.Timer(2000);
			missionSkinTimer.AutoReset = false;
			missionSkinTimer.Enabled = true;
			missionSkinTimer.Elapsed += timerHandler;
			missionSkinTimer.Start();
		}
		
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the next step is handed
		/// to the Framer to run on the next frame instead of touching display objects from here.
		/// </summary>
		private void onMissionSkinSelectTimer(System.Object source, System.Timers.ElapsedEventArgs e)
		{
			missionSkinTimer.Stop();
			MainScene.Scene.Framer.DeferCallForNextFrame(onMissionSkinSelectTimerDefered);
		}
		
		/// <summary>
		/// Runs on the next frame after the timer; only forwards to the step logic.
		/// </summary>
		private void onMissionSkinSelectTimerDefered(Notif n)
		{
			onMissionSkinSelected();
		}
		
		/// <summary>
		/// Second step: it shows a new hint and focus area, then unlocks the machine and waits for
		/// one generation request.
		/// </summary>
		private void onMissionSkinSelected()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			MainScene.Scene.SendAnalyticsLinearTuto("SkinListFocusLab");

			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface_onMissionSkinSelected";
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_Mission_Skin_SkinList_2_Message",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(130);
			smartFaceParam.PosY = MobiDisplay.Get(530);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));

			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(76), MobiDisplay.Get(220), "focus_1")));

			// This one-shot listener is added alongside generateSkinHandler, which still launches
			// the generation itself.
			machina.AddNotifListener("generateSkin", onMissionSkinGenerate);
			machina.Lock(false);
		}

		/// <summary>
		/// After the generation request it removes the hint and focus by id, shows a finger,
		/// unlocks the top bar and footer (top bar icons stay locked), and reports the step as
		/// done.
		/// </summary>
		private void onMissionSkinGenerate(Notif n)
		{
			machina.RemoveNotifListener("generateSkin", onMissionSkinGenerate);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoSmartFaceParam("smartface_onMissionSkinSelected")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam("focus_1")));

			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MainScene.WIDTH / 2;
			tuto_fingerParam.PosY = -MainScene.HEIGHT / 3;
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_fingerParam));
			tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(130);
			tuto_fingerParam.PosY = MobiDisplay.Get(890);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX - MobiDisplay.Get(100);
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY + MobiDisplay.Get(200);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			
			MainScene.Scene.SendAnalyticsLinearTuto("SkinEnd");
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_LOCK_TOPBAR_ICONS"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_FOOTER"));
			
			// Watches state changes so the tutorial overlay is cleared when the player leaves the
			// screen.
			MainScene.Scene.StatesManager.AddNotifListener("onStartStateClose", onMissionSkinStartStateClose);
			
			// Sends the stored step notif back, which tells the mission system this step is
			// complete.
			DispatchNotif(currentMissionStepNotif);
		}
		
		/// <summary>
		/// Starts an exit chain: its OK button leads to onMissionSkinSelectedExit_2, whose OK
		/// button goes to onMissionSkinSelectedExit_end.
		/// </summary>
		private void onMissionSkinSelectedExit_1()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			MainScene.Scene.SendAnalyticsLinearTuto("SkinListFocusLab");
			
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface_exit_1";
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_Mission_Skin_SkinList_2_Message",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Skin_SkinList_2_Button");
			// The hint is not closable, so pressing OK is the only way forward in the chain.
			smartFaceParam.SmartFaceParam.OkTouchAction = onMissionSkinSelectedExit_2;
			smartFaceParam.PosX = MobiDisplay.Get(130);
			smartFaceParam.PosY = MobiDisplay.Get(530);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(76), MobiDisplay.Get(220), "focus_1")));
		}
		
		/// <summary>
		/// Middle step of the exit chain, moving the focus to a second area; OK ends the chain.
		/// </summary>
		private void onMissionSkinSelectedExit_2()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			MainScene.Scene.SendAnalyticsLinearTuto("SkinListFocusBack");
			
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface_exit_2";
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_Mission_Skin_SkinList_3_Message",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Skin_SkinList_3_Button");
			smartFaceParam.SmartFaceParam.OkTouchAction = onMissionSkinSelectedExit_end;
			smartFaceParam.PosX = MobiDisplay.Get(130);
			smartFaceParam.PosY = MobiDisplay.Get(530);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(60), MobiDisplay.Get(828), "focus_2")));
		}
		
		/// <summary>
		/// Another hint with its own focus whose OK button also ends the chain directly.
		/// </summary>
		private void onMissionSkinSelectedExit_3()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

			MainScene.Scene.SendAnalyticsLinearTuto("SkinListFocusTopBar");
			
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface_exit_3";
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_Mission_Skin_SkinList_4_Message",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Skin_SkinList_4_Button");
			smartFaceParam.SmartFaceParam.OkTouchAction = onMissionSkinSelectedExit_end;
			smartFaceParam.PosX = MobiDisplay.Get(130);
			smartFaceParam.PosY = MobiDisplay.Get(530);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));

			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(30), MobiDisplay.Get(920), "focus_3")));
		}
		
		/// <summary>
		/// Ends the skin tutorial: it clears the overlay, unlocks the machine, navigation bar, top
		/// bar and footer, reports the step, then starts watching state changes.
		/// </summary>
		private void onMissionSkinSelectedExit_end()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));

			MainScene.Scene.SendAnalyticsLinearTuto("SkinEnd");
			
			machina.Lock(false);
			navBar.Lock(false);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
            DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_FOOTER"));
			
			//On attend qque chose que va changer le flow
			DispatchNotif(currentMissionStepNotif);

			MainScene.Scene.StatesManager.AddNotifListener("onStartStateClose", onMissionSkinStartStateClose);
		}
		
		/// <summary>
		/// Fires when a state begins to close. Going to "popupnec" or to "skinlist" itself keeps
		/// the listener and the overlay; any other target sends an exit analytics event (only when
		/// the target is known) and then unsubscribes and clears the overlay.
		/// </summary>
		private void onMissionSkinStartStateClose(Notif n)
		{
			if(MainScene.Scene.StatesManager.NextState != "popupnec" && MainScene.Scene.StatesManager.NextState != "skinlist")
			{
				if(MainScene.Scene.StatesManager.NextState != null)
				{
					var eventParam = new Dictionary<string, string>();
					eventParam.Add("ExitState", MainScene.Scene.StatesManager.NextState);
					MainScene.Scene.SendAnalyticsLinearTuto("SkinListExit", eventParam);
				}
				
				MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onMissionSkinStartStateClose);
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			}
		}
		
		/// <summary>
		/// The parallel skin mission currently begins with its first hint.
		/// </summary>
		private void ProcessParallelMission()
		{
			pm_1();
		}
		
		/// <summary>
		/// Shows a covered overlay with a hint and a focus area; the hint's OK button ends the
		/// parallel mission.
		/// </summary>
		private void pm_1()
		{
			//raz au cas ou il y ait encore un tuto en cours pour une mission classique
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface1";
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_PM_SKIN_1_MESSAGE",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.OkTouchAction = onParallelMissionEnd;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_SKIN_1_BUTTON");
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(70);
			smartFaceParam.PosY = MobiDisplay.Get(600);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(72), MobiDisplay.Get(218), "focus1")));
		}
		
		/// <summary>
		/// Second hint with two focus areas; its OK button also ends the parallel mission.
		/// </summary>
		private void pm_2()
		{
			//raz au cas ou il y ait encore un tuto en cours pour une mission classique
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface2";
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording",
              "TUTO_PM_SKIN_2_MESSAGE",
              new string[]{});
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_lea", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.OkTouchAction = onParallelMissionEnd;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_SKIN_2_BUTTON");
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(70);
			smartFaceParam.PosY = MobiDisplay.Get(600);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(28), MobiDisplay.Get(920), "focus4")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(190), MobiDisplay.Get(646), "focus5")));
		}
		
		/// <summary>
		/// Clears the overlay and reports the step as done.
		/// </summary>
		private void onParallelMissionEnd()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(currentMissionStepNotif);
		}

		/// <summary>
		/// Only two step ids of mission "1" are handled here; other steps leave the screen
		/// unchanged.
		/// </summary>
		private void Process_Mission_Tuto_1_Awakening()
		{
			DebugUtils.Channel("missionDebug").LogError(UniqueName + " > Process_Mission_Tuto_1_Awakening > " + currentMissionStepNotif.StepId);
			if (currentMissionStepNotif.StepId == "Mission_Tuto_1_Awakening_Step_4_GenerateHair_1")
			{
				onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1();
				return;
			}
			if (currentMissionStepNotif.StepId == "Mission_Tuto_1_Awakening_Step_5_GenerateHair_2")
			{
				onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2();
				return;
			}
		}

		/// <summary>
		/// Hair step 1: it shows a finger and a hint pointing at the machine, unlocks the machine
		/// and waits for a generation request.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1()
		{
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MainScene.HEIGHT / 3 * 2;
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_fingerParam));
			var tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface1";
			tuto_smartFaceParam.SmartFaceParam = new SmartFaceParam();
			tuto_smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_SkinList_GenerateHair_1_Message", new string[]{});
			tuto_smartFaceParam.SmartFaceParam.Enunciator = "phone";
			tuto_smartFaceParam.SmartFaceParam.IsClosable = false;
			tuto_smartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(120);
			tuto_smartFaceParam.PosX = MobiDisplay.Get(120);
			tuto_smartFaceParam.PosY = MobiDisplay.Get(340);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_smartFaceParam));
			tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(120);
			tuto_fingerParam.PosY = MobiDisplay.Get(180);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX - MobiDisplay.Get(100);
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY + MobiDisplay.Get(100);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			machina.AddNotifListener("generateSkin", onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerate);
			machina.Lock(false);
		}

		/// <summary>
		/// After the request it swaps the first hint for a waiting hint, adds a focus area, locks
		/// the machine and waits for the skin manager to report a won item.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerate(Notif n)
		{
			machina.RemoveNotifListener("generateSkin", onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerate);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(416), MobiDisplay.Get(352), "focus1")));
			var tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface1";
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", tuto_smartFaceParam));
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = -MobiDisplay.Get(100);
			tuto_fingerParam.PosY = MainScene.WIDTH / 2;
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX;
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY + MobiDisplay.Get(200);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface2";
			tuto_smartFaceParam.SmartFaceParam = new SmartFaceParam();
			tuto_smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_SkinList_GenerateHair_1_Waiting_Message", new string[]{});
			tuto_smartFaceParam.SmartFaceParam.Enunciator = "none";
			tuto_smartFaceParam.SmartFaceParam.IsClosable = false;
			tuto_smartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(140);
			tuto_smartFaceParam.PosX = MobiDisplay.Get(130);
			tuto_smartFaceParam.PosY = MobiDisplay.Get(700);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_smartFaceParam));
			MainScene.Scene.SkinManager.AddNotifListener("ON_SKIN_ITEM_WON", onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerated);
			machina.Lock(true);
		}

		/// <summary>
		/// Once the item is won it removes the waiting hint and focus, points the finger at the
		/// list, keeps the machine locked and waits for a selection.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerated(Notif n)
		{
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinGenerated);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam(MobiDisplay.Get(350), MobiDisplay.Get(200), "focus1")));
			var tuto_smartFaceParam =  new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface2";
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", tuto_smartFaceParam));
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MobiDisplay.Get(300);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX;
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY - MobiDisplay.Get(200);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			this.list.AddNotifListener(SkinListItemNotif.SELECTED, onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinSelected);
			machina.Lock(true);
		}

		/// <summary>
		/// The selection ends hair step 1: it unsubscribes, clears the overlay and reports the
		/// step.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinSelected(Notif n)
		{
			this.list.RemoveNotifListener(SkinListItemNotif.SELECTED, onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinSelected);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(currentMissionStepNotif);
		}

		/// <summary>
		/// One-shot validation handler: it clears the overlay, reports the step and unlocks the
		/// machine.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinValidated(Notif n)
		{
			btValid.RemoveNotifListener(BtNotif.ACTIVATE, onProcess_Mission_Tuto_1_Awakening_Step_4_GenerateHair_1_SkinValidated);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(currentMissionStepNotif);
			machina.Lock(false);
		}

		/// <summary>
		/// Hair step 2 follows the same pattern as step 1: hint and finger on the machine, then
		/// waiting for one generation request.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2()
		{
			machina.Lock(false);
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MainScene.HEIGHT / 3 * 2;
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_fingerParam));
			var tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface1";
			tuto_smartFaceParam.SmartFaceParam = new SmartFaceParam();
			tuto_smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_SkinList_GenerateHair_2_Message", new string[]{});
			tuto_smartFaceParam.SmartFaceParam.Enunciator = "phone";
			tuto_smartFaceParam.SmartFaceParam.IsClosable = false;
			tuto_smartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(120);
			tuto_smartFaceParam.PosX = MobiDisplay.Get(120);
			tuto_smartFaceParam.PosY = MobiDisplay.Get(340);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_smartFaceParam));
			tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(120);
			tuto_fingerParam.PosY = MobiDisplay.Get(180);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX - MobiDisplay.Get(100);
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY + MobiDisplay.Get(100);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			machina.AddNotifListener("generateSkin", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerate);
			machina.Lock(false);
		}

		/// <summary>
		/// After the request it shows the waiting hint and a focus area, locks the machine and
		/// waits for the won item.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerate(Notif n)
		{
			machina.RemoveNotifListener("generateSkin", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerate);
			var tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface1";
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", tuto_smartFaceParam));
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MobiDisplay.Get(410);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX;
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY - MobiDisplay.Get(200);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			tuto_smartFaceParam =  new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface2";
			tuto_smartFaceParam.SmartFaceParam = new SmartFaceParam();
			tuto_smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_SkinList_GenerateHair_2_Waiting_Message", new string[]{});
			tuto_smartFaceParam.SmartFaceParam.Enunciator = "none";
			tuto_smartFaceParam.SmartFaceParam.IsClosable = false;
			tuto_smartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(180);
			tuto_smartFaceParam.PosX = MobiDisplay.Get(130);
			tuto_smartFaceParam.PosY = MobiDisplay.Get(660);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_smartFaceParam));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(412), MobiDisplay.Get(930), "focus1")));
			MainScene.Scene.SkinManager.AddNotifListener("ON_SKIN_ITEM_WON", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerated);
			machina.Lock(true);
		}

		/// <summary>
		/// After the won item it shows the final hint and a finger, reports the step immediately
		/// and keeps the machine locked; the overlay stays until a state change clears it.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerated(Notif n)
		{
			MainScene.Scene.SkinManager.RemoveNotifListener("ON_SKIN_ITEM_WON", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_SkinGenerated);
			var tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface2";
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", tuto_smartFaceParam));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_REMOVE", new TutoFocusParam("focus1")));
			tuto_smartFaceParam = new TutoSmartFaceParam();
			tuto_smartFaceParam.TutoComponentID = "smartface3";
			tuto_smartFaceParam.SmartFaceParam = new SmartFaceParam();
			tuto_smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_1_Awakening_Smartface_SkinList_GenerateHair_2_Generated_Message", new string[]{});
			tuto_smartFaceParam.SmartFaceParam.Enunciator = "none";
			tuto_smartFaceParam.SmartFaceParam.IsClosable = false;
			tuto_smartFaceParam.SmartFaceParam.ForcedHeight = MobiDisplay.Get(140);
			tuto_smartFaceParam.PosX = MobiDisplay.Get(120);
			tuto_smartFaceParam.PosY = MobiDisplay.Get(670);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tuto_smartFaceParam));
			var tuto_fingerParam =  new TutoFingerParam();
			tuto_fingerParam.TutoComponentID = "finger1";
			tuto_fingerParam.PosX = MobiDisplay.Get(200);
			tuto_fingerParam.PosY = MobiDisplay.Get(880);
			tuto_fingerParam.TargetX = tuto_fingerParam.PosX - MobiDisplay.Get(50);
			tuto_fingerParam.TargetY = tuto_fingerParam.PosY + MobiDisplay.Get(100);
			tuto_fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
			tuto_fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", tuto_fingerParam));
			MainScene.Scene.StatesManager.AddNotifListener("onStartStateClose", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_StartStateClose);
			DispatchNotif(currentMissionStepNotif);
			machina.Lock(true);
		}

		/// <summary>
		/// One-shot: the first state close after hair step 2 clears the remaining overlay.
		/// </summary>
		private void onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_StartStateClose(Notif n)
		{
			MainScene.Scene.StatesManager.RemoveNotifListener("onStartStateClose", onProcess_Mission_Tuto_1_Awakening_Step_5_GenerateHair_2_StartStateClose);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
		}
		
		/// <summary>
		/// Stores the ids of completed step-by-step missions as they are passed in and logs the
		/// call.
		/// </summary>
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			this.succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel("missionDebug").LogError(UniqueName + " > InitWithMissionsHistory");
		}
	}
}
