/*
 * Handles a care action requested through JSON. The payload's "id" is looked up in the scene's
 * CareActionsManager, and the matching action is either run at once as an in-game action or
 * registered. The returned bool reports whether the manager accepted it.
 */
using UnityEngine;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.conf;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.fw.unity.file;
namespace com.nordevo.project.phonefight.controller.command.care
{
    public class CmdJsonProcessCareAction : Command
    {
        public CmdJsonProcessCareAction() : base()
        {
            
        }

        override public bool Execute(Notif n)
        {
            if (!(n is JsonNotif))
                return false;
            
            base.Execute(n);

            string jsonData = (n as JsonNotif).JsonData;
            if(jsonData == null)
                return false;

            // The raw JsonData text is decoded here; the notification's HashData is not read.
            var hashtable = MainScene.Scene.JsonParser.DecodeToHashtable(jsonData);
            string id = (string)hashtable["id"];
            if(id == null)
                return false;

            CareActionDto cad = mCare.GetActionDto(id);
            if(cad == null)
                return false;

            if(cad.IsInGameCareAction)
                return mCare.ProcessInGameCareAction(cad.InGameType);

            // RegisterCareAction signals rejection with -1, and any other value counts as success.
            return !(mCare.RegisterCareAction(cad) == -1);
        }

        private CareActionsManager mCare{ get { return MainScene.Scene.CareActionsManager; } }
    }
}
