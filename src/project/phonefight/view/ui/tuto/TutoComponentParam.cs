using System;

using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	/// <summary>
	/// Shared base for tutorial parameters; ComponentType selects which component the overlay
	/// builds.
	/// </summary>
	public class TutoComponentParam
	{
		public enum TutoComponentType {None, Finger, Focus, SmartFace}

		public TutoComponentType ComponentType;

		/// <summary>
		/// Null means the overlay assigns a generated id when the component is added.
		/// </summary>
		public String TutoComponentID;

		public TutoComponentParam()
		{
		}
	}
}
