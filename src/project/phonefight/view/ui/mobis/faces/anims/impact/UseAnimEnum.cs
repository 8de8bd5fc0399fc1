/*
 * Use animation kinds; an unset value defaults to TRANCHE, the zero member.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact{
	public enum UseAnimEnum {
		TRANCHE,
		TIR,
		RAFALE,
		LAUNCH,
		PROTECTION, 
		CHOC,
		NULL
	}
}
