/*
 * Contract for objects that have a settable integer RarityScore.
 */
namespace com.nordevo.project.phonefight.model.common.rarity
{
	public interface IRare
	{
		int RarityScore {
			get;
			set;
		}
	}
}
