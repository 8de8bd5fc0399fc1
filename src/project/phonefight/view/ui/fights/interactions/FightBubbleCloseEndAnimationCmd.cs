/*
 * Tween completion command that destroys a bubble when its tween ends, and drops the reference on
 * Dispose.
 */
using com.nordevo.fw.unity.tween;

namespace com.nordevo.project.phonefight.view.ui.fights.interactions
{
    public class FightBubbleCloseEndAnimationCmd : TweenCommand
    {
        private FightBubble bubble;

        public FightBubbleCloseEndAnimationCmd(FightBubble b){
            bubble = b;
        }

        public override void Execute()
        {
            bubble.Destroy();
        }

        public override void Dispose()
        {
            bubble = null;
        }
    }
}
