/*
 * Command whose Execute only dispatches a COMPLETE notification, so listeners learn when it is
 * run.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.tween.commands
{
    public class WaiterCommand : TweenCommand
    {
        public WaiterCommand()
            : base()
        {
        }

        public override void Execute()
        {
            DispatchNotif(new Notif(Notif.COMPLETE));
        }
    }
}
