namespace com.nordevo.fw.unity.utils
{
	/// <summary>
	/// Holds a set of bit flags; subclasses reset it by setting flags to 0.
	/// </summary>
	public class Flagable
	{
		protected int flags = 0;

		public void AddFlag(int flag)
		{
			flags |= flag;
		}

		/// <summary>
		/// True when every bit of flag is set.
		/// </summary>
		public bool Has(int flag)
		{
			return (flags & flag) == flag;
		}
	}
}
