/*
 * Fight bubble kinds: Bomb or Gainloss.
 */
namespace com.nordevo.project.phonefight.model.fights.dto
{
	public enum FightBubbleType
	{
		Bomb,
		Gainloss
	}
}
