/*
 * Sends the player to update the app through the bundle version manager. It ignores the notif's
 * content and always returns true.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;


namespace com.nordevo.project.phonefight.controller.command.user
{
    public class CmdGoToDownloadFromAppStore : com.nordevo.fw.unity.controller.command.impl.Command
    {
        #region constructors
        public CmdGoToDownloadFromAppStore() : base()
        {
        }
		#endregion

        #region public methods
        public override bool Execute(Notif n)
        {
            base.Execute(n);

            MainScene.Scene.BundleVersionManager.GoToUpdateApp();
			
            return true;
        }
        #endregion
    }
}
