/*
 * Fight mission item kinds: None, Categ, Family, Id or Gold.
 */
namespace com.nordevo.project.phonefight.model.missions.checkers.fight
{
	public enum FightMissionItemType
	{
		None, Categ, Family, Id, Gold
	}
}
