/*
 * Base for poolable objects: plain flags the pool reads and writes to track pool membership,
 * release and cleanup, plus free-form debug strings. Destroy only marks the object cleared, which
 * Pool.Release requires before it will stack the object.
 */
using System;

using com.nordevo.fw;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.collections
{
	public class PooledObject : IObjectPool, IDestroyable
	{
		protected bool pooled;
		protected bool released;
		protected bool cleared;

		string history = string.Empty;
		
		protected string debugID = "Undetermined";

		public PooledObject() {}

		public string DebugID {
			set { debugID = value; }
			get { return debugID; }
		}
		public string History {
			set { history = value; }
			get { return history; }
		}
#region IObjectPool
		public virtual void Setup(params System.Object[] objects) { }
		public Boolean Pooled { set { pooled = value; } get { return pooled; } }
		public Boolean Released { set { released = value; } get { return released; } }
		public Boolean Cleared { set { cleared = value; } get { return cleared; } }
#endregion
		public virtual void Destroy () { cleared = true; }
	}
}
