/*
 * Nine alignment values with explicit codes from 0 to 8.
 */
namespace com.nordevo.fw.unity.view.display
{
	public enum DisplayAlign
	{
		Left = 0,
		Right = 1,
		Top = 2,
		Bottom = 3,
		Center = 4,
		TopLeft = 5,
		TopRight = 6,
		BottomLeft = 7,
		BottomRight = 8
	}
}
