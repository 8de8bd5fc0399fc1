/*
 * Shared Unity colors built from 0–255 channel values divided by 255, giving the 0–1 floats that
 * Color expects. Where no alpha is passed, Color's three-argument constructor makes the color
 * opaque. These are public static fields rather than readonly ones, so assigning to one changes it
 * for every user.
 */
using UnityEngine;

namespace com.nordevo.project.phonefight.enums
{
	public class ColorEnum
	{
		public ColorEnum()
		{
		}
		/// <summary>
		/// Example: 0xc1 is 193, and 193 / 255 ≈ 0.757 for both the red and green channels.
		/// </summary>
		public static Color BACKGROUND = new Color ( 0xc1 / 255.0f, 0xda / 255.0f, 0xda / 255.0f );
		public static Color BLACK50 = new Color( 0.0f, 0.0f, 0.0f, 0.5f );
        public static Color BLACK25 = new Color(0.0f, 0.0f, 0.0f, 0.25f);
        public static Color BLACK = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        public static Color GREY = new Color(0xF7 / 255.0f, 0xF7 / 255.0f, 0xF7 / 255.0f, 1.0f);
        public static Color DARK_GREY = new Color(0x32 / 255.0f, 0x32 / 255.0f, 0x32 / 255.0f, 1.0f);
		public static Color DARK_GREY_100 = new Color(0x64 / 255.0f, 0x64 / 255.0f, 0x64 / 255.0f, 1.0f);
        public static Color GREY_243 = new Color(0xEE / 255.0f, 0xEE / 255.0f, 0xEE / 255.0f, 1.0f);
		/// <summary>
		/// 0x0C / 255 ≈ 0.047 per channel, which is a near-black color.
		/// </summary>
		public static Color GREY_LIGHT = new Color(0x0C / 255.0f, 0x0C / 255.0f, 0x0C / 255.0f, 1.0f);
		/// <summary>
		/// White at zero alpha, so it is fully transparent.
		/// </summary>
		public static Color ALPHA_ZERO = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		public static Color SKIN = new Color(0xff / 255.0f, 0xf2 / 255.0f, 0xbf / 255.0f);
		public static Color GREEN = new Color(0xA3 / 255.0f, 0xEB / 255.0f, 0x2E / 255.0f, 1.0f);
		/// <summary>
		/// Written as decimal channel values instead of hex, with the same /255 scaling.
		/// </summary>
		public static Color DARK_GREEN = new Color( 10.0f / 255.0f, 150.0f / 255.0f, 10.0f / 255.0f, 1.0f);
		/// <summary>
		/// Same channel values as GREY_243, a neutral grey.
		/// </summary>
		public static Color GREY_GREEN = new Color(0xEE / 255.0f, 0xEE / 255.0f, 0xEE / 255.0f, 1.0f);
		public static Color BLUE = new Color(0x78 / 255.0f, 0xBB / 255.0f, 0xFF / 255.0f, 1.0f);
        public static Color BLUE_FACEBOOK_LIGHT = new Color(0x15 / 255.0f, 0x99 / 255.0f, 0xFF / 255.0f, 1.0f);
		public static Color RED = new Color(0xDE / 255.0f, 0x00 / 255.0f, 0x00 / 255.0f, 1.0f);
		public static Color ORANGE = new Color(0xFF / 255.0f, 0x8C / 255.0f, 0x00 / 255.0f, 1.0f);
		public static Color ORANGE_LIGHT = new Color(0xFF / 255.0f, 0xC8 / 255.0f, 0x00 / 255.0f, 1.0f);
		public static Color YELLOW = new Color(0xff / 255.0f, 0xff / 255.0f, 0x00 / 255.0f, 1.0f);
		public static Color BLUE_AMERICAN_NIGHT = new Color( 10.0f / 255.0f, 60.0f / 255.0f, 120.0f / 255.0f, 1.0f);
        public static Color WHITE = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
	}
}
