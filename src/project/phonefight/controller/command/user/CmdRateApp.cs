/*
 * Forwards a rate-app request to the user model's RateApp after base.Execute. It ignores the
 * notif's content and always returns true.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdRateApp : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region constructors
        public CmdRateApp() : base()
        {
        }
		#endregion

        #region public methods
        public override bool Execute(Notif n)
        {
            base.Execute(n);

			MainScene.Scene.UserModel.RateApp();
			
            return true;
        }
        #endregion
    }
}
