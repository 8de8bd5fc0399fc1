/*
 * Generic pooled object holding one Unity object of type T; the constructor creates it with new
 * T() and only then calls setup, so subclass setup overrides can rely on finalObject being set.
 */
using com.nordevo.fw;

namespace com.nordevo.fw.unity.collections
{
	public class MilPooledObject< T > : PooledObject where T : UnityEngine.Object, new()
	{
		protected T finalObject;

		public MilPooledObject() {
			create();
			setup();
		}

		protected virtual void create() {
			finalObject = new T();
		}

		protected virtual void setup() { }

		public T FinalObject {
			get { return finalObject; }
		}
	}
}
