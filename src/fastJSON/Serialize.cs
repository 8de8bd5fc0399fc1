/*
 * Delegate type that takes any object and returns a string for it.
 */
using fastJSON;

namespace fastJSON {
	public delegate string Serialize(object data);
}
