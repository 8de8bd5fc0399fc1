using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween.commands
{
    /// RemoveChildCommand command is used remove a child from DisplayObjectContainer
    public class RemoveChildCommand : TweenCommand
    {
        private DisplayObject objectToRemove;

        /// Constructor
        /// @param    objectToRemove        A DisplayObject instance as a child of container
        public RemoveChildCommand(DisplayObject objectToRemove)
            : base()
        {
            this.objectToRemove = objectToRemove;
        }

        /// <summary>
        /// Only detaches, so the object survives and can be added again. It acts on the constructor
        /// argument, and does nothing when there is no parent.
        /// </summary>
        public override void Execute()
        {
            if (objectToRemove.Parent != null)
            {
                objectToRemove.Parent.RemoveChild(objectToRemove);
            }
        }

        public override void Dispose()
        {
            objectToRemove = null;
        }
    }
}
