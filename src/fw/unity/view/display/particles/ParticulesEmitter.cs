using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.view.display.particles
{
	/// <summary>
	/// Container of particle sprites moved every frame by a ParticulesBehavior. The sprites are
	/// taken in turn from the added sprite ids of the asset; when the behaviour dispatches
	/// COMPLETE the emitter stops and, with AutoDestroy, destroys itself.
	/// </summary>
	public class ParticulesEmitter : Container
	{
		private string assetID;
		private int count;
		private List<string> spriteIds;
		private Particule head;
		private ParticulesBehavior behavior;
		private bool autoDestroy;

		public ParticulesEmitter(string assetID, int count) : base()
		{
			this.assetID = assetID;
			this.count = count;
			spriteIds = new List<string>();
		}

		public bool AutoDestroy {
			set { autoDestroy = value; }
		}

		public void AddSpriteId(string spriteId)
		{
			spriteIds.Add(spriteId);
		}

		/// <summary>
		/// Builds the particles on the first start, hands them to the behaviour and updates it on
		/// every frame.
		/// </summary>
		public void Start(ParticulesBehavior behavior)
		{
			Stop();

			if (head == null && spriteIds.Count > 0) {
				for (int i = count - 1; i >= 0; i--) {
					Shape shape = Pools.Shape.Create(spriteIds[i % spriteIds.Count], assetID);
					AddChild(shape, 0);
					head = new Particule(shape, i, head);
				}
			}

			this.behavior = behavior;
			behavior.Count = count;
			behavior.AddNotifListener(Notif.COMPLETE, onBehaviorComplete);
			behavior.Head = head;
			Scene.DefaultScene.Framer.AddEnterFrameListener(onFrame);
		}

		public void Stop()
		{
			Scene.DefaultScene.Framer.RemoveEnterFrameListener(onFrame);
			if (behavior != null) {
				behavior.RemoveNotifListener(Notif.COMPLETE, onBehaviorComplete);
				behavior = null;
			}
		}

		private void onFrame(Notif n)
		{
			if (behavior != null) {
				behavior.Update();
			}
		}

		private void onBehaviorComplete(Notif n)
		{
			Stop();
			if (autoDestroy) {
				Destroy();
			}
		}

		public override void Destroy()
		{
			if (destroyed) {
				return;
			}
			Stop();
			head = null;
			base.Destroy();
		}
	}
}
