/*
 * Stacks a RoutinePrio and returns a string id; unstacking by that id returns a bool.
 */
using System;

namespace com.nordevo.fw.unity.coroutine
{
	public interface ICoroutiner
	{
		String StackCoroutine(RoutinePrio routine);
		bool UnstackCoroutine(String stackedCoroutineId);
	}
}
