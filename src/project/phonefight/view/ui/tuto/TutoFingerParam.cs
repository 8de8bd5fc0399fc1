/*
 * Parameter for the tutorial hand: its position (PosX, PosY), the point it aims at (TargetX,
 * TargetY), and an Action and an Animation that TutoFingerComponent acts on. Both enums default to
 * None.
 */
using System;

using UnityEngine;

using com.nordevo.fw.unity.view.display;

using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.tuto
{
	public class TutoFingerParam : TutoComponentParam
	{
		public enum TutoFingerAction {None, Place, Move}
		public enum TutoFingerAnimation {None, Point, Tap, Caress, Click}

		public float PosX;
		public float PosY;

		public float TargetX;
		public float TargetY;

		public TutoFingerAction Action;
		public TutoFingerAnimation Animation;
		
		public TutoFingerParam()
		{
			ComponentType = TutoComponentType.Finger;
		}
		/// <summary>
		/// Action stays None, so the hand is only placed, without animation.
		/// </summary>
		public TutoFingerParam (String id, float x, float y)
		{
			ComponentType = TutoComponentType.Finger;

			TutoComponentID = id;

			PosX = x;
			PosY = y;
		}

		/// <summary>
		/// Sets Action to Move, so the hand glides to (x, y).
		/// </summary>
		public TutoFingerParam (String id, float x, float y, float tx, float ty)
		{
			ComponentType = TutoComponentType.Finger;

			TutoComponentID = id;

			PosX = x;
			PosY = y;

			TargetX = tx;
			TargetY = ty;

			Action = TutoFingerAction.Move;
		}

		/// <summary>
		/// Aims at value's scene position, moved by half its size unless it is a CenteredContent,
		/// and puts the hand at TargetY minus MobiDisplay.Get(50), which gives a Rotation of 0;
		/// value must be non-null.
		/// </summary>
		public DisplayObject Target {
			set {
				TargetX = value.GetRealScaledX (MainScene.Scene);
				TargetY = value.GetRealScaledY (MainScene.Scene);
				if (!(value is CenteredContent)) {
					TargetX += value.Width / 2f;
					TargetY += value.Height / 2f;
				}
				PosX = TargetX;
				PosY = TargetY - MobiDisplay.Get (50);
			}
		}

		public float Rotation {
			get {
				return GetRotation (PosX, PosY);
			}
		}

		/// <summary>
		/// Degrees from the target to (x, y), plus 90; with a = 0 and b = -50 it gives -90 + 90 =
		/// 0, and with a = 50 and b = 0 it gives 90.
		/// </summary>
		public float GetRotation (float x, float y)
		{
			float a = x - TargetX;
			float b = y - TargetY;
			return Mathf.Atan2 (b, a) * 180 / Mathf.PI + 90;
		}

	}
}
