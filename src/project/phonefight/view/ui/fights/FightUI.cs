/*
 * Runs one fight screen from start to finish. SetParams gets a Fight in one of four ways: a
 * ready-made fight, the tournament's next fight, or a fight launched through FightsManager for an
 * opponent or Facebook friend (started later from Open). onFightReceived then makes sure the
 * opponent's details are cached and loadAssets loads every sprite and animation needed. After the
 * assets load, the screen either shows a tutorial prompt or calls ConfigAndLaunch to build both
 * FightMobiModels and play the FightView. When the fight completes or is skipped, analytics are
 * sent, gains are collected and the state moves to "popupgains". FightUIParam carries the input,
 * and its FightType is derived from whichever fields are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.fights;
using com.nordevo.project.phonefight.view.fights.notifs;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.ui.afterfight;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.model.item;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.view.ui.tuto;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.view.ui.topbar;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace com.nordevo.project.phonefight.view.ui.fights
{	
	/// <summary>
	/// Screen that shows one fight. SetParams must run before Open, and InitializeUI must create
	/// fightView before ConfigAndLaunch runs. The fight, opponent and flags are shared by all of
	/// the asynchronous handlers.
	/// </summary>
	public class FightUI : MobiMasterUI, INotifDispatcher, IStepByStepMissionAware
	{
		private FightsManager fightsManager;
		private MobiManager mobiManager;
		private FightMobiModel meModel;
		private FightMobiModel opponentModel;
		private FightView fightView;
		private MobiBt btSkip;
		
		/// <summary>
		/// Set only in SetParams. initModel reads OpponentName from it for the opponent, so it must
		/// be set before ConfigAndLaunch.
		/// </summary>
		private FightUIParam fightParam;
		private Fight fight;
		private DistantMobiDescription opponent;		
		private Tournament tournament;
		
		/// <summary>
		/// Handle of the pending asset stack. It is cleared when loading completes, so Destroy only
		/// cancels a load that is still running.
		/// </summary>
		private string stackAssetsId;
		/// <summary>
		/// True once FightView reports COMPLETE. It stops skipFight and Destroy from calling Stop
		/// on a view that has already finished.
		/// </summary>
		private bool fightCompleted = false;
		/// <summary>
		/// Set in SetParams for OpponentFight and FacebookFight. CalculateFight only asks the
		/// server for a fight when this is true.
		/// </summary>
		private bool hasToCalculateFight = false;

		
		/// <summary>
		/// Fills the player's model at construction with their own dto and current skin. Because
		/// isOpponent is false, the name comes from the dto, not from fightParam.
		/// </summary>
		public FightUI():base()
		{
			fightsManager = MainScene.Scene.FightsManager;
			
			mobiManager = MainScene.Scene.MobiManager;		
			meModel = new FightMobiModel();
			initModel(meModel, mobiManager.Dto, mobiManager.MobiState.Skin);
		}



		//
		// input event handlers
		//

		private void skipActivateHandler(Notif n)
		{
			// Uses the same event as fightCompleteHandler, with "Skipped" set to "1". For example,
			// a lost fight skipped by hand logs Won=0, Skipped=1.
			AnalyticsNotif analyticsEvent = new AnalyticsNotif();

			Dictionary<string, string> properties = new Dictionary<string, string>();
			properties.Add("Won", fight.IsWon ? "1" : "0");
			properties.Add("Skipped", "1");
			analyticsEvent.InitSimpleEvent("FightView", properties);
			DispatchNotif(analyticsEvent);
			
			skipFight();
		}
		
	    private void fightResultHandler(Notif ntf)
	    {
	    	FightsManager fightsManager = MainScene.Scene.FightsManager;
	    	// Only the result listener is removed here. The error listener stays registered until
	    	// Destroy.
	    	fightsManager.RemoveNotifListener("onLaunchFightResult", fightResultHandler);
			
			fight = (ntf as FightNotif).Fight;
			onFightReceived();
		}

		private void fightErrorHandler(Notif ntf)
		{
			onError(ntf);
		}

		private void onOpponentResult(Notif n)
		{
			// Both listeners go before onFightReceived runs again. That call asks for the details
			// once more and re-registers them if they are still missing.
			mobiManager.RemoveNotifListener("onDistantMobisDetailsResult", onOpponentResult);
			mobiManager.RemoveNotifListener("onDistantMobisDetailsError", onError);
			onFightReceived();
		}

		private void loadAssetCompleteHandler(Notif ntf)
		{
			// Cleared first, so Destroy won't cancel a stack that has already finished.
			stackAssetsId = null;

			if(!MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				ShowTuto();
			} else {
				ConfigAndLaunch();
			}
		}
		
		private void fightCompleteHandler(Notif ntf)
		{
			AnalyticsNotif analyticsEvent = new AnalyticsNotif();
			
			Dictionary<string, string> properties = new Dictionary<string, string>();
			properties.Add("Won", fight.IsWon ? "1" : "0");
			properties.Add("Skipped", "0");
			analyticsEvent.InitSimpleEvent("FightView", properties);
			DispatchNotif(analyticsEvent);

		
			// Set before skipFight so that it skips fightView.Stop for a fight that has already
			// ended.
			fightCompleted = true;
			skipFight();
		}


		private void fightStartHandler(Notif ntf) {
			DebugUtils.Channel("fightAlsarex").LogError("fightStartHandler");
			// Keeps the device from sleeping while the fight plays. skipFight sends the matching
			// EnableIdleTimer call.
			MainScene.Scene.NativeBridge.CallNative("{\"type\":\"DisableIdleTimer\"}");
		}
		
		private void onError(Notif n)
		{	
			// Any launch or opponent-details error sends the user back to the "searchfight" state.
			MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight", null));
		}
		
		
		
		//
		// Model methods
		//
		
		private void initModel(FightMobiModel model, MobiDto dto, SkinDescription skin, bool isOpponent)
		{
			model.Id = dto.MobiIdOrDefaultIfNull;
			
			// The opponent's name comes from fightParam.OpponentName, which falls back to Facebook
			// or cached names, instead of from the dto.
			if(isOpponent) model.Name = fightParam.OpponentName; 
			else model.Name = dto.Name;
			
			model.Skin = skin;
			
		}
		
		private void initModel(FightMobiModel model, MobiDto dto, SkinDescription skin)
		{
			initModel(model, dto, skin, false);
		}

		/// <summary>
		/// Builds a minimal ItemDto for each equipment id, holding only its big sprite id and keyed
		/// by that id. A repeated id makes Dictionary.Add throw.
		/// </summary>
		private void completeModel(FightMobiModel model, List<string> equipment, int lifePoints)
		{
			ItemDto item;
			Dictionary<string, ItemDto> items = new Dictionary<string, ItemDto>();
			
			int nbr = equipment.Count;
			for(int i=0;i<nbr;i++) {
				item = new ItemDto();
				item.SpriteAssetIdBig = new SpriteAssetID(equipment[i]);
				items.Add(equipment[i], item);
			}
			
			model.Items = items;

			model.LifePoints = lifePoints;
			
		}
		

		//
		// Fight methods
		//
		
		private void onFightReceived()
		{
			// Looks up the opponent's cached details. When they are missing, it waits for
			// MobiManager's result or error notification instead of loading assets.
			opponent = mobiManager.GetMobiDetails(fight.OpponentMID, true);
			
			if(opponent == null)
			{
				mobiManager.AddNotifListener("onDistantMobisDetailsResult", onOpponentResult);
				mobiManager.AddNotifListener("onDistantMobisDetailsError", onError);
				
			} else {
				
				loadAssets();
			}
		}

		/// <summary>
		/// Collects asset ids for both sides' starting equipment, the opponent's skin items and the
		/// equipment animations. It stacks them for the "uiFight" UI at very high priority, with
		/// loadAssetCompleteHandler as the callback.
		/// </summary>
		private void loadAssets() {
			List<string> allAssetsId = new List<string>();
			
			List<ItemDto> equipmentItems = new List<ItemDto>();
			ItemDto item;

			ItemsManager itemsManager = MainScene.Scene.ItemsManager;
			
			int i;
			int nbr;
			
			nbr = fight.EquipmentMeAtStart.Count;
			for(i=0;i<nbr;i++) {
				item = itemsManager.GetItem(fight.EquipmentMeAtStart[i]);
				equipmentItems.Add(item);
				allAssetsId.Add(item.SpriteAssetIdBig.AssetID);
				DebugMM.ALSAREX.LogWarning("Me > "+item.Name+" : "+item.SpriteAssetIdBig.AssetID);
			}
			
			nbr = fight.EquipmentOpponentAtStart.Count;
			for(i=0;i<nbr;i++) {
				item = itemsManager.GetItem(fight.EquipmentOpponentAtStart[i]);
				equipmentItems.Add(item);
				allAssetsId.Add(item.SpriteAssetIdBig.AssetID);
				DebugMM.ALSAREX.LogWarning("Op > "+item.Name+" : "+item.SpriteAssetIdBig.AssetID);
			}

			// Needs opponent to be non-null, which onFightReceived checks before calling here.
			allAssetsId.AddRange( opponent.MobiState.Skin.GetAllSkinItemsAssetsIdsBigUnique() );
			allAssetsId.AddRange( AnimManager.Instance.GetAnimAssets(equipmentItems) );

			stackAssetsId = MainScene.Scene.AssetsManager.StackAssetsForUisAndLoad(
				allAssetsId,
				new List<string>() { "uiFight" },
				Priority.VERY_HIGH,
				loadAssetCompleteHandler
			);
		}
		
		
		private void skipFight()
		{
			// Handles both the manual skip and the natural end of a fight. Stop is called only
			// when the view hasn't already completed.
			if(!fightCompleted) fightView.Stop();
			
			MainScene.Scene.NativeBridge.CallNative("{\"type\":\"EnableIdleTimer\"}");

			//close fight view and display after fight
			if(!MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
				// While the tutorial phase is unfinished, no gains are collected and the screen
				// goes straight back to "main".
				DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));
				return;
			}

			// Gains are collected before the popup opens. The popup receives the fight, the
			// original params and the opponent through AfterFightUIParam.
			MainScene.Scene.FightsManager.CollectFightGainsSingle(fight);

			AfterFightUIParam afterFightParam = new AfterFightUIParam();
			afterFightParam.Fight = fight;
			afterFightParam.FightUIParam = fightParam;
			afterFightParam.OpponentDescription = opponent;
			
			PopupGainsParam popupGainsParam = new PopupGainsParam();
			popupGainsParam.Fight = fight;
			popupGainsParam.AfterFightParam = afterFightParam;
			
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "popupgains", popupGainsParam));
			
		}
		
		
		//
		// MasterContainer methods
		//
		
		public override void InitializeUI()
		{
			// The view listens for round START, to disable the idle timer, and COMPLETE, to end
			// the fight, before it is added and loaded.
			fightView = new FightView();
			fightView.MeModel = meModel;
			fightView.AddNotifListener(FightRoundNotif.START, fightStartHandler);
			fightView.AddNotifListener(Notif.COMPLETE, fightCompleteHandler);

			AddChild(fightView);
			
			
			
			// Shared back button, mirrored horizontally by ScaleX -1.
			btSkip = new MobiBt("shared_bt_back");
			btSkip.ScaleX = -1;
			
			// Vertically placed 10 display units above the top bar's height from the bottom of the
			// screen.
			btSkip.Y = MainScene.HEIGHT - TopBarUI.HEIGHT - btSkip.Height - MobiDisplay.Get(10);
			// Starts off-screen to the right. Only ConfigAndLaunch in the "dev" environment tweens
			// it into view.
			btSkip.X = MainScene.WIDTH+btSkip.Width+MobiDisplay.Get(10);
			
			btSkip.AddNotifListener(BtNotif.ACTIVATE, skipActivateHandler);
			
			AddChild(btSkip);

			fightView.Load();
			
		}
		
		
		/// <summary>
		/// Shows a non-closable tutorial prompt. Its OK button runs onTutoStartFight, so during the
		/// tutorial the fight starts only after that press.
		/// </summary>
		private void ShowTuto()
		{
			TutoSmartFaceParam tutoComp = new TutoSmartFaceParam();
			tutoComp.SmartFaceParam = new SmartFaceParam();
			
			tutoComp.TutoComponentID = "smartface1";
			tutoComp.SmartFaceParam.Messages = MobiString.GetStringList("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_Fight_Message");
			tutoComp.SmartFaceParam.ImgLocalSpriteAssetID = new SpriteAssetID("shared_pnj_krambo", "shared");
			tutoComp.SmartFaceParam.Enunciator = "none";
			tutoComp.SmartFaceParam.IsClosable = false;
			
			tutoComp.SmartFaceParam.OkTouchAction = onTutoStartFight;
			tutoComp.SmartFaceParam.OkTouchText = MobiString.GetString("txt_tuto_wording", "TUTO_Mission_Tuto_2_FirstFight_Fight_Button");
			
			tutoComp.PosX = MobiDisplay.Get(70);
			tutoComp.PosY = MobiDisplay.Get(320);
			
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_ADD", tutoComp));
			MainScene.Scene.SendAnalyticsLinearTuto("Fight1PreFightSf");
		}

		private void HideTuto()
		{
			DispatchNotif(new TutoNotif("NTF_CMD_TUTO_CLEAR"));
		}

		/// <summary>
		/// Hides the prompt and starts the fight that loadAssetCompleteHandler held back.
		/// </summary>
		private void onTutoStartFight() {
			//HIDE TUTO
			MainScene.Scene.SendAnalyticsLinearTuto("Fight1PreFightSfBt");
			HideTuto();
			ConfigAndLaunch();
		}

		public override void Open()
		{
			base.Open();
			
			// If a state transition is still running, fight calculation waits for
			// "onEndStateOpen".
			if(MainScene.Scene.StatesManager.IsRunning) {
				MainScene.Scene.StatesManager.AddNotifListener("onEndStateOpen", onStatesManagerReady);
			} else {
				CalculateFight();
			}
		}

		private void onStatesManagerReady(Notif n) {
			MainScene.Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			CalculateFight();
		}

		private void CalculateFight() {
			// Precalculated and tournament fights were already received in SetParams, so they
			// leave this false and nothing is launched here.
			if(hasToCalculateFight) {
				fightsManager.AddNotifListener("onLaunchFightResult", fightResultHandler);
				fightsManager.AddNotifListener("onLaunchFightError", fightErrorHandler);
				
				if(fightParam.FightType == FightUIParam.FightTypes.FacebookFight)
				{
					fightsManager.LaunchFight(fightParam.FacebookFriend, fightParam.IsLaunchedFromWebview);
				} else {
					fightsManager.LaunchFight(fightParam.OpponentID, fightParam.IsLaunchedFromWebview);
				}
			}
		}
		
		public void ConfigAndLaunch()
		{
			// Publishes the current fight to FightsManager before playback.
			MainScene.Scene.FightsManager.SelectedFight = fight;
			
			completeModel(meModel, fight.EquipmentMeAtStart, fight.LifePointsMeAtStart);
			
			opponentModel = new FightMobiModel();
			// Built here rather than in the constructor because it needs the opponent details and
			// fightParam.
			initModel(opponentModel, opponent.MobiDto, opponent.MobiState.Skin, true);
			completeModel(opponentModel, fight.EquipmentOpponentAtStart, fight.LifePointsOpponentAtStart);

			fightView.OpponentModel = opponentModel;
			fightView.Play(fight);
			
			
			// The skip button only slides in, over 0.25 seconds, in the "dev" environment.
			// Elsewhere it stays off-screen.
			if(MainScene.Scene.Config.Env == "dev") {
				Tween.Create(btSkip as DisplayObject).To(0.25f, TweenParams.Create().PositionX(MainScene.WIDTH));
			}
		}
		


		
		public override void SetParams(object param)
		{
			// A param that is not a FightUIParam is treated as JSON. Only its "FightUI" entry is
			// read, and a missing entry leaves an empty FightUIParam whose FightType is None.
			if(param is FightUIParam) {
				fightParam = param as FightUIParam;
			} else {
				fightParam = new FightUIParam();
				if(param is string) {
					Hashtable jsParamHT = MainScene.Scene.JsonParser.DecodeToHashtable(param as string);
					if(jsParamHT != null && jsParamHT["FightUI"] != null) {
						fightParam.FromHashtable(jsParamHT["FightUI"] as Hashtable);
					}
				}
			}

			// None matches no case, so nothing further happens for that type.
			switch(fightParam.FightType)
			{
				case FightUIParam.FightTypes.SimplePrecalculatedFight:
					DebugUtils.Channel("debugAlsarex").LogError("FightUI >  SimplePrecalculatedFight" );  
					fight = fightParam.SimplePrecalculatedFight;
					onFightReceived();
					break;
				case FightUIParam.FightTypes.OpponentFight:
					DebugUtils.Channel("debugAlsarex").LogError("FightUI >  OpponentFight" ); 
					hasToCalculateFight = true;
					break;
				case FightUIParam.FightTypes.FacebookFight:
					DebugUtils.Channel("debugAlsarex").LogError("FightUI >  FacebookFight" ); 
					hasToCalculateFight = true;
					break;
				// Stores the tournament and plays its NextFight at once, like a precalculated
				// fight.
				case FightUIParam.FightTypes.TournamentFight:
					tournament = fightParam.Tournament;
					
					fight = tournament.NextFight;
					onFightReceived();
					break;
				
			}
		}
		
		
		
		

		/// <summary>
		/// Removes every listener this class may have added and cancels any asset load still in
		/// progress. The view is stopped only if it hasn't completed.
		/// </summary>
		public override void Destroy()
		{
			HideTuto();
			MainScene.Scene.StatesManager.RemoveNotifListener("onEndStateOpen", onStatesManagerReady);
			fightsManager.RemoveNotifListener("onLaunchFightResult", fightResultHandler);
			fightsManager.RemoveNotifListener("onLaunchFightError", fightErrorHandler);
			
			mobiManager.RemoveNotifListener("onDistantMobisDetailsResult", onOpponentResult);
			mobiManager.RemoveNotifListener("onDistantMobisDetailsError", onError);
			
			if(stackAssetsId != null) MainScene.Scene.AssetsManager.CancelStackForUis(stackAssetsId);
			
			if(!fightCompleted) fightView.Stop();

			base.Destroy();
		}
		
		

		
		//-IStepByStepMissionAware
		public string UniqueName {
			get {
				// Matches the UI id used when stacking assets in loadAssets.
				return "uiFight";
			}
		}
		
		public void SetMissionStep(MissionStepNotif ntf) {
			currentMissionStepNotif = ntf;
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > SetMissionStep > "+currentMissionStepNotif.StepId);
			// Only steps of mission "2" are passed on again from this screen. Steps of other
			// missions are just stored.
			switch(currentMissionStepNotif.MissionId) {
				case "2" :
				DispatchNotif(currentMissionStepNotif);
				break;
			}
		}
		
		public void InitWithMissionsHistory(List<string> successSbsMissionsIds) {
			succededMissionsIds = successSbsMissionsIds;
			DebugUtils.Channel("missionAlsarex").LogError(UniqueName + " > InitWithMissionsHistory ");
		}
		
		
	}


	/// <summary>
	/// Wraps ConfigAndLaunch as a TweenCommand so it can run as a step in a tween sequence. Dispose
	/// drops the reference to the screen.
	/// </summary>
	public class ConfigAndLaunchCommand : TweenCommand
	{
		private FightUI fightUI;
		
		public ConfigAndLaunchCommand(FightUI fightUI)
		{
			this.fightUI = fightUI;
		}
		
		public override void Execute()
		{
			fightUI.ConfigAndLaunch();
		}
		
		public override void Dispose()
		{
			fightUI = null;
		}	
	}

	/// <summary>
	/// Input for FightUI. It can be built directly or from a hashtable or JSON, and the kind of
	/// fight follows from which fields are non-null.
	/// </summary>
	public class FightUIParam : MMUIParam
	{
	    public enum FightTypes {None, OpponentFight, TournamentFight, SimplePrecalculatedFight, FacebookFight}
		
		// ______ Protected members ______ //
		
		protected string opponentID;
		protected string opponentName;
		
		protected bool isFromWebview = false;
		
		protected FacebookFriend facebookFriend;
		
		protected Tournament tournament;
		protected FightsManager.TournamentType tournamentType;
		
		protected Fight simplePrecalculatedFight;
	    
	    protected FightTypes fightType;
		
		// ______ Constructor ______ //	
		public FightUIParam()
		{
			initValues();
		}

		public FightUIParam(Hashtable jsParam)
		{
			initValues();
			FromHashtable(jsParam);
		}

		public FightUIParam(string jsParam)
		{
			initValues();
			FromJson(jsParam);
		}

		/// <summary>
		/// Resets the fight-source fields to null so FightType starts as None. opponentName and
		/// tournamentType are not reset here.
		/// </summary>
		public virtual void initValues()
		{
			uiParamName = "FightUIParam";
			
			OpponentID = null;
			Tournament = null;
	        FacebookFriend = null;
			
			SimplePrecalculatedFight = null;

			isFromWebview = false;
		}
		
		// ______ Getter / Setter ______ //
		
		private FightsManager FightsManager
		{
			get {
				return MainScene.Scene.FightsManager;
			}
		}
		
		
		public bool IsLaunchedFromWebview
		{
			get {
				return isFromWebview;
			}
			set {
				isFromWebview = value;
			}
		}
		

		public string OpponentID
		{
			get {
				return opponentID;
			}
			set {
				opponentID = value;
			}
		}
		
		public string OpponentName
		{
			get {
				// Fallback order: an explicit name, then the Facebook friend's nickname, then the
				// cached details for OpponentID (Facebook nickname if present, otherwise the dto
				// name), and finally "".
				if(opponentName != null) return opponentName;
				
				if(FacebookFriend != null) return FacebookFriend.Nickname;

				if(OpponentID != null) {
					DistantMobiDescription dmd = MainScene.Scene.MobiManager.GetMobiDetails( OpponentID, true );
					if(dmd != null) {
						if(dmd.FacebookFriend != null) {
							if(dmd.FacebookFriend.Nickname != null) return dmd.FacebookFriend.Nickname;
						} 
						
						return dmd.MobiDto.Name;
					}
				}
				
				return "";
			}
			set {
				opponentName = value;
			}
		}

		public FacebookFriend FacebookFriend
		{
			get {
				return facebookFriend;
			}
			set {
				facebookFriend = value;
			}
		}
		
		public Tournament Tournament
		{
			get {
				return tournament;
			}
			set {
				tournament = value;
			}
		}
		
		public Fight SimplePrecalculatedFight
		{
			get {
				return simplePrecalculatedFight;
			}
			set {
				simplePrecalculatedFight = value;
			}
		}
		

		public FightsManager.TournamentType TournamentType
		{
			get {
				return tournamentType;
			}
			set {
				tournamentType = value;
				// Setting the type also replaces Tournament with the first tournament of that
				// type, or with null when there is none. This can change FightType.
				List<Tournament> tournaments = FightsManager.GetTournamentsWithType(tournamentType);
				Tournament = tournaments != null && tournaments.Count > 0 ? tournaments[0] : null;
			}
		}
		
		// FightType
		
		public FightUIParam.FightTypes FightType
		{
			// Priority order matters. For example, if both OpponentID and Tournament are set, the
			// result is OpponentFight.
			get {
				if(OpponentID != null) return FightTypes.OpponentFight;
				if(FacebookFriend != null) return FightTypes.FacebookFight;
				if(Tournament != null) return FightTypes.TournamentFight;
				if(SimplePrecalculatedFight != null) return FightTypes.SimplePrecalculatedFight;
				return FightTypes.None;
			}
		}
		
		public bool isOpponentFight
		{
			get {
				return OpponentID != null;
			}
		}
		
		public bool isTournamentFight
		{
			get {
				return Tournament != null;
			}
		}

		public bool isSimplePrecalculatedFight
		{
			get {
				return SimplePrecalculatedFight != null;
			}
		}
		
		public bool isFacebookFight
		{
			get {
				return FacebookFriend != null;
			}
		}
		
		/// <summary>
		/// Unknown or null strings map to Daily. For example, "Weekly" gives Daily.
		/// </summary>
		public FightsManager.TournamentType GetTournamentTypeFromString(string s) {
			if(s == "Daily") return FightsManager.TournamentType.Daily;
			if(s == "Joined") return FightsManager.TournamentType.Joined;
			if(s == "Created") return FightsManager.TournamentType.Created;
			return FightsManager.TournamentType.Daily;
		}
		// ______ Methods ______ //
		
		public override Hashtable ToHashtable()  
		{
			Hashtable ht = new Hashtable();
			ht.Add("OpponentID", OpponentID);
			ht.Add("TournamentType", TournamentType.ToString());		
			// OpponentName is read through its getter, so a fallback name may be written even when
			// no explicit name was set.
			if(OpponentName != null) ht.Add("OpponentName", OpponentName);
			ht.Add("fromWebview", isFromWebview);
			return ht;
		}

		public override bool FromHashtable(Hashtable ht)
		{
			if(ht != null)
			{
				OpponentID = (string)(ht["OpponentID"]);
				// A missing "TournamentType" gives Daily, and the setter then picks the first
				// Daily tournament. FightType still returns OpponentFight whenever "OpponentID" is
				// present.
				TournamentType = GetTournamentTypeFromString((string)ht["TournamentType"]);
				OpponentName = (string)(ht["OpponentName"]);
				if(ht["fromWebview"] != null) {
					isFromWebview = (bool)ht["fromWebview"];
				}
			}
			
			return true;
		}
		
	}
}
