/*
 * String keys naming the kinds of profit that can be granted, from coins, sims and XP to health,
 * affection, fun, items and skins.
 */
namespace com.nordevo.project.phonefight.view.ui.mainface.profits
{
    public class ProfitType
    {
        
        public const string COIN = "coin";
        public const string SIM = "sim";
        public const string XP = "xp";
        public const string HEALTH = "health";
        public const string AFFECTION = "affection";
        public const string FUN = "fun";
        public const string ITEM = "item";
        public const string SKIN = "skin";

        
    }
}
