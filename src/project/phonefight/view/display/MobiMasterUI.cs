/*
 * Adds open and close behaviour to a UI. With the matching flag set, Open fades alpha from 0 to 1
 * and Close fades it to 0, over half a second with quadratic ease-out. A tween command then calls
 * EndOpen or EndClose, which report the state through setOpened or setClosed. Without the flag the
 * state is reported at once. The flags are false unless a subclass sets them.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.view.display
{
	// Cette classe ajoute des comportements de ouverture et de fermeture non existants dans le mvc pour une instance de View
	public class MobiMasterUI : UI
	{
        protected MissionStepNotif currentMissionStepNotif;

		protected bool hasDefaultOpenAnim;
		protected bool hasDefaultCloseAnim;
        //Stockage des missions réussies

        protected List<string> succededMissionsIds = new List<string>();
	
		public MobiMasterUI() : base()
		{
        } 
        #region getter setter
        protected AssetsManager assetsManager
        {
            get
            {
                return MainScene.Scene.AssetsManager;
            }

        }
        #endregion

        #region close
        public override void Close()
        {            
			if (hasDefaultCloseAnim)
			{
				// The closed state is reported only when the fade ends, through CloseEndCommand
				// calling EndClose.
				Tween.Create(this).To(.5f, TweenParams.Create().Alpha(0).Easing(Quadratic.EaseOut).OnComplete(new CloseEndCommand(this)));
			}
			else
			{
				setClosed();
			}
        }
		
		public virtual void EndClose()
		{
			setClosed(null);	
		}
        #endregion

        #region open
        public override void Open()
        {
			if (hasDefaultOpenAnim)
			{
                // Apply sets alpha to 0 first, so the fade always starts from transparent even if
                // the view was already visible.
                Tween.Create(this).Apply(TweenParams.Create().Alpha(0))
                    .To(.5f, TweenParams.Create().Alpha(1).Easing(Quadratic.EaseOut).OnComplete(new OpenEndCommand(this)));
			}
			else
			{
				setOpened();
			}
        }

		public virtual void EndOpen()
		{
			setOpened(null);
        }

        #endregion


        public void debug(string message)
        {
            debug(message, "MobiMasterUI");
        }
        public void debug(string message, string channel)
        {
            // The view's name is added in front when it has one, for example "Menu > message".
            if (Name != null)
                message = Name + " > " + message;
            DebugUtils.Channel(channel).Log(message);
        }

    
	}	


	// ---------------
	// commands
	public class CloseEndCommand : TweenCommand
	{
		MobiMasterUI ui;
		
		public CloseEndCommand(MobiMasterUI monUI) : base()
		{
			ui = monUI;
		}
		
		/// <summary>
		/// Runs when the tween completes; Dispose does nothing and keeps the UI reference.
		/// </summary>
		public override void Execute()
		{
			ui.EndClose();
		}
		
		public override void Dispose()
		{
		}
	}
	
	public class OpenEndCommand : TweenCommand
	{
		MobiMasterUI ui;
		
		public OpenEndCommand(MobiMasterUI monUI) : base()
		{
			ui = monUI;
		}
		
		public override void Execute()
		{
			ui.EndOpen();
		}
		
		public override void Dispose()
		{
		}
	}
}
