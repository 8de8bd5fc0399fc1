using System;

namespace com.nordevo.fw.unity.utils
{
	public class Error
	{
		public String Description    = String.Empty;
		/// <summary>
		/// Default -1 is used when no code is given.
		/// </summary>
		public int    Code           = -1;  // CODES ARE NEGATIVE, so they dont interfere with server code errors
		public object UserInfo;
			
		public Error(int code) : this(code, String.Empty)
		{}
		
		public Error(String description) : this(-1, description)
		{}
		
		public Error() : this(-1, String.Empty)
		{}

		public Error(int code, String description)
		{
			Code = code;
			Description = description;
		}
	}
}
