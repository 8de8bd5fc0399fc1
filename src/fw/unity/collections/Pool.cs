/*
 * Per-type singleton stack of reusable objects. Create pops an object, refilling by the growth
 * rate when none are available, and calls Setup on it; Release pushes a cleared object back. When
 * pooling is off globally or for this pool, Create builds a fresh object each time and Release
 * does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.collections
{
	public class Pool< T > where T : IObjectPool, new()
	{
		/// <summary>
		/// One instance per closed generic type T, since static fields are separate for each T.
		/// </summary>
		private static Pool<T> instance;

		private Stack<T> stack;
		private int poolGrowthRate;
		private bool activated;
		private int availableInPool;
		private int totalInPool;
		private static bool DEBUG;

		private Pool(Int32 poolGrowthRate, Boolean activated){
			this.poolGrowthRate = poolGrowthRate;
			this.activated = activated;
			this.stack = new Stack<T>();
		}

		private static int defaultPoolGrowthRate = 1;
		public int AvailableInPool { get { return availableInPool; } }
		public int TotalInPool { get { return totalInPool; } }

		public static Pool<T> GetInstance() {
			return GetInstance(defaultPoolGrowthRate, true);
		}

		/// <summary>
		/// The arguments only apply on the first call; later calls return the existing instance
		/// unchanged.
		/// </summary>
		public static Pool<T> GetInstance(int poolGrowthRate, bool activated) {
			if (instance == null) {
				instance = new Pool<T>(poolGrowthRate, activated);
			}
			return instance;
		}

		public void Refill() {
			// Counts down from poolGrowthRate, so it runs exactly that many times; with rate 1 one
			// object is added and both counters grow by one.
			for (int i = poolGrowthRate; --i > -1;) {
				T pooledObject = new T();
				pooledObject.Pooled = true;
				stack.Push(pooledObject);
				availableInPool++;
				totalInPool++;
			}
		}

		public T Create() {
			return Create(null);
		}
		public T Create(params System.Object[] parameters) {
			T pooledObject;
			if (!Pools.ACTIVATED || !activated) {
				pooledObject = new T();
				pooledObject.Setup(parameters);
				pooledObject.Cleared = false;
				return pooledObject;
			}

			if (availableInPool == 0) {
				Refill();
			}
			pooledObject = stack.Pop();
			pooledObject.Setup(parameters);
			pooledObject.Released = false;
			pooledObject.Cleared = false;
			availableInPool--;
			return pooledObject;

		}

		public void Release(T pooledObject) {
			if (!Pools.ACTIVATED || !activated) return;
			// The type must equal T exactly, so an instance of a subclass of T is ignored.
			if (pooledObject.GetType() != typeof(T)) return;

			// Releasing an object already in the stack is ignored.
			if (pooledObject.Released) return;
			// An uncleared object goes to its Destroy instead; for a pooled MilGameObject that
			// clears it and calls Release again, which then stacks it.
			if (!pooledObject.Cleared) {
				pooledObject.Destroy();
				return;
			}
			pooledObject.Released = true;
			stack.Push(pooledObject);
			availableInPool++;
		}
	}
}
