/*
 * Holds sound asset names as constants under nested classes, Bg for background tracks and Fx for
 * effects, each made non-instantiable by a private constructor.
 */
using com.nordevo.project.phonefight.conf;

namespace com.nordevo.project.phonefight.conf
{
	public class Sounds
	{
		private Sounds() {}
		
		#region Background sounds names
		public class Bg
		{   
			private Bg() {}

			public const string MAIN = "sound_bg_main";
			public const string SLEEP = "sound_bg_sleep";
			public const string FIGHT = "sound_bg_fight";
			public const string FIGHT_LOADING = "sound_bg_fight_loading";
		}
		#endregion Background sounds names
		
		#region Sounds FX names & volumes
		public class Fx
		{
			private Fx() {}
		}
		#endregion Sounds FX names & volumes
	}
}
