/*
 * Shows an animated machine clip with a "generate" button centred on it, inside a container that
 * starts at scale 0. Pressing the button shrinks that container and dispatches a SkinNotif
 * "generateSkin". Launch takes the button out and plays the clip. Stop rests the clip on frame
 * index 3, grows the container back and re-attaches and reactivates the button. Show pops the
 * button in after a delay.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.ui.skins.notifs;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{
    public class Machina : Container
    {
        Shape machina;
        MovieClip mcMachina;
        Container cntBtGenerate;

        MobiBt btGenerate;
		
		/**
		 * Constructor
		 */
		public Machina() : base()
		{
		    mcMachina = new MovieClip("machine_", 1, 4);
            // Starts on the same frame index that stop() returns to, so the idle pose matches
            // before and after a run.
            mcMachina.CurrentFrameIdx = 3;
            mcMachina.Exposition = 6;
            mcMachina.Loop = true;
		    AddChild(mcMachina); 
                        
            cntBtGenerate = Pools.Container.Create();
            // The container sits at the clip's centre. The button is offset by half its size, so
            // scaling the container grows and shrinks the button around its own centre.
            cntBtGenerate.X = (int) (mcMachina.Width * 0.5f);
            cntBtGenerate.Y = (int) (mcMachina.Height * 0.5f);
		    
		    btGenerate = new MobiBt("skin_btgenerate_v2");
            btGenerate.X = -(int)(btGenerate.Width * 0.5f);
            btGenerate.Y = -(int)(btGenerate.Height * 0.5f);
		    cntBtGenerate.AddChild(btGenerate);
		    // The button stays invisible until Show or stop() tweens the scale to 1.
		    cntBtGenerate.Scale = 0f;
		    
		    AddChild(cntBtGenerate);
		    
            btGenerate.AddNotifListener(BtNotif.ACTIVATE, btActivateHandler);
		}
		
		
		
		
		/**
		 * Private Functions
		 */
		 

   		private void btActivateHandler(Notif ntf)
		{
            // Over 0.25 s, with Back easing, the button visibly collapses as the request is
            // dispatched.
            Tween.Create(cntBtGenerate).To(.25f, TweenParams.Create().Scale(0f).Easing(Back.EaseIn));
            DispatchNotif(new SkinNotif("generateSkin", true));
		}
		
		private void play()
		{
		    mcMachina.Play(3);
		}

		private void stop()
		{
		    mcMachina.CurrentFrameIdx = 3;
            mcMachina.Stop();
            Tween.Create(cntBtGenerate).To(.3f, TweenParams.Create().Scale(1f).Easing(Back.EaseOut));
		}
		
		/**
		 * Public functions
		 */
		public void Launch()
		{
		    // With the button detached and deactivated, it cannot fire again while the machine
		    // runs; Stop restores both.
		    cntBtGenerate.RemoveChild(btGenerate);
		    btGenerate.Deactivate();
		    play();
		}
		
		public void Stop()
		{
		    stop();
		    cntBtGenerate.AddChild(btGenerate);
		    btGenerate.Activate();
		}
		
		public override void Destroy()
		{
		    btGenerate.Destroy();
		    cntBtGenerate.Destroy();
		    base.Destroy();
		}
		
		public void Show()
		{
		    // The 0.55 s delay lets other panels settle before the button pops in over 0.3 s.
		    Tween.Create(cntBtGenerate).Delay(.55f).To(.3f, TweenParams.Create().Scale(1f).Easing(Back.EaseOut));
		}
		
		public void Activate(bool v)
		{
		    // Only opacity changes here (0.7 when false); whether the button responds is governed
		    // by Lock.
		    if(v) cntBtGenerate.Alpha = 1f;
		    else  cntBtGenerate.Alpha = .7f;
		}
		
		public void Lock(bool isLocked)
		{
		    btGenerate.Lock(isLocked);
		}
	}
}
