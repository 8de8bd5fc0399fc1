/*
 * A scroller item that hosts a prebuilt SettingsContainer. On each data update it adds the first
 * data entry as its child. Construction, update and destroy each log on the debugDev channel.
 */
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.model.shop;

namespace com.nordevo.project.phonefight.view.ui.settings
{
	public class SettingsModuleScrollerItem : ScrollerItem
	{
		public SettingsModuleScrollerItem() : base()
		{
			DebugUtils.Channel("debugDev").LogError("SettingsModuleScrollerItem Construct") ;
		}

		protected override void updateData()
		{
			DebugUtils.Channel("debugDev").LogError("SettingsModuleScrollerItem Update") ;
			this.AddChild(data[0] as SettingsContainer);
		}

		public override void Destroy ()
		{
			DebugUtils.Channel("debugDev").LogError("SettingsModuleScrollerItem Update") ;
			base.Destroy();
		}
	}
}
