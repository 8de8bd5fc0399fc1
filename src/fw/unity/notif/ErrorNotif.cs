/*
 * Notification wrapping an Error. ToString shows the error code, or an empty code when no Error is
 * set.
 */
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.notif
{
	public class ErrorNotif : Notif
	{
		public Error Error;
	
		public ErrorNotif(string type)
			: base(type)
		{
			
		}
		
		public ErrorNotif(string type, Error error)
			: base(type)
		{
			this.Error = error;
		}
		
		
		public override Notif Clone()
		{
			// The copy gets the same Error.
			return new ErrorNotif(Type){ Error=Error};
		}
		
		public override string ToString()
		{
			if(Error == null) return "ErrorNotif(code='')";
			return "ErrorNotif(code='" + Error.Code + "')";
		}
	}
}
