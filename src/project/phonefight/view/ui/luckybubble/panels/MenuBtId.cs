using com.nordevo.project.phonefight.view.ui.luckybubble;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.panels
{
	/**
	 * Permet de relier les boutons (qui déclence des actions) avec des attributs (sprite,label,toggle)
	 * */
	public enum MenuBtId {
		PLAY,
		COLLECT,
		BUYMORE,
		/// <summary>
		/// Used when a panel has no button bound to an action.
		/// </summary>
		NONE
	}
}
