/*
 * Builds one tile of the mobi list: a background, a tappable avatar, a name bar, a fight button
 * and small panels for level and distance. Setting Data copies distance, level and name out of the
 * description, picks the avatar source, then refreshes the texts through update. Tapping the
 * avatar or the fight button runs onFight, which sends an analytics notification and then a state
 * change to the fight screen carrying either the opponent id or the Facebook friend. Orientation
 * mirrors only the background, so the owning list can place tiles in left and right columns.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.friendslist
{
    public class MobisListEntry : Container {

        private Shape               bg;
        private AvatarDetails       avatarDetails;
        private MobiNameBar         nameBar;
        private Container           cntContent;
        private MobiBt				btFight;
        private string              mobiName;
        private int                 level;
        /// <summary>
        /// Truncated from data.Distance; update shows the distance panel only when this is zero or
        /// more.
        /// </summary>
        private int                 distance;
        private MobisListEntryMobiInfoDisplayer    levelDisplayer;
        private MobisListEntryMobiInfoDisplayer    distanceDisplayer;

        private Orientation         orientation;
        private DistantMobiDescription       data;
        /// <summary>
        /// Set by the owning list and used only to label the analytics notification in onFight.
        /// </summary>
        private bool                isInFriendList;

	    public MobisListEntry( bool isInFriendList) {
            this.isInFriendList = isInFriendList;
		    init();
	    }

	    private void init() {
            this.Name = "MobisListEntry";
            // Added first so every later child sits above it; Orientation later flips this shape.
            bg = Pools.Shape.Create("friendlist_bgentry");
            AddChild(bg);

            avatarDetails = new AvatarDetails();
            avatarDetails.X = MobiDisplay.Get(10);
            avatarDetails.Y = MobiDisplay.Get(10);
            avatarDetails.Interactive = true;
            avatarDetails.AddNotifListener(BtNotif.ACTIVATE, onAvatarActivated);
            AddChild(avatarDetails);

            Container localContainer1 = Pools.Container.Create();
            // Places the name column just right of the avatar, with the same 10-unit top margin
            // the avatar uses.
            localContainer1.X = MobiDisplay.Get(10) + AvatarDetails.WIDTH;
            localContainer1.Y = MobiDisplay.Get(10);

		    AddChild( localContainer1 );

            cntContent = Pools.Container.Create();
		    localContainer1.AddChild( cntContent );

		    nameBar = new MobiNameBar();
		    // Lines the name bar's bottom edge up with the avatar's bottom edge, since the column
		    // starts at the avatar's top.
		    nameBar.Y = AvatarDetails.HEIGHT-nameBar.Height;

		    localContainer1.AddChild( nameBar );

		    initIcons();
	    }

        private void initIcons()
        {
            btFight = new MobiBt("friendlist_fight_bt");
            // Uses += so any X the button already has is kept, then moves it past the avatar, one
            // more button width and a 6-unit gap.
            btFight.X += avatarDetails.X + avatarDetails.Width + btFight.Width + MobiDisplay.Get(6);
            btFight.Y = MobiDisplay.Get(15);
            
            btFight.AddNotifListener(BtNotif.ACTIVATE, OnFightIconActivated);

            // Created with empty text and not added here; update adds it only when a distance can
            // be shown.
            distanceDisplayer = new MobisListEntryMobiInfoDisplayer(string.Empty);
            distanceDisplayer.X += avatarDetails.X + avatarDetails.Width;
            distanceDisplayer.Y = MobiDisplay.Get(10);

            levelDisplayer = new MobisListEntryMobiInfoDisplayer(string.Empty);
            levelDisplayer.X += avatarDetails.X + avatarDetails.Width;
            // Stacks the level panel below the distance panel's slot with a 6-unit gap, so the
            // level keeps its place even while distance is hidden.
            levelDisplayer.Y = distanceDisplayer.Y + distanceDisplayer.Height + MobiDisplay.Get(6);
            
            AddChild(btFight);
            AddChild(levelDisplayer);
        }
        
	    private void update() {
		    // Removing first and re-adding only when the conditions hold means a tile reused for
		    // another description never keeps a stale distance.
		    RemoveChild( distanceDisplayer );

		    nameBar.MobiName = mobiName;
            // Level and distance are shown only for real players. When IsSleeper is set, the level
            // text keeps its earlier value.
            if (!data.IsSleeper)
            {
                levelDisplayer.update(MobiString.GetString("txt_shared_wording", "WORD_LEVEL") + " " + level.ToString());
                // Distance appears only when geolocation is authorized and the distance is not
                // negative.
                if (MainScene.Scene.GeolocManager.Status == GeolocManager.GeoStatus.Authorized && distance >= 0)
                {
                    distanceDisplayer.update(MobiString.GetMobiDistanceForInfoDisplayer(distance));
                    AddChild(distanceDisplayer);
                }
            }
	    }

        public DistantMobiDescription Data
        {
            get { return data; }
            set
            {
                // A null value is ignored, so the tile keeps its previous description and display.
                if (value == null) return;
                data = value;
                updateData();
            }
        }

        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                // Left mirrors the background horizontally; setting X to its width moves the
                // mirrored shape back into the tile's bounds.
                if (orientation == Orientation.Left)
                {
                    bg.Scale = 1;
                    bg.ScaleX = -1;
                    bg.X = bg.Width;
                }
                else
                {
                    // Scale is reset before ScaleX so switching back from Left restores a plain,
                    // unmirrored background.
                    bg.Scale = 1;
                    bg.ScaleX = 1;
                    bg.X = 0;
                }
            }
        }

	    private void updateData() {
		    distance = (int)data.Distance;
            level = data.MobiState.LevelIndex;
            
            // A Facebook friend's nickname takes precedence over the mobi's own name.
            if (data.FacebookFriend != null)
            {
                mobiName = data.FacebookFriend.Nickname;
            }

            else
            {
                mobiName = data.MobiDto.Name;
            }

            if (!data.IsSleeper)
            {
                // Real players use their skin thumbnail when one exists, otherwise a shared
                // default sprite.
                if (data.MobiState.Skin.HasThumb)
                {
                    avatarDetails.AvatarURI = data.MobiState.Skin.GetThumbURI();
                }
                else
                {
                    avatarDetails.AvatarSpriteAssetID = new SpriteAssetID("shared_pnj_mobi", "shared");
                }
            }
            else
            {
                // For a sleeper the avatar comes from the details under the fake mobi id made from
                // the friend's Facebook id, so FacebookFriend must be set; when no details come
                // back the avatar is left as it was.
                string mobiID = MainScene.Scene.UserModel.GetFakeMobiIdForUnknownFbFriend(data.FacebookFriend.Id);
                DistantMobiDescription desc = MainScene.Scene.MobiManager.GetMobiDetails(mobiID, true);
                if (desc != null)
                {
                    avatarDetails.AvatarURI = desc.MobiState.Skin.GetThumbURI();
                }
            }

            // The avatar component gets the whole description too; update then refreshes the texts
            // last.
            avatarDetails.Data = data;

		    update();
	    }

	    /// <summary>
	    /// The fight button and the avatar lead to the same action.
	    /// </summary>
	    private void OnFightIconActivated(Notif n) {
            onFight();
        }


        private void onAvatarActivated(Notif n)
        {
            onFight();
        }

        private void onFight()
        {
            MainAlsarex.Debug("onFight");
            if (data != null)
            {
                FightUIParam p = new FightUIParam();
                // A sleeper has no opponent id to send, so the fight screen receives the Facebook
                // friend instead.
                if (data.IsSleeper)
                {
                    p.FacebookFriend = data.FacebookFriend;
                }
                else
                {
                    p.OpponentID = data.MobiDto.MobiID;
                }
                // The analytics notification goes out before the state change, and its label tells
                // friend lists from geolocation lists.
                DispatchNotif(new AnalyticsTryLaunchFightNotif(isInFriendList ? "ListFriends" : "ListGeoloc"));
                DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "fight", p));
            }
        }

        public override void Destroy()
        {
            // Each child is nulled after Destroy so a second call skips it; other fields are not
            // touched here before base.Destroy.
            if (btFight != null)
            {
                btFight.Destroy();
                btFight = null;
            }

            if (levelDisplayer != null)
            {
                levelDisplayer.Destroy();
                levelDisplayer = null;
            }

            if (distanceDisplayer != null)
            {
                distanceDisplayer.Destroy();
                distanceDisplayer = null;
            }

            base.Destroy();
        }
        
    }
}
