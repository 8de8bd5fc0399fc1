/*
 * Bit flags for X, Y, Rotation and Alpha, one bit each, so values combine with bitwise OR.
 */
namespace com.nordevo.fw.unity.tween
{
	public enum ComponentFlags
	{
		X = 0x0001,
		Y = 0x0002,
		Rotation = 0x0004,
		Alpha = 0x0008
	}

}
