/*
 * Contract for poolable objects: a Setup taking any arguments, settable Pooled, Released and
 * Cleared flags, and Destroy.
 */
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.collections
{
	public interface IObjectPool : IDestroyable
	{
		void Setup (params object[] objects);

		bool Pooled {
			get;
			set;
		}

		bool Released {
			get;
			set;
		}

		bool Cleared {
			get;
			set;
		}
	}
}
