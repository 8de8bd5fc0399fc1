/*
 * Impact animation kinds; NULL is an ordinary member, not a C# null.
 */
namespace com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact{
	public enum ImpactAnimEnum {
		TRANCHE,
		TIR,
		RAFALE,
		FLAMME,
		EXPLOSION,
		CHOC,
		POISON,
		ELECTRO_MAGIC_UP,
		NULL
	}
}
