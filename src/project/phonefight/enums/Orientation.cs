/*
 * Two-way orientation: Left or Right, with Left as the default value.
 */
namespace com.nordevo.project.phonefight.enums
{
	public enum Orientation
	{
		Left, Right
	}
}
