/*
 * Tweenable component kinds: position, relative position, scale, rotation and alpha.
 */
namespace com.nordevo.fw.unity.tween
{
	public enum TweenComponentType {Position, PositionRelative, Scale, Rotation, Alpha};

}
