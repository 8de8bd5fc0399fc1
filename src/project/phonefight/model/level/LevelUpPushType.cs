/*
 * Level-up push kinds: None, Item, Care or Skin.
 */
namespace com.nordevo.project.phonefight.model.level
{
	public enum LevelUpPushType
	{
		None,
		Item,
		Care,
		Skin
	}
}
