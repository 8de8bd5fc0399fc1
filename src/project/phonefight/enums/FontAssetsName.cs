/*
 * Compile-time string identifiers of font assets, so callers can refer to fonts by these names
 * instead of repeating literals.
 */
namespace com.nordevo.project.phonefight.enums
{
	internal class FontAssetsName
	{
		public const string TEKTON_25 = "font_tekton_25";
		public const string TEKTON_25_WHITE = "font_tekton_25_white";
        public const string TEKTON_25_BLUE = "font_tekton_25_blue";
        public const string TEKTON_32_WHITE = "font_tekton_32_white";
		public const string TEKTON_38 = "font_tekton_38";
	}
}
