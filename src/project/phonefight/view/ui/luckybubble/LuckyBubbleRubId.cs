using com.nordevo.fw.unity.collections;

namespace com.nordevo.project.phonefight.view.ui.luckybubble
{
	/// <summary>
	/// Identifies the context in which the lucky bubble is shown: tutorial, game or purchase.
	/// </summary>
	public enum LuckyBubbleRubId{
		TUTO,
		/// <summary>
		/// In game, menus stay reachable and the camera view remains in the background.
		/// </summary>
		GAME,//ne bloquer pas l'accès aux menus pour décrire les fonctions du jeu, laisser la prise de vue en arrierre plan 
		BUY
		
	}

	
}
