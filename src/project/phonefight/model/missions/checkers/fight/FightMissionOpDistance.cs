/*
 * Distance options for fight missions: None, NearBy or VeryClose.
 */
namespace com.nordevo.project.phonefight.model.missions.checkers.fight
{
	public enum FightMissionOpDistance
	{
		None, NearBy, VeryClose
	}
}
