/*
 * Delegate type that takes a string of data and returns an object.
 */
using fastJSON;

namespace fastJSON {
	public delegate object Deserialize(string data);
}
