/*
 * Builds a non-closable gains popup whose content and decoration depend on the PopupType string:
 * the constructor picks a GainsDisplayer subclass as content, and init then adds a matching
 * overlay over the popup container. GainsDisplayer lays out a collect button, a white band with a
 * row of hidden item displayers that reveal one after another, and a message. When any gain is
 * shown, the collect button stays hidden and inactive until a tween fades it in and a tween
 * command re-enables it. Collecting dispatches state-change notifs (won item details or skill
 * points) and then close_popup. The level-up content can use the first collect press to show
 * pushes and rebinds the button for a second press.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.view.display.particles;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.level;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.popup {
    /// <summary>
    /// Popup whose content is a GainsDisplayer chosen from gainsParam.PopupType; it cannot be
    /// closed by the user, so leaving it goes through the displayer's collect flow.
    /// </summary>
    public class PopupGains : Popup {
        protected PopupGainsParam gainsParam;
        public PopupGains(PopupGainsParam param) {
            gainsParam = param;
            popupParam = new PopupParam();
            popupParam.IsClosable = false;
            popupParam.PaddingLeft = 0;
            popupParam.PaddingRight = 0;
            // Same 609 width that the displayers use for their white backgrounds and for centring
            // text, so content and popup line up.
            popupParam.ForcedWidth = MobiDisplay.Get(609);
            
            // Switch on the type string: "levelup", "mission" and "fight" get dedicated
            // displayers; any other value, including null, falls to DefaultGainsDisplayer.
            switch(gainsParam.PopupType) {
                case "levelup" :
                    popupParam.DisplayContent = new LevelUpDisplayer(gainsParam);
                break;
                case "mission" :
                    popupParam.DisplayContent = new MissionAchievedDisplayer(gainsParam);
                break;
                case "fight" :
                    popupParam.DisplayContent = new FightGainsDisplayer(gainsParam);
                break;
                default:
                    popupParam.DisplayContent = new DefaultGainsDisplayer(gainsParam);
                break;
            }
            
        }
        
        /// <summary>
        /// Repeats the constructor's PopupType switch, so each content displayer gets the overlay
        /// that matches it; the mission and default overlays add nothing.
        /// </summary>
        protected override void init() {
            base.init();
            
            switch(gainsParam.PopupType) {
                case "levelup" :
                    initLevelUp();
                break;
                case "mission" :
                    initMission();
                break;
                case "fight" :
                    initFight();
                break;
                default:
                    initDefault();
                break;
            }
        }
        
        private void initLevelUp() {
		    // The level name is drawn above a banner and centred horizontally on x =
		    // MobiDisplay.Get(320); both are placed relative to popupContainer.Y.
		    TextField levelUpTitle = Pools.TextField.Create("font_tekton_38");
		    levelUpTitle.Text = gainsParam.Level.Name;
		    levelUpTitle.Text = gainsParam.Level.Name;
		    levelUpTitle.X = MobiDisplay.Get(320) - levelUpTitle.Width / 2;
		    levelUpTitle.Y = popupContainer.Y + MobiDisplay.Get(546);
		    
		    Shape banneaulevelup = Pools.Shape.Create("popupgains_levelup_bg");
		    banneaulevelup.Y = popupContainer.Y + MobiDisplay.Get(370);
		    
		    // The banner is added before the title so the title comes later in child order and
		    // sits above it.
		    AddChild(banneaulevelup);
		    AddChild(levelUpTitle);
        }
        
        private void initMission() {
            
        }
        
        private void initDefault() {
            
        }
        
        /// <summary>
        /// Requires gainsParam.Fight to be set; IsWon picks the win or lose artwork.
        /// </summary>
        private void initFight() {
            Shape youWin;
            if(gainsParam.Fight.IsWon) {
                youWin = Pools.Shape.Create("fight_youwin");
            }else{
                youWin = Pools.Shape.Create("fight_youloose");
            }
            // Puts the shape's top half a shape-height above the container's bottom edge, so it
            // straddles that edge; e.g. container Y 100, Height 800, shape height 200 gives Y =
            // 100 + 800 - 100 = 800.
            youWin.Y = popupContainer.Y + (popupContainer.Height - youWin.Height / 2);
            youWin.X = MobiDisplay.Get(320) - youWin.Width / 2;
            
            
            AddChild(youWin);
        }
    }
    
    /// <summary>
    /// Shared content for all gains popups: the collect button area, a white band holding the
    /// revealed gains, and the message text below it, which subclasses reposition or add to.
    /// </summary>
    public class GainsDisplayer : Container {
        public Shape gainsBG;
        public MobiTextField txt;
        public MobiBt collectBt;
        public Shape collectIcon;
        public TextField collectTxt;
        public Container collectContainer;
        public PopupGainsParam gainsParam;
        /// <summary>
        /// Set from the gains list; when set, collecting opens the won item's details instead of
        /// only closing.
        /// </summary>
        public ItemDto wonItem;
        public Container superItemDisplayersContainer;
        public Container gainDisplayersContainer;
        
        public GainsDisplayer(PopupGainsParam param) {
            gainsParam = param;
            
            // The button and its label share one container so both can be faded in together.
            collectContainer = Pools.Container.Create();
            collectContainer.X = MobiDisplay.Get(35);
            collectBt = new MobiBt("shared_popup_collect_bt");
            collectBt.AddNotifListener(BtNotif.ACTIVATE, onCollect);
            collectContainer.AddChild(collectBt);
            collectTxt = Pools.TextField.Create("font_tekton_38");
            collectTxt.Text = MobiString.GetString("txt_shared_wording","WORD_COLLECT");
            collectContainer.AddChild(collectTxt);
            // Centres the label horizontally on the button and puts it 26 below the button's top.
            UDisplay.alignH(collectTxt, collectBt, DisplayAlign.Center).Y = collectBt.Y + MobiDisplay.Get(26);
            AddChild(collectContainer);
            
            // White 609 by 207 band that the gains row is centred on.
            gainsBG = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MobiDisplay.Get(609), MobiDisplay.Get(207));
            AddChild(gainsBG);
            // Places the band against the collect button with juxtV and Top, then moves it a
            // further 10 down.
            UDisplay.juxtV(gainsBG, collectBt, DisplayAlign.Top).Y +=  MobiDisplay.Get(10);
            
            superItemDisplayersContainer = Pools.Container.Create();
            AddChild(superItemDisplayersContainer);
            gainDisplayersContainer = Pools.Container.Create();
            AddChild(gainDisplayersContainer);
            
            // Set on every pass of the loop, so it is true whenever Gains is non-null with at
            // least one entry, not only for item gains.
            bool __hasWonSuperItem = false;
            
            if(gainsParam.Gains != null) {
                int numGains = gainsParam.Gains.Count;
                
                // displays the gains in the popup
                int xOff = 0;
                GainLoss gain;
                GainLossDisplayer gaingd;
                List<GainLoss> gainLosses = new List<GainLoss>();
                List<GainLoss> superItemsGainLosses = new List<GainLoss>();
                ItemDisplayer itemD = null;
                
                // Each gain becomes a secret ItemDisplayer placed left to right by child count;
                // with width 100 and gap 6 the x values are 0, 106, 212, and reveals start at 0.6,
                // 0.9 and 1.2 seconds.
                for(int i = 0; i < numGains; i++) {
                    gain = gainsParam.Gains[i].Gain;
                    
                    // Overwritten on each ItemDto target, so with several item gains the last one
                    // is kept.
                    if(gain.Target is ItemDto) {
                        wonItem = gain.Target as ItemDto;
                    }
                    
                    itemD = new ItemDisplayer(gain);
                    itemD.X = (itemD.Width + MobiDisplay.Get(6)) * superItemDisplayersContainer.NumChildren;
                    superItemDisplayersContainer.AddChild(itemD);
                    itemD.IsSecret = true;
                    itemD.Discover(0.6f + 0.3f * i);
                    __hasWonSuperItem = true;
                }
                // The row is centred on the band after all items are added, so its total width is
                // known.
                UDisplay.align(superItemDisplayersContainer, gainsBG, DisplayAlign.Center);
            }
            
            txt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
            txt.Text = gainsParam.Message;
            // Centres the message within the 609 width and puts it 20 below the band.
            txt.X = (MobiDisplay.Get(609) - txt.Width) / 2;
            txt.Y = gainsBG.Y + gainsBG.Height + MobiDisplay.Get(20);
            AddChild(txt);
            
            // While the items reveal, the button is hidden and inactive; after 1.5 s it fades in
            // over 0.25 s and the command reactivates it. With three gains all reveals start (0.6,
            // 0.9, 1.2 s) before the button appears; the fourth and later start after.
            if(__hasWonSuperItem) {
                collectContainer.Alpha = 0;
			    collectBt.Deactivate();
			    
			    Tween.Create(collectContainer).
			            Delay(1.5f).
			            To(0.25f, TweenParams.Create().
			            Alpha(1).
			            Easing(com.nordevo.fw.unity.tween.easing.Back.EaseIn).
			            OnComplete(new PopupGainsCollectReadyTweenCommand(collectBt)));
            }
        }
        
        /// <summary>
        /// A won item takes priority; otherwise a level-up popup at LevelIndex 3 or higher opens
        /// skill points. In both cases and when neither applies, close_popup is dispatched last.
        /// </summary>
        protected virtual void onCollect(Notif n) {
            if(wonItem != null) {
                showWonItem();
            }else if(gainsParam.PopupType == "levelup" && MainScene.Scene.MobiManager.MobiState.LevelIndex >= 3) {
                showSkillPoints();
            }
            DispatchNotif(new Notif("close_popup", true));
        }
        
        private void showWonItem() {
            //YOU WIN ITEM AND YOU CAN TRY IT 
            PopupBuyDetailsParam buyParam = new PopupBuyDetailsParam();
            buyParam.ItemId = wonItem.Id;
            buyParam.DetailsType= "PopupBuyDetailsParamTypeItemWon";
            
            // The item details chain on to skill points only for a level-up with LevelIndex above
            // 3; at LevelIndex 3 or lower, closing the details returns to "main".
            if(gainsParam.PopupType == "levelup" && MainScene.Scene.MobiManager.MobiState.LevelIndex > 3) {
                buyParam.AfterCloseStateId = "popupskillpoints";
            }else{
                buyParam.AfterCloseStateId = "main";
            }
            DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE","popupbuydetails",buyParam));
        }
        
        private void showSkillPoints() {
            PopupParam skillPointsParam = new PopupParam();
            DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE","popupskillpoints",skillPointsParam));
        }
    }
    /// <summary>
    /// Tween completion command that re-enables the collect button once its fade-in ends; Dispose
    /// drops the button reference.
    /// </summary>
    public class PopupGainsCollectReadyTweenCommand : TweenCommand {
        
        private MobiBt bt;
        
        public PopupGainsCollectReadyTweenCommand(MobiBt bt) {
            this.bt = bt;
        }
        override public void Execute() {
            bt.Activate();
        }
        
        override public void Dispose() {
            bt = null;   
        }
    }
    
    
    /// <summary>
    /// Level-up content: adds a taller white background and can replace the gains row with item,
    /// care or skin pushes on the first collect press.
    /// </summary>
    public class LevelUpDisplayer : GainsDisplayer {
        public Shape blankTop;
        private bool shouldShowPopupBuyDetailsBis;
        
        public LevelUpDisplayer(PopupGainsParam param) : base(param) {
            // Inserted at child index 0 so it lies behind everything else, then placed against the
            // top of gainsBG.
            blankTop = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MobiDisplay.Get(609), MobiDisplay.Get(270) );
            AddChild(blankTop, 0);
            
            UDisplay.juxt(blankTop, gainsBG, DisplayAlign.Top);
        }
        
        /// <summary>
        /// Touch handler on push items: opens buy details for that item, returning to "popupgains"
        /// on close, and sends an analytics notif tagged "LevelUp".
        /// </summary>
        private void showItemDetails(Notif n) {
            ItemDisplayer itemDisplayer = n.CurrentTarget as ItemDisplayer;
            
            PopupBuyDetailsParam buyParam = new PopupBuyDetailsParam();
            buyParam.ItemId = itemDisplayer.ItemID;
            buyParam.AfterCloseStateId = "popupgains";
            
            if(!shouldShowPopupBuyDetailsBis) {
                DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE","popupbuydetails",buyParam));
            }else{
                DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE","popupbuydetailsbis",buyParam));
            }
            DispatchNotif(new AnalyticsItemDetailsNotif("LevelUp",itemDisplayer.ItemID));
        }
        
        /// <summary>
        /// Fills the emptied row with pushes of the single PushType that matches; superItemId
        /// carries the index used for the 0.6 + 0.3 × n reveal stagger. Only item pushes get a
        /// touch listener.
        /// </summary>
        private void showPushes() {
            if(gainsParam.LevelUpPushes != null) {
                ItemDisplayer itd = null;
                int superItemId = 0;
                
                
                if(gainsParam.LevelUpPushes.PushType == LevelUpPushType.Item) {
                    txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_LEVEL_UP_PUSHES_ITEM");
                    
                    foreach(ItemDto item in gainsParam.LevelUpPushes.PushesItem) {
                        itd = new ItemDisplayer(item);
                        itd.AddNotifListener(TouchNotif.UP, showItemDetails);
                        
                        itd.X = (itd.Width + MobiDisplay.Get(6)) * superItemDisplayersContainer.NumChildren;
                        superItemDisplayersContainer.AddChild(itd);
                        itd.IsSecret = true;
                        itd.Discover(0.6f + 0.3f * superItemId);
                        superItemId++;
                    }
                }
                
                if(gainsParam.LevelUpPushes.PushType == LevelUpPushType.Care) {
                    txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_LEVEL_UP_PUSHES_CARE");
                    foreach(CareActionDto caredto in gainsParam.LevelUpPushes.PushesCare) {
                        itd = new ItemDisplayer(caredto);
                        
                        itd.X = (itd.Width + MobiDisplay.Get(6)) * superItemDisplayersContainer.NumChildren;
                        superItemDisplayersContainer.AddChild(itd);
                        itd.IsSecret = true;
                        itd.Discover(0.6f + 0.3f * superItemId);
                        superItemId++;
                    }
                }
                
                if(gainsParam.LevelUpPushes.PushType == LevelUpPushType.Skin) {
                    txt.Text = MobiString.GetString("txt_shared_wording", "POPUP_LEVEL_UP_PUSHES_SKIN");
                    foreach(SkinItem skinItem in gainsParam.LevelUpPushes.PushesSkin) {
                        itd = new ItemDisplayer(skinItem);
                        
                        itd.X = (itd.Width + MobiDisplay.Get(6)) * superItemDisplayersContainer.NumChildren;
                        superItemDisplayersContainer.AddChild(itd);
                        itd.IsSecret = true;
                        itd.Discover(0.6f + 0.3f * superItemId);
                        superItemId++;
                    }
                }
                
                
                // Centring is done after the row is filled, as in the base constructor.
                UDisplay.align(superItemDisplayersContainer, gainsBG, DisplayAlign.Center);
            }

            // The message text has just changed, so its width differs and it must be re-centred;
            // the collect label is also renamed and re-centred on the button.
            txt.X = (MobiDisplay.Get(609) - txt.Width) / 2;
            txt.Y = gainsBG.Y + gainsBG.Height + MobiDisplay.Get(20);
            collectTxt.Text = MobiString.GetString("txt_shared_wording","POPUP_LEVEL_UP_PUSHES_BT");
            UDisplay.alignH(collectTxt, collectBt, DisplayAlign.Center).Y = collectBt.Y + MobiDisplay.Get(26);
        }
        
        /// <summary>
        /// First press: when there are pushes, PushesNum is above zero and the tutorial phase is
        /// complete, the gains row is cleared, the button is rebound to onPushCollect and the
        /// pushes are shown while the popup stays open. Without the rebinding, each press would run
        /// this branch again.
        /// </summary>
        override protected void onCollect(Notif n) {
            if(gainsParam.LevelUpPushes != null && gainsParam.LevelUpPushes.PushesNum > 0 && MainScene.Scene.MissionsManager.IsTutoPhaseComplete) {
                superItemDisplayersContainer.RemoveChildrenAndDestroy();
                collectBt.RemoveNotifListener(BtNotif.ACTIVATE, onCollect);
                collectBt.AddNotifListener(BtNotif.ACTIVATE, onPushCollect);
                showPushes();
            }else {
                base.onCollect(n);
            }
        }
        
        /// <summary>
        /// Second press: unbinds itself and runs the base collect, which dispatches close_popup;
        /// base.onCollect calls the GainsDisplayer version, not the override.
        /// </summary>
        protected void onPushCollect(Notif n) {
            collectBt.RemoveNotifListener(BtNotif.ACTIVATE, onPushCollect);
            base.onCollect(n);
        }
    }
    
    /// <summary>
    /// Fight content: adds a bonus header over the gains row, a row of fight bubble gains with its
    /// own header, and a white background sized to cover it all.
    /// </summary>
    public class FightGainsDisplayer : GainsDisplayer {
        public Shape blankTop;
        public MobiTextField collectedGainsTxt;
        public MobiTextField fightGainsTxt;
        public Container fightGainsContainer;
        
        public FightGainsDisplayer(PopupGainsParam param) : base(param) {
            // Adds 40 to the background height in the one layout where the "none collected" text
            // sits above the bonus header.
            float gainBubbleExtraHeight = 0;
            
            fightGainsTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
            fightGainsTxt.Text = MobiString.GetString("txt_shared_wording","POPUP_GAINS_FIGHT_BONUS");
            // Positioned above the gains row in every case, but only added as a child when Gains
            // has entries.
            UDisplay.juxt(fightGainsTxt, superItemDisplayersContainer, DisplayAlign.Top).Y += MobiDisplay.Get(16);
            fightGainsTxt.X = (MobiDisplay.Get(609) - fightGainsTxt.Width) / 2;
            
            if(gainsParam.Gains != null && gainsParam.Gains.Count > 0) {
                AddChild(fightGainsTxt);
            }
            
            fightGainsContainer = Pools.Container.Create();
            AddChild(fightGainsContainer);
            int gainsBubbleCount = 0;
            
            // Requires gainsParam.Fight to be set; bubble gains use the same row layout and reveal
            // stagger as the base gains row.
            if(gainsParam.Fight.GainsBubble != null) {
                gainsBubbleCount = gainsParam.Fight.GainsBubble.Count;
                GainLoss gain;
                ItemDisplayer itemD = null;
                
                for(int i = 0; i < gainsBubbleCount; i++) {
                    gain = gainsParam.Fight.GainsBubble[i];
                    
                    itemD = new ItemDisplayer(gain);
                    itemD.X = (itemD.Width + MobiDisplay.Get(6)) * fightGainsContainer.NumChildren;
                    fightGainsContainer.AddChild(itemD);
                    itemD.IsSecret = true;
                    itemD.Discover(0.6f + 0.3f * i);
                }
            }
             
            // With gains, the bubble row goes 10 above the bonus header; otherwise it goes 20
            // above the collect area, and with no bubbles either the collect label becomes the
            // literal "OK".
            if(gainsParam.Gains != null && gainsParam.Gains.Count > 0) {
                UDisplay.juxt(fightGainsContainer, fightGainsTxt, DisplayAlign.Top).Y += MobiDisplay.Get(10);
            }else {
                UDisplay.juxt(fightGainsContainer, collectContainer, DisplayAlign.Top).Y += MobiDisplay.Get(20);
                if(gainsBubbleCount == 0) {
                    collectTxt.Text = "OK";
                    UDisplay.alignH(collectTxt, collectBt, DisplayAlign.Center).Y = collectBt.Y + MobiDisplay.Get(26);
                }
            }
            collectedGainsTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
            // The header names the collected bubbles, or says none were collected; its position
            // depends on whether Gains is null.
            if(gainsBubbleCount > 0) {
                collectedGainsTxt.Text = MobiString.GetString("txt_shared_wording", "POPUP_GAINS_FIGHT_COLLECTED");
                UDisplay.juxt(collectedGainsTxt, fightGainsContainer, DisplayAlign.Top).Y += MobiDisplay.Get(16);
            }else{
                collectedGainsTxt.Text = MobiString.GetString("txt_shared_wording", "POPUP_GAINS_FIGHT_COLLECTED_NONE");
                
                if(gainsParam.Gains != null) {
                    UDisplay.juxt(collectedGainsTxt, fightGainsTxt, DisplayAlign.Top).Y += MobiDisplay.Get(10);
                    gainBubbleExtraHeight = MobiDisplay.Get(40);
                }else{
                    UDisplay.juxt(collectedGainsTxt, fightGainsContainer, DisplayAlign.Top).Y += MobiDisplay.Get(50);
                }
            }
            AddChild(collectedGainsTxt);
            
            // Sized from Height after every other child is added, so it covers them plus 50 (and
            // 40 more in the extra case); e.g. Height 500 gives 550 or 590. Index 0 puts it
            // behind.
            blankTop = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MobiDisplay.Get(609), Height + MobiDisplay.Get(50) + gainBubbleExtraHeight );
            AddChild(blankTop, 0);
        }
        
        /// <summary>
        /// fightGainsTxt is created in every case but made a child only when Gains has entries, so
        /// it is destroyed here directly and its reference cleared before base.Destroy.
        /// </summary>
        override public void Destroy() {
            if(fightGainsTxt != null) {
                fightGainsTxt.Destroy();
                fightGainsTxt = null;
            }
            base.Destroy();
        }
    }
    
    
    /// <summary>
    /// Mission content: a title band placed against the message text with the mission title drawn
    /// on it.
    /// </summary>
    public class MissionAchievedDisplayer : GainsDisplayer {
        public Shape missionLabelBG;
        public TextField missionLabel;
        
        public MissionAchievedDisplayer(PopupGainsParam param) : base(param) {
            
            missionLabelBG = Pools.Shape.Create("popupgains_mission_title_bg");
            UDisplay.juxt(missionLabelBG, txt, DisplayAlign.Top).Y += MobiDisplay.Get(10);
            
            AddChild(missionLabelBG);
            
            missionLabel = Pools.TextField.Create("font_tekton_38");
            missionLabel.Text = param.Title;
            // The title starts 110 in from the band's left edge and 10 below the aligned Y.
            UDisplay.align(missionLabel, missionLabelBG, DisplayAlign.Left).X += MobiDisplay.Get(110);
            missionLabel.Y += MobiDisplay.Get(10);
            
            AddChild(missionLabel);
        }
    }
    
     /// <summary>
     /// Default content: a title band over gainsBG, 60 lower than the juxt position, with the title
     /// centred on it in a smaller font.
     /// </summary>
     public class DefaultGainsDisplayer : GainsDisplayer {
        public Shape labelBG;
        public TextField label;
        
        public DefaultGainsDisplayer(PopupGainsParam param) : base(param) {
            labelBG = Pools.Shape.Create("shared_popupgains_title_bg");
            UDisplay.juxt(labelBG, gainsBG, DisplayAlign.Top).Y += MobiDisplay.Get(60);
            
            AddChild(labelBG);
            
            label = Pools.TextField.Create("font_tekton_25");
            label.Text = gainsParam.Title;
            UDisplay.align(label, labelBG, DisplayAlign.Center);
            
            AddChild(label);
        }
    }
    
    /// <summary>
    /// One icon-and-label row for a GainLoss, with the icon right-aligned to x = 80 and the label
    /// starting at x = 130.
    /// </summary>
    public class GainLossDisplayer : Container {
        public Shape icon;
        public TextField txt;
        public ParticulesEmitter emitter;
        
        
        public GainLossDisplayer(GainLoss gain) {
            icon = Pools.Shape.Create();
            icon.SpriteAssetID = gain.SpriteAssetIdMedium;
            icon.X = MobiDisplay.Get(80) - icon.Width;
            AddChild(icon);
            
            txt = Pools.TextField.Create("font_tekton_38");
            txt.Text = gain.Label;
            txt.X = MobiDisplay.Get(130);
            // Moves the label down by half its own height before the icon is aligned to it.
            txt.Y += txt.Height / 2;
            AddChild(txt);
            
            // Centres the icon vertically on the label: with label Y 20 and height 40 its centre
            // is 40, so an icon of height 60 gets Y = 10.
            icon.Y = txt.Y - icon.Height / 2 + txt.Height/2;
        }
    }
}
