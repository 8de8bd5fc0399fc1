/*
 * Builds one horizontal row: a coloured background, four avatar slots filled from a list of
 * opponent descriptions, and a "more" button. The constructor draws the background, prepares the
 * button and two spinners, and shows the loading spinner. No avatars exist until Data is assigned;
 * that hides the spinner, lays out the slots, attaches the button and dispatches
 * OPPONENTS_CREATED. Tapping a filled slot always dispatches OPPONENT_CLICKED, and also requests
 * the fight state while AutoLaunchFight is true, a flag Lock turns off and on together with a
 * cover. The more button requests the list state typed by assetId.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using System.Collections.Generic;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.friendslist;

namespace com.nordevo.project.phonefight.view.ui.searchfight
{
	public class FightEntryPreview : Container
	{
		public const string OPPONENT_CLICKED = "FightEntryPreview_OPPONENT_CLICKED";
		public const string OPPONENTS_CREATED = "FightEntryPreview_OPPONENTS_CREATED";
		private string assetId;
		private Color color;
		
		private Container cntBackground;
		private Container cntAvatars;
		private Shape bg;
		private Container cntBt;
		private MobiBt moreBt;
		private List<AvatarDetails> avatars;//array de 4
		private MiniLoaderAnim miniLoader;
		private SimpleLockCover lockCover;
		private MiniLoaderAnim moreLoader;
		
		private List<DistantMobiDescription> data;
		private Notif bgTouchUpNotif;
		private bool autoLaunchFight = true;
		private bool isFriendType;
		
		public FightEntryPreview (string assetId, Color color)
		{
			// isFriendType only picks the analytics label sent on tap; whether slots show names is
			// decided by comparing assetId again in onDataUpdate.
			this.isFriendType = (assetId == "friends");
			this.assetId = assetId;
			this.color = color;
			
			init ();
		}
		
		private void touchDownHandler (Notif ntf)
		{
			AvatarDetails av = (AvatarDetails)ntf.CurrentTarget;
			
			// Lock(true) clears this flag, so a tap on a locked row only reports OPPONENT_CLICKED
			// and requests no state change.
			if (autoLaunchFight) {
				
				FightUIParam p = new FightUIParam ();
				// Sleeper entries carry a Facebook friend instead of an opponent id, so the fight
				// parameters get the friend.
				if (av.Data.IsSleeper) {
					p.FacebookFriend = av.Data.FacebookFriend;
				} else {
					p.OpponentID = av.Data.MobiDto.MobiID;
				}
				DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "fight", p));
				DispatchNotif (new AnalyticsTryLaunchFightNotif (isFriendType ? "SearchfightFriends" : "SearchfightGeoloc"));
			}
			
			DispatchNotif (new StringNotif (OPPONENT_CLICKED, true, av.Data.MobiDto.MobiID));
		}
		
		private void activateHandler (Notif ntf)
		{
			MobisListUIParam p = new MobisListUIParam ();
			p.Type = assetId;
			DispatchNotif (new SetStateNotif ("NTF_CMD_SET_STATE", "mobislist", p));
		}
		
		private void onBgUp (Notif n)
		{
			if (bgTouchUpNotif != null) {
				DispatchNotif (bgTouchUpNotif);
			}
		}
		
		private void init ()
		{			
			this.lockCover = new SimpleLockCover (MainScene.WIDTH, MobiDisplay.Get (182f));
			this.lockCover.Alpha = 0;
			
			this.bg = Pools.Shape.Create (ColorMaterialManager.GetInstance ().GetMaterial (this.color), MainScene.WIDTH, MobiDisplay.Get (182f));
			AddChild (this.bg);
			
			this.cntBt = Pools.Container.Create ();
			this.moreBt = new MobiBt ("searchfight_bt_more");
			this.moreBt.AddNotifListener (BtNotif.ACTIVATE, activateHandler);
			this.cntBt.AddChild (this.moreBt);
			this.cntBt.X = MobiDisplay.Get (522);
			// The container's height is read after moreBt has been added, so this centres the
			// button vertically in the background; moving it above AddChild would change the
			// result.
			this.cntBt.Y = (int)((this.bg.Height - this.cntBt.Height) * 0.5f);
			
			this.moreLoader = new MiniLoaderAnim ();
			UDisplay.align (moreLoader, moreBt, DisplayAlign.Center);
			this.miniLoader = new MiniLoaderAnim ();
			// Both spinners are only positioned here; ShowLoader and LoadMoreBt add and remove
			// them from the display list.
			UDisplay.align (miniLoader, this.bg, DisplayAlign.Center).X += MobiDisplay.Get (-80f);
			this.avatars = new List<AvatarDetails> ();
			ShowLoader (true);
		}
		
		public void ShowLoader (bool b)
		{
			if (b) {
				AddChild (this.miniLoader);
			} else {
				RemoveChild (this.miniLoader);
			}
			// The spinner is centred on the background again each time it is shown or hidden.
			UDisplay.align (this.miniLoader, this.bg, DisplayAlign.Center);
		}
		
		private void onDataUpdate ()
		{
			ShowLoader (false);
			
			if (this.data.Count < 0) {
				return;
			}
			
			this.cntAvatars = Pools.Container.Create ();
			this.cntAvatars.X = MobiDisplay.Get (10);
			this.cntAvatars.Y = (int)((this.bg.Height - AvatarDetails.HEIGHT) * 0.5f);
			AddChild (this.cntAvatars);
			
			int xx = 0;
			// Four slots are always created, so the row layout stays the same for short lists;
			// slots at or past data.Count get no data, image or tap listener.
			for (int i = 0; i < 4; i++) {
				AvatarDetails av= new AvatarDetails ();
				if (this.assetId == "friends") {
					av.NeedName = true;
				} else {
					av.NeedName = false;
				}
				av.X = xx;
				this.cntAvatars.AddChild (av);
				
				
				if (i < data.Count) {
					av.Data = data [i];
					if (!data [i].IsSleeper) {
						if (data [i].MobiState.Skin.HasThumb) {
							av.AvatarURI = data [i].MobiState.Skin.GetThumbURI ();
						} else {
							av.AvatarSpriteAssetID = new SpriteAssetID ("shared_pnj_mobi", "shared");
						}
					} else {
						// A sleeper's thumbnail comes from a substitute mobi id derived from the
						// friend's id; if the manager returns no details, the slot keeps no image.
						string fakeMobiId = MainScene.Scene.UserModel.GetFakeMobiIdForUnknownFbFriend (data [i].FacebookFriend.Id);
						DistantMobiDescription fakeDescr = MainScene.Scene.MobiManager.GetMobiDetails (fakeMobiId, true);
						if (fakeDescr != null) {
							av.AvatarURI = fakeDescr.MobiState.Skin.GetThumbURI ();
						}
					}
					av.Interactive = true;
					av.AddNotifListener (BtNotif.ACTIVATE, touchDownHandler);
				}
				// Slots are laid out left to right: each starts where the previous one ended plus
				// a fixed gap, e.g. for width 100 the second starts at 100 plus the gap.
				xx += (int)av.Width + MobiDisplay.Get (23);
				
				this.avatars.Add (av);
			}
			ShowBtn ();
			
			// Dispatched after the button is attached, so listeners receive it only once the row
			// is complete.
			DispatchNotif (new Notif (OPPONENTS_CREATED, true));
		}
		
		public void ShowBtn ()
		{
			AddChild (this.cntBt);
		}
		
		public void Lock (bool isLocked)
		{
			MainAlsarex.Debug ("FightEntry Lock " + isLocked);
			if (isLocked) {
				this.AddChild (lockCover);
				AutoLaunchFight = false;
			} else {
				this.RemoveChild (lockCover);
				AutoLaunchFight = true;
			}
		}
		
		public void LockMoreBtn (bool isLocked)
		{
			this.moreBt.Lock (isLocked);
		}
		
		/// <summary>
		/// While loading, the more button is locked and the small spinner is added over it; false
		/// unlocks it and removes the spinner.
		/// </summary>
		public void LoadMoreBt (bool isLoading)
		{
			this.LockMoreBtn (isLoading);
			if (isLoading) {
				this.cntBt.AddChild (this.moreLoader);			
			} else {
				this.cntBt.RemoveChild (this.moreLoader);			
			}
		}
		
		public override void Destroy ()
		{
			lockCover.Destroy ();
			moreLoader.Destroy ();
			miniLoader.Destroy ();
			if (moreBt != null) {
				moreBt.Destroy ();
				moreBt = null;
			}
			
			// Each avatar is destroyed before base.Destroy.
			if (this.avatars != null) {
				AvatarDetails av;
				int i, len = this.avatars.Count;
				for (i = 0; i < len; ++i) {
					av = this.avatars [i];
					if (av != null) {
						av.Destroy ();
					}
				}
			}
			base.Destroy ();
		}
		
		public void DeactivateOpponent (int rank)
		{
			// rank indexes the slot list directly, so it must lie between 0 and 3, and Data must
			// already have been assigned.
			if (this.avatars != null && avatars [rank] != null) {
				this.avatars [rank].Lock (true);
			}
		}
		
		public List<DistantMobiDescription> Data {
			get {
				return this.data;
			}
			// Assigning Data is the only trigger for building the avatar slots, and it builds them
			// straight away.
			set {
				this.data = value;
				this.onDataUpdate ();
			}
		}
		
		public bool AutoLaunchFight {
			get { return this.autoLaunchFight; }
			set { this.autoLaunchFight = value; }
		}
	}
}
