/*
 * Shows one wheel entry's sprite horizontally centred in a slot of the given width; setting Data
 * swaps the sprite and recentres it.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.enums;
using UnityEngine;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.shared
{
	public class WheelMenuItem : Container
	{

		private WheelMenuData data;
		private int itemWidth;
		private Shape s;

		public WheelMenuItem(WheelMenuData data, int itemWidth)
		{
			this.itemWidth = itemWidth;

			s = Pools.Shape.Create();
			AddChild(s);

			Data = data;
		}

		private void onData()
		{
			s.AssetId = data.SpriteID;
			// E.g. slot 200 and sprite 120 give (200 - 120) * 0.5 = 40, truncated to int, then 4
			// scaled units are added.
			s.X = (int)((itemWidth - s.Width) * 0.5f) + MobiDisplay.Get(4);
		}

		public WheelMenuData Data
		{
			get { return data; }
			set
			{
				data = value;
				onData();
			}
		}
	}

}
