/*
 * Wraps ending the game as a tween command: Execute calls the game's GameOver, passing the stored
 * collect flag.
 */
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.ui.luckybubble.game;

namespace com.nordevo.project.phonefight.view.ui.luckybubble.game {
	public class GameOverCommand : TweenCommand {

		private LuckyBubbleGame game;
		private bool andCollect;

		/// <summary>
		/// Defaults the collect flag to false.
		/// </summary>
		public GameOverCommand(LuckyBubbleGame game) :
			this(game, false) {}
		public GameOverCommand(LuckyBubbleGame game, bool andCollect) {
			this.game = game;
			this.andCollect = andCollect;
		}

		public override void Execute() {
			game.GameOver(andCollect);
		}

		/// <summary>
		/// Releases the game reference.
		/// </summary>
		public override void Destroy() {
			game = null;
		}
	}
}
