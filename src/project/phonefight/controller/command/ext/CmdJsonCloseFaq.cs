/*
 * Closes the FAQ by requesting a switch to the "main" state through a SetStateNotif. It accepts
 * any notification and always returns true.
 */
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
namespace com.nordevo.project.phonefight.controller.command.ext
{
    public class CmdJsonCloseFaq : Command
    {
        public CmdJsonCloseFaq() : base()
        {
        }

        override public bool Execute(Notif n)
        {
            base.Execute(n);

            MainScene.Scene.DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE", "main", null));

            return true;
        }
    }
}
