/*
 * String keys naming where a profit came from: a lost or won fight, a level up, a mission or a
 * special event.
 */
namespace com.nordevo.project.phonefight.view.ui.mainface.profits
{
    public class ProfitSource
    {
        public const string FIGHT_LOST = "fight_lost";
        public const string FIGHT_WON = "fight_won";
        public const string LEVEL_UP = "level_up";
        public const string MISSION = "mission";
        public const string SPECIAL_EVENT = "special_event";
    }
}
