using UnityEngine;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Container whose content is centred on its origin, so that it scales and rotates around
	/// its middle: each child is centred when it is added, and may be moved from there. Pool set
	/// up: (), (spriteId) or (spriteId, owner): the sprite is added centred and the content is
	/// added to the owner container.
	/// </summary>
	public class CenteredContent : Container
	{
		public CenteredContent() : base()
		{
		}

		public override void Setup(params object[] objects)
		{
			base.Setup(objects);
			if (objects == null || objects.Length == 0) {
				return;
			}

			AddChild(Pools.Shape.Create(objects[0] as string));

			if (objects.Length > 1 && objects[1] is Container) {
				((Container)objects[1]).AddChild(this);
			}
		}

		public override void AddChild(DisplayObject child, int index)
		{
			base.AddChild(child, index);
			if (child == null) {
				return;
			}
			Rect bounds = child.getBoundsInParent();
			child.X -= bounds.x + bounds.width * 0.5f;
			child.Y -= bounds.y + bounds.height * 0.5f;
		}

		protected override void releaseToPool()
		{
			Pools.CenteredContent.Release(this);
		}
	}
}
