/*
 * Lottery outcome kinds: Gain, Lost or Bomb.
 */
namespace com.nordevo.project.phonefight.model.lottery.dto
{
	public enum LotteryGainType
	{
		Gain, Lost, Bomb
	}
}
