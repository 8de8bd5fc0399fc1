/*
 * Two enums for face anchors: specific anchor ids, then coarser anchor types.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors {
	public enum AnchorId {
		Hair,
		EyeL,
		EyeR,
		Eyes,
		Nose,
		Mouth,
		Skin,
		None
	}

}

namespace com.nordevo.project.phonefight.view.ui.mobis.faces.skeletons.anchors {
	
	/// <summary>
	/// Has no EyeL or EyeR pair, only EyeSide and EyeMiddle.
	/// </summary>
	public enum AnchorType {
		Hair,
		EyeSide,
		EyeMiddle,
		Nose,
		Mouth,
		Skin,
		None
	}

}
