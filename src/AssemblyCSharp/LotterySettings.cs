/*
 * Declares an empty settings class that holds no state and has only a parameterless constructor.
 */
namespace AssemblyCSharp
{
	public class LotterySettings
	{
		public LotterySettings ()
		{
		}
	}
}
