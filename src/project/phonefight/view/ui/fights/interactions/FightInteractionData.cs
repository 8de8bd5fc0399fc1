/*
 * Empty base type for data that drives fight interactions.
 */
namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightInteractionData
    {
        public FightInteractionData()
        {
        }
    }
}
