/*
 * Command contract: Execute and Cancel each take a Notif and return a bool.
 */
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.controller.command
{
	public interface ICommand
	{
		bool Execute (Notif n);

		bool Cancel (Notif n);
	}
}
