/*
 * Defines a closable popup with no side padding and a forced width of 608 units, whose content is
 * a SkillPointsDetails view; the constructor builds its params instead of receiving them.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupSkillPoints : Popup
	{

		public PopupSkillPoints() : base()
		{
			popupParam = new PopupParam();
			popupParam.IsClosable = true;
			popupParam.PaddingLeft = 0;
			popupParam.PaddingRight = 0;
			popupParam.ForcedWidth = MobiDisplay.Get(608);

			popupParam.DisplayContent = new SkillPointsDetails();
		}

		protected override void init()
		{
			base.init();
		}

	}
}
