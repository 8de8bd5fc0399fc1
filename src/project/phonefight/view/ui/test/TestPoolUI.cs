/*
 * Test screen for the object pools: a press on the first button takes 20 containers and 20 shapes
 * from the pools and lays them out, and a press on the second button hands them all back. The
 * shapes of one batch sit in a row stepped 10 units apart, and each batch goes one shape height
 * lower than the one before. Batches alternate between an image shape and a plain blue square. The
 * field cnt ends up on the second container, which holds only generated containers, so cleaning
 * never reaches the two buttons.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.view.ui.smartfooter;
using System;
using UnityEngine;
using Object=System.Object;



namespace com.nordevo.project.phonefight.view.ui.test {

	public class TestPoolUI : UI 	{

		private Shape btAdd;
		private Shape btClean;
		private Container cnt;
		private float px;
		private float py;
		private int colorOrNot;

		public TestPoolUI() : base( ) 
		{
			Y = SmartFooterUI.HEIGHT;
		}

		
		public override void InitializeUI () 
		{
			initUI();
		}

		private void initUI() {
			cnt = Pools.Container.Create();
			cnt.XY = 10;
			AddChild(cnt);

			btAdd = Pools.Shape.Create("shared_icon_mobi_25p_big");
			btAdd.Interactive = true;
			btAdd.AddNotifListener(TouchNotif.DOWN, downHandler);
			cnt.AddChild(btAdd);

			btClean = Pools.Shape.Create("shared_icon_mobi_100p_big");
			btClean.Interactive = true;
			btClean.AddNotifListener(TouchNotif.DOWN, downHandler);
			btClean.X = btAdd.Width + 100;
			cnt.AddChild(btClean);

			// Reassigning cnt leaves the first container, with both buttons, as a child of this
			// UI; from here on cnt is the empty holder for generated containers.
			cnt = Pools.Container.Create();
			cnt.X = 10;
			cnt.Y = 10 + btAdd.Height + 10;
			AddChild(cnt);
		}

		private void downHandler (Notif ntf) {
			if (ntf.CurrentTarget == btAdd) {
				createShapes();
			} else if (ntf.CurrentTarget == btClean) {
				cleanShapes();
			}
		}

		private void createShapes() {
			px = 0;
			
			Container container = null;
			Shape sha = null;
			
			int i = 0;
			int max = 20;
			
			for (i = 0; i < max; i++) {
				container = Pools.Container.Create();
				cnt.AddChild(container);
			}
			
			// Children are fetched by index, counted back from the end of cnt, so only the
			// containers added by the first loop receive the new shapes.
			for (i = 0; i < max; i++) {
				container = cnt.GetChildAt(cnt.NumChildren - max + i) as Container;
				if (colorOrNot%2 == 0) {
					sha = Pools.Shape.Create("shared_icon_power");
				} else {
					sha = Pools.Shape.Create(100f, 100f, Color.blue);
				}
				sha.X = px;
				sha.Y = py;
				container.AddChild(sha);
				
				px += 10;
			}

			// Moves the next batch down by the last shape's height; sha is set by this point
			// because the loop runs 20 times.
			py += sha.Height;
			// The parity of colorOrNot picks the shape kind for the next press: 0 gives the image
			// shape, 1 the blue square, 2 the image again.
			colorOrNot ++;
		}

		private void cleanShapes() {
			Container container = null;
			// Empties cnt from the front, returning each container to its pool along with the one
			// shape createShapes put in it, and py resets so the next batch starts at the top.
			while (cnt.NumChildren != 0) {
				container = cnt.RemoveChild(0) as Container;
				Pools.Container.Release(container);
				Pools.Shape.Release(container.RemoveChild(0) as Shape);
			}
			
			py = 0;
		}
	}
}
