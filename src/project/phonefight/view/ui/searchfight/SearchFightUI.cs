/*
 * Runs the fight-search screen: a preview of nearby opponents, a friends preview (or a Fb connect
 * entry in its place), and three link buttons above a navigation bar. Opponent IDs and then their
 * details come from MobiManager. When a request is still pending, the code registers a result
 * listener that re-enters the same method, and errors show a retry panel. SetParams has to run
 * before InitializeUI, because the loading path can reach showFacebookButton, which reads uiParam.
 * Mission steps arrive through SetMissionStep, which locks controls and drives tutorial overlays,
 * then re-dispatches the step notif to report completion.
 */
using System;
using System.Collections.Generic;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.fw;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.utils;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.fw.unity.@file;
using com.nordevo.project.phonefight.view.ui.smartface;
using com.nordevo.project.phonefight.view.components.notifs;

namespace com.nordevo.project.phonefight.view.ui.searchfight 
{
	/// <summary>
	/// Screen controller that receives mission steps through IStepByStepMissionAware and sends
	/// tutorial, state and analytics commands as notifs.
	/// </summary>
	public class SearchFightUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		//display
		private Shape background;
		/// <summary>
		/// Vertically flipped separator drawn along the top edge of the navigation bar.
		/// </summary>
		private Shape topSeparator;
		/// <summary>
		/// Holds every entry, label and link button, so the whole stack can be placed with a single
		/// Y value.
		/// </summary>
		private Container cntElements;
		private FightEntryPreview entryNear;
		private FightEntryPreview entryFriends;
		private FightEntryPreview entryRanking;
		/// <summary>
		/// Built in initElements but attached only while the Fb session is disconnected, and then
		/// at entryFriends' position.
		/// </summary>
		private FacebookEntry fbEntry;
		/// <summary>
		/// True while fbEntry occupies the friends slot; hideFacebookButton detaches fbEntry and
		/// its touch listener only when this is set.
		/// </summary>
		private bool fbEntryDisplayed;
		/// <summary>
		/// Scaled vertical gap between stacked elements; the container also keeps twice this gap
		/// above the navigation bar.
		/// </summary>
		private int paddingY = MobiDisplay.Get(14);
		private NavigationBar navBar;
		private SearchFightRetryPanel retryPanel;
		
		//params
		private SearchFightUIParam uiParam;
		
		//data
		private SearchFightSimpleLabel labelNearby;
		private SearchFightSimpleLabel labelFriends;
		
		/// <summary>
		/// These properties re-read MainScene.Scene on each access rather than caching the
		/// managers.
		/// </summary>
		private MobiManager mm { get { return MainScene.Scene.MobiManager; } }
		private AssetsManager assetsManager { get { return MainScene.Scene.AssetsManager; } }
		private User user { get { return MainScene.Scene.UserModel.User; } }
		
		private SearchFightLinkBtn leaderboardBt;
		private SearchFightLinkBtn equipmentBt;
		private SearchFightLinkBtn skillsBt;
	
		/// <summary>
		/// IDs per classification, or null while MobiManager is still fetching them; both
		/// loadClassifiedMobisIDs and checkFacebook overwrite it.
		/// </summary>
		private Dictionary<MobiManager.MobiClassif, List<string>> ids;
	
		/// <summary>
		/// Order in which loadDetails fills the entries; it is rebuilt with Geo only, so classifIdx
		/// goes from 0 to 1 and loading stops.
		/// </summary>
		private List<MobiManager.MobiClassif> classifOrders;
		private int classifIdx;

		/// <summary>
		/// Source tag for the next FbPopupView analytics event; fbUpHandler resets it to null, so a
		/// plain user tap reports "SearchFight".
		/// </summary>
		private string analyticsFbPopupFrom;
		/// <summary>
		/// When analyticsFbPopupFrom equals this value, fbUpHandler also sends the
		/// FbPopupViewAutoShow event.
		/// </summary>
		private string analyticsFbPopupFromAuto = "SearchFightAuto";
		#region constructor/init/destroy
		
		public SearchFightUI() 
		{
			Name = "SearchFightUI";
		}

		/// <summary>
		/// Re-enters with false so the now-cached IDs are read instead of starting another server
		/// request.
		/// </summary>
		private void onClassifiedMobisResult(Notif ntf)
		{
			loadClassifiedMobisIDs(false);
		}
		
		/// <summary>
		/// Retries the details request for the same classifIdx once MobiManager signals that
		/// details are ready.
		/// </summary>
		private void onMobisDetailsResult(Notif ntf)
		{
			loadDetails();
		}

        #region facebook

        private void btAddFriendActivateHandler(Notif ntf)
        {
        }
        
        
        private void btLeaderBoardActivateHandler(Notif ntf)
        {
        }
        
