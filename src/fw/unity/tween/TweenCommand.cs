/*
 * Base command run around a tween, holding the display object it acts on. Execute does nothing
 * here. Dispose drops the target and destroys the notification dispatcher this class extends.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class TweenCommand : NotifDispatcher, ITweenCommand
    {
        protected DisplayObject target;

        public TweenCommand()
        {
        }

        public TweenCommand(DisplayObject target)
        {
            this.target = target;
        }

        public virtual void Execute()
        {}

        public virtual void Dispose()
        {
            target = null;
            base.Destroy();
        }

        public DisplayObject Target
        {
            get { return target; }
            set { target = value; }
        }
    }
}
