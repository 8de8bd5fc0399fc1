namespace com.nordevo.project.phonefight.utils
{
	/// <summary>
	/// Units a Measure can be expressed in.
	/// </summary>
	public static class Units
	{
		public enum Distance
		{
			Metre,
			Feet,
			Yard,
			Miles
		}
	}
}
