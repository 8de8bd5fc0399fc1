/*
 * Notification carrying a DateTime, which defaults to DateTime.MinValue when none is given. Clone
 * copies the type, the bubbles flag and the date.
 */
using System;

namespace com.nordevo.fw.unity.notif
{
	public class DateNotif : Notif
	{
		public DateTime TheDate = DateTime.MinValue;


		public DateNotif(string type, bool bubbles)
			: base(type, bubbles)
		{

		}

		public DateNotif(string type, bool bubbles, DateTime theDate)
			: base(type, bubbles)
		{
			this.TheDate = theDate;

		}



		public override Notif Clone()
		{
			return new DateNotif(Type, Bubbles, TheDate);

		}
	}
}
