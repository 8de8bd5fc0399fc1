/*
 * Parameterless void delegate that is its own type, distinct from System.Action.
 */
namespace com.nordevo.project.phonefight.view.ui.popup {

	public delegate void Action();

}
