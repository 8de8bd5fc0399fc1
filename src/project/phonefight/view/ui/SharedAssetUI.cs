/*
 * Declares a UI subclass whose constructor adds nothing beyond the base UI.
 */
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui
{
	public class SharedAssetUI : UI
	{
		public SharedAssetUI()
		{
		}
	}
}
