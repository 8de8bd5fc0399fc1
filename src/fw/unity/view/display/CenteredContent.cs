using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Container whose content is centred on its origin, so that it scales and rotates around
	/// its middle. Pool set up: (), (spriteId) or (spriteId, owner): the sprite is added centred
	/// and the content is added to the owner container.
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

			Shape shape = Pools.Shape.Create(objects[0] as string);
			shape.X = -shape.Width * 0.5f;
			shape.Y = -shape.Height * 0.5f;
			AddChild(shape);

			if (objects.Length > 1 && objects[1] is Container) {
				((Container)objects[1]).AddChild(this);
			}
		}

		protected override void releaseToPool()
		{
			Pools.CenteredContent.Release(this);
		}
	}
}
