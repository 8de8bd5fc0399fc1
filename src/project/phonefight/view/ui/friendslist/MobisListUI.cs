/*
 * Shows a paged list of other players, nearby ones or Facebook friends, six tiles per page in
 * three rows of two. SetParams must run before InitializeUI, which checks the preconditions for
 * the list type, builds the title bar, list area, paging bar and loader, then calls getMobis once
 * ready. getMobis asks MobiManager for classified ids and then details; while either is pending it
 * subscribes to the result notification so onResult can call it again, and an error returns to the
 * search-fight screen. The six tiles are created once and refilled whenever the page changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.geoloc;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.fights;

using com.nordevo.fw.unity.collections.pools;

using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.friendslist
{
    public class MobisListUI : MobiMasterUI
    {

        public MobisListUI()
            : base()
        {
            Name = "MobisListUI";
        }

        private string type;
        private string secondIconType;
        /// <summary>
        /// Category whose ids getMobis reads; chosen again from uiParam.Type on every call.
        /// </summary>
        private MobiManager.MobiClassif classif;

        private MobisListUIParam uiParam;
        
        private List<DistantMobiDescription> mobisList;
        /// <summary>
        /// The six reusable tiles built by createEntries; tiles past the end of the list are
        /// detached, not destroyed.
        /// </summary>
        private List<MobisListEntry> mobisEntries;

        private Container cntMobis;

        private NavigationBar navBar;
        private TextField titleTxt;

        private Container cntPagesBar;
        private MobiBt btPrev, btNext;
        private MobiTextField pagesTxt;

        private int currentIdx;
        /// <summary>
        /// 1-based; totalPages is 0 for an empty list.
        /// </summary>
        private int currentPage;
        private int totalPages;

        /// <summary>
        /// Makes the next GetClassifiedMobisIDs call reload; set once geolocation becomes
        /// authorized and cleared right after use.
        /// </summary>
        private bool forceReloadGetClassifiedMobisIDs;

        /// <summary>
        /// Set for the nearby list so geolocation is started only after the first list has been
        /// shown.
        /// </summary>
        private bool needGeolocCheckAfterDisplay;

        private bool entriesCreated;

        /// <summary>
        /// Set when a friends list opens without a Facebook session; setOpened then sends the user
        /// to the search-fight screen.
        /// </summary>
        private bool needFaceBookConnect;

        /// <summary>
        /// Read through MainScene on every access rather than kept in a field.
        /// </summary>
        private MobiManager mobiManager
        {
            get { return MainScene.Scene.MobiManager; }
        }

        private User user
        {
            get { return MainScene.Scene.UserModel.User; }
        }
        
        private MiniLoaderAnim loader;
        private Shape  separator;
        private Shape  bg;

        /// <summary>
        /// Both result notifications share this handler; removing both listeners first means one
        /// pending answer triggers one retry, and getMobis can subscribe afresh if data is still
        /// missing.
        /// </summary>
        private void onResult(Notif n)
        {
            mobiManager.RemoveNotifListener("onClassifiedMobisIDsResult", onResult);
            mobiManager.RemoveNotifListener("onDistantMobisDetailsResult", onResult);

            getMobis();
        }

        /// <summary>
        /// Any failure to fetch ids or details leaves this screen for the search-fight screen with
        /// no parameter.
        /// </summary>
        private void onError(Notif n)
        {
            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight", null));
        }

        private void btActivateHandler(Notif n)
        {
            // Only the paging buttons reach here; updatePages hides btPrev on page 1 and btNext on
            // the last page, which keeps currentPage within 1 to totalPages.
            MobiBt bt = (MobiBt)n.CurrentTarget;

            if (bt == btPrev)
            {
                currentPage--;
            }
            else if (bt == btNext)
            {
                currentPage++;
            }

            updateEntries();
        }
        

        private bool checkIfReadyToInit()
        {
            // Types other than FRIENDS and NEAR, including a null type, count as ready.
            bool ready = true;

            if (uiParam.Type == MobisListUIParam.MobisListType.FRIENDS)
            {
                ready = checkFacebook();
            }

            if (uiParam.Type == MobisListUIParam.MobisListType.NEAR)
            {
                ready = checkGeoloc();
            }
            
            return ready;
        }

        private bool checkFacebook()
        {
            bool ready = true;
            // Unknown and disconnected sessions both block loading and flag the Facebook redirect;
            // connected or any other state lets loading go ahead.
            switch (MainScene.Scene.UserModel.SessionState)
            {
                case FbSessionState.FbSessionStateUnknown:
                    needFaceBookConnect = true;
                    ready = false;
                    break;
                case FbSessionState.FbSessionStateDisconnected:
                    needFaceBookConnect = true;
                    ready = false;
                    break;
                case FbSessionState.FbSessionStateConnected:
                    break;
            }
            return ready;
        }

        private bool checkGeoloc()
        {
            // Never blocks loading: the nearby list is fetched right away and geolocation is
            // requested after display.
            DebugUtils.Channel("debugAlsarex").LogError("checkGeoloc");
            needGeolocCheckAfterDisplay = true;
            return true;
        }

        private void checkGeolocAfterDisplay()
        {
            DebugUtils.Channel("debugAlsarex").LogError("checkGeolocAfterDisplay");
            needGeolocCheckAfterDisplay = false;
            // Listens for status changes only while not authorized; once authorized,
            // onGeolocChanged reloads the list with fresh ids.
            if (MainScene.Scene.GeolocManager.Status != GeolocManager.GeoStatus.Authorized)
            {
                MainScene.Scene.GeolocManager.AddNotifListener("onGeoStatusChanged", onGeolocChanged);
            }
            // Geolocation start is requested through a notification from this screen, whether or
            // not it is already authorized.
            DispatchNotif(new Notif("startGeoloc", true));
        }

        private void onGeolocChanged(Notif n)
        {
            DebugUtils.Channel("debugAlsarex").LogError("onGeolocChanged");

            // Other status changes keep the listener in place and keep waiting for authorization.
            if (MainScene.Scene.GeolocManager.Status == GeolocManager.GeoStatus.Authorized)
            {
                MainScene.Scene.GeolocManager.RemoveNotifListener("onGeoStatusChanged", onGeolocChanged);
                // Forces getMobis to reload ids rather than reuse those fetched before
                // authorization.
                forceReloadGetClassifiedMobisIDs = true;
                getMobis();
            }
        }
        

        private void initNavBar() {
            navBar = new NavigationBar(true, "searchfight");
            navBar.ApplyDefaultPos();
            AddChild(navBar);

            titleTxt = Pools.TextField.Create("font_tekton_38");
            AddChild(titleTxt);

            switch (uiParam.Type)
            {
                case MobisListUIParam.MobisListType.NEAR:
                    titleTxt.Text = assetsManager.GetString("txt_shared_wording", "MOBISLIST_GEOLOC_TITLE");
                    break;
                case MobisListUIParam.MobisListType.FRIENDS:
                    titleTxt.Text = assetsManager.GetString("txt_shared_wording", "MOBISLIST_FRIENDS_TITLE");
                    break;
            }
        
            // Right-aligns the title so its right edge sits at 630 display units, one text height
            // below the nav bar's Y.
            titleTxt.X = MobiDisplay.Get(630) - titleTxt.Width;
            titleTxt.Y = navBar.Y + titleTxt.Height;
        }

        private void initList() {
           
            mobisList = new List<DistantMobiDescription>();

            cntMobis = Pools.Container.Create();
            cntMobis.Y = MobiDisplay.Get(215);
            AddChild( cntMobis );
        }

        private void initLoader()
        {
            loader = new MiniLoaderAnim();
            // Centered on the screen; it is attached only while displayLoader(true) is in effect.
            loader.X = MainScene.WIDTH / 2 - loader.Width / 2;
            loader.Y = MainScene.HEIGHT / 2 - loader.Height / 2;
        }

        private void initPagesBar() {
            cntPagesBar = Pools.Container.Create();
            AddChild( cntPagesBar );

            // A full-width white strip 90 units high that backs the paging controls; the separator
            // sits right below it.
            bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MainScene.WIDTH, MobiDisplay.Get(90));
            cntPagesBar.AddChild(bg);

            separator = Pools.Shape.Create("smartfooter_top_separator"); ;
            separator.Y = bg.Height;
            cntPagesBar.AddChild(separator);

            btPrev = new MobiBt("friendlist_btnextpage");
            // The prev button reuses the next-page graphic mirrored by ScaleX = -1; setting X to
            // its width moves the flipped graphic back to the left edge.
            btPrev.X = (int)btPrev.Width;
            // alignV returns the button, so the extra 8 units are added after centering it
            // vertically on the strip.
            UDisplay.alignV(btPrev, bg, DisplayAlign.Center).Y += MobiDisplay.Get(8);
            btPrev.ScaleX = -1;
            btPrev.AddNotifListener(BtNotif.ACTIVATE, btActivateHandler);

            btNext = new MobiBt("friendlist_btnextpage");
            btNext.X = (int)(MainScene.WIDTH - btNext.Width);
            UDisplay.alignV(btNext, bg, DisplayAlign.Center).Y += MobiDisplay.Get(8);
            btNext.AddNotifListener(BtNotif.ACTIVATE, btActivateHandler);

            // Not added here; updatePages attaches it only when there is at least one page.
            pagesTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
            pagesTxt.Y = bg.Height / 2 - MobiDisplay.Get(6);

            cntPagesBar.Y = MobiDisplay.Get(100);
        }

        private void getMobis()
        {
            // The loader stays visible until a full list is built; both pending paths below leave
            // it on.
            displayLoader( true );

            // uiParam.Type is a plain string, so the "ranking" literal also selects a category;
            // any other value leaves classif as it was.
            switch (uiParam.Type)
            {
                case MobisListUIParam.MobisListType.NEAR:
                    classif = MobiManager.MobiClassif.Geo;
                    break;
                case MobisListUIParam.MobisListType.FRIENDS:
                    classif = MobiManager.MobiClassif.Friend;
                    break;
                case "ranking":
                    classif = MobiManager.MobiClassif.Level;
                    break;
            }

            // A null result means the ids are not available yet; the reload flag is cleared either
            // way so only one call reloads.
            Dictionary<MobiManager.MobiClassif, List<string>> mobis = mobiManager.GetClassifiedMobisIDs(forceReloadGetClassifiedMobisIDs);
            forceReloadGetClassifiedMobisIDs = false;

            if (mobis == null)
            {
                DebugUtils.Channel("debugAlsarex").LogError("ids == null");
                mobiManager.AddNotifListener("onClassifiedMobisIDsResult", onResult);
                mobiManager.AddNotifListener("onClassifiedMobisIDsError", onError);
            }
            else
            {
                List<string> mobiIDs = new List<string>();
                // Works on a copy, so adding fake ids below leaves the list inside the dictionary
                // untouched.
                mobiIDs.AddRange(mobis[classif]);

                List<string> fakeIDs = new List<string>();

                List<FacebookFriend> unknownFriends = new List<FacebookFriend>();
                // For the friends list each unknown Facebook friend gets a fake mobi id, so its
                // details are requested together with the real ids.
                if (classif == MobiManager.MobiClassif.Friend 
                    && user.UnknownFacebookFriendsList != null)
                {
                    string fakeID;
                    foreach (FacebookFriend unknownFriend in user.UnknownFacebookFriendsList)
                    {
                        unknownFriends.Add(unknownFriend);
                        
                        fakeID = MainScene.Scene.UserModel.GetFakeMobiIdForUnknownFbFriend(unknownFriend.Id);
                        mobiIDs.Add(fakeID);
                        fakeIDs.Add(fakeID);
                    }
                }
                Dictionary<string, DistantMobiDescription> descs = mobiManager.GetMobisDetails(mobiIDs, true);

                // Null again means the details request is still pending.
                if (descs == null)
                {
                    DebugUtils.Channel("debugAlsarex").LogError("descs == null");
                    mobiManager.AddNotifListener("onDistantMobisDetailsResult", onResult);
                    mobiManager.AddNotifListener("onDistantMobisDetailsError", onError);
                }
                else
                {
                    mobisList = new List<DistantMobiDescription>();
                    foreach (DistantMobiDescription desc in descs.Values)
                    {
                        // Descriptions under fake ids are dropped here; each unknown friend is
                        // instead appended below as a description built from the friend, after all
                        // real players.
                        if (!fakeIDs.Contains(desc.MobiDto.MobiID))
                        {
                            mobisList.Add(desc);
                        }
                    }

                    if (classif == MobiManager.MobiClassif.Friend)
                    {
                        foreach (FacebookFriend friend in unknownFriends)
                        {
                            mobisList.Add(new DistantMobiDescription(friend));
                        }
                    }

                    
                    currentIdx = 0;
                    currentPage = 1;

                    // Pages of six, rounded up: 13 players give 13 / 6 = 2 plus one for the
                    // remainder, so 3 pages; an empty list gives 0.
                    totalPages = (int)Mathf.Floor(mobisList.Count / 6);
                    if (mobisList.Count % 6 != 0) totalPages++;

                    // Tiles are built on the first successful load only; later reloads, such as
                    // after geolocation authorization, reuse them.
                    if (!entriesCreated)
                        createEntries();

                    updateEntries();

                    // Runs once, after the first list has been displayed.
                    if (needGeolocCheckAfterDisplay)
                        checkGeolocAfterDisplay();

                    displayLoader(false);
                }
            }
        }


        private void createEntries()
        {
            mobisEntries = new List<MobisListEntry>();

            MobisListEntry e;
            int offX = 0;
            // Tiles go in pairs: even indexes at X 0, odd ones right-aligned and mirrored; after
            // each pair Y drops by one tile height plus 10 units, so the rows sit at 385 and then
            // at lower Y values.
            int offY = MobiDisplay.Get(385);
            for (int i = 0; i < 6; i++)
            {
                e = new MobisListEntry(uiParam.Type == MobisListUIParam.MobisListType.FRIENDS);
                e.X = offX;
                e.Y = offY;
                
                cntMobis.AddChild(e);

                mobisEntries.Add(e);

                if (i % 2 == 1)
                {
                    e.Orientation = Orientation.Left;
                    offX = 0;
                    offY -= (int)(e.Height + MobiDisplay.Get(10));
                }

                else
                {
                    // The next tile, with an odd index, goes to the right edge using this tile's
                    // width.
                    offX = (int)(MainScene.WIDTH - e.Width);
                }
            }

            entriesCreated = true;
        }

        private void updateEntries()
        {
            MobisListEntry e;
            DistantMobiDescription p;
            // With 13 players on page 3, offset is 12 and j becomes 1: tile 0 shows item 12 and
            // tiles 1 to 5 are detached.
            int offset = (currentPage - 1) * 6;

            int j = 6;
            if (offset + j >= mobisList.Count)
            {
                j = mobisList.Count - offset;
            }
            for (int i = 0; i < j; i++)
            {
                if (i >= mobisEntries.Count) break;
                e = mobisEntries[i];
                

                if (i + offset >= mobisList.Count) break;
                p = mobisList[i + offset];
                e.Data = p;

                // Tiles detached on an earlier short page are attached again.
                if (e.Parent == null)
                {
                    cntMobis.AddChild(e);
                }
            }

            // Tiles past this page's item count are detached but kept for reuse; an empty list
            // detaches all six.
            for (int i = j; i < 6; i++)
            {
                e = mobisEntries[i];
                if (e.Parent != null)
                {
                    cntMobis.RemoveChild(e);
                }
            }

            updatePages();
        }

        private void updatePages()
        {
            DebugUtils.Channel("debugAlsarex").LogError(currentPage + " : " + totalPages);
            // Prev shows only after page 1 and next only before the last page, so with a single
            // page both are hidden.
            if (currentPage <= 1)
            {
                if (btPrev.Parent != null)
                {
                    cntPagesBar.RemoveChild(btPrev);
                }
            }
            else
            {
                if (btPrev.Parent == null)
                {
                    cntPagesBar.AddChild(btPrev);
                }
            }

            if (currentPage >= totalPages)
            {
                if (btNext.Parent != null)
                {
                    cntPagesBar.RemoveChild(btNext);
                }
            }
            else
            {
                if (btNext.Parent == null)
                {
                    cntPagesBar.AddChild(btNext);
                }
            }


            // With no players at all, both buttons and the page text are hidden; otherwise the
            // text reads current / total and is centered.
            if (totalPages <= 0)
            {
                if (btPrev.Parent != null)
                {
                    cntPagesBar.RemoveChild(btPrev);
                }
                if (btNext.Parent != null)
                {
                    cntPagesBar.RemoveChild(btNext);
                }
                if (pagesTxt.Parent != null)
                {
                    cntPagesBar.RemoveChild(pagesTxt);
                }
            }
            else
            {
                cntPagesBar.AddChild(pagesTxt);
                pagesTxt.Text = currentPage + " / " + totalPages;
                pagesTxt.X = (MainScene.WIDTH - pagesTxt.Width) / 2;
            }
        }

        public override void InitializeUI()
        {
            // The readiness check runs before the UI is built because it sets the flags that
            // getMobis and setOpened read later.
            bool readyToInit = checkIfReadyToInit();
            
            initNavBar();
            initList();
            initPagesBar();
            initLoader();

            // The loader stays up when not ready; for a friends list without Facebook, setOpened
            // then leaves this screen.
            displayLoader(true);

            if (readyToInit)
            {
                getMobis();
            }
        }
        
        private void displayLoader(bool v)
        {
            if (v)
            {
                AddChild(loader);
            }
            else
            {
                RemoveChild(loader);
            }
        }

        public override void SetParams(object param)
        {
            // Accepts a ready parameter object or a JSON string; for the string form the whole
            // decoded table, not the value under the MobisListUI key, is passed on, so Type and
            // SecondIconType are read from its top level.
            if (param is MobisListUIParam)
            {
                uiParam = (MobisListUIParam)param;
            }

            if (param is string)
            {
                Hashtable ht = MainScene.Scene.JsonParser.DecodeToHashtable((string)param);
                if (ht != null && ht["MobisListUI"] != null)
                {
                    uiParam = new MobisListUIParam(ht);
                }
            }

            // Falls back to an empty parameter with a null Type, which skips every type-specific
            // branch.
            if (uiParam == null)
            {
                uiParam = new MobisListUIParam();
            }
        }


        protected override void setOpened(Notif ntf)
        {
            base.setOpened(ntf);

            // The redirect waits until the screen has finished opening, and asks the search-fight
            // screen to open its Facebook popup.
            if (needFaceBookConnect)
            {
                SearchFightUIParam p = new SearchFightUIParam();
                p.ForceOpenFacebookPopup = true;
                DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "searchfight", p));
            }
        }

        public override void Destroy()
        {
            // All listeners are removed in case a request or geolocation change is still pending
            // when the screen goes away.
            mobiManager.RemoveNotifListener("onClassifiedMobisIDsResult", onResult);
            mobiManager.RemoveNotifListener("onDistantMobisDetailsResult", onResult);
            mobiManager.RemoveNotifListener("onClassifiedMobisIDsError", onError);
            mobiManager.RemoveNotifListener("onDistantMobisDetailsError", onError);
            MainScene.Scene.GeolocManager.RemoveNotifListener("onGeoStatusChanged", onGeolocChanged);

            if (pagesTxt != null)
            {
                pagesTxt.Destroy();
                pagesTxt = null;
            }

            if (separator != null)
            {
                separator.Destroy();
                separator = null;
            }

            if (bg != null)
            {
                bg.Destroy();
                bg = null;
            }

            if (loader != null)
            {
                loader.Destroy();
                loader = null;
            }

            if (btPrev != null)
            {
                btPrev.Destroy();
                btPrev = null;
            }

            if (btNext != null)
            {
                btNext.Destroy();
                btNext = null;
            }

            // Each tile is detached from the list container before Destroy, and its slot is set to
            // null.
            if (mobisEntries != null)
            {
                int nb = mobisEntries.Count;
                MobisListEntry e;
                for (int i = 0; i < nb; i++)
                {
                    e = mobisEntries[i];
                    if (e != null)
                    {
                        cntMobis.RemoveChild(e);
                        e.Destroy();
                        mobisEntries[i] = null;
                    }
                }
            }
            
            base.Destroy();
        }
    }
}
