/*
 * JSON-convertible parameter that exposes a read-only CheckerType string.
 */
using System;

using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.missions.checkers.factory
{
	public interface IMissionCheckerProductionParam : IJsonable
	{
		String CheckerType {
			get;
		}
	}
}
