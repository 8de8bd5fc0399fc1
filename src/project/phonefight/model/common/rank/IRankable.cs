/*
 * Contract for objects that have a settable integer Ranking.
 */
namespace com.nordevo.project.phonefight.model.common.rank
{
	public interface IRankable
	{
		int Ranking {
			get;
			set;
		}
	}
}
