/*
 * Default command that logs every Execute and Cancel call, with Execute reporting success and
 * Cancel failure; subclasses override both.
 */
using com.nordevo.fw;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.controller.command.impl
{
	public class Command : ICommand
	{
		public Command(  ) { }
		public virtual bool Execute( Notif n ) { DebugFW.LOG(this + ".Execute( "+n+")"); return true; }
		public virtual bool Cancel( Notif n ) { DebugFW.LOG(this + ".Cancel( "+n+")"); return false; }
	}
}
