/*
 * Face expressions; an unset Feeling defaults to Normal, the zero member.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons {

	public enum Feeling 
	{
		Normal,
		Anger,
		Pain,
		Closed,
		Happy,
		Laugh,
		Surprise,
		Sad
	}

}
