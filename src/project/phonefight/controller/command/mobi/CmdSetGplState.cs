/*
 * Checks a key received in the pk field of a JsonNotif against one rebuilt locally and reports the
 * outcome to the MobiManager. The first character of pk is a launch flag: "n" reports false at
 * once. Otherwise the rest of the string is compared with a value assembled from four fragments
 * held by four scene managers.
 */
namespace com.nordevo.project.phonefight.controller.command.mobi
{
    using com.nordevo.fw.unity.notif;
    
    public class CmdSetGplState : com.nordevo.fw.unity.controller.command.impl.Command
    {
        // ------------------------------------------------------------------------------
        // Constructor
        // ------------------------------------------------------------------------------
        public CmdSetGplState () { }

        // ------------------------------------------------------------------------------
        // com.nordevo.fw.unity.controller.command.impl.Command implementation
        // ------------------------------------------------------------------------------
        public override bool Execute (com.nordevo.fw.unity.notif.Notif n)
        {
        	// GUARD
            if (!(n is JsonNotif))
            {
                return false;
            }
			base.Execute (n);
            
			if((n as JsonNotif).HashData["pk"] != null)
			{
                string gplPK = (string)(n as JsonNotif).HashData["pk"];

                // An empty pk makes Substring(0, 1) throw; a one-character pk leaves an empty
                // remainder to compare.
                string gplPKlaunchState = gplPK.Substring(0, 1);
                gplPK =  gplPK.Substring(1);
                if (gplPKlaunchState == "n")
                {
                    MainScene.Scene.MobiManager.SetGplStateResult(false);
                    return true; 
                }

                string testGplPk = string.Empty;
                // Fragments are taken from index 3 down to 0, and fragment i loses i characters
                // from each end before being appended in that order.
                for(int i = 3 ; i >= 0 ; i--)
                {
                    string s;
                    if (i == 3)
                    {
                        s = MainScene.Scene.GeolocManager.Glk3;
                    }
                    else if (i == 2)
                    {
                        s = MainScene.Scene.SkinManager.Glk2;
                    }
                    else if (i == 1)
                    {
                        s = MainScene.Scene.FightsManager.Glk1;
                    }
                    else
                    {
                        s = MainScene.Scene.VideoCohortsManager.Glk0;
                    }
                    // A 10-character fragment at i = 2 keeps the 6 characters from index 2; a
                    // fragment shorter than 2 * i characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    s = s.Substring(i, s.Length - i * 2);
                    testGplPk += s;
                }
               
                DebugMM.BEN.LogError("CmdSetGplState !! => PUBLIC KEY IS OK ? => " + (testGplPk == gplPK));
                MainScene.Scene.MobiManager.SetGplStateResult((testGplPk == gplPK));
                return true; 
			}
            // A missing or null pk returns false without calling SetGplStateResult.
            return false; 
        }
    }
}
