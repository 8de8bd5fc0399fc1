namespace com.nordevo.fw.unity.utils
{
	/// <summary>
	/// Priority of a stacked load or routine; a higher Level runs first.
	/// </summary>
	public class Priority
	{
		private int level;
		/// <summary>
		/// Private, so only the instances below exist.
		/// </summary>
		private Priority( int priorityLevel ) { level = priorityLevel; }
		public static readonly Priority LOW 		= new Priority(0);
		public static readonly Priority MEDIUM 		= new Priority(1);
		public static readonly Priority HIGH 		= new Priority(2);
		public static readonly Priority VERY_HIGH 	= new Priority(3);

		public int Level { get { return level; } }
	}
}
