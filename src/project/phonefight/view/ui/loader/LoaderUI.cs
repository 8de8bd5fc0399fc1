/*
 * Full-screen loading overlay holding a centered mini loader animation. InitializeUI records the
 * start time and registers a per-frame handler that recenters the animation from its current size
 * and keeps it transparent for the first 400 ms, so loads shorter than that show nothing. Close
 * unhooks the frame handler, stops the animation and reports the UI closed at once through an
 * onEndUiClose notification; Destroy unhooks the handler too.
 */
using System;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.file;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using UnityEngine;
using com.nordevo.project.phonefight.view.display;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.loader
{
	public class LoaderUI : MobiMasterUI
	{
		private MiniLoaderAnim miniLoader;

		private DateTime startLoadingTime;

		public LoaderUI()
		{
		}

		override public void InitializeUI ()
		{
			ForcedZValue = -1050;
			
			miniLoader = new MiniLoaderAnim();
			
			miniLoader.X = (float)(MainScene.WIDTH/2);
			miniLoader.Y = (float)(MainScene.HEIGHT/2);
			AddChild( miniLoader );

			startLoadingTime = DateTime.Now;
			MainScene.Scene.Framer.AddEnterFrameListener( onLoaderFrame );
		}

		private void onLoaderFrame ( Notif n )
		{
			TimeSpan ts = DateTime.Now - startLoadingTime;

			miniLoader.X = (MainScene.WIDTH - miniLoader.Width) / 2f;
			miniLoader.Y = (MainScene.HEIGHT - miniLoader.Height) / 2f;

			// For example, at 250 ms the alpha is 0 and at 401 ms it becomes 1.
			if (ts.TotalMilliseconds > 400)
				miniLoader.Alpha = 1;
			else
				miniLoader.Alpha = 0;
		}

		override public void Close ()
		{
			MainScene.Scene.Framer.RemoveEnterFrameListener( onLoaderFrame );
			miniLoader.Stop();
			setClosed();
		}

		public override void Destroy()
		{
			MainScene.Scene.Framer.RemoveEnterFrameListener( onLoaderFrame );
			base.Destroy();
		}

		override protected void setClosed ( Notif ntf = null )
		{
			isOpened = false;

			DispatchNotif( new StateNotif( "onEndUiClose", null, null, null, null, null ) );
		}

	}
}
