/*
 * Contract for objects that have a settable IsNew flag.
 */
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.utils;
namespace com.nordevo.project.phonefight.model.common.news {
	public interface INew {
		bool IsNew {
			get;
			set;
		}
	}
}
