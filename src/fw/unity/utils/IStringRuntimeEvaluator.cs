/*
 * Evaluator contract that takes an original string and a runtime variable and returns a string.
 */
using System;

namespace com.nordevo.fw.unity.utils
{
	public interface IStringRuntimeEvaluator
	{
		String MatchRuntimeVariable(String original, String runtimeVariable);
	}
}
