/*
 * Tutorial component that shows a FloatingSmartFace built from the parameter's SmartFaceParam and
 * placed at (PosX, PosY). No face exists until a usable parameter arrives.
 */
using UnityEngine;

using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;

using com.nordevo.project.phonefight.view.ui.smartface;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoSmartFaceComponent : TutoComponent
	{
		protected FloatingSmartFace smartface;
		
		protected TutoSmartFaceParam param;
		
		public TutoSmartFaceComponent () : base ()
		{
		}

		public override void SetTutoComponentParam (TutoComponentParam p)
		{
			// Other parameter types are ignored.
			if (!(p is TutoSmartFaceParam)) return;
			
			param = p as TutoSmartFaceParam;
			
			// With no SmartFaceParam, param is still replaced, but the current face stays.
			if (param.SmartFaceParam == null) return;
			
			// Each call builds a new face; an earlier one from a previous call is destroyed
			// here first.
			if (smartface != null) {
				smartface.Destroy();
				smartface = null;
			}
			smartface = new FloatingSmartFace(param.SmartFaceParam);
			
			smartface.X = param.PosX;
			smartface.Y = param.PosY;
			
			AddChild(smartface);
		}
		
		public override void Destroy ()
		{
			if (smartface != null) {
				smartface.Destroy();
				smartface = null;
			}
			base.Destroy ();
		}
	}
}
