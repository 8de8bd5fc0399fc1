/*
 * Level comparison options for fight missions: None, Equal, Greater or Less.
 */
namespace com.nordevo.project.phonefight.model.missions.checkers.fight
{
	public enum FightMissionOpLevel
	{
		None, Equal, Greater, Less
	}
}
