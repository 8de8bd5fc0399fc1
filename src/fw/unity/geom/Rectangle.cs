namespace com.nordevo.fw.unity.geom
{
	/// <summary>
	/// Plain float rectangle (sprite sheet texture size from the parsers).
	/// </summary>
	public class Rectangle
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public Rectangle(float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}
}
