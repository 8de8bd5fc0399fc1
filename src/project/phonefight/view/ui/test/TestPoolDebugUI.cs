/*
 * Debug UI for the shape pools. InitializeUI places two pooled sprite shapes at fixed positions.
 * disposeAndCreate releases every tracked shape back to Pools.Shape, then creates a fresh batch of
 * shapesCount white rectangles at random positions.
 */
using System.Collections.Generic;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.ui.popup;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.view.ui.shop;

using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;

namespace com.nordevo.project.phonefight.view.ui.test
{
	public class TestPoolDebugUI : UI
	{
		private List<Shape> shapes;
		private int shapesCount = 10;

		public TestPoolDebugUI ()
		{
		}

		public override void InitializeUI ()
		{

			Shape shape = Pools.Shape.Create ("shuriken");
			shape.X = 100;
			shape.Y = 200;
			AddChild (shape);

			Shape shape2 = Pools.Shape.Create ("epee_excalibur_diamant");
			shape2.X = 400;
			shape2.Y = 200;
			AddChild (shape2);
		}

		private void touchDownHandler (Notif ntf)
		{
			DispatchNotif (new SetStateNotif (SetStateNotif.NTF_CMD_SET_STATE, "popupbuydetails", "A24OJNMX2WIB6D"));

			PopupParam param = new PopupParam ();
			param.ForcedWidth = 608;
			param.ForcedHeight = 330;
			param.Message = "coucou";
		}

		private void disposeAndCreate ()
		{
			int i = shapes.Count;
			if (i != 0) {
				// Walking the list backwards keeps the remaining indices valid while RemoveAt
				// shrinks it.
				while (--i > -1) {
					Pools.Shape.Release (shapes [i]);
					shapes.RemoveAt (i);
				}
			}

			Shape shape;

			var count = shapesCount;
			for (i = 0; i < count; i++) {
				// Each shape is created at 40 by 40 and then resized to 80 by 20 below.
				shape = Pools.Shape.Create (ColorMaterialManager.GetInstance ().GetMaterial (UnityEngine.Color.white), 40, 40);
				// The integer Range overload excludes its maximum, so X falls in 100–499 and Y in
				// 100–799.
				shape.X = UnityEngine.Random.Range (100, 500);
				shape.Y = UnityEngine.Random.Range (100, 800);
				shape.Width = 80;
				shape.Height = 20;
				AddChild (shape);
				shapes.Add (shape);
			}
		}
	}
}
