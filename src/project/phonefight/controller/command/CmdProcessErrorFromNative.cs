/*
 * Turns an error reported by the native side into an app-level error notification. The error ID
 * comes from the notification's top-level "errId" key or, failing that, from "errId" inside its
 * "result" table. ErrorsConf maps that ID to an error code, which is wrapped in an Error and
 * dispatched on the main scene as NTF_CMD_PROCESS_ERROR.
 */
using UnityEngine;
using System.Collections;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.conf;
using com.nordevo.fw.unity.file;
namespace com.nordevo.project.phonefight.controller.command
{
    public class CmdProcessErrorFromNative : Command
    {
        public CmdProcessErrorFromNative() : base()
        {
        }

        override public bool Execute(Notif n)
        {
            if (!(n is JsonNotif))
                return false;

            base.Execute(n);

            Error error = null;

            // The nested "result" table is consulted only when no top-level ID is present.
            if((n as JsonNotif).HashData["errId"]!=null)
            {
                error = new Error(ErrorsConf.GetErrorCodeFromErrorID((string)(n as JsonNotif).HashData["errId"]));
            }
            else if ((n as JsonNotif).HashData["result"] != null)
            {
                System.Collections.Hashtable htRes = (System.Collections.Hashtable)(n as JsonNotif).HashData["result"];
                if(htRes["errId"]!=null)
                {
                    error = new Error(ErrorsConf.GetErrorCodeFromErrorID((string)htRes["errId"]));
                }
            }

            // If neither place holds an ID, nothing is dispatched and the command reports failure.
            if (error == null)
                return false;

            ErrorNotif error_notif = new ErrorNotif("NTF_CMD_PROCESS_ERROR", error);
            MainScene.Scene.DispatchNotif(error_notif);
            return true;
        }
    }
}
