/*
 * Covers an area with a 0.9-alpha white interactive panel and a centred lock icon. ShowLock adds
 * or removes the icon, and SetAlpha changes the panel's opacity.
 */
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.shared
{
	public class SimpleLockCover : Container
	{
		private Shape bg;
		private Shape locker;
		public SimpleLockCover( float w, float h)
		{
			Name = "SimpleLockCover";
			
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white),w,h);
			locker = Pools.Shape.Create("shared_icon_lock");
			
			UDisplay.align(locker, bg, DisplayAlign.Center);
			
			bg.Interactive=true;
			bg.Alpha=0.9f;
			
			AddChild(bg);
			AddChild(locker);
		}
		
		public void ShowLock(bool isLockVisible)
		{
			if(isLockVisible)
			{
				AddChild(locker);
			}
			else
			{
				RemoveChild(locker);
			}
		}
		
		public void SetAlpha(float bgAlpha)
		{
			bg.Alpha=bgAlpha;
		}


		public override void Destroy ()
		{
			// The locker is destroyed directly because ShowLock(false) may have detached it;
			// nulling it lets a repeated Destroy skip this step.
			if(locker!=null)
			{
				locker.Destroy();
				locker=null;
			}
			base.Destroy();
		}
	}
}
