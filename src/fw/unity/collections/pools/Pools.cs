/*
 * Global registry of the framework's pools, one static field per pooled type, each fetched as that
 * type's singleton with growth rate 1 and activated. ACTIVATED is the global switch that
 * Pool.Create and Pool.Release test alongside each pool's own flag; ShouldCancelDestroy, consulted
 * by MilGameObject.Destroy, returns false in every case.
 */
using System;

using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;

namespace com.nordevo.fw.unity.collections.pools
{
	public class Pools
	{
		public Pools(  ) { }
		public static Pool<Shape> Shape = Pool<Shape>.GetInstance(1, true);
		public static Pool<TextField> TextField = Pool<TextField>.GetInstance(1, true);
		public static Pool<Container> Container = Pool<Container>.GetInstance(1, true);
		public static Pool<DisplayObject> DisplayObject = Pool<DisplayObject>.GetInstance(1, true);
		public static Pool<CenteredContent> CenteredContent = Pool<CenteredContent>.GetInstance(1, true);

		public static Pool<MilGameObject> MilGameObject = Pool<MilGameObject>.GetInstance(1, true);

		public static Pool<TweenParams> TweenParams = Pool<TweenParams>.GetInstance(1, true);
		
		public static Pool<PositionComponent> TweenComponenent_PositionComponent = Pool<PositionComponent>.GetInstance(1, true);
		public static Pool<RelativePositionComponent> TweenComponenent_RelativePositionComponent = Pool<RelativePositionComponent>.GetInstance(1, true);
		public static Pool<RotationComponent> TweenComponenent_RotationComponent = Pool<RotationComponent>.GetInstance(1, true);
		public static Pool<ScaleComponent> TweenComponenent_ScaleComponent = Pool<ScaleComponent>.GetInstance(1, true);
		public static Pool<AlphaComponent> TweenComponenent_AlphaComponent = Pool<AlphaComponent>.GetInstance(1, true);
		
		
		/// <summary>
		/// Defaults to true; the entry scripts assign it again in createScene.
		/// </summary>
		public static Boolean ACTIVATED = true;

		public static Boolean ShouldCancelDestroy(IObjectPool po)
		{
			return false;
		}
	}
}
