/*
 * Parameter for the smart face tutorial component: a SmartFaceParam and a position. The
 * parameterless constructor leaves the ID null, so TutoUI gives it a default one.
 */
using System;

using com.nordevo.project.phonefight.view.ui.smartface;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoSmartFaceParam : TutoComponentParam
	{
		public SmartFaceParam SmartFaceParam;
		
		public float PosX;
		public float PosY;

		public TutoSmartFaceParam() : this(null)
		{
		}
		
		public TutoSmartFaceParam(String id)
		{
			ComponentType = TutoComponentType.SmartFace;
			TutoComponentID = id;
		}
	}
}
