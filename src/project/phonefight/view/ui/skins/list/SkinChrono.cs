/*
 * Shows how long the running skin generation has left, as a countdown, with a "hurry up" button
 * that shows its price. Each "chrono_need_update" notification from the countdown re-reads the
 * remaining time and price from SkinManager.RunningSkinGeneration. Pressing the button calls
 * SkinManager.HurryUp. Show slides the panel in from above. Hide slides it right, off the scene,
 * and a DestroyChronoCommand destroys it when that tween completes. SkinChronoPriceBt groups the
 * button, its label and a price display, and re-aligns the price each time it is set.
 */
using System;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using UnityEngine;
using com.nordevo.project.phonefight.view;
using com.nordevo.project.phonefight.controller;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{
    public class SkinChrono : Container
    {
        Shape bg;
        Shape bgChrono;

        SkinChronoPriceBt btChrono;
        

        MobiTextField txtMessage;

        Chrono chrono;

        TimeSpan needTimeSpan;
		
		/**
		 * Constructor
		 */
		public SkinChrono() : base()
		{
            bg = Pools.Shape.Create("skin_info_bg");
		    AddChild(bg);
		    
		    txtMessage = new MobiTextField("font_tekton_25");
		    txtMessage.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_GENERATING_TIME_MESSAGE");
		    AddChild(txtMessage);
		    UDisplay.align(txtMessage, bg, DisplayAlign.Top).Y += MobiDisplay.Get(2);
		    
            bgChrono = Pools.Shape.Create("skin_info_chrono_bg");
		    AddChild(bgChrono);
		    UDisplay.juxt(bgChrono, txtMessage, DisplayAlign.Bottom).Y  -= MobiDisplay.Get(4);
		    
		    
		    // This reads RunningSkinGeneration without a null check, so a generation must already
		    // be running when the panel is built.
		    chrono = new Chrono(MainScene.Scene.SkinManager.RunningSkinGeneration.GetRemainingTime(), "font_tekton_25");
		    chrono.UpdateFrameDelay = Scene.DefaultScene.Framer.FrameRate;
            chrono.AddNotifListener("chrono_need_update", needUpdateHandler);
            chrono.start();
		    UDisplay.align(chrono, bgChrono, DisplayAlign.Center);
		    AddChild(chrono);
		    
            btChrono = new SkinChronoPriceBt();
            btChrono.AddNotifListener(BtNotif.ACTIVATE, touchUpHandler);
            
            // The button is added only when a debug first-mission ID is set with debugging on, or
            // when more than 16 skins are owned (17 shows it, 16 does not).
            if(
                (MissionConstants.Debug_FirstMissionID != null && DebugUtils.DEBUG_ON) ||
                (MainScene.Scene.MobiManager.MobiState.OwnedSkins.Count > 16)
                )
            {
                AddChild(btChrono);
            }
		    
		    // The button is laid out whether or not it was added, so its position is ready either
		    // way.
		    UDisplay.juxt(btChrono, bgChrono, DisplayAlign.Bottom).Y -= MobiDisplay.Get(4);
		    
		    // This first manual call fills in the time and price at once; without it the button
		    // would show no price until the countdown's first notification.
		    needUpdateHandler(null);
            
		}
		
		
		
		
		/**
		 * Private Functions
		 */
		 
		private void touchUpHandler(Notif ntf)
		{
    		MainScene.Scene.SkinManager.HurryUp();
		}
		
		private void needUpdateHandler(Notif ntf)
		{
            // With no generation running, the handler returns and the last time and price stay on
            // screen.
            if(MainScene.Scene.SkinManager.RunningSkinGeneration == null) return;
            
    		TimeSpan time = MainScene.Scene.SkinManager.RunningSkinGeneration.GetRemainingTime();
    		chrono.setTime(time);
    		btChrono.Price = MainScene.Scene.SkinManager.RunningSkinGeneration.Price;
		}
		
		/**
		 * Public functions
		 */
		public override void Destroy()
		{
		    // Each child is destroyed and its field nulled, so a second Destroy call skips it.
		    if(chrono != null)
		    {
		        chrono.RemoveNotifListener("chrono_need_update", needUpdateHandler);
		        chrono.Destroy();
		        chrono = null;
		    }
		    
		    if(btChrono != null)
		    {
		        btChrono.RemoveNotifListener("chrono_need_update", touchUpHandler);
		        btChrono.Destroy();
		        btChrono = null;
		    }
		    
		    base.Destroy();
		}
		
		public void Show()
		{
		    float posY = Y;
		    // The caller must set the resting Y before calling Show. That value is saved, the
		    // panel jumps to one panel-height above 0, and after 0.1 s it tweens back.
		    Y = -this.Height;
		    Tween.Create(this)
                .Delay(.1f)
                .To(.25f, TweenParams.Create().PositionY((int)posY).Easing(Back.EaseOut));
		}
		
		public void Hide()
		{
		    // The panel tweens its X to the scene width and is then destroyed by the command, so
		    // the instance must not be used after Hide.
		    Tween.Create(this)
                .To(.25f, TweenParams.Create().PositionX(MainScene.Scene.Width).Easing(Back.EaseIn).OnComplete(new DestroyChronoCommand(this))
                );
		}
	}
	
	public class SkinChronoPriceBt : Container
	{
        public MobiBt bt;
        public PriceDisplayer price;
        public MobiTextField txt;
        public SkinChronoPriceBt()
        {
            bt = new MobiBt("skin_info_price_bt", true);
		    AddChild(bt);
		    
		    txt = new MobiTextField("font_tekton_25");
		    txt.Text = MobiString.GetString("txt_shared_wording", "SKINLIST_HURRYUP_BT");
		    AddChild(txt);
		    UDisplay.align(txt, bt, DisplayAlign.Top).Y += MobiDisplay.Get(4);
		    
            price = new PriceDisplayer();
            AddChild(price);

        }
        /// <summary>
        /// The property is write-only. Each assignment re-aligns the price below the button plus
        /// MobiDisplay.Get(10), so the layout follows the new value.
        /// </summary>
        public IPrice Price
		{
		    set
		    {
    		    price.Price = value;
    		    UDisplay.align(price, bt, DisplayAlign.Bottom).Y += MobiDisplay.Get(10);
		    }
		}
	}
	
	public class DestroyChronoCommand : TweenCommand
	{
	    SkinChrono chrono;
	    public DestroyChronoCommand(SkinChrono chrono)
	    {
	        this.chrono = chrono;
	    }
	    
	    /// <summary>
	    /// Runs when the Hide tween completes. Dispose then drops the reference to the panel.
	    /// </summary>
	    public override void Execute() { chrono.Destroy(); }
	    public override void Dispose() { chrono = null; }
	}
}
