/*
 * Wipes local data and quits, but only when the MilCmdOn game setting is 1. It deletes the
 * directory named by the SettingsAppResourcesPath config var with all its contents, clears every
 * key held by the PPHelper, saves that empty state and then quits.
 */
namespace com.nordevo.project.phonefight.controller.command.lifecycle
{
	using System.IO;
	using UnityEngine;
	
    public class CmdAppResetAllAndQuit : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // --------------------------------------------------------------------------
        //   Constructor
        // --------------------------------------------------------------------------
        public CmdAppResetAllAndQuit ()  {}

        // --------------------------------------------------------------------------
        //   com.nordevo.fw.unity.controller.command.impl.Command implementation
        // --------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
        	// GUARD
            if (MainScene.Scene.DbManager.GameSettings.GetInt("MilCmdOn") != 1)
            {
                return false;
            }
			
			base.Execute (n);

            // The existence check avoids the exception Directory.Delete throws for a missing path;
            // the true argument makes the delete recursive.
            if(Directory.Exists(resourcesPath))
            {
            	Directory.Delete(resourcesPath, true);
            }

            MainScene.Scene.PPHelper.DeleteAll();
            // Save runs after DeleteAll so the cleared state is written out before
            // Application.Quit ends the app.
            MainScene.Scene.PPHelper.Save();

            Application.Quit();

            return true;
        }


        // --------------------------------------------------------------------------
        //   Properties
        // --------------------------------------------------------------------------

        private string resourcesPath
        {
            get
            {
                return MainScene.Scene.Config.GetVar("SettingsAppResourcesPath");
            }
        }
    }
}
