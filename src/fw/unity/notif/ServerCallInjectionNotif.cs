/*
 * A bubbling notification that carries a server call's parameter table.
 */
using System.Collections;

namespace com.nordevo.fw.unity.notif
{	
	public class ServerCallInjectionNotif : Notif
	{
		public const string ON_SERVER_CALL_INJECTION			= "ON_SERVER_CALL_INJECTION";
		
		public Hashtable CallParam;
		
		public ServerCallInjectionNotif( Hashtable param ):base( ON_SERVER_CALL_INJECTION, true )
		{
			CallParam = param;
		}
		
		/// <summary>
		/// The clone shares the same table rather than copying it.
		/// </summary>
		public override Notif Clone()
		{
			return new ServerCallInjectionNotif( CallParam );
		}
	}
}
