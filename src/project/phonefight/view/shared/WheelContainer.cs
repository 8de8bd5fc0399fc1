using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using System.Collections.Generic;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	/// <summary>
	/// The shop category wheel: a background, the spinning menu and a dial on top, added in that
	/// order for layering.
	/// </summary>
	public class WheelContainer : Container
	{
		private string sectionID;
		private WheelMenu wm;
		private List<string> categories;

		public WheelContainer(string sectionID)
		{
			this.sectionID = sectionID;
			initBg();
			initWheel();
			initCadran();
		}

		private void changeHandler(Notif ntf) 
		{
			// Change notifications from the wheel are passed on to this container's listeners.
			DispatchNotif(ntf);
		}

		private void initBg()
		{
			var bg = Pools.Shape.Create("shop_cadranbg");
			AddChild(bg);
		}

		private void initWheel()
		{
			wm = new WheelMenu(new Vector2(MainScene.WIDTH, MobiDisplay.Get(180)), MobiDisplay.Get(213));
			wm.AddNotifListener(Notif.CHANGE, changeHandler);
			AddChild(wm);
		}

		private void initCadran()
		{
			var c = Pools.Shape.Create("shop_cadran");
			// The dial is centred horizontally and rounded to a whole pixel.
			c.X = (int)((MainScene.WIDTH - c.Width)*0.5f);
			AddChild(c);
		}

		public void SelectIdx(int idx)
		{
			wm.SelectIdx(idx);
		}

		public void SelectCategorie(string id)
		{
			if(!Categories.Contains(id))
			{
				return;
			}

			// The wheel index is one less than the list index. CurrentCateg maps it back.
			var idx = Categories.IndexOf(id) - 1;
			SelectIdx(idx);
		}

		public List<string> Categories
		{
			get{return categories;}
			set
			{
				// Each assignment adds items to the wheel and starts it again. The categories must
				// not be null.
				categories = value;
				for(int i=0, l=categories.Count ; i < l ; i++)
				{
					var c = categories[i];
					// The item ID is the list position as a string. The image name comes from the
					// category ID.
					wm.AddData(new WheelMenuData(i.ToString(), "shop_iconcateg_"+c));
				}
				wm.Start();
			}
		}

		public int CurrentIdx
		{
			get{return wm.CurrentIdx;}
		}

		public string CurrentCateg
		{
			get
			{
				// The wheel reports the negated position, which keeps growing as it spins round, so
				// it is negated back, the one added, and the result wrapped into the list.
				int idx = (1 - CurrentIdx) % Categories.Count;
				if (idx < 0)
				{
					idx = Categories.Count + idx;
				}
				return Categories[idx];
			}
		}

		public int Count
		{
			get{return wm.Count;}
		}
	}
}
