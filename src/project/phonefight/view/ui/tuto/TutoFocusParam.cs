/*
 * Parameter for the focus highlight: a target point and a scale that defaults to 1. Every
 * constructor reaches the parameterless one, which sets ComponentType to Focus.
 */
using System;
 
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoFocusParam : TutoComponentParam
	{
		public float TargetX;
		public float TargetY;
		public float Scale = 1f;
		
		public TutoFocusParam()
		{
			ComponentType = TutoComponentType.Focus;
		}
		
		public TutoFocusParam (float tx, float ty, float s) : this()
		{
			TargetX = tx;
			TargetY = ty;
			Scale = s;
		}

		public TutoFocusParam (float tx, float ty) : this (tx, ty, 1f)
		{
		}

		public TutoFocusParam (float tx, float ty, String id) : this (tx, ty, 1f)
		{
			TutoComponentID = id;
		}

		public TutoFocusParam (float tx, float ty, String id, float s) : this (tx, ty, s)
		{
			TutoComponentID = id;
		}

		/// <summary>
		/// Leaves the target at (0, 0) and the scale at 1.
		/// </summary>
		public TutoFocusParam (String id) : this ()
		{
			TutoComponentID = id;
		}
	}
}
