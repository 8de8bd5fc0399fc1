/*
 * Nine placement values: three top, three bottom, then Left, Right and Middle.
 */
namespace com.nordevo.fw.unity.geom
{
	public enum Positions
	{
		Top,
		TopLeft,
		TopRight,
		Bot,
		BotLeft,
		BotRight,
		Left,
		Right,
		Middle
	}
}
