/*
 * Command that detaches a display object from its parent, if it has one, and destroys it. Dispose
 * overrides the base version without calling it, so only the stored object reference is cleared.
 */
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween.commands
{
    public class DestroyDisplayObjectCommand : TweenCommand
    {
        private DisplayObject displayObject;

        public DestroyDisplayObjectCommand(DisplayObject displayObject)
            : base()
        {
            this.displayObject = displayObject;
        }

        public override void Execute()
        {
            if (displayObject.Parent != null)
            {
                displayObject.Parent.RemoveChild(displayObject);
            }
            displayObject.Destroy();
        }

        public override void Dispose()
        {
            displayObject = null;
        }
    }
}
