/*
 * Test screen that checks how pooled colour shapes take size changes. A red 100 by 100 shape at
 * (200, 200) has its width set to 200 and then 300. A blue one at (200, 400) has its horizontal
 * scale set to 2 and then 1.5.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.view.display.particles;
using UnityEngine;


namespace com.nordevo.project.phonefight.view.ui.test
{
	public class TestUI : UI
	{
		private com.nordevo.project.phonefight.view.ui.mobis.faces.Face face;

		private bool animLaunched;
		private ParticulesEmitter pm;
		private MaskedShape ms;


		public TestUI() : base()
		{
		}
		
		
		public override void InitializeUI()
		{
			Shape sha;
			sha = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.red), 100, 100);
			sha.XY = 200;
			AddChild(sha);
			
			sha.Width = 200;
			
			sha.Width = 300;
			
			sha = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.blue), 100, 100);
			sha.X = 200;
			sha.Y = 400;
			AddChild(sha);

			sha.ScaleX = 2;

			sha.ScaleX = 1.5f;
		}

	}
}
