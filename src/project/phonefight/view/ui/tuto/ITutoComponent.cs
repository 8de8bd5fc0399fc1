/*
 * Tutorial component contract: open, close, receive a TutoComponentParam and carry a settable
 * string identifier.
 */
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.ui.tuto {

	public interface ITutoComponent : IDestroyable {

		void TutoComponentOpen ();

		void TutoComponentClose ();

		void SetTutoComponentParam (TutoComponentParam param);

		string TutoComponentID {
			get;
			set;
		}
	}

}
