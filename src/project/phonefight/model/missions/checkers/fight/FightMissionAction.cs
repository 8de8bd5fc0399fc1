/*
 * Fight mission actions: None, Win or Loose.
 */
namespace com.nordevo.project.phonefight.model.missions.checkers.fight
{
	public enum FightMissionAction
	{
		None, Win, Loose
	}
}
