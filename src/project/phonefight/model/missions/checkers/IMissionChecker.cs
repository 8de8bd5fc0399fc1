/*
 * JSON-convertible checker contract: CheckProgress takes any object, and Progress is a settable
 * double.
 */
using System;

using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.missions.checkers
{
	public interface IMissionChecker : IJsonable
	{
		bool CheckProgress (Object param);

		double Progress {
			get;
			set;
		}
	}
}
