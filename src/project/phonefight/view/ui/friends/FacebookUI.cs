/*
 * An empty UI subclass with only a parameterless constructor.
 */
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.friends
{
	public class FacebookUI : UI
	{
		public FacebookUI ()
		{
		}
	}
}
