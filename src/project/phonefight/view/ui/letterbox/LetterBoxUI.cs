/*
 * Draws two black, interactive letterbox bars at the LETTER_BOX depth. Their rectangles live in
 * static fields, so they can be supplied before or after the UI instance exists. Whichever of
 * setRects or InitializeUI runs after the rects are known builds the bars.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.letterbox
{
	public class LetterBoxUI : MobiMasterUI   {
		public LetterBoxUI () {
			ForcedZValue=ZSortLevel.LETTER_BOX;
		}
		static Rect rect1=new Rect(0,0,0,0);
		static Rect rect2=new Rect(0,0,0,0);

		public static void setRects(Rect rect1,Rect rect2){
			// Rects are accepted only while rect1 still has zero width, so once a nonzero rect1 is
			// stored, later calls are ignored.
			if (LetterBoxUI.rect1.width!=0) return;

			LetterBoxUI.rect1=rect1;
			LetterBoxUI.rect2=rect2;
			UI ui=MainScene.Scene.StatesManager.GetUI("uiLetterBox");
			if (ui==null) return ;
			((LetterBoxUI)ui).initView();
		}

		Shape shRect1;
		Shape shRect2;
		public override void InitializeUI(){
			initView ();
		}

		private void initView(){

			if (rect1.width==0) return;
			// These two checks stop the bars being built before the rects arrive, or being built
			// twice.
			if (shRect1!=null) return ;
			shRect1=Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.black).Mat,rect1.width,rect1.height);
			shRect1.X=rect1.x;
			shRect1.Y=rect1.y;
			shRect1.ForcedZValue=ZSortLevel.LETTER_BOX;
			shRect1.Interactive=true;
			AddChild (shRect1);

			shRect2=Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.black).Mat,rect2.width,rect2.height);
			shRect2.X=rect2.x;
			shRect2.Y=rect2.y;
			shRect2.ForcedZValue=ZSortLevel.LETTER_BOX;
			shRect2.Interactive=true;
			AddChild (shRect2);

		}
		public override void Destroy ()
		{
			base.Destroy ();
		}
		
		
	}
}
