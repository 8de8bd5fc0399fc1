/*
 * Integer sort levels for layering display objects: display-list range, forced levels, top bar,
 * loaders, popups, tutorial, error and letterbox, each group more negative than the one before.
 */
namespace com.nordevo.project.phonefight.enums
{
	public class ZSortLevel
	{
		
		public const int DISPLAY_LIST_MIN = 0;
		/// <summary>
		/// Each range runs from MIN toward a more negative MAX, so MAX is numerically lower than
		/// MIN.
		/// </summary>
		public const int DISPLAY_LIST_MAX = -500;

		public const int FORCED_MIN = -501;
		public const int FORCED_MAX = -1500;
        public const int FORCED_LEVEL_1 = -500;
		public const int FORCED_LEVEL_2 = -600;
		public const int FORCED_LEVEL_3 = -700;
		public const int FORCED_LEVEL_4 = -800;
        public const int FORCED_LEVEL_5 = -900;

		public const int TOP_BAR_LEVEL = -1000;

		public const int IN_THE_SHELL_LOADER_LEVEL = -1050;

		public const int POP_UP_LEVEL = -1100;
		public const int TUTO_LEVEL = -1200;
		public const int POP_UP_BUYDETAILS = -1300;
		public const int POP_UP_NEC_LEVEL = -1350;

		public const int OMNIPRESENT_LOADER_LEVEL = -1450;

		public const int ERROR_LEVEL = -1470;

		public const int LETTER_BOX = -1490;
	}
}