        /// <summary>
        /// Builds and shows the Fb connect incentive popup; it runs on a touch of fbEntry or
        /// directly, with a null notif, from showFacebookButton.
        /// </summary>
        private void fbUpHandler(Notif ntf)
        {
			PopupMessageParam param = new PopupMessageParam();
			int gain = MainScene.Scene.DbManager.GameSettings.GetInt("FbFirstConnecionGainSims");
			// Picks the plural wording when gain exceeds 1: a gain of 1 uses GAIN_LOSS_VALUE_SIM
			// and a gain of 3 uses GAIN_LOSS_VALUE_SIMS.
			string unity = MobiString.GetString("txt_shared_wording", (gain > 1 ? "GAIN_LOSS_VALUE_SIMS" : "GAIN_LOSS_VALUE_SIM"), new string[]{ gain.ToString()});
			
			param.Message = MobiString.GetString("txt_shared_wording", "POPUP_FB_CONNECT_INCENTIVE_TEXT", new string[]{ unity });
			param.MessagePictureSpriteAssetID = new SpriteAssetID("popup_message_fb_connect", "popupmessage");
			param.MessageFooterContent = new PopupMessageFacebookConnectFooterContent();
			// Closing the popup by touch sends the user-deny-login command instead of leaving
			// silently.
			param.CloseTouchNotif = new Notif("NTF_CMD_FB_ON_USER_DENY_LOGIN", true);
			param.HasMobiFace = false;
			
			MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));

			if(analyticsFbPopupFrom == analyticsFbPopupFromAuto) {
				AnalyticsNotif aNtf = new AnalyticsNotif();
				aNtf.InitSimpleEvent("FbPopupViewAutoShow");
				DispatchNotif(aNtf);
			}

			AnalyticsNotif pntf = new AnalyticsNotif();
			Dictionary<string,string> popupParameters = new Dictionary<string, string>();
			// The tag is consumed here, so a later popup without a fresh tag reports the default
			// source.
			popupParameters.Add("From", (analyticsFbPopupFrom == null ? "SearchFight" : analyticsFbPopupFrom));
			analyticsFbPopupFrom = null;
			pntf.InitSimpleEvent("FbPopupView", popupParameters);
			DispatchNotif(pntf);
        }
        
        /// <summary>
        /// After a successful login the friend list can change, so IDs are reloaded from the
        /// server.
        /// </summary>
        private void fbLoginSuccessHandler(Notif ntf)
        {
			Debug.Log("fbLoginSuccessHandler");
			checkFacebook(true);
        }
        
        /// <summary>
        /// A failed login leaves the session disconnected; checkFacebook only refreshes the slot
        /// from cached IDs.
        /// </summary>
        private void fbLoginErrorHandler(Notif ntf)
        {
			Debug.Log("fbLoginErrorHandler");
			checkFacebook(false);
        }

        /// <summary>
        /// Registered in loadClassifiedMobisIDs while the session state is unknown; checkFacebook
        /// then decides which entry fills the friends slot.
        /// </summary>
        private void fbSessionChangedHandler(Notif ntf)
        {
            debug("fbSessionChangedHandler");
            checkFacebook(false);
        }

        /// <summary>
        /// IDs that checkFacebook found missing have arrived, so it re-runs against the cache.
        /// </summary>
        private void classifiedMobisResultFBHandler(Notif ntf)
        {
			Debug.Log("classifiedMobisResultFBHandler");
            checkFacebook(false);
        }

        /// <summary>
        /// Friend details that were pending are now available; checkFacebook re-runs with cached
        /// IDs to fill entryFriends.
        /// </summary>
        private void distantMobiResultsFBHandler(Notif ntf) 
        {
            checkFacebook(false);
        }


        /// <summary>
        /// Unregisters itself first, so it triggers a single server reload per registration.
        /// </summary>
        private void fbGetUserDataHandler(Notif ntf)
        {
            MainScene.Scene.UserModel.RemoveNotifListener("ON_FB_SUCCESS_GET_USER_DATA", fbGetUserDataHandler);
            checkFacebook(true);
        }
        #endregion
        

		private void initBackground()
		{
			// Full-screen white shape sized to the scene.
			background = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MainScene.WIDTH, MainScene.HEIGHT);
			AddChild(background);
		}

		/// <summary>
		/// Stacks the elements top-down: entryNear at 0, its label, entryFriends one paddingY
		/// lower, its label, then a row of link buttons. It needs navBar, so initNavBar must run
		/// first.
		/// </summary>
		private void initElements()
		{
			cntElements = Pools.Container.Create();
			AddChild(cntElements);
			
			entryNear = new FightEntryPreview("near", new Color(255.0f/255.0f, 140.0f/255.0f, 71.0f/255.0f)); //orange
			cntElements.AddChild(entryNear);
			
			labelNearby = new SearchFightSimpleLabel(assetsManager.GetString("txt_shared_wording", "SEARCH_FIGHT_GEOLOC_TITLE"), MainScene.WIDTH, MobiDisplay.Get(40), ColorEnum.WHITE);									  
			labelNearby.Y = (int)(entryNear.Y + entryNear.Height + MobiDisplay.Get(0));
			cntElements.AddChild(labelNearby);

			entryFriends = new FightEntryPreview("friends", new Color(21.0f/255.0f, 153.0f/255.0f, 255.0f/255.0f)); //bleu
			// Each Y is computed from the element above it, so changing a height moves everything
			// below it.
			entryFriends.Y = (int)(labelNearby.Y + labelNearby.Height + paddingY);
			cntElements.AddChild(entryFriends);

			labelFriends = new SearchFightSimpleLabel(assetsManager.GetString("txt_shared_wording", "SEARCH_FIGHT_FRIENDS_TITLE"), MainScene.WIDTH, MobiDisplay.Get(40), ColorEnum.WHITE);									  
			labelFriends.Y = (int)(entryFriends.Y + entryFriends.Height + MobiDisplay.Get(0));
			cntElements.AddChild(labelFriends);
			
			// LINKS_ZONE
			#region
			leaderboardBt = new SearchFightLinkBtn("searchfight_bt_leaderboard", MobiString.GetString("txt_shared_wording", "SEARCH_FIGHT_LEADERBOARD_BUTTON"));
			leaderboardBt.AddNotifListener(BtNotif.ACTIVATE, onLeaderboardBtActivate);
			leaderboardBt.X = MobiDisplay.Get(8);
			leaderboardBt.Y = (int)(labelFriends.Y + labelFriends.Height + paddingY);
			cntElements.AddChild(leaderboardBt);

			//Skills BT
			skillsBt = new SearchFightLinkBtn("searchfight_bt_skills", MobiString.GetString("txt_shared_wording", "SEARCH_FIGHT_SKILLS_BUTTON"));
			skillsBt.AddNotifListener(BtNotif.ACTIVATE, onSkillsBtActivate);
			// juxt lines skillsBt up to the right of leaderboardBt, and the returned object's X
			// then gets a further scaled gap.
			UDisplay.juxt(skillsBt, leaderboardBt, DisplayAlign.Right).X += MobiDisplay.Get(8);
			cntElements.AddChild(skillsBt);
			
			//Equipment BT
			equipmentBt = new SearchFightLinkBtn("searchfight_bt_equipment", MobiString.GetString("txt_shared_wording", "SEARCH_FIGHT_EQUIPMENT_BUTTON"));
			UDisplay.juxt(equipmentBt, skillsBt, DisplayAlign.Right).X += MobiDisplay.Get(8);
			equipmentBt.AddNotifListener(BtNotif.ACTIVATE, onEquipmentBtActivate);
			cntElements.AddChild(equipmentBt);
			
			#endregion
			
			
			//position Y after searchfight_bt_decal
			cntElements.Y = navBar.Y - cntElements.Height - paddingY * 2;
			
			
			//fbEntry
			fbEntry = new FacebookEntry();
		}
		
		private void initNavBar()
		{
			navBar = new NavigationBar(true, "main");
			navBar.ApplyDefaultPos();
			AddChild(navBar);


			topSeparator = Pools.Shape.Create("smartfooter_top_separator");
			// The negative scale flips the separator vertically, so it hangs from navBar.Y.
			topSeparator.ScaleY = -1;
			topSeparator.Y = navBar.Y;
			AddChild(topSeparator);
		}

		private void initRetryPanel()
		{
			// Created detached; onError attaches it and loadData detaches it.
			retryPanel = new SearchFightRetryPanel();
			retryPanel.ForcedZValue = -800;
			// A retry restarts the whole load, including the server reload of IDs.
			retryPanel.AddNotifListener("SearchFightRetryPanel_RETRY", onRetryPanelAction);
		}

		private void onRetryPanelAction(Notif n)
		{
			loadData();
		}
		
		private void onLeaderboardBtActivate(Notif n)
		{
			// Opens the leaderboard web page using a URL looked up in DbManager by key.
			string url = MainScene.Scene.DbManager.GetSmartURL("WebViewUrl_leaderboard");
            MainScene.Scene.DispatchNotif(new StringNotif("navToUrl", true, url));
		}
		
		private void onEquipmentBtActivate(Notif n)
		{
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "listobjects"));
		}
		private void onSkillsBtActivate(Notif n)
		{
            PopupParam popupParam = new PopupParam();
            // Closing the skill-points popup returns to this screen's state.
            popupParam.AfterCloseStateId = "searchfight";
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupskillpoints", popupParam));		
		}
		#endregion
		
		#region handlers
		
		/// <summary>
		/// Detaching the retry panel first matters: showFacebookButton only auto-opens the popup
		/// while the panel has no parent.
		/// </summary>
		private void loadData()
		{
			hideRetryPanel();
			loadClassifiedMobisIDs(true);
		}
		
		private void hideRetryPanel()
		{
			RemoveChild(retryPanel);
		}
		
		private void showRetryPanel()
		{
			AddChild(retryPanel);
		}
		
		/// <summary>
		/// Fetches classified IDs. A null result means a request is pending, so the method waits on
		/// onClassifiedMobisIDsResult and re-enters with false. Otherwise it resets the detail
		/// order, sets up the friends slot for the current Fb session state and starts loadDetails.
		/// </summary>
		private void loadClassifiedMobisIDs(bool shouldReloadFromServer)
		{
			debug("loadClassifiedMobisIDs > shouldReloadFromServer :" + shouldReloadFromServer);
			
			// mise en attente resultats
			mm.RemoveNotifListener("onClassifiedMobisIDsResult", onClassifiedMobisResult);
            ids = mm.GetClassifiedMobisIDs(shouldReloadFromServer);
			
			if (ids == null) {
				mm.AddNotifListener("onClassifiedMobisIDsResult", onClassifiedMobisResult);
				debug("loadClassifiedMobisIDs > ids = NULL");
				return;
			}


			//set classifs data
			classifOrders = new List<MobiManager.MobiClassif>();
			classifOrders.Add(MobiManager.MobiClassif.Geo);
			classifIdx = 0;
            
			
			// choix de ce qu'on affiche
			switch (MainScene.Scene.UserModel.SessionState) {
			case FbSessionState.FbSessionStateUnknown:
				debug("FbSessionState.FbSessionStateUnknown");
                MainScene.Scene.UserModel.AddNotifListener("onFbSessionChanged", fbSessionChangedHandler);
				break;
			case FbSessionState.FbSessionStateDisconnected:
				debug("FbSessionState.FbSessionStateDisconnected");
				showFacebookButton();
                break;

			case FbSessionState.FbSessionStateConnected:
                debug("FbSessionState.FbSessionStateConnected");
				hideFacebookButton();
				checkFacebook(false);
				break;
            default:
                break;
			}

            // Nearby data loads whatever the Fb state is.
            loadDetails();
		}
		
		/// <summary>
		/// Requests details for the classification at classifIdx, then recurses to the next one. If
		/// details are pending it returns and onMobisDetailsResult retries the same index. ids must
		/// hold a key for each classification in classifOrders, since the dictionary indexer throws
		/// on a missing key.
		/// </summary>
		private void loadDetails()
		{
			debug("loadDetails : " + classifIdx);
			
			//mise en attente results
			mm.RemoveNotifListener("onDistantMobisDetailsResult", onMobisDetailsResult);
			bool forceRefresh = true;
			Dictionary<string, DistantMobiDescription> descs = mm.GetMobisDetails(ids[classifOrders[classifIdx]], forceRefresh);
			if (descs == null) {
				mm.AddNotifListener("onDistantMobisDetailsResult", onMobisDetailsResult);
				return;
			}
			
			setMobisData(descs, classifOrders[classifIdx]);
			// With classifOrders holding only Geo: index 0 fills entryNear, then classifIdx
			// becomes 1, 1 < 1 is false, and the recursion ends.
			classifIdx++;
			if (classifIdx < classifOrders.Count) loadDetails();
		}
		
		/// <summary>
		/// Copies the description values into a list, in the dictionary's enumeration order, and
		/// hands it to the matching preview. A classification with no preview is dropped.
		/// </summary>
		private void setMobisData(Dictionary<string, DistantMobiDescription> descs, MobiManager.MobiClassif classif)
		{
			debug("setMobisData : " + classif);
			List<DistantMobiDescription> data = new List<DistantMobiDescription>();
			foreach(DistantMobiDescription desc in descs.Values) {
				data.Add(desc);
			}
			if (GetEntry(classif) != null) (GetEntry(classif)).Data = data;
		}
		
		/// <summary>
		/// Maps Friend to entryFriends and Geo to entryNear; any other classification yields null.
		/// </summary>
		private FightEntryPreview GetEntry(MobiManager.MobiClassif classif) {
			FightEntryPreview entry = null;
			switch (classif) {
			case MobiManager.MobiClassif.Friend:
				entry = entryFriends;
				break;
			case MobiManager.MobiClassif.Geo:
				entry = entryNear;
				break;	
			}
			return entry;
		}
		
		
		#endregion

        /// <summary>
        ///  Met a jour l'etat de facebook
        /// </summary>
        private void checkFacebook(bool shouldReloadMobisIds)
        {
            debug("$$ step 0 : " + MainScene.Scene.UserModel.SessionState + " : shouldReloadMobisIds > " + shouldReloadMobisIds);

            switch (MainScene.Scene.UserModel.SessionState) {
            case FbSessionState.FbSessionStateUnknown:
                
                break;
            case FbSessionState.FbSessionStateDisconnected:
                showFacebookButton();
                break;
            case FbSessionState.FbSessionStateConnected:
                hideFacebookButton();
                break;
            }
            
            // Removed before the possible re-add below, so pending waits never duplicate this
            // handler.
            MainScene.Scene.MobiManager.RemoveNotifListener("onClassifiedMobisIDsResult", classifiedMobisResultFBHandler);
            
            ids = mm.GetClassifiedMobisIDs(shouldReloadMobisIds);
            
            if (ids == null) {
                debug("ids NULL");
                // Shows a loader in the friends preview while IDs are still pending.
                entryFriends.ShowLoader(true);
                mm.AddNotifListener("onClassifiedMobisIDsResult", classifiedMobisResultFBHandler);
                return;
            }
			
			List<string> mobiIds = new List<string>();
			List<string> fakeIds = new List<string>();
			List<FacebookFriend> fakeFriends = new List<FacebookFriend>();
			// ids must contain a Friend key here; the copy lets fake IDs be appended without
			// touching MobiManager's list.
			mobiIds.AddRange(ids[MobiManager.MobiClassif.Friend]);
			
			// Example: 1 real friend and 5 unknown friends gives 3 fakes, and the loop breaks once
			// mobiIds reaches 4.
			if (mobiIds.Count < 4)
			{
				if(user.UnknownFacebookFriendsList != null)
				{
					debug("SLEEPERS : Ajout des ID FAKE : " + user.UnknownFacebookFriendsList.Count);
					foreach(FacebookFriend uk in user.UnknownFacebookFriendsList)
					{
						if(mobiIds.Count < 4) {
							fakeFriends.Add(uk);
							string fakeMobiId = MainScene.Scene.UserModel.GetFakeMobiIdForUnknownFbFriend(uk.Id);
							mobiIds.Add(fakeMobiId);
							fakeIds.Add(fakeMobiId);
						} else {
							break;
						}
					}
				}

				debug("ids[ MobiManager.MobiClassif.Friend ] After: " + mobiIds.Count);
			}
			
            // Fake IDs are requested too, but any server description returned for them is skipped
            // below.
            Dictionary<string, DistantMobiDescription> descs = mm.GetMobisDetails(mobiIds, true);
            
            if (descs == null) {
				debug("descs == null");
                mm.AddNotifListener("onDistantMobisDetailsResult", distantMobiResultsFBHandler);
                return;
            }
            // Real descriptions are keyed by MobiID; each fake friend is then added under its fake
            // ID with a description built from the friend record.
            Dictionary<string, DistantMobiDescription> data = new Dictionary<string, DistantMobiDescription>();
            foreach(DistantMobiDescription desc in descs.Values) {
				if(fakeIds.Contains(desc.MobiDto.MobiID) == false) {
	                data.Add(desc.MobiDto.MobiID, desc);
				}
			}

            foreach(FacebookFriend desc in fakeFriends) {
                data.Add(MainScene.Scene.UserModel.GetFakeMobiIdForUnknownFbFriend(desc.Id), new DistantMobiDescription(desc));
            }
            debug("descs.Count : " + data.Count);
            // Both branches reveal the friends entry button; only with data is the list assigned
            // and a still-visible fbEntry swapped out.
            if (data.Count > 0) {
                setMobisData(data, MobiManager.MobiClassif.Friend);
                if (fbEntryDisplayed) {
                    hideFacebookButton();
                }
                entryFriends.ShowBtn();
            } else {
                entryFriends.ShowBtn();
            }
        }
		
        /// <summary>
        /// Replaces entryFriends with fbEntry at the same spot and listens for touches and login
        /// results. It then opens the connect popup either because uiParam forces it, a flag
        /// consumed once, or because every auto-show precondition holds.
        /// </summary>
        private void showFacebookButton()
        {
            cntElements.RemoveChild(entryFriends);
			
			fbEntry.X = entryFriends.X;
			fbEntry.Y = entryFriends.Y;
			fbEntry.Interactive = true;
			fbEntry.bg.AddNotifListener(TouchNotif.UP, fbUpHandler);
			cntElements.AddChild(fbEntry);

            fbEntryDisplayed = true;
            MainScene.Scene.UserModel.AddNotifListener("ON_FB_SUCCESS_LOGIN", fbLoginSuccessHandler);
            MainScene.Scene.UserModel.AddNotifListener("ON_FB_ERROR_LOGIN", fbLoginErrorHandler);

			// The flag is cleared before the popup opens, so a later call does not force it again.
			if(uiParam.ForceOpenFacebookPopup) {
				uiParam.ForceOpenFacebookPopup = false;
				analyticsFbPopupFrom = "SearchFightAutoViaFriendsList";
				fbUpHandler(null);
			} else {
				// En fonction des preconditions on force le popup
				
				// precondition de la fenetre modale
				bool showFbConnectUI = 
					MainScene.Scene.UserModel.SessionState == FbSessionState.FbSessionStateDisconnected
					&& (retryPanel == null || retryPanel.Parent == null)
					&& ! MainScene.Scene.FightsManager.IsInNecFlow
					&& ! (MainScene.Scene.MobiManager.MobiState.LevelIndex < MainScene.Scene.DbManager.GameSettings.GetInt("FbLevelAtWhichAutoOpenPrepopup"))
					;
				if(! showFbConnectUI) return;
				
				// précondition qui vérifie qu'on est arrivé à la fin du Tuto_SearchFight
				MissionsManager mm = MainScene.Scene.MissionsManager;
				if(! mm.IsParallelMissionAchieved("Mission_P_SearchFight_V14_P1")) {
					return;
				}
				
				// precondition qui vérifie que le popup n'a pas déjà été forcé dans la journée
				int currentPlayingDaysNum = MainScene.Scene.AssiduityManager.TotalPlayingDaysNum;
				// The default of the previous day makes a missing key count as not shown. On day
				// 12, a stored 12 returns, while a stored 11 or none shows the popup.
				int lastPlayingDaysNumWherePopupAppeared = MainScene.Scene.PPHelper.GetInt("MIL_MM_LAST_DAY_FB_POPUP_AUTOSHOW_"+MainScene.Scene.SceneID, currentPlayingDaysNum-1);
				if(lastPlayingDaysNumWherePopupAppeared == currentPlayingDaysNum) {
					return;
				}
				
				// tout est ok, on idique que le popup a été vu
				MainScene.Scene.PPHelper.SetInt("MIL_MM_LAST_DAY_FB_POPUP_AUTOSHOW_"+MainScene.Scene.SceneID, currentPlayingDaysNum);
				MainScene.Scene.PPHelper.Save();

				analyticsFbPopupFrom = analyticsFbPopupFromAuto;
				fbUpHandler(null);
			}
        }
		
        /// <summary>
        /// Always re-adds entryFriends, but detaches fbEntry and its touch listener only if it was
        /// displayed; the login listeners are removed in both cases.
        /// </summary>
        private void hideFacebookButton()
        {
            if (fbEntryDisplayed) {
                fbEntry.bg.RemoveNotifListener(TouchNotif.UP, fbUpHandler);
                cntElements.RemoveChild(fbEntry);
                fbEntryDisplayed = false;
            }
            cntElements.AddChild(entryFriends);
            MainScene.Scene.UserModel.RemoveNotifListener("ON_FB_SUCCESS_LOGIN", fbLoginSuccessHandler);
            MainScene.Scene.UserModel.RemoveNotifListener("ON_FB_ERROR_LOGIN", fbLoginErrorHandler);
        }

		public override void InitializeUI ()
		{
			MainScene.Scene.MobiManager.MobiState.EquipmentSlotIdForChange = -1;
		
			
			// Order matters: initElements reads navBar.Y, and loadData touches retryPanel, so both
			// must exist first.
			initNavBar();
			initElements();
			initRetryPanel();
			
			// A failure in either the ID request or the details request shows the retry panel.
			mm.AddNotifListener("onClassifiedMobisIDsError", onError);
			mm.AddNotifListener("onDistantMobisDetailsError", onError);
			
			loadData();

			// Starts the first search-fight parallel mission until it is achieved; the second also
			// requires at least 4 owned items.
			if (! MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_SearchFight_V14_P1")) {
				MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_SearchFight_V14_P1");
			}
			
			// ajout des missions paralleles
			if(! MainScene.Scene.MobiManager.MobiState.HasAchievedParallelMission("Mission_P_SearchFight_V14_P2")) {
				if(MainScene.Scene.MobiManager.MobiState.OwnedItems != null && MainScene.Scene.MobiManager.MobiState.OwnedItems.Count >= 4){
					MainScene.Scene.MissionsManager.StartNewParallelMission("Mission_P_SearchFight_V14_P2");
				}
			}
		}

		/// <summary>
		/// A non-matching param keeps the previous uiParam, and a default one is created if none
		/// exists, so uiParam is non-null after any call.
		/// </summary>
		public override void SetParams(object param)
		{
			if (param is SearchFightUIParam) {
				uiParam = (SearchFightUIParam) param;
			}
			
			if (uiParam == null) {
				uiParam = new SearchFightUIParam();
			}
		}

		/// <summary>
		/// Shows the retry panel, whose retry action restarts loadData.
		/// </summary>
		private void onError(Notif n)
		{
			DebugUtils.Channel("debugJordan").LogError("SearchFight onError");
			showRetryPanel();
		} 

		/// <summary>
		/// Unregisters every listener this screen may have added on UserModel, MobiManager and its
		/// children before destroying them, so no result arrives at a destroyed screen.
		/// </summary>
		public override void Destroy ()
		{
			//tuto
			RemoveNotifListener("onEndUiClose", onProcess_Mission_Tuto_UiClose);		
			
			// On vire les handlers lies aux missions
			entryNear.RemoveNotifListener("FightEntryPreview_OPPONENTS_CREATED", on_pm_p1_1_ready);
			entryNear.RemoveNotifListener("FightEntryPreview_OPPONENTS_CREATED", on_pm_p2_1_ready);
			
			//other
			
			MainScene.Scene.UserModel.RemoveNotifListener("onFbSessionChanged", fbSessionChangedHandler);
			MainScene.Scene.UserModel.RemoveNotifListener("ON_FB_SUCCESS_LOGIN", fbLoginSuccessHandler);
			MainScene.Scene.UserModel.RemoveNotifListener("ON_FB_ERROR_LOGIN", fbLoginErrorHandler);
			
			mm.RemoveNotifListener("onClassifiedMobisIDsResult", onClassifiedMobisResult);
			mm.RemoveNotifListener("onDistantMobisDetailsResult", onMobisDetailsResult);
			mm.RemoveNotifListener("onDistantMobisDetailsResult", distantMobiResultsFBHandler);
			mm.RemoveNotifListener("onClassifiedMobisIDsError", onError);
			mm.RemoveNotifListener("onDistantMobisDetailsError", onError);
			mm.RemoveNotifListener("onClassifiedMobisIDsResult", classifiedMobisResultFBHandler);
			
			if (background != null) { background.Destroy(); background = null;}
			
			if (entryNear != null) 
			{
				entryNear.RemoveNotifListener("FightEntryPreview_OPPONENT_CLICKED", onMission_Tuto_5_SecondFight_Step_2_SearchFight_onOppenent_Clicked);
				entryNear.RemoveNotifListener("FightEntryPreview_OPPONENTS_CREATED", onMission_Tuto_5_SecondFight_Step_2_SearchFight_OppenentsCreated);
				entryNear.Destroy(); 
				entryNear = null;
			}
			if (entryFriends != null) { entryFriends.Destroy(); entryFriends = null; }
			if (fbEntry != null) { fbEntry.Destroy(); fbEntry = null; }
			if (retryPanel != null) { retryPanel.Destroy(); retryPanel = null; }
			
			if (leaderboardBt != null) { 
				leaderboardBt.RemoveNotifListener(BtNotif.ACTIVATE, onLeaderboardBtActivate);
				leaderboardBt.Destroy(); leaderboardBt = null; }
			
			if (equipmentBt != null) { 
				equipmentBt.RemoveNotifListener(BtNotif.ACTIVATE, onEquipmentBtActivate);
				equipmentBt.Destroy(); equipmentBt = null; }
			
			if (skillsBt != null) { 
				skillsBt.RemoveNotifListener(BtNotif.ACTIVATE, onSkillsBtActivate);
				skillsBt.Destroy(); skillsBt = null; }
			
			base.Destroy ();
		}
		
		public override void Close()
		{
			// Clears any tutorial overlays this screen added before the base close runs.
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			
			base.Close();
		}


		/// <summary>
		/// Name used in mission step logs.
		/// </summary>
		public string UniqueName { get { return "uiSearchFight"; } }
		#region missionHandler

		/// <summary>
		/// Stores the step so the handlers below can re-dispatch it to report completion, then
		/// routes by MissionId; unmatched IDs do nothing.
		/// </summary>
		public void SetMissionStep(MissionStepNotif ntf) 
		{
			currentMissionStepNotif = ntf;
			
			DebugUtils.Channel("missionJordan").LogError(UniqueName + " > SetMissionStep > " + currentMissionStepNotif.StepId);
			
			switch (currentMissionStepNotif.MissionId) 
			{
				case "3":
					Mission_Tuto_3_Equipment();
					break;

				case "5":
					Mission_Tuto_5_SecondFight();
					break;

				case "Mission_P_SearchFight_V14_P1":
					ProcessParallelMissionP1();
					break;

				case "Mission_P_SearchFight_V14_P2":
					ProcessParallelMissionP2();
					break;

			}
		}
		
		/// <summary>
		/// Locks every control except the nearby opponents (with their more button locked) until
		/// opponents exist, then waits for them.
		/// </summary>
		private void ProcessParallelMissionP1()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("SFight1Start");
			
			// locks
			#region
			entryNear.Lock(false);
			entryNear.LockMoreBtn(true);
			entryFriends.Lock(true);
			entryFriends.LockMoreBtn(true);
			fbEntry.Lock(true);
			equipmentBt.Lock(true);
			leaderboardBt.Lock(true);
			skillsBt.Lock(true);
			#endregion
			
			pm_p1_1();
		}

		private void pm_p1_1()
		{
			// The tutorial overlay is shown only once entryNear has built its opponents.
			entryNear.AddNotifListener("FightEntryPreview_OPPONENTS_CREATED", on_pm_p1_1_ready);
		}
		
		/// <summary>
		/// One-shot handler: unlocks every control, removes itself, then covers the screen with a
		/// smartface message and four focus spots. Its OK button ends the mission.
		/// </summary>
		private void on_pm_p1_1_ready(Notif n)
		{
			// unlocks
			#region
			entryNear.Lock(false);
			entryNear.LockMoreBtn(false);
			entryFriends.Lock(false);
			entryFriends.LockMoreBtn(false);
			fbEntry.Lock(false);
			equipmentBt.Lock(false);
			leaderboardBt.Lock(false);
			skillsBt.Lock(false);
			#endregion

			// on vire le handler
			entryNear.RemoveNotifListener("FightEntryPreview_OPPONENTS_CREATED", on_pm_p1_1_ready);
			
			// on affiche
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface1";
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_SEARCHFIGHT_1_MESSAGE");
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.OkTouchAction = onParallelMissionP1End;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_SEARCHFIGHT_1_BUTTON");
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(70);
			smartFaceParam.PosY = MobiDisplay.Get(400);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			// les focus
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(60),  MobiDisplay.Get(210), "focus1")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(190), MobiDisplay.Get(210), "focus2")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(320), MobiDisplay.Get(210), "focus3")));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(446), MobiDisplay.Get(210), "focus4")));
		}
		
		/// <summary>
		/// Alternative overlay with a different message and a single focus spot; its OK button also
		/// ends the first parallel mission.
		/// </summary>
		private void pm_p1_2()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface2";
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_SEARCHFIGHT_2_MESSAGE");
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.OkTouchAction = onParallelMissionP1End;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_SEARCHFIGHT_2_BUTTON");
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(70);
			smartFaceParam.PosY = MobiDisplay.Get(200);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			// le focus
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(530),  MobiDisplay.Get(690), "focus5")));
		}
		
		/// <summary>
		/// Re-dispatching the stored step notif reports this mission step as finished.
		/// </summary>
		private void onParallelMissionP1End()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("SFight1End");
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(currentMissionStepNotif);
		}
		
		
		/// <summary>
		/// Same lock layout as the first parallel mission, waiting for nearby opponents before
		/// showing its overlay.
		/// </summary>
		private void ProcessParallelMissionP2()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("SFight2Start");
			
			// locks
			#region
			entryNear.Lock(false);
			entryNear.LockMoreBtn(true);
			entryFriends.Lock(true);
			entryFriends.LockMoreBtn(true);
			fbEntry.Lock(true);
			equipmentBt.Lock(true);
			leaderboardBt.Lock(true);
			skillsBt.Lock(true);
			#endregion
			
			pm_p2_1();
		}

		private void pm_p2_1()
		{
			entryNear.AddNotifListener("FightEntryPreview_OPPONENTS_CREATED", on_pm_p2_1_ready);
		}
		
		/// <summary>
		/// One-shot handler like on_pm_p1_1_ready, but with the third message, one focus spot and
		/// the second mission's end action.
		/// </summary>
		private void on_pm_p2_1_ready(Notif n)
		{
			// unlocks
			#region
			entryNear.Lock(false);
			entryNear.LockMoreBtn(false);
			entryFriends.Lock(false);
			entryFriends.LockMoreBtn(false);
			fbEntry.Lock(false);
			equipmentBt.Lock(false);
			leaderboardBt.Lock(false);
			skillsBt.Lock(false);
			#endregion

			// on vire le handler
			entryNear.RemoveNotifListener("FightEntryPreview_OPPONENTS_CREATED", on_pm_p2_1_ready);
			
			// on affiche
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_COVER"));
			var smartFaceParam = new TutoSmartFaceParam();
			smartFaceParam.SmartFaceParam = new SmartFaceParam();
			smartFaceParam.TutoComponentID = "smartface2";
			smartFaceParam.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_PM_SEARCHFIGHT_3_MESSAGE");
			smartFaceParam.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo", "shared");
			smartFaceParam.SmartFaceParam.Enunciator = "none";
			smartFaceParam.SmartFaceParam.OkTouchAction = onParallelMissionP2End;
			smartFaceParam.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_PM_SEARCHFIGHT_3_BUTTON");
			smartFaceParam.SmartFaceParam.IsClosable = false;
			smartFaceParam.PosX = MobiDisplay.Get(70);
			smartFaceParam.PosY = MobiDisplay.Get(200);
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", smartFaceParam));
			
			// le focus
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", new TutoFocusParam(MobiDisplay.Get(530),  MobiDisplay.Get(690), "focus5")));
		}
		
		/// <summary>
		/// Sends the end analytics, clears overlays and reports the step as finished.
		/// </summary>
		private void onParallelMissionP2End()
		{
			MainScene.Scene.SendAnalyticsParallelTuto("SFight2End");
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(currentMissionStepNotif);
		}
		

		#region TUTO

		#region tuto mission step 2 A search fight
		/// <summary>
		/// Clears the tutorial and unlocks the top bar.
		/// </summary>
		private void onMission_GotoEquipmentBt_Activate(Notif n)
		{
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
		}
		#endregion
		
		
		
		/// <summary>
		/// One-shot: removes itself, then clears the tutorial and unlocks the top bar.
		/// </summary>
		private void onProcess_Mission_Tuto_UiClose(Notif n)
		{
			RemoveNotifListener("onEndUiClose", onProcess_Mission_Tuto_UiClose);		
			
			MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
		}
		
		/// <summary>
		/// Locks the top bar. On its first step it also locks the previews while leaving the link
		/// buttons active, animates a finger from off-screen left to the equipment area, and
		/// reports the step done without waiting for a tap.
		/// </summary>
		private void Mission_Tuto_3_Equipment()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_LOCK_TOPBAR"));
			
			/// faire le tuto sur le bouton equipement
			if (currentMissionStepNotif.StepId == "Mission_Tuto_3_Equipment_Step_1_A_SearchFight")
			{
				// lock les boutons
				entryNear.Lock(true);
				entryNear.LockMoreBtn(true);
				entryFriends.Lock(true);
				entryFriends.LockMoreBtn(true);
				fbEntry.Lock(true);
				
				// scenario pour le bouton equipement			
				
				// 1 - finger qui arrive en haut à gauche
				var fingerParam = new TutoFingerParam();
				fingerParam.TutoComponentID = "finger_equipment";
				fingerParam.PosX = -MobiDisplay.Get(200);
				// Two thirds of the screen height; a height of 960 gives 640.
				fingerParam.PosY = MainScene.HEIGHT / 3 * 2;
				fingerParam.Action = TutoFingerParam.TutoFingerAction.Place;
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", fingerParam));
				
				// 2 - finger qui va cliquer sur le bouton equipement
				fingerParam = new TutoFingerParam();
				fingerParam.TutoComponentID = "finger_equipment";
				fingerParam.PosX = MobiDisplay.Get(560);
				fingerParam.PosY = MobiDisplay.Get(760);
				fingerParam.TargetX = fingerParam.PosX + MobiDisplay.Get(30);
				fingerParam.TargetY = fingerParam.PosY + MobiDisplay.Get(30);
				fingerParam.Action = TutoFingerParam.TutoFingerAction.Move;
				fingerParam.Animation = TutoFingerParam.TutoFingerAnimation.Click;
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", fingerParam));
				
				// on dispatch la notif comme quoi c'est fini
				DispatchNotif(currentMissionStepNotif);
			}
		}
		
		/// <summary>
		/// Locks the top bar and every preview control except the nearby opponents; on the
		/// search-fight step it waits for those opponents.
		/// </summary>
		private void Mission_Tuto_5_SecondFight()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_LOCK_TOPBAR"));
			
			// on lock les loots
			entryNear.Lock(false);
			entryNear.LockMoreBtn(true);
			entryFriends.Lock(true);
			entryFriends.LockMoreBtn(true);
			fbEntry.Lock(true);
			
			//do
			if (currentMissionStepNotif.StepId == "Mission_Tuto_5_SecondFight_Step_2_SearchFight") 
			{
				onMission_Tuto_5_SecondFight_Step_2_SearchFight();
			}
		}

		private void onMission_Tuto_5_SecondFight_Step_2_SearchFight()
		{
			//on met en attente les mobis
			entryNear.AddNotifListener("FightEntryPreview_OPPONENTS_CREATED", onMission_Tuto_5_SecondFight_Step_2_SearchFight_OppenentsCreated);
		}

		/// <summary>
		/// For each of the first 4 nearby opponents (entryNear.Data must hold at least 4), one at
		/// the player's level gets a finger animation and any other is deactivated. Auto-launch is
		/// turned off so the click handler starts the fight itself.
		/// </summary>
		private void onMission_Tuto_5_SecondFight_Step_2_SearchFight_OppenentsCreated(Notif n)
		{
			entryNear.RemoveNotifListener("FightEntryPreview_OPPONENTS_CREATED", onMission_Tuto_5_SecondFight_Step_2_SearchFight_OppenentsCreated);

			for (int i=0; i<4; i++)
			{
				DistantMobiDescription opponent = entryNear.Data[i];
				
				if (opponent.MobiState.LevelIndex == MainScene.Scene.MobiManager.MobiState.LevelIndex)
				{
					// 1 - on met le doigt à droite en attendant
					TutoFingerParam finger = new TutoFingerParam();
					finger.TutoComponentID = "finger" + i.ToString();
					finger.PosX = MainScene.WIDTH + MobiDisplay.Get(200);
					finger.PosY = MainScene.HEIGHT / 3 * 2;
					finger.Action = TutoFingerParam.TutoFingerAction.Place;
					DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", finger));
					
					// 2 - on prepare le doigt pour aller cliquer sur le joueur
					finger = new TutoFingerParam();
					finger.TutoComponentID = "finger" + i.ToString();
					// The column X is Get(30) + i * Get(130); for i = 2 that is Get(30) + 2 *
					// Get(130), with the click target 200 scaled units above.
					finger.PosX = MobiDisplay.Get(30) + i * MobiDisplay.Get(130);
					finger.PosY = MobiDisplay.Get(290);
					
					finger.TargetX = finger.PosX;
					finger.TargetY = finger.PosY - MobiDisplay.Get(200);
					finger.Action = TutoFingerParam.TutoFingerAction.Move;
					finger.Animation = TutoFingerParam.TutoFingerAnimation.Click;
					DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UPDATE", finger));
				}
				else
				{
					//on desactive les boutons
					entryNear.DeactivateOpponent(i);
				}
			}
			
			// on veut plus l'autolaunchFight
			entryFriends.AutoLaunchFight = false;
			entryNear.AutoLaunchFight = false;
			
			// on attend le tap sur les joueurs
			entryNear.AddNotifListener("FightEntryPreview_OPPONENT_CLICKED", onMission_Tuto_5_SecondFight_Step_2_SearchFight_onOppenent_Clicked);
		}

		/// <summary>
		/// Only a StringNotif carries the opponent ID; it reports the step done, clears the
		/// tutorial, unlocks the top bar and switches to the fight state against that opponent.
		/// </summary>
		private void onMission_Tuto_5_SecondFight_Step_2_SearchFight_onOppenent_Clicked(Notif n)
		{

            if (n is StringNotif)
			{
				// on dispatch la notif comme quoi c'est fini
				DispatchNotif(currentMissionStepNotif);
                MainScene.Scene.DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
				DispatchNotif(new TutoNotif("NTF_CMD_TUTO_UNLOCK_TOPBAR"));
				FightUIParam fightParam = new FightUIParam();
                fightParam.OpponentID = (n as StringNotif).TheString;
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", fightParam));
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// Stores the list of already succeeded step-by-step mission IDs.
		/// </summary>
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds)
		{
			succededMissionsIds =  successSbsMissionsIds;
		}
	}
}
